/*
 * Static fan-out for HTTP diagnostic messages. Each message goes to Trace first, then to every
 * registered ILogger in order of registration. A target that throws is skipped, so the remaining
 * targets still receive the message. The private constructor means the class is only ever used
 * through its static members.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using CommonObjects;
using System;

namespace EDUI
{
    public class HttpLogManager
    {
        private HttpLogManager() { }

        private static List<ILogger> s_logTargets = new List<ILogger>();

        public static void Add(ILogger logTarget)
        {
            s_logTargets.Add(logTarget);
        }

        public static void Clear()
        {
            s_logTargets.Clear();
        }

        public static int TargetCount
        {
            get { return s_logTargets.Count; }
        }

        public static void Write(LogLevel level, string message)
        {
            System.Diagnostics.Trace.WriteLine(message);

            for (int i = 0; i < s_logTargets.Count; i++)
            {
                try
                {
                    s_logTargets[i].Write(level, message);
                }
                catch (Exception)
                {
                    // nowhere to log to here
                }
            }
        }
    }
}
