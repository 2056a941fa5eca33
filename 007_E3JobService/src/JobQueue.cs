using System;
using System.Collections.Generic;
using System.Data;
using E3Job;
using RemotingJobServer;

namespace E3JobService
{
	/// <summary>
	/// The jobs fetched from the call-out databases (E3JobManager.g_JobQueue), each known by
	/// database, panel type and job ID. The status of a queued job follows JOBSTATUS: 1 waiting for
	/// a comm server, 10 a comm server was notified, 3 a comm server works on it, 7 paused. The
	/// manager window's job list is rebuilt from it on every change.
	/// </summary>
	public class JobQueue
	{
		private List<JobInfo> m_jobs = new List<JobInfo>();
		private object objLock = new object();

		public JobQueue()
		{ }

		public int WaitingJobCount
		{
			get
			{
				lock (objLock)
				{
					return m_jobs.FindAll(j => j.lJobStatusID == JobStatus.Waiting).Count;
				}
			}
		}

		/// <summary>
		/// Adds the rows of E3_GetScheduledJobs (PanelTypeID, PanelID, JobID, JobStatusID, JobTypeID,
		/// HowToCallID, JobStartTime, JobStopTime, JobCalloutPhone, JobOwner, Account, Extension,
		/// JobCommName, AnyJobServer) that are not queued yet; HowToCallID is kept as the comm type.
		/// </summary>
		public void AddJobs(string sDBName, DataSet ds)
		{
			lock (objLock)
			{
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					if (Find(sDBName, Convert.ToInt32(row[0]), Convert.ToInt32(row[2])) != null)
						continue;
					m_jobs.Add(new JobInfo {
						sDBName = sDBName,
						lPanelTypeID = Convert.ToInt32(row[0]),
						lPanelPKID = Convert.ToInt32(row[1]),
						lJobPKID = Convert.ToInt32(row[2]),
						lJobStatusID = Convert.ToInt32(row[3]),
						lJobTypeID = row.IsNull(4) ? 0 : Convert.ToInt32(row[4]),
						lCommTypeID = row.IsNull(5) ? 0 : Convert.ToInt32(row[5]),
						sJobStartTime = Convert.ToString(row[6]),
						sJobStopTime = Convert.ToString(row[7]),
						sJobCalloutPhone = Convert.ToString(row[8]),
						sJobOwner = Convert.ToString(row[9]),
						sPanelAccount = Convert.ToString(row[10]),
						sAccountExt = Convert.ToString(row[11]),
						sCommServer = Convert.ToString(row[12]),
						bAnyServer = !row.IsNull(13) && Convert.ToBoolean(row[13]) });
				}
			}
			UpdateUIJobList();
		}

		/// <summary>Queues one job (a call-in job that a comm server already works on).</summary>
		public void AddJob(JobInfo pJob)
		{
			lock (objLock)
			{
				m_jobs.Add(pJob);
			}
			UpdateUIJobList();
		}

		public JobInfo GetJob(string sDBName, int lPanelTypeID, int lJobID)
		{
			lock (objLock)
			{
				return Find(sDBName, lPanelTypeID, lJobID);
			}
		}

		public JobInfo GetJobInfoFromJobID(int lJobID)
		{
			lock (objLock)
			{
				return m_jobs.Find(j => j.lJobPKID == lJobID);
			}
		}

		public void RemoveJob(string sDBName, int lPanelTypeID, int lJobID)
		{
			lock (objLock)
			{
				JobInfo pJob = Find(sDBName, lPanelTypeID, lJobID);
				if (pJob == null)
					return;
				m_jobs.Remove(pJob);
			}
			UpdateUIJobList();
		}

		public void UpdateJobStatus(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress)
		{
			lock (objLock)
			{
				JobInfo pJob = Find(sDBName, lPanelTypeID, lJobID);
				if (pJob == null)
					return;
				pJob.lJobStatusID = lJobStatusID;
				pJob.lJobProgress = lJobProgress;
			}
			UpdateUIJobList();
		}

		/// <summary>
		/// A waiting job for a comm server kept online after a job: same account, extension, panel
		/// type and owner as its stay-online entry.
		/// </summary>
		public bool ShouldNotifyCommportOfSOLJob(string scUserName, int lCommTypeID, ref string scDBName, ref int lPanelTypeID, ref int lJobID, ref CommInfo pComm)
		{
			if (pComm == null || pComm.pStayOnLine == null)
				return false;
			return FindWaitingJob(scUserName, lCommTypeID, pComm.pStayOnLine, ref scDBName, ref lPanelTypeID, ref lJobID);
		}

