/*
 * A trace listener that shows trace output in a TextBox without blocking the thread that writes.
 * Writes only add to a buffer under a lock and set an event. A background thread waits for that
 * event, hands the buffer to the UI thread, then sleeps 340 ms so that bursts arrive in batches.
 * Disposing the TextBox stops the thread and removes the listener from Trace.Listeners.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;

namespace CommonObjects
{
    public class TextBoxTraceListener : TraceListener
    {
        const int MAX_TRACE_SIZE = 32768;
        ManualResetEvent m_evNewData = new ManualResetEvent(false);
        ManualResetEvent m_evStop = new ManualResetEvent(false);

        public TextBoxTraceListener(TextBox textBox)
        {
            this.m_Textbox = textBox;
            this.m_Textbox.MaxLength = 40960;
            this.m_Textbox.Disposed += m_Textbox_Disposed;
            this.m_UpdateThread = new Thread(UpdateThread);
            this.m_UpdateThread.IsBackground = true;
            this.m_UpdateThread.Start();
        }

        void AppendText(string text)
        {
            lock (m_traceLock)
            {
                m_trace += text;
                this.m_evNewData.Set();
            }
        }

        delegate void AppendTextDelegate(string text);
        /// <summary>
        /// When called from the worker thread, this re-posts itself to the UI thread with
        /// BeginInvoke, which does not wait. On the UI thread it moves the whole buffer into the
        /// box and resets the event under the same lock, so text added afterwards sets the event
        /// again and is not lost.
        /// </summary>
        void AppendTextBox(string text)
        {
            if (this.m_Textbox.InvokeRequired)
            {
                this.m_Textbox.BeginInvoke(new AppendTextDelegate(AppendTextBox), new object[] { text });
                return;
            }

            try
            {
                this.m_Textbox.SuspendLayout();

                // Once the box holds 32768 characters or more, the older half is dropped by
                // keeping the text from index 16384 on; for example, 40000 characters shrink to
                // 23616.
                if (this.m_Textbox.TextLength >= MAX_TRACE_SIZE)
                {
                    m_Textbox.Text = m_Textbox.Text.Substring(MAX_TRACE_SIZE / 2);
                }


                lock (m_traceLock)
                {
                    this.m_Textbox.Text += m_trace;
                    m_trace = "";
                    this.m_evNewData.Reset();
                }

                m_Textbox.SelectionStart = m_Textbox.Text.Length;
                m_Textbox.ScrollToCaret();
                this.m_Textbox.ResumeLayout();
            }
            catch (Exception) { }
        }


        void UpdateThread()
        {
            while (true)
            {
                int ev = WaitHandle.WaitAny(new WaitHandle[] { m_evNewData, m_evStop });

                if (ev == 1)
                    break; //m_evStop was triggered 

                AppendTextBox(m_trace.ToString());

                Thread.Sleep(340);

            }
        }

        public override void Write(string message)
        {
            AppendText(message);
        }

        public override void WriteLine(string message)
        {
            AppendText(message + Environment.NewLine);
        }


        void m_Textbox_Disposed(object sender, EventArgs e)
        {
            try
            {
                m_evStop.Set();
                Trace.Listeners.Remove(this);
            }
            catch (Exception) { }
        }

        TextBox m_Textbox;
        string m_trace = "";
        readonly object m_traceLock = new object();
        Thread m_UpdateThread = null;
    }
}
