/*
 * Hooks an existing control's window so that each incoming message with code 0x115 raises
 * OnScroll, with that control as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;



namespace E3JobServerUI 
{
     internal class MyListener : NativeWindow
    {
        protected Control ctrl;


        public MyListener(Control ctrl)
        {
            this.AssignHandle(ctrl.Handle);
            this.ctrl = ctrl;
        }


        public event EventHandler OnScroll;

        protected override void WndProc(ref Message m)
        {

            if (m.Msg == 0x115 && OnScroll != null) OnScroll(ctrl, new EventArgs());

            // Every message, including 0x115, still goes on to default handling, so the control
            // keeps behaving normally.
            base.WndProc(ref m);
        }
       


    }





}
