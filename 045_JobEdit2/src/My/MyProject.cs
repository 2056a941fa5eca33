    /*
     * Provides per-thread, lazily created application, computer and user objects through static
     * properties; each getter creates its object on first access from a thread and returns that
     * same object on later calls from that thread.
     */
    using Microsoft.VisualBasic.ApplicationServices;
    using System;
    using System.Diagnostics;

namespace JobEdit2.My
{
    internal sealed class MyProject
    {
        /// <summary>
        /// Because of ThreadStatic, each thread sees its own copy of these fields, starting as
        /// null, so separate threads get separate instances.
        /// </summary>
        [ThreadStatic]
        private static MyApplication application;
        [ThreadStatic]
        private static MyComputer computer;
        [ThreadStatic]
        private static User user;

        public static MyApplication Application
        {
            // The debugger steps over this getter rather than into it.
            [DebuggerStepThrough]
            get
            {
                if (application == null)
                {
                    application = new MyApplication();
                }
                return application;
            }
        }

        public static MyComputer Computer
        {
            [DebuggerStepThrough]
            get
            {
                if (computer == null)
                {
                    computer = new MyComputer();
                }
                return computer;
            }
        }

        public static User User
        {
            [DebuggerStepThrough]
            get
            {
                if (user == null)
                {
                    user = new User();
                }
                return user;
            }
        }
    }
}
