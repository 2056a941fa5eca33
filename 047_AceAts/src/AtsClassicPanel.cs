namespace Ace.Ats
{
	/// <summary>
	/// A class representing classic control panel of type ATS.
	/// </summary>
	public class AtsClassicPanel : ClassicControlPanel
	{
		/// <summary>
		/// Creates new ATS control panel with supplied parameters.
		/// </summary>
		/// <param name="mode">An addressing mode.</param>
		/// <param name="address">A panel address.</param>
		public AtsClassicPanel(ClassicAddressingMode mode, int address) : base(
			CreateInternalClassicPanel(mode, address,
			0x41545334)) // 'ATS4'
		{
		}
	}
}
