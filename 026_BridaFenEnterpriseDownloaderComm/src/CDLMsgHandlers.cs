namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// The downloader messages, keyed by name.
    /// </summary>
    public class CDLMsgHandlers : CMsgHandlers
    {
        /// <summary>
        /// Null for a name no message has.
        /// </summary>
        public new IMsgHandler this[string name]
        {
            get { return Contains(name) ? base[name] : null; }
        }

        /// <summary>
        /// The first registered message with this ID, or null.
        /// </summary>
        public CDLMsg GetMsgByID(CDL_Protocol.MESSAGES_ID messageID)
        {
            foreach (CDLMsg msg in this)
            {
                if (msg.MessageID == messageID)
                {
                    return msg;
                }
            }
            return null;
        }
    }
}
