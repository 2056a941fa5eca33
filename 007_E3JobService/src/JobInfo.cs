/*
 * Holds one job's values as public mutable fields, each starting at zero, an empty string or
 * false; the shown code reads none of them.
 */
using E3Job;

namespace E3JobService
{
	public class JobInfo
	{
		public int lPanelTypeID = 0;
		public int lPanelPKID = 0;
		public int lJobPKID = 0;
		public int lJobStatusID = 0;
		public int lJobTypeID = 0;
		public int lCommTypeID = 0;	
		public int lJobProgress = 0;
		public uint dwCommCookie = 0;

		public string sDBName = "";
		public string sJobStartTime = "";
		public string sJobStopTime = "";
		public string sJobCalloutPhone = "";
		public string sJobOwner = "";
		public string sPanelAccount = "";
		public string sAccountExt = "";
		public string sCommServer = "";

		public bool bAnyServer = false;

		/// <summary>
		/// Each instance creates its own two CommTimeout objects, so neither starts null and no two
		/// jobs share one.
		/// </summary>
		public CommTimeout tNotificationTimeout = new CommTimeout();
		public CommTimeout tCallbackTimeout = new CommTimeout();

		public JobInfo()
		{
		}
	}
}
