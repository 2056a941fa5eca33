/*
 * Holds account and downloader values as plain get/set properties with no checks and no behaviour.
 * Every string starts as null, and the extension ID starts as -1.
 */
using System;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelSecurity
    {
        String m_sDownLoaderCode;         //Downloader code
        string m_sDealerCode;
        string m_sNewAccountNumber;       //new a/c number
        /// <summary>
        /// The password is stored as a plain string and DownloaderPassword returns it unchanged.
        /// </summary>
        string m_sDownloaderPassword;     //Downloader password
        /// <summary>
        /// This starts at -1 rather than 0, so a value that was never set can be told apart from a
        /// zero that was set.
        /// </summary>
        int m_sNewAccountExtId = -1;
        string m_sNewAccountExtNum;

        public String DealerCode
        {
            get { return m_sDealerCode; }
            set { m_sDealerCode = value; }
        }

        //Downloader code
        public String DownloaderCode
        {
            get { return m_sDownLoaderCode; }
            set { m_sDownLoaderCode = value; }
        }

        //new a/c number
        public String NewAccountNumber
        {
            get { return m_sNewAccountNumber; }
            set { m_sNewAccountNumber = value; }
        }

        public int NewAccountExtensionID 
        {
            get { return m_sNewAccountExtId; }
            set { m_sNewAccountExtId = value; }
        }

        public string NewAccountExtensionNumber 
        {
            get { return m_sNewAccountExtNum; }
            set { m_sNewAccountExtNum = value; }
        }


        //Downloader password
        public String DownloaderPassword
        {
            get { return m_sDownloaderPassword; }
            set { m_sDownloaderPassword = value; }
        }
    }
}
