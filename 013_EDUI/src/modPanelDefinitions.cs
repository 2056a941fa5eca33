namespace EDUI
{
	/// <summary>
	/// Panel type IDs that the old-model screens test for.
	/// </summary>
	internal static class modPanelDefinitions
	{
		internal static class PANELID
		{
			/// <summary>
			/// No panel definition in this tree has these types, so these IDs match no panel.
			/// </summary>
			internal const int XR150_ATS = -1;
			internal const int XRG_ATS_MODULE = -2;
		}
	}
}
