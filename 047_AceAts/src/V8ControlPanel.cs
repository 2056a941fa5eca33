
/*
 * Classic control panel built from mode, address and one fixed constant.
 */
namespace Ace.Ats
{
    public class V8ControlPanel : ClassicControlPanel
    {
        public V8ControlPanel(ClassicAddressingMode mode, int address)
            : base(CreateInternalClassicPanel(mode, address, 0x43415638))
        {
        }
    }
}
