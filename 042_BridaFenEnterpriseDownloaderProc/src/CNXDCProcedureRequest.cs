/*
 * Base for the request procedures, which adds one thing to the shared base setup: a Timeout of
 * 5000, set after base initialization.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures
{
	public abstract class CNXDCProcedureRequest : CProcedureRequest
	{
		public CNXDCProcedureRequest()
		{
		}

		protected override void Init()
		{
			base.Init ();

			Timeout = 5000;
		}

	}	// end class
}
