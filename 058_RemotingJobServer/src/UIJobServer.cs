/*
 * Declares the UI-facing remoting interface, the UICOMMAND action codes and the serializable
 * snapshot classes a management window exchanges with the service. UIMessage bundles job rows,
 * comm-client rows and service counters, and UICommand names one job by cookie, ID, database and
 * panel type together with the action to apply. Collections and most strings start as empty
 * values, so a receiver can read a partly filled message without null checks.
 */
using System;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace RemotingJobServer
{
    public interface IUIJobServer
    {
	    void ExecUICommand(int lCommandType, [In]ref Object pvData);
    }
    
    public class UIJobServer : MarshalByRefObject, IUIJobServer
    {
        public UIJobServer()
        {
        }

        public void ExecUICommand(int lCommandType, [In]ref Object pvData)
        {
        }
    }

    /// <summary>
    /// Passed as int through UICommand.CommandType and ExecUICommand; the manager window sends
    /// 10, 20 and 30.
    /// </summary>
    public enum UICOMMAND : int
    {
        UICOMMAND_JOBCANCEL = 10,
        UICOMMAND_JOBPAUSE = 20,
        UICOMMAND_JOBRESUME = 30
    }

    [Serializable]
    [Obfuscation(Exclude=true)]
    [CLSCompliant(false)]
    public class UICommand
    {
        /// <summary>
        /// Declared int here, while UICommInfo.Cookie is uint.
        /// </summary>
        public int Cookie = 0;
        public int JobID = 0;
        public string DBName = "";
        public string PanelType = "";
        /// <summary>
        /// Holds a UICOMMAND value as an int, for example 20 to pause.
        /// </summary>
        public int CommandType = 0;
    }

    [Serializable]
    [Obfuscation(Exclude=true)]
    [CLSCompliant(false)] // as a result of uint params
    public class UIMessage
    {
        /// <summary>
        /// The arrays start empty rather than null, so an unfilled message still enumerates to zero
        /// rows.
        /// </summary>
        public UIJobInfo[] JobInfoList = new UIJobInfo[0];
        public UICommInfo[] CommInfoList = new UICommInfo[0];
        public UIServiceInfo ServiceInfo = new UIServiceInfo();
    }

    [Serializable]
    [Obfuscation(Exclude=true)]
    public class UIJobInfo
    {
        public int ID = 0;
        /// <summary>
        /// AnyServer and DBName start as null, unlike the other strings, which start as "".
        /// </summary>
        public string AnyServer;
        public string DBName;
        public string PanelType = "";
        public string Account = "";
        public string StartTime = "";
        public string StopTime = "";
        public string Status = "";
        public string Progress = "";
        public string CommServer = "";
        public string Owner = "";
    }

    [Serializable]
    [Obfuscation(Exclude=true)]
    [CLSCompliant(false)] // as a result of uint params
    public class UICommInfo
    {
        /// <summary>
        /// Holds the same uint cookie that logon assigns to a comm client.
        /// </summary>
        public uint Cookie = 0;
        public string UserName = "";
        public string CommNumber = "";
        public string CommType = "";
        public string CommName = "";
        public int JobCount = 0;
    }

    [Serializable]
    [Obfuscation(Exclude=true)]
    public class UIServiceInfo
    {
        /// <summary>
        /// Every counter starts at zero, so counts that are never set read as zero.
        /// </summary>
        public int CommListCount = 0;
        public int WaitingJobCount = 0;
        public int ProcessingJobCount = 0;
        public int JobInfoCount = 0;
        public int StayOnlineJobCount = 0;
        public int CommInfoObjectCount = 0;
        public int SaveJobCount = 0;
    }
}