		/// <summary>A waiting job of this job owner (or one for any job server) for this comm type.</summary>
		public bool ShouldNotifyCommportOfJob(string scUserName, int lCommTypeID, ref string scDBName, ref int lPanelTypeID, ref int lJobID)
		{
			return FindWaitingJob(scUserName, lCommTypeID, null, ref scDBName, ref lPanelTypeID, ref lJobID);
		}

		/// <summary>The job a comm server was notified of or works on.</summary>
		public bool GetCommserversCurrentJob(uint dwCookie, ref string scDBName, ref int lPanelTypeID, ref int lJobID)
		{
			lock (objLock)
			{
				JobInfo pJob = m_jobs.Find(j => j.dwCommCookie == dwCookie && dwCookie != 0);
				if (pJob == null)
					return false;
				scDBName = pJob.sDBName;
				lPanelTypeID = pJob.lPanelTypeID;
				lJobID = pJob.lJobPKID;
				return true;
			}
		}

		/// <summary>Jobs whose comm server was notified but did not fetch them in time wait again.</summary>
		public void ResetUnclaimedJobs()
		{
			bool bChanged = false;
			lock (objLock)
			{
				foreach (JobInfo pJob in m_jobs)
				{
					if (pJob.lJobStatusID == (int)JOBSTATUS.icJOBSTATUS_NOTIFYING
						&& (!E3JobManager.g_CommList.EDCommExists(pJob.dwCommCookie)
							|| E3JobManager.g_CommList.GetEDComm(pJob.dwCommCookie).uCommStatus != (uint)COMMSTATUS.Notified))
					{
						pJob.lJobStatusID = JobStatus.Waiting;
						pJob.dwCommCookie = 0;
						bChanged = true;
					}
				}
			}
			if (bChanged)
				UpdateUIJobList();
		}

		public int GetProcessingJobCountFromJobInfoList()
		{
			lock (objLock)
			{
				int lCount = m_jobs.FindAll(j => j.lJobStatusID == (int)JOBSTATUS.icJOBSTATUS_PROCESSING).Count;
				E3JobManager.g_JobServerUIMessage.ServiceInfo.ProcessingJobCount = lCount;
				return lCount;
			}
		}

		private JobInfo Find(string sDBName, int lPanelTypeID, int lJobID)
		{
			return m_jobs.Find(j => j.lJobPKID == lJobID && j.lPanelTypeID == lPanelTypeID
				&& string.Equals(j.sDBName, sDBName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The rules of E3_GetScheduledJobs: the job's owner or any job server, and a call method
		/// ending in 2 names its comm type in the tens digit.
		/// </summary>
		private bool FindWaitingJob(string scUserName, int lCommTypeID, StayOnline pSol, ref string scDBName, ref int lPanelTypeID, ref int lJobID)
		{
			lock (objLock)
			{
				foreach (JobInfo pJob in m_jobs)
				{
					if (pJob.lJobStatusID != JobStatus.Waiting)
						continue;
					if (!pJob.bAnyServer && !string.Equals(pJob.sJobOwner, scUserName, StringComparison.OrdinalIgnoreCase))
						continue;
					if (pJob.lCommTypeID % 10 == 2 && pJob.lCommTypeID / 10 != lCommTypeID)
						continue;
					if (pSol != null && !E3JobManager.g_StayOnlineQueue.TestJobForStayOnline(pJob, pSol))
						continue;
					scDBName = pJob.sDBName;
					lPanelTypeID = pJob.lPanelTypeID;
					lJobID = pJob.lJobPKID;
					return true;
				}
			}
			return false;
		}

		private void UpdateUIJobList()
		{
			List<UIJobInfo> list = new List<UIJobInfo>();
			int lWaiting = 0;
			lock (objLock)
			{
				foreach (JobInfo pJob in m_jobs)
				{
					list.Add(new UIJobInfo {
						ID = pJob.lJobPKID,
						AnyServer = pJob.bAnyServer.ToString(),
						DBName = pJob.sDBName,
						PanelType = pJob.lPanelTypeID.ToString(),
						Account = pJob.sPanelAccount,
						StartTime = pJob.sJobStartTime,
						StopTime = pJob.sJobStopTime,
						Status = pJob.lJobStatusID.ToString(),
						Progress = pJob.lJobProgress.ToString(),
						CommServer = pJob.sCommServer,
						Owner = pJob.sJobOwner });
					if (pJob.lJobStatusID == JobStatus.Waiting)
						lWaiting++;
				}
			}
			E3JobManager.g_JobServerUIMessage.JobInfoList = list.ToArray();
			E3JobManager.g_JobServerUIMessage.ServiceInfo.JobInfoCount = list.Count;
			E3JobManager.g_JobServerUIMessage.ServiceInfo.WaitingJobCount = lWaiting;
			GetProcessingJobCountFromJobInfoList();
			E3JobManager.SendUIMessage();
		}
	}
}
