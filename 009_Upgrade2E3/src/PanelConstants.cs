using System;

namespace BridaFen.Enterprise.Downloader.UI.Panels
{
	/// <summary>
	/// Panel values that a new account takes when its source gives none.
	/// </summary>
	public class PanelConstants
	{
		/// <summary>
		/// The revision that the panel type's definition gives by default (its panel type entry in
		/// the workflow); "" when no definition of that type is installed.
		/// </summary>
		public static string GetDefaultRevision(int panelTypeID)
		{
			foreach (EDUIWorkflowInterfaces.IPanelType oPanelType in __UIWorkFlow.__UIWorkFlow.Instance.PanelTypes)
			{
				if (oPanelType.ID == panelTypeID)
				{
					return oPanelType.Revision ?? "";
				}
			}
			return "";
		}
	}
}
