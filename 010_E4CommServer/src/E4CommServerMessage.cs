/*
 * Serializable data holder pairing a UI command with a comm server name, a communicator guid and
 * an auto-redial setting that starts at 1.
 */
using System;

namespace E4CommServer
{
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class E4CommServerMessage
    {
        public E4CommServerMessage()
        {
        }

        public UI_COMMAND Command;

        public string CommServerName = "";

        public string CommunicatorInfoGuid = "";

        public int AutoRedial = 1;
    }
}
