/*
 * A menu strip that, while ClickThrough is on (the default), lets the click that activates an
 * inactive window also reach the menu.
 */
using System;
using System.Windows.Forms;

namespace CommonObjects
{
    public class MenuStripEx : MenuStrip
    {
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        public bool ClickThrough { get; set; }

        public MenuStripEx()
        {
            this.ClickThrough = true;
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so its reply can be checked; only an
            // activate-and-discard reply is changed to plain activate, which keeps the click.
            base.WndProc(ref m);
            if (this.ClickThrough &&
                m.Msg == WM_MOUSEACTIVATE &&
                m.Result == (IntPtr)MA_ACTIVATEANDEAT)
            {
                m.Result = (IntPtr)MA_ACTIVATE;
            }
        }
    }
}
