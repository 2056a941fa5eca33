using System;
using System.Collections.Generic;
using EDUIWorkflowInterfaces;

namespace EDUI
{
	internal static class SubModules
	{
		/// <summary>
		/// Records the sub-modules that values returned by a job belong to and that the account
		/// does not have yet, e.g. "Pnl.5480(2).5510.Zone" adds module type 5510 at index 2 as
		/// "Pnl.5480(2).5510". Both account windows (old and new model) call it with their own
		/// GetModuleTypeID.
		/// </summary>
		internal static void Save(__UIWorkFlow.__UIWorkFlow workflow, IPanelAccount account, RemotingJobServer.JobDetail[] details, Func<string, string> getModuleTypeID)
		{
			List<string> added = new List<string>();
			foreach (RemotingJobServer.JobDetail detail in details)
			{
				string moduleTypeID = getModuleTypeID(detail.id);
				if (string.IsNullOrEmpty(moduleTypeID))
					continue;

				int end = detail.id.IndexOf(")." + moduleTypeID);
				int start = detail.id.LastIndexOf("(", end);
				if (end < 0 || start < 0)
					continue;

				string fullModuleID = detail.id.Substring(0, end + moduleTypeID.Length + 2);
				if (added.Contains(fullModuleID))
					continue;
				if (account.Panel.SubDevices != null && account.Panel.SubDevices[fullModuleID] != null)
					continue;

				int moduleIndex;
				if (!int.TryParse(detail.id.Substring(start + 1, end - start - 1), out moduleIndex))
					continue;

				if (workflow.SetSubModule(account, Convert.ToInt32(moduleTypeID), fullModuleID, "", "", moduleIndex))
					added.Add(fullModuleID);
			}
		}
	}
}
