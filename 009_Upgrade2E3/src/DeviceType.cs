namespace Upgrade2E3
{
	/// <summary>
	/// Toolbox panel type codes (the PANELTYPE column), named for the log when a panel type is not
	/// converted. The values are those of TOOLBOX_PANELID.
	/// </summary>
	public enum DeviceType
	{
		Simon2 = TOOLBOX_PANELID.TB_Simon2,
		ConcordExpress = TOOLBOX_PANELID.TB_ConcordExpress,
		Simon3V3 = TOOLBOX_PANELID.TB_Simon3V3,
		Allegro = TOOLBOX_PANELID.TB_Allegro,
		Concord3 = TOOLBOX_PANELID.TB_Concord3,
		Simon3V3_6 = TOOLBOX_PANELID.TB_Simon3V3_6,
		Simon3V4 = TOOLBOX_PANELID.TB_Simon3V4,
		Simon3V5 = TOOLBOX_PANELID.TB_Simon3V5
	}
}
