/*
 * Declares two data classes, one per account and one for connection configuration, each holding
 * only public auto-properties with no behaviour. Every int starts at 0 and every string at null
 * until set, so readers cannot tell an unset number from a real zero.
 */
using System;
using System.Xml.Serialization;

namespace __UIWorkFlow
{
    /// <summary>
    /// Per-account values, combining identifiers, network endpoint, status strings and device
    /// identifiers.
    /// </summary>
    public class CTAMAccount
    {
        public int TAM_AccountID { get; set; }

        public int EDSAccountPKID { get; set; }

        public int T1M_InventoryID { get; set; }

        public string CentralStationIP { get; set; }

        public int CentralStationPort { get; set; }

        public int CSCO_ID { get; set; }

        public String EDSSMSStatus { get; set; }

        public String TAMSMSStatus { get; set; }

        public String EDSTCPStatus { get; set; }
        
        public String TAMTCPStatus { get; set; }

        public String MacAddress { get; set; }

        public String SerialNumber { get; set; }

        public String ICCID { get; set; }

        public String IMEI { get; set; }

        public String MSISDNPhoneNumber { get; set; }

        public String T1MEncryptionKey { get; set; }

        public int T1MStatus { get; set; }

        public int T1MActivationStatus { get; set; }

        public int T1MConfigGroupID { get; set; }
    }

    /// <summary>
    /// Server names, ports and access point names used as configuration, with no checks on the
    /// values.
    /// </summary>
    public class CTAMConfiguration
    {
        public int TAM_ConfigID { get; set; }

        public String EDSServerName { get; set; }

        public int EDSPortNumber { get; set; }

        public String TAMServerName { get; set; }

        public int TAMPortNumber { get; set; }

        public String TAMWebServiceServerName { get; set; }

        public int TAMWebServicePortNumber { get; set; }

        public int DeviceType { get; set; }

        public String PrimaryAPN { get; set; }

        public String SecondaryAPN { get; set; }

        public String ISPKSPartnerName { get; set; }

        public String ISPKSPartnerIdentity { get; set; }
    }
}
