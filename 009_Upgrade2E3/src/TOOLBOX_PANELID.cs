/*
 * Names Toolbox panel type ids, the input values for Common.GetE3PanelTypeID.
 */
namespace Upgrade2E3
{
	public class TOOLBOX_PANELID
	{
		public const int TB_Simon2				= 21;
		public const int TB_ConcordExpress		= 25;
		public const int TB_Simon3V3			= 29;
		public const int TB_Allegro				= 30;
		public const int TB_Concord3			= 33;
		public const int TB_Simon3V3_6			= 37;
		public const int TB_Simon3V4			= 38;
		public const int TB_Simon3V5			= 39;
	}
}
