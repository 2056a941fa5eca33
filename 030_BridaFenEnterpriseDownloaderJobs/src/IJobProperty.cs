/*
 * Declares a cloneable key-value job property carrying an action plus protected and verified
 * flags.
 */
using System;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface IJobProperty : IKeyValuePair, ICloneable
    {
        RemotingJobServer.PROPERTYACTION Action { get; set; }
        bool IsProtected { get; set; }
        bool IsVerified { get; set; }
    }
}
