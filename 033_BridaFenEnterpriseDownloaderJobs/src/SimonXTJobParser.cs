/*
 * Converts one panel family's job properties between the database form and the panel form.
 * ConvertDatabaseValuesToProperties runs the base conversion, then prunes properties by firmware
 * version and OEM result, converts sensors and events, can rewrite the installer code, and can add
 * a display flag. ConvertPropertiesToDatabaseValues converts sensors and events back, turns stored
 * error flags into a job status, and hands off to the base class. The nested sensor and event
 * classes carry the panel-specific field layouts. SimonSensors and SimonXTEvents hold those
 * objects between the two passes, and the reverse pass reads them back by index, so both passes
 * must run on the same parser instance with the forward pass first. PropertyErrors and
 * m_ErrorSensorProps collect problems during the forward pass, and CheckIfAddingError reads them
 * at the end of the reverse pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using E4CSRes;
using DeviceMap;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
   /// <summary>
   /// Property keys throughout are built as PanelType.ID + "." + a DBID below. Indexed groups add
   /// the slot number in parentheses, so sensor 3's ID key ends in ".36(3).302".
   /// </summary>
   public class SimonXTJobParser : Simon3JobParser
   {
      // SimonXT Constants 
      protected const int SIMONXTEMEA_EVENTCOUNT = 250;
      /// <summary>
      /// Number of event slots walked by both event loops,
      /// ConvertEventBasePropertiesToDatabaseValues and ConvertEventDatabaseValuesToBaseProperties,
      /// as indexes 0 to 99.
      /// </summary>
      protected const int SIMONXT_EVENTCOUNT = 100;

      /// <summary>
      /// Counts of repeated entries. A loop using one of these walks indexes 0 to count-1, and
      /// those indexes appear in parentheses in the keys.
      /// </summary>
      protected const int SIMONXT_OPTIONCOUNT = 97;
      /// <summary>
      /// DeleteOEMCodeProtectedItems loops over indexes 0 to 3 with this count, removing phone
      /// number, phone type and combined mode keys for each index.
      /// </summary>
      protected const int SIMONXT_CSPHONECOUNT = 4;
      /// <summary>
      /// Used as the loop count both for the network recipient IP keys and for the daylight saving
      /// adjustment keys, so both groups are read at indexes 0 and 1.
      /// </summary>
      protected const int SIMONXT_ENETCOUNT = 2;
      /// <summary>
      /// SensorCount returns this value, so it sizes the sensor list and every per-sensor loop. It
      /// is also the upper bound of sensor event descriptions (1 to 40) in the event rules, and it
      /// is the key of one group translation entry.
      /// </summary>
      protected const int SIMONXT_SENSORCOUNT = 40;
      /// <summary>
      /// Number of text tokens per sensor, walked by the inner loop of RemoveOrChangeMiscItems. Its
      /// value 16 is also passed as the number base in ConcatenateIPAddresses, which makes that
      /// parse hexadecimal.
      /// </summary>
      protected const int SIMONXT_SENSORTEXT_TOKENCOUNT = 16;
      /// <summary>
      /// Count of light units; no loop in this class reads it.
      /// </summary>
      protected const int SIMONXT_LIGHTUNITCOUNT = 8;

      /// <summary>
      /// Key fragments appended after PanelType.ID + "."; a fragment that contains a dot already
      /// names a sub-field. The first six are the single-value keys deleted by
      /// DeleteOEMCodeProtectedItems.
      /// </summary>
      protected const string SIMONXT_DLPHONE = "20032.71";
      protected const string SIMONXT_DLPHONETYPE = "20032.70";
      protected const string SIMONXT_DLCODE = "110";
      /// <summary>
      /// The installer code update reads the panel's code length from this key before falling back
      /// to a job setting.
      /// </summary>
      protected const string SIMONXT_CODELEN = "20049.74";
      protected const string SIMONXT_DEALERCODE = "20049.111";
      /// <summary>
      /// The installer code update writes the padded code to this key, creating the property if
      /// absent.
      /// </summary>
      protected const string SIMONXT_INSTALLERCODE = "20049.112";
      /// <summary>
      /// The installer code update reads this property as the source of the code; it is also
      /// removed when the OEM result is ANALYZE_EQUAL.
      /// </summary>
      protected const string SIMONXT_PANELACCOUNT = "113";
      protected const string SIMONXT_PHONELOCK = "114";

      /// <summary>
      /// Group and field ids for the indexed central station phone keys, combined as ID.52(i).51
      /// and ID.52(i).53.
      /// </summary>
      protected const string SIMONXT_CSPHONES = "52";
      protected const string SIMONXT_CS_PHONENUMBER = "51";
      protected const string SIMONXT_CS_PHONETYPE = "53"; //001 = set PhoneMod.212(x) to 0 for send all, 1 = set PhoneMod.212(x) to 3 for single receiver
      /// <summary>
      /// These keys already contain their index. DeleteOEMCodeProtectedItems builds the same
      /// strings from DBID_SIMONXT_PHONECOMMMODESMAIN, the index in parentheses, and
      /// DBID_SIMONXT_PHONECOMMMODESCOMBINED.
      /// </summary>
      protected const string SIMONXT_CS1_PHONEMOD = "20201(0).212";
      protected const string SIMONXT_CS2_PHONEMOD = "20201(1).212";
      protected const string SIMONXT_CS3_PHONEMOD = "20201(2).212";   // SimonXT extension
      protected const string SIMONXT_CS4_PHONEMOD = "20201(3).212";   // SimonXT extension


      // SimonXT DBIDs    
      protected const string DBID_SIMONXT_SENSORS = "36";
      /// <summary>
      /// Sub-field ids under DBID_SIMONXT_SENSORS, combined as ID.36(i).sub. The three sensor
      /// conversion methods read and write only keys of this shape.
      /// </summary>
      protected const string DBID_SIMONXT_SENSOR_PROGRAMMED = "300";
      protected const string DBID_SIMONXT_SENSOR_DEVICEGROUP = "301";
      protected const string DBID_SIMONXT_SENSOR_ID = "302";
      protected const string DBID_SIMONXT_SENSOR_X10UNIT = "303";
      protected const string DBID_SIMONXT_SENSOR_ALARMINPUT = "304";
      protected const string DBID_SIMONXT_SENSOR_QUICKSUPERVISION = "305";
      /// <summary>
      /// Encryption key, device type and trigger value are also addressed under the sensors group
      /// (ID.36(i).45 and so on). The reverse pass consumes them and the forward pass recreates
      /// them.
      /// </summary>
      protected const string DBID_SIMONXT_ENCRYPTIONKEY = "45";
      protected const string DBID_SIMONXT_DEVICETYPE = "46";
      protected const string DBID_SIMONXT_TRIGGERVALUE = "47";
      /// <summary>
      /// Sensor text uses two indexes, ID.37(i).310(j). SendSensorTextGroupFix matches the same
      /// shape with a literal regular expression, so changing these ids means changing that pattern
      /// too.
      /// </summary>
      protected const string DBID_SIMONXT_SENSORTEXT = "37";
      protected const string DBID_SIMONXT_SENSOR_TEXTTOKEN = "310";

      protected const string DBID_SIMONXT_FIREENABLED = "17";
      protected const string DBID_SIMONXT_PHONTEST_NEXTDATE = "164";
      /// <summary>
      /// Unlike its neighbours this id is a name rather than a number, so its key has the form
      /// ID.NextPhoneTestEMEA50.
      /// </summary>
      protected const string DBID_SIMONXT_PHONTEST_NEXTDATEEMEA50 = "NextPhoneTestEMEA50";

      /// <summary>
      /// Database-side event keys, combined as ID.20240(n).field for event slot n.
      /// </summary>
      protected const string DBID_SIMONXT_EVENTS = "20240";
      protected const string DBID_SIMONXT_EVENT_TIME = "181";
      protected const string DBID_SIMONXT_EVENT_DATE = "182";
      protected const string DBID_SIMONXT_EVENT_DESC = "183";
      protected const string DBID_SIMONXT_EVENT_USERNUMBER = "184";
      protected const string DBID_SIMONXT_EVENT_CHANNELDATA = "185";
      protected const string DBID_SIMONXT_EVENT_CS_REPORTED = "186";
      /// <summary>
      /// Key without an index, ID.DaysSincePowerUp. A single property serves every event slot, and
      /// the reverse pass carries its value from slot to slot.
      /// </summary>
      protected const string DBID_SIMONXT_EVENT_DAYSSINCEPOWERUPSTRING = "DaysSincePowerUp"; // local variable

      // This will be a list of event properties of form 20200.Events.Event100.SensorID - essential for future upload expansion
      protected const string DBID_SIMONXT_EVENT_100 = "Events_100";
      protected const string DBID_SIMONXT_EVENT_100_EVENTDESC = "SensorID_100";
      protected const string DBID_SIMONXT_EVENT_100_CHANNELDATA = "ChannelData_100";
      protected const string DBID_SIMONXT_EVENT_100_REPORT = "Report_100";
      protected const string DBID_SIMONXT_EVENT_100_DATE = "Date_100";
      /// <summary>
      /// High bits of the day count. CalculateEventDate shifts this value left by 3 and ORs the
      /// Date byte into it.
      /// </summary>
      protected const string DBID_SIMONXT_EVENT_100_DATEHIBYTE = "DateHiByte_100";
      protected const string DBID_SIMONXT_EVENT_100_TIME = "EventTime_100";
      protected const string DBID_SIMONXT_EVENT_100_USERNUM = "UserNumber_100";
      
      /// <summary>
      /// Key names for the 250-slot event layout, whose values
      /// ConvertEvent250PanelValuesToDatabaseValues and CalculateEvent250Date decode.
      /// </summary>
      protected const string DBID_SIMONXT_EVENT_250 = "Events_250";
      protected const string DBID_SIMONXT_EVENT_250_EVENTDESC = "SensorID_250";
      protected const string DBID_SIMONXT_EVENT_250_CHANNELDATA = "ChannelData_250";
      protected const string DBID_SIMONXT_EVENT_250_REPORT = "Report_250";
      protected const string DBID_SIMONXT_EVENT_250_DATE = "Date_250";
      protected const string DBID_SIMONXT_EVENT_250_DATEHIBITS = "Date_HiBits250";
      protected const string DBID_SIMONXT_EVENT_250_USERNUM = "UserNumber_250";

      /// <summary>
      /// Selectors for RemoveOrChangeMiscItems; DeletePropertiesDueToVersion passes the upload
      /// value.
      /// </summary>
      protected const int SIMONXT_REMOVEPROPACTION = 0;
      protected const int SIMONXT_UPLOADPROPACTION = 1;

      /// <summary>
      /// Phone communication mode keys, indexed as ID.20201(i).field.
      /// </summary>
      protected const string DBID_SIMONXT_PHONECOMMMODESMAIN = "20201";
      protected const string DBID_SIMONXT_PHONECOMMMODESCOMBINED = "212";
      protected const string DBID_SIMONXT_PHONECOMMMODESCOMBINEDSTRING = "CombinedOldRptChannel";
      protected const string DBID_SIMONXT_PHONECOMMMODESCHANNEL = "213";
      protected const string DBID_SIMONXT_PHONECOMMMODESPROTOCOL = "214";
      protected const string DBID_SIMONXT_PHONECOMMMODESEVENTS = "215";

      /// <summary>
      /// Network communication mode keys, indexed as ID.20202(i).field.
      /// </summary>
      protected const string DBID_SIMONXT_ENETCOMMMODESMAIN = "20202";
      protected const string DBID_SIMONXT_ENETCOMMMODESCHANNEL = "220";
      protected const string DBID_SIMONXT_ENETCOMMMODESPROTOCOL = "221";
      protected const string DBID_SIMONXT_ENETCOMMMODESEVENTS = "222";


      // Status DBIDs
      protected const string DBID_SIMONXT_ARMCOMMANDMAIN = "100000";
      /// <summary>
      /// The arm command key is ID.100000.100001; AddedPartitionStatusesIfArming reads it to decide
      /// whether to add partition status placeholders.
      /// </summary>
      protected const string DBID_SIMONXT_ARMCOMMAND = "100001";

      /// <summary>
      /// Group id for the main status keys listed below it.
      /// </summary>
      protected const string DBID_SIMONXT_MAINSTATUS = "50000";

      protected const string DBID_SIMONXT_LASTARMSTATUS = "100005";
      protected const string DBID_SIMONXT_ARMSTATUS = "100006";
      protected const string DBID_SIMONXT_LOWBATTSTATUS = "100007";
      protected const string DBID_SIMONXT_BOXTAMPERSTATUS = "100008";
      protected const string DBID_SIMONXT_SIREN1FAILSTATUS = "100009";
      protected const string DBID_SIMONXT_PHONELINECUTSTATUS = "100010";
      protected const string DBID_SIMONXT_LINESEIZURESTATUS = "100011";
      protected const string DBID_SIMONXT_DOWNLOADSESSIONSTATUS = "100012";
      protected const string DBID_SIMONXT_LISTENINACTIVESTATUS = "100013";
      protected const string DBID_SIMONXT_FAILTOCOMMSTATUS = "100014";
      protected const string DBID_SIMONXT_LOSSOFTIMESTATUS = "100015";
      protected const string DBID_SIMONXT_ACFAILSTATUS = "100016";
      protected const string DBID_SIMONXT_PROGRAMMODESTATUS = "100017";
      protected const string DBID_SIMONXT_SIRENONSTATUS = "100018";
      protected const string DBID_SIMONXT_FIRESIRENONSTATUS = "100019";
      protected const string DBID_SIMONXT_WALKTESTSTATUS = "100020";
      protected const string DBID_SIMONXT_RFINTERFERSTATUS = "100021";
      protected const string DBID_SIMONXT_SIREN2FAILSTATUS = "100022";
      protected const string DBID_SIMONXT_COVEROPENSTATUS = "100023";

      /// <summary>
      /// Partition status keys, ID.50010.field. AddedPartitionStatusesIfArming adds each one that
      /// is missing as a REMOVE property with a null value.
      /// </summary>
      protected const string DBID_SIMONXT_PARTSTATUS = "50010";
      protected const string DBID_SIMONXT_PARTARMEDSTATUS = "50011";
      protected const string DBID_SIMONXT_PARTINSTANTSTATUS = "50012";
      protected const string DBID_SIMONXT_PARTREADYSTATUS = "50013";
      protected const string DBID_SIMONXT_PARTRECENTCLOSESTATUS = "50014";
      protected const string DBID_SIMONXT_PARTKEYPADSTATUS = "50015";
      protected const string DBID_SIMONXT_PARTFIRESTATUS = "50016";
      protected const string DBID_SIMONXT_PARTFIRETROUBLESTATUS = "50017";
      protected const string DBID_SIMONXT_PARTALARMSTATUS = "50018";
      protected const string DBID_SIMONXT_PARTAUDALARMSTATUS = "50019";
      protected const string DBID_SIMONXT_PARTENTRYGUARDSTATUS = "50020";
      protected const string DBID_SIMONXT_PARTCHIMESTATUS = "50021";
      protected const string DBID_SIMONXT_PARTENTRYDELAYSTATUS = "50022";
      protected const string DBID_SIMONXT_PARTEXITDELAYSTATUS = "50023";
      protected const string DBID_SIMONXT_PARTEXITERRORSTATUS = "50024";
      protected const string DBID_SIMONXT_PARTLASTUSERSTATUS = "50025";

      /// <summary>
      /// Per-zone bypass command key, ID.100050(i).100051, read for every sensor index by
      /// AddedZoneStatusIfBypassing.
      /// </summary>
      protected const string DBID_SIMONXT_ZONEBYPASSCMDMAIN = "100050";
      protected const string DBID_SIMONXT_ZONEBYPASSCMD = "100051";

      /// <summary>
      /// Per-zone status keys, ID.50030(i).field. They are added as null REMOVE placeholders when a
      /// zone's bypass command is not 2.
      /// </summary>
      protected const string DBID_SIMONXT_ZONESTATUSMAIN = "50030";
      protected const string DBID_SIMONXT_ZONESTATUSNOTRESTORED = "50031";
      protected const string DBID_SIMONXT_ZONESTATUSBYPASS = "50032";
      protected const string DBID_SIMONXT_ZONESTATUSTAMPER = "50033";
      protected const string DBID_SIMONXT_ZONESTATUSLOWBATT = "50034";
      protected const string DBID_SIMONXT_ZONESTATUSLOST = "50035";
      protected const string DBID_SIMONXT_ZONESTATUSINALARM = "50036";

      /// <summary>
      /// Reporting option keys; no method in this class reads them.
      /// </summary>
      protected const string DBID_SIMONXT_REPORTOPTSMAIN = "20200";
      protected const string DBID_SIMONXT_REPORTOPTSRFSUPRESTORE = "225";

      /// <summary>
      /// Download enable keys for the two panel variants.
      /// </summary>
      protected const string DBID_SIMONXT_SECURITY_DLENABLE = "120";
      protected const string DBID_SIMONXT_SECURITY_DLENABLEEMEA50 = "123";

      protected const string DBID_SIMONXT_PHONEOPT_LINECUTDETECT = "93";

      /// <summary>
      /// System option keys. Only the hardware input 1 function key is checked, in
      /// RemoveOrChangeMiscItems, where values above 5 other than 0xFF are dropped.
      /// </summary>
      protected const string DBID_SIMONXT_SYSTEMOPTMAIN = "400";
      protected const string DBID_SIMONXT_SYSTEMOPTEUROCOMPLIANCE = "236";
      protected const string DBID_SIMONXT_SYSTEMOPTHWIN2FUNCTION = "238";
      protected const string DBID_SIMONXT_SYSTEMOPTHWIN1FUNCTION = "237";

      protected const string DBID_SIMONXT_SIRENOPTEXTSIRENDELAY = "134";

      /// <summary>
      /// Timer keys; no method in this class reads them.
      /// </summary>
      protected const string DBID_SIMONXT_TIMERTROUBLECHECK = "166";
      protected const string DBID_SIMONXT_TIMERNOACTIVITY = "149";
      protected const string DBID_SIMONXT_TIMERNOACTIVTYEMEA = "167";


      /// <summary>
      /// Date format keys under group 420.
      /// </summary>
      protected const string DBID_SIMONXT_DATEFORMATMAIN = "420";
      protected const string DBID_SIMONXT_DATEFORMATVIEW = "421";
      protected const string DBID_SIMONXT_DATEFORMATSEPARATOR = "422";
      protected const string DBID_SIMONXT_DATEFORMATYEAR = "423";
      protected const string DBID_SIMONXT_DATEFORMATMONTH = "424";
      protected const string DBID_SIMONXT_DATEFORMATDAYOFWEEK = "425";

      /// <summary>
      /// Daylight saving keys, ID.440(i).field. Only the time adjustment field is converted, by the
      /// two system option methods.
      /// </summary>
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSMAIN = "440";
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSWEEKOFMONTH = "441";
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSWEEKDAY = "442";
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSMONTH = "443";
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSTIME = "444";
      protected const string DBID_SIMONXT_DAYLIGHTSAVINGSTIMEADJUSTMENT = "445";


      /// <summary>
      /// GSM configuration keys; the GSM hooks in this class have empty bodies.
      /// </summary>
      protected const string DBID_SIMONXT_GSMCONFIG_SIMCODE    = "320";
      protected const string DBID_SIMONXT_GSMCONFIG_OPERATOR   = "321";
      protected const string DBID_SIMONXTEMEA_GSMCONFIG_SIMPUK = "322";

      /// <summary>
      /// Ethernet general keys under group 500. The static IP, router and subnet values are
      /// converted between dotted decimal and packed hex, and the MAC value between dashed and
      /// plain form.
      /// </summary>
      protected const string DBID_SIMONXT_ETHCONFIG_GENMAIN        = "500";
      protected const string DBID_SIMONXT_ETHCONFIG_GENDHCPUSAGE   = "501";
      protected const string DBID_SIMONXT_ETHCONFIG_GENLINENUM     = "502";
      protected const string DBID_SIMONXT_ETHCONFIG_GENSTATIPADDR  = "506";
      protected const string DBID_SIMONXT_ETHCONFIG_GENSTATROUTADDR= "507";
      protected const string DBID_SIMONXT_ETHCONFIG_GENSTATSUBNETNASK="508";
      protected const string DBID_SIMONXT_ETHCONFIG_GENMACADDR     = "509";

      /// <summary>
      /// Network recipient keys, ID.520(i).field; only the address field is converted.
      /// </summary>
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECIPMAIN        = "520";
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECIPADDR        = "521";
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECNUM           = "522";
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECPOLL          = "523";
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECPORT          = "524";
      protected const string DBID_SIMONXT_ETHCONFIG_NETRECENCRYPTTYPE   = "525";

      /// <summary>
      /// Connection keys under group 560. The main and ping IP addresses are converted the same way
      /// as the static addresses.
      /// </summary>
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN        = "560";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNSERVERKEY   = "561";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNPANELREG    = "562";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNDEALERID    = "563";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNMAINIPADDR  = "564";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNMAINPORT    = "565";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNPINGIPADDR  = "566";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNPINGPORT    = "567";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNPINGPERIOD  = "568";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNPINGPAGE    = "569";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNMAINPAGE    = "570";
      protected const string DBID_SIMONXT_ETHCONFIG_PREMCONNREGPAGE     = "571";


      // Sensor Class to manage Community JobParser Sensor Conversion
      protected class CSimonXTSensor : Simon3JobParser.CSimon3Sensor
      {
         // First character of the panel's sensor ID string, which tells its layout.
         protected const string SENSOR_NULL_AND_WEAK_ENCRYPTED_ONEWAY = "0";
         /// <summary>
         /// ParseSensorIDFromDatabase reads the layouts with lead characters 0, 1, 2 and 4.
         /// CalculateSensorIDForDatabase writes 0, 1, 2, 3 or 4, chosen from the encryption key and
         /// device type.
         /// </summary>
         protected const string SENSOR_WEAKLY_ENCRYPTED_ONEWAY_EMEA = "1";
         protected const string SENSOR_WEAKLY_ENCRYPTED_ONEWAY = "2";
         protected const string SENSOR_NULL_AND_WEAK_ENCRYPTED_TWOWAY = "3";
         protected const string SENSOR_ENCRYPTED_9DIGITS_ONEWAY = "4";

         /// <summary>
         /// New sensors start with the null device type as trigger value and a filled group table,
         /// so InitSensorArray gets usable objects without further setup.
         /// </summary>
         public CSimonXTSensor()
         {
            m_TriggerValue = SENSOR_NULL_DEVICETYPE;

            InitGroups();
         }

         #region Overrides

         /// <summary>
         /// Fills m_GroupTranslator with one entry per panel group number. Numbers with no entry,
         /// such as 11, 12, 30, 31, 33 and 42, have no translation here. Key 255 maps to 0.
         /// </summary>
         public override void InitGroups()
         {
            m_GroupTranslator.Add( 0, 6899 );
            m_GroupTranslator.Add( 1, 2803 );
            m_GroupTranslator.Add( 2, 1053424 );
            m_GroupTranslator.Add( 3, 1049328 );
            m_GroupTranslator.Add( 4, 6897 );
            m_GroupTranslator.Add( 5, 6901 );
            m_GroupTranslator.Add( 6, 2801 );
            m_GroupTranslator.Add( 7, 2805 );
            m_GroupTranslator.Add( 8, 7155 );
            m_GroupTranslator.Add( 9, 39923 );
            m_GroupTranslator.Add( 10, 47955 );
            m_GroupTranslator.Add( 13, 15187 );
            m_GroupTranslator.Add( 14, 23411 );
            m_GroupTranslator.Add( 15, 23155 );
            m_GroupTranslator.Add( 16, 23347 );
            m_GroupTranslator.Add( 17, 23091 );
            m_GroupTranslator.Add( 18, 154163 );
            m_GroupTranslator.Add( 19, 39731 );
            m_GroupTranslator.Add( 20, 39475 );
            m_GroupTranslator.Add( 21, 6643 );
            m_GroupTranslator.Add( 22, 39411 );
            m_GroupTranslator.Add( 23, 6641 );
            m_GroupTranslator.Add( 24, 6649 );
            m_GroupTranslator.Add( 25, 5120 );
            m_GroupTranslator.Add( 26, 7154 );
            m_GroupTranslator.Add( 27, 4592 );
            m_GroupTranslator.Add( 28, 4336 );
            m_GroupTranslator.Add( 29, 7152 );
            m_GroupTranslator.Add( 32, 240 );
            m_GroupTranslator.Add( 34, 7153 );
            m_GroupTranslator.Add( 35, 39539 );
            m_GroupTranslator.Add( 36, 72691 );
            m_GroupTranslator.Add( 37, 266240 );
            m_GroupTranslator.Add( 38, 531440 );
            m_GroupTranslator.Add( 39, 2547 );
            // This key is written through SIMONXT_SENSORCOUNT, so changing that constant moves
            // this group entry as well.
            m_GroupTranslator.Add( SIMONXT_SENSORCOUNT, 5376 );
            m_GroupTranslator.Add( 41, 6707 );
            m_GroupTranslator.Add( 43, 2102272 );
            m_GroupTranslator.Add( 255, 0 );
         }

         /// <summary>
         /// Left empty on purpose for the parameterless form. The forward sensor pass calls the
         /// three-argument overload with the UI version, the actual version and the panel ID.
         /// </summary>
         public override void ConvertSensorDatabaseValuesToPanelValues()
         {
         }

         /// <summary>
         /// Adds nothing to the base conversion; the reverse sensor pass calls this after loading
         /// device type, key, group, X10 unit and alarm input into the sensor.
         /// </summary>
         public override void ConvertSensorPanelValuesToDatabaseValues()
         {
            base.ConvertSensorPanelValuesToDatabaseValues();
         }

         /// <summary>
         /// Splits the panel's sensor ID string into DeviceType, a six-character SensorID and
         /// EncryptionKey. The first character picks the layout, and the total length must match
         /// that layout. It returns false, leaving fields as they were, for an empty ID, an unknown
         /// first character or a wrong length.
         /// </summary>
         protected override bool ParseSensorIDFromDatabase()
         {
            // Alarm input defaults to 0 unless the field already holds a byte. Its decimal text
            // becomes the last character of the rebuilt ID, one character for values 0 to 9.
            byte alarmInput = 0;
            if (AlarmInput is byte)
               alarmInput = Convert.ToByte(AlarmInput);

            int length = SensorID.ToString().Length;

            // An empty ID returns false before any Substring call can fail.
            if (length <= 0) return false;

            string firstChar = SensorID.ToString().Substring(0, 1);
            string val = SensorID.ToString();
            switch (firstChar)
            {
               case SENSOR_NULL_AND_WEAK_ENCRYPTED_ONEWAY:       // null device type and weak encryption
                  {
                     // The 8-character form reverses the three byte pairs after the two lead
                     // characters. For example, "00AABBCC" gives SensorID "CCBBAA", the null
                     // device type, the null key and alarm input 0.
                     if (length == 8)
                     {
                        DeviceType = SENSOR_NULL_DEVICETYPE;
                        SensorID = val.Substring(6, 2);
                        SensorID += val.Substring(4, 2);
                        SensorID += val.Substring(2, 2);
                        EncryptionKey = SESNOR_NULL_ENCRYPTION_KEY;
                        AlarmInput = (byte)0;
                     }
                     else if (length == 13)
                     {
                        // strongly encrypted with a device type
                        DeviceType = val.Substring(1, 2);
                        // In the 13-character form, the two characters after the device type, then
                        // the strongly encrypted marker and the alarm input digit, form the ID.
                        // The last eight characters are the key.
                        SensorID = val.Substring(3, 2);
                        SensorID += SENSOR_STRONGLY_ENCRYPTED_ONEWAY_EMEA;
                        SensorID += alarmInput.ToString();
                        EncryptionKey = val.Substring(5, 8);
                     }
                     else
                        return false;
                  }
                  break;
               // Layout 1, for example "105ABCDE" with alarm input 3, gives DeviceType "05",
               // SensorID "ABCDE3" and the null encryption key.
               case SENSOR_WEAKLY_ENCRYPTED_ONEWAY_EMEA:
                  if (length != 8)
                     return false;
                  DeviceType = val.Substring(1, 2);
                  SensorID = val.Substring(3, 5);
                  SensorID += alarmInput.ToString();
                  EncryptionKey = SESNOR_NULL_ENCRYPTION_KEY;
                  break;
               // Same 8-character form as layout 1; only the restored key differs, the weakly
               // encrypted constant instead of the null key.
               case SENSOR_WEAKLY_ENCRYPTED_ONEWAY:
                  if (length != 8)
                     return false;
                  DeviceType = val.Substring(1, 2);
                  SensorID = val.Substring(3, 5);
                  SensorID += alarmInput.ToString();
                  EncryptionKey = SENSOR_WEAKLYENCRYPTEDKEY;
                  break;
               // Layout 4 needs 16 characters: lead, two of device type, five of ID and eight of
               // key. "405ABCDE12345678" with alarm input 3 gives DeviceType "05", SensorID
               // "ABCDE3" and key "12345678".
               case SENSOR_ENCRYPTED_9DIGITS_ONEWAY:
                  if (length != 16)
                     return false;
                  DeviceType = val.Substring(1, 2);
                  SensorID = val.Substring(3, 5);
                  SensorID += alarmInput.ToString();
                  EncryptionKey = val.Substring(8, 8);
                  break;
               default:
                  return false; // can't reconcile the sensor id to the database, so return false
            }
            return true;
         }

         /// <summary>
         /// Inverse of ParseSensorIDFromDatabase. It requires a six-character SensorID, takes the
         /// last character as a hex digit into AlarmInput, and builds the panel string with the
         /// layout chosen by the encryption key and device type. On success SensorID holds the
         /// panel string and the method returns true; any other length returns false unchanged.
         /// </summary>
         protected override bool CalculateSensorIDForDatabase()
         {
            string val = "";

            // Precondition: every branch below cuts the ID at fixed positions, so only exactly six
            // characters are accepted.
            if (6 != SensorID.ToString().Length)
               return false;

            string version = SensorID.ToString();

            // if not encrypted at all
            if (VariantTools.VariantIsBlankString(EncryptionKey))
            {
               // if not encrypted and null devicetype send as NULL and weak encryption
               if (VariantTools.VariantIsBlankString(DeviceType))
               {
                  // No key and no device type. "CCBBAA" becomes "0" + "0" + "AA" + "BB" + "CC" =
                  // "00AABBCC", which the 8-character case of the parser reverses back to
                  // "CCBBAA".
                  val = SENSOR_NULL_AND_WEAK_ENCRYPTED_ONEWAY;
                  val += "0"; // line 3
                  val += version.Substring(4, 2);  // line 2
                  val += version.Substring(2, 2);  // line 2
                  val += version.Substring(0, 2);  // line 1
                  AlarmInput = (byte)0;
               }
               else//else not encrypted but has device type use Weakly encrypted and null encryption key
               {
                  // No key but a device type. "ABCDE3" with type "05" becomes "105ABCDE" and sets
                  // AlarmInput to 3. Convert.ToByte with base 16 throws FormatException if the
                  // last character is not a hex digit.
                  val = SENSOR_WEAKLY_ENCRYPTED_ONEWAY_EMEA;
                  val += DeviceType.ToString();  // last 2 of 3
                  val += version.Substring(0, version.Length-1);
                  AlarmInput = Convert.ToByte(version.Substring(5, 1), 16);
               }
            }
            else if (EncryptionKey.ToString() == SENSOR_WEAKLYENCRYPTEDKEY) // if old encryption key send as weakly encrypted and null encryption key
            {
               // Same form as the branch above, but marked with layout 2 because the key equals
               // the weakly encrypted constant.
               val = SENSOR_WEAKLY_ENCRYPTED_ONEWAY;
               val += DeviceType.ToString();  // last 2 of 3
               val += version.Substring(0, version.Length - 1);
               AlarmInput = Convert.ToByte(version.Substring(5, 1), 16);
            }
               // if strongly encrypted, null devicetype set as that
               // this is where BRARANIX Strongly encrypted with nonnull device type would be deciphered and set to the emea version
               // Since BRARANIX does not need it, and it is more work to prevent the panel from putting them in the value, no action here.
            else if (version.Substring(2, 4) == SENSOR_STRONGLY_ENCRYPTED_ONEWAY)
            {
               // When characters 2 to 5 of the ID equal the strongly encrypted marker, only the
               // first two ID characters are sent, followed by the key. The result's length
               // therefore depends on the key's length.
               val = SENSOR_NULL_AND_WEAK_ENCRYPTED_TWOWAY;
               val += DeviceType.ToString();  // last 2 of 3
               val += version.Substring(0, 2);
               val += EncryptionKey.ToString();  // last 8 of 9
               AlarmInput = Convert.ToByte(version.Substring(5, 1), 16);
            }// else device type is not null, but it IS encrypted, so send as encrypted
            else
            {
               // Remaining case, a real key with a device type. "ABCDE3", type "05" and key
               // "12345678" give "405ABCDE12345678", the 16-character form the parser's layout 4
               // accepts.
               val = SENSOR_ENCRYPTED_9DIGITS_ONEWAY;
               val += DeviceType.ToString();  // last 2 of 3
               val += version.Substring(0, version.Length - 1);
               val += EncryptionKey.ToString();  // last 8 of 9
               AlarmInput = Convert.ToByte(version.Substring(5, 1), 16);
            }

            SensorID = val;
            return true;
         }

         #endregion
      }

      /// <summary>
      /// Event record with this panel's date decoding and user-number and description rules. The
      /// reverse event pass loads it from intermediate properties and calls
      /// ConvertEventPanelValuesToDatabaseValues; the 250-slot layout has its own entry point.
      /// </summary>
      public class CSimonXTEvent : CSimon3Event
      {
         /// <summary>
         /// Description codes used by the cancel rule: 41 and sensor events 1 to 40 can become 45.
         /// </summary>
         protected const byte SENSORXT_EVENTDESCAUXPANIC_BYTE = 41;
         protected const byte SENSORXT_EVENTDESCALARMCANCEL_BYTE = 45;
         // Channel data event type of an alarm restore (1110 shifted == 0011).
         protected const byte CSEVENT_ALARMRESTORE = 3;

         /// <summary>
         /// Daylight saving rules applied only by the 250-slot date path. CalculateDSTAdjustment
         /// skips the shift when either rule's TimeOfDay is DateTime.MinValue.
         /// </summary>
         public DaylightSavingsInfo DaylightSavingsTimeStart;
         public DaylightSavingsInfo DaylightSavingsTimeEnd;

         #region Overrides

         /// <summary>
         /// Steps run in a fixed order. The date is decoded first, and on failure it has already
         /// marked the event null or error. Then channel data is decoded, and only then are
         /// description and user number rewritten. A description that is neither a byte nor usable
         /// ends as a null event or an error event.
         /// </summary>
         public override void ConvertEventPanelValuesToDatabaseValues()
         {
            if (CalculateEventDate())
            {
               // Meet the exception cases for this event
               if (CalculateEventChannelData())
               {
                  // event description db value exists
                  if (VariantTools.VariantIsUsable(EventDesc))
                  {
                     if (EventDesc is byte)
                     {
                        // The cancel rule runs before the panic remap, so a sensor restore is
                        // already 45 before ranges 131 to 250 are folded. CheckIfUserExists then
                        // sees the final description, and the CS report error check runs only if
                        // the user number is a byte.
                        CheckAndChangeAlarmCancelEvent();
                        CheckAndChangePanicEvents();
                        if (CheckIfUserExists())
                           if (VariantTools.VariantIsSerializableError(CSReport))
                              ChangeToEventError(CSReport);
                     }
                     // Empty because DB Doesn't store the event type separately, its contained in the Channel data 0x60,
                     // so this is an unreachable case, it is just here for future expansion on the panel, if it stores the
                     // upload type separately.
                     else
                        ChangeToNullEvent();
                  }
                  else if (VariantTools.VariantIsSerializableError(EventDesc))
                     ChangeToEventError(EventDesc);
                  else
                     ChangeToNullEvent();
               }
            }
         }

         /// <summary>
         /// 250-slot variant: the date comes from minutes since 2000, the cancel rule reads the raw
         /// channel bits, there is no panic remap, and comm fail user numbers are renumbered. The
         /// renumbering runs whether or not CheckIfUserExists returned true.
         /// </summary>
         public void ConvertEvent250PanelValuesToDatabaseValues()
         {
            if (CalculateEvent250Date())
            {
               // Meet the exception cases for this event
               if (CalculateEventChannelData())
               {
                  // event description db value exists
                  if (VariantTools.VariantIsUsable(EventDesc))
                  {
                     if (EventDesc is byte)
                     {
                        CheckAndChangeAlarmCancelEvent250();
                        if (CheckIfUserExists())
                        {
                           if (VariantTools.VariantIsSerializableError(CSReport))
                              ChangeToEventError(CSReport);
                        }

                        // Runs after CheckIfUserExists, which keeps the user number of event 96
                        // because 96 is in its exception list. Event 96 with user 3 therefore ends
                        // with user 233.
                        ConvertCommFailUserNumberToCommNumber();
                     }
                     // Empty because DB Doesn't store the event type separately, its contained in the Channel data 0x60,
                     // so this is an unreachable case, it is just here for future expansion on the panel, if it stores the
                     // upload type separately.
                     else
                        ChangeToNullEvent();
                  }
                  else if (VariantTools.VariantIsSerializableError(EventDesc))
                     ChangeToEventError(EventDesc);
                  else
                     ChangeToNullEvent();
               }
            }
         }

         /// <summary>
         /// Joins DateHighDays, shifted left 24 bits, with the int Date into a minute count from
         /// local midnight at the start of 2000. DateHighDays 0 and Date 1440 give exactly one day
         /// after that base. It returns true only when Date was replaced by a DateTime; every other
         /// path marks the event null or error and returns false.
         /// </summary>
         protected bool CalculateEvent250Date()
         {
            if (VariantTools.VariantIsUsable(Date) && VariantTools.VariantIsUsable(DateHighDays))
            {
               if ((DateHighDays is byte) && (Date is int))
               {
                  // changed to 29 bits because it's much harder to decipher the day the event really was, more than one day can go by
                  // as there are less bits here than the panel allots for each day.  It's easier just to have bits from regular event
                  // and simply add WHOLE days
                  uint temp = (uint)(Convert.ToUInt32(DateHighDays) << 24);
                  temp |= Convert.ToUInt32(Date); // the number of minutes since start of program
                  // The empty marker is exactly 2^27 − 1, 27 low bits set. Any other value,
                  // including one with a higher bit also set, is decoded as a date.
                  if (temp == 134217727)  // all bits are on, meaning event is empty
                  {
                     ChangeToNullEvent();
                     return false;
                  }
                  DateTime workingDate = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
                  // Date changes type here from int to DateTime. CalculateDSTAdjustment needs
                  // that, because it does nothing unless Date is a DateTime.
                  Date = workingDate.AddMinutes(temp);

                  CalculateDSTAdjustment();

                  return true;
               }
               else
                  ChangeToNullEvent();
            }
            else if (VariantTools.VariantIsSerializableError(DateHighDays))
               ChangeToEventError(DateHighDays);
            else if (VariantTools.VariantIsSerializableError(Date))
               ChangeToEventError(Date);
            else
               ChangeToNullEvent();
            return false;
         }

         /// <summary>
         /// Builds a daylight saving rule from panel fields. If week, month or weekday is 255 the
         /// rule is returned with its initial values. Otherwise the panel month 0 to 11 becomes 1
         /// to 12, and the offset text becomes minutes. For example, week 0, month 2, weekday 0,
         /// 02:00 and "+1:00" give the last Sunday of March at 02:00 with Offset 60.
         /// </summary>
         public static DaylightSavingsInfo GetDstInfo(byte week, byte month, byte weekday, DateTime timeOfDay, string offset)
         {
            DaylightSavingsInfo info = new DaylightSavingsInfo();

            // will return 255 is not set
            if (week != 255 && weekday != 255 && month != 255)
            {
               info.WeekOfMonth = week;
               info.Month = month + 1; // need to add 1 since DateTime is 1-12 and the panel is 0-11
               info.DayOfWeek = weekday;

               info.TimeOfDay = timeOfDay;

               // A null or empty offset leaves Offset at its initial value; only a parse failure
               // sets it to 0 explicitly.
               if (!string.IsNullOrEmpty(offset))
               {
                  try
                  {
                     // TimeSpan.Parse accepts a leading minus but not a plus sign, so "+" is
                     // stripped first. "-1:00" still parses to −60 minutes.
                     offset = offset.Replace("+", "");
                     info.Offset = TimeSpan.Parse(offset).TotalMinutes;
                  }
                  catch (System.Exception) { info.Offset = 0; }
               }
            }

            return info;
         }

         /// <summary>
         /// Shifts an event that falls at or after the start transition by the start offset. If the
         /// shifted time is also at or after the end transition, it adds the end offset too. With
         /// offsets +60 and −60, an event between the two moves forward an hour, and one after both
         /// ends unchanged. Both transitions are computed in the event's own year.
         /// </summary>
         protected void CalculateDSTAdjustment()
         {
            if (Date is DateTime)
            {
               // A rule whose TimeOfDay was never assigned keeps DateTime.MinValue, which disables
               // the whole adjustment.
               if (DaylightSavingsTimeStart.TimeOfDay == DateTime.MinValue ||
                  DaylightSavingsTimeEnd.TimeOfDay == DateTime.MinValue)
                  return;

               DateTime dstStart = GetDaylightSavingsTime(DaylightSavingsTimeStart);
               DateTime dstEnd = GetDaylightSavingsTime(DaylightSavingsTimeEnd);

               // GetDaylightSavingsTime returns MinValue only when Date is not a DateTime.
               if (dstStart == DateTime.MinValue || dstEnd == DateTime.MinValue)
                  return;

               DateTime eventtime = Convert.ToDateTime(Date);

               if (eventtime.CompareTo(dstStart) >= 0)
               {
                  eventtime = eventtime.AddMinutes(DaylightSavingsTimeStart.Offset);

                  // The end comparison uses the time already shifted by the start offset, not the
                  // raw event time.
                  if (eventtime.CompareTo(dstEnd) >= 0)
                  {
                     eventtime = eventtime.AddMinutes(DaylightSavingsTimeEnd.Offset);
                  }

                  // Events before the start transition are left untouched.
                  Date = eventtime;

               }
            }
         }

         /// <summary>
         /// Returns the transition moment in Date's year. WeekOfMonth 0 means the last matching
         /// weekday of the month; N means the Nth matching weekday. The time of day is added
         /// afterwards. DayOfWeek is compared as an int with DateTime.DayOfWeek, where Sunday is 0.
         /// </summary>
         protected DateTime GetDaylightSavingsTime(DaylightSavingsInfo dstInfo)
         {
            DateTime dst = DateTime.MinValue;

            if (Date is DateTime)
            {
               DateTime adjDate = Convert.ToDateTime(Date);

               if (dstInfo.WeekOfMonth == 0) // last week of the month
               {
                  // Finds the last day of the month, then walks back to the wanted weekday. If the
                  // month ends on a Wednesday and Sunday is wanted, it steps back three days.
                  dst = new DateTime(adjDate.Year, dstInfo.Month, 1, 0, 0, 0, DateTimeKind.Local);     // first of the month passed in
                  dst = dst.AddMonths(1);                                 // first day on the following month
                  dst = dst.AddDays(-1);                                  // last day of the month in question

                  while ((int)dst.DayOfWeek != dstInfo.DayOfWeek)        // get the weekday of the last day of the month
                     dst = dst.AddDays(-1);
               }
               else                                                       // first week of the month
               {
                  // Walks forward from the 1st to the first wanted weekday, then adds whole weeks.
                  // If the 1st is a Friday and the second Sunday is wanted, it reaches the 3rd and
                  // then adds 7 days to give the 10th.
                  dst = new DateTime(adjDate.Year, dstInfo.Month, 1, 0, 0, 0, DateTimeKind.Local);    // first day of the month passed in
                  while ((int)dst.DayOfWeek != dstInfo.DayOfWeek)       // get the correct weekday in of the first day of the month, counting from 1st, no matter what that happens to be
                     dst = dst.AddDays(1);

                  if (dstInfo.WeekOfMonth > 1)                           // if the week of the month is 2 or greater, need to add a week for each week number past the first
                     dst = dst.AddDays((dstInfo.WeekOfMonth - 1) * 7);     // so, the above way of figuring out the first day of a month with a certain weekday works well.
               }

               // Only the hour and minute of TimeOfDay are used; its date part is ignored.
               dst = dst.AddMinutes(dstInfo.TimeOfDay.Hour * 60 + dstInfo.TimeOfDay.Minute);
            }

            return dst;
         }

         /// <summary>
         /// 100-slot date decoding. The day stamp is (DateHighDays &lt;&lt; 3) | Date, and the
         /// event date is Time minus (DaysSincePowerUp − stamp) days. For example, DateHighDays 2
         /// and Date 5 give 21; with DaysSincePowerUp 30, the event falls 9 days before Time. Both
         /// date parts must be bytes and DaysSincePowerUp an int, otherwise the event is nulled or
         /// marked as an error.
         /// </summary>
         protected override bool CalculateEventDate()
         {
            if (VariantTools.VariantIsUsable(Date) && VariantTools.VariantIsUsable(DateHighDays))
            {
               if ((DateHighDays is byte) && (Date is byte))
               {
                  // Date supplies the low three bits, so only its values 0 to 7 fit without
                  // overlapping the shifted high part.
                  int daysElapsed = Convert.ToInt32(DateHighDays) << 3;
                  daysElapsed |= Convert.ToInt32(Date);
                  if (VariantTools.VariantIsUsable(DaysSincePowerUp))
                  {
                     if (DaysSincePowerUp is int)
                     {
                        // If the stamp exceeds DaysSincePowerUp, days is negative and Subtract
                        // moves the date forward.
                        int days = Convert.ToInt32(DaysSincePowerUp) - daysElapsed;
                        TimeSpan ts = new TimeSpan(days, 0, 0, 0, 0);

                        if (VariantTools.VariantIsUsable(Time))
                        {
                           // A blank or null-date Time marks the event null even though the day
                           // count was valid.
                           if (VariantTools.VariantIsBlankString(Time) || DateTools.IsNullDateTime(Time))
                              ChangeToNullEvent();
                           else if (Time is DateTime)
                           {
                              DateTime time = Convert.ToDateTime(Time);

                              time = time.Subtract(ts);

                              // Date is replaced by the full DateTime, Time's clock time on the
                              // computed day, and the reverse pass writes this value to the
                              // database date key.
                              Date = time;

                              return true;
                           }
                           else
                              ChangeToNullEvent();
                        }
                        else if (VariantTools.VariantIsSerializableError(Time))
                           ChangeToEventError(Time);
                        else
                           ChangeToNullEvent();
                     }
                     else
                        ChangeToNullEvent();
                  }
                  else if (VariantTools.VariantIsSerializableError(DaysSincePowerUp))
                     ChangeToEventError(DaysSincePowerUp);
                  else
                     ChangeToNullEvent();
               }
               else
                  ChangeToNullEvent();
            }
            else if (VariantTools.VariantIsSerializableError(DateHighDays))
               ChangeToEventError(DateHighDays);
            else if (VariantTools.VariantIsSerializableError(Date))
               ChangeToEventError(Date);
            else
               ChangeToNullEvent();

            return false;
         }

         // Event 100 exceptions do not evaluate to true but cause the entire event vector to ignore the standard check for valid user num
         protected override bool CheckIfUserExists()
         {
            // Returns true whenever UserNumber is a byte. A sensor restore event (1 to 40, restore
            // type) with user 44 to 55 keeps its number. Descriptions in the exception list keep
            // theirs. Every other event gets user 255. For example, EventDesc 12 with user 50 and
            // restore type stays 50, while EventDesc 12 with another channel type becomes 255. A
            // non-byte or unusable user number nulls the event or marks it as an error and returns
            // false.
            if (VariantTools.VariantIsUsable(UserNumber))
            {
               if (UserNumber is byte)
               {
                  if ((Convert.ToByte(EventDesc) >= 1 && Convert.ToByte(EventDesc) <= SIMONXT_SENSORCOUNT) &&
                     ChannelDataEventType == CSEVENT_ALARMRESTORE && Convert.ToByte(UserNumber) >= 44 && 
                     Convert.ToByte(UserNumber) <= 55)
                     return true;

                  // Convert.ToByte(EventDesc) relies on the caller having checked that EventDesc
                  // is a byte.
                  switch (Convert.ToByte(EventDesc))
                  {
                     // Operator Exceptions
                     case SENSORXT_EVENTDESCALARMCANCEL_BYTE: //Event = 45 Alarm Cancel
                     case 84:  // Phone Number Changed
                     case 85: // COM channel number changed
                     case 86:  // Report opt changed
                     case 96:  // Communication Fail
                     case 102:  // Comm Channel History Full
                     case 103:  // Event Log Nee New Code
                     case 104:  // Remote Level 2 Accepted
                     case 105:  // Remote Level 3 Accepted
                     case 107: // Min Outgoing Changed
                     case 108:
                     case 109: // Broad cast outgoing type changed
                     // My System Exceptions
                     case 114: // Sensor status report done
                     case 131: // Panic Alarm
                     case 171: // Aux Panic Alarm
                     case 211: // Duress Alarm
                        break;

                     default:
                        // 255 replaces the panel's user number for every description not listed
                        // above.
                        UserNumber = (byte)255;
                        break;
                  }
                  return true;
               }
               else
                  ChangeToNullEvent();
            }
            else if (VariantTools.VariantIsSerializableError(UserNumber))
               ChangeToEventError(UserNumber);
            else
               ChangeToNullEvent();

            return false;
         }
         #endregion

         #region Members

         /// <summary>
         /// Only event 96 with users 1 to 7 is renumbered, by adding 230, so user 1 becomes 231 and
         /// user 7 becomes 237. Other users and events pass through unchanged.
         /// </summary>
         protected void ConvertCommFailUserNumberToCommNumber()
         {
            if (VariantTools.VariantIsUsable(UserNumber) && UserNumber is byte && Convert.ToByte(EventDesc) == 96 &&
               Convert.ToByte(UserNumber) >= 1 && Convert.ToByte(UserNumber) <= 7)
            {
               UserNumber = (byte)(Convert.ToByte(UserNumber) + 230);
            }
         }

         /// <summary>
         /// A sensor event 1 to 40, or the aux panic code 41, whose channel data is a byte with the
         /// alarm restore event type becomes the alarm cancel code 45. Event 7 with restore type
         /// becomes 45; event 7 with any other type stays 7.
         /// </summary>
         protected override void CheckAndChangeAlarmCancelEvent()
         {
            if (Convert.ToByte(EventDesc) == SENSORXT_EVENTDESCAUXPANIC_BYTE || (Convert.ToByte(EventDesc) >= 1 && Convert.ToByte(EventDesc) <= SIMONXT_SENSORCOUNT))
               if (ChannelData is byte)
                  if (ChannelDataEventType == CSEVENT_ALARMRESTORE)  // only for sensor events cancel, not disable, 1110 shifted == 0011
                     EventDesc = SENSORXT_EVENTDESCALARMCANCEL_BYTE;
         }

         /// <summary>
         /// 250-slot cancel rule. Bit 7 of the channel byte moves to bit 3 and is ORed with the low
         /// three bits, and a result of 3 means cancel. 0x13 gives 0x03 and becomes 45; 0x83 gives
         /// 0x0B and is kept. Unlike the 100-slot rule, it does not check EventDesc first.
         /// </summary>
         protected virtual void CheckAndChangeAlarmCancelEvent250()
         {
            if (ChannelData is byte)
            {
               byte temp = Convert.ToByte(ChannelData);
               temp = (byte)(((temp & (byte)0x80) >> 4) | (temp & (byte)0x07));
               if (temp == 0x03)
                  EventDesc = SENSORXT_EVENTDESCALARMCANCEL_BYTE;
            }
         }

         /// <summary>
         /// Folds each 40-code panic range to its base code and puts the offset + 1 into
         /// UserNumber. 135 becomes 131 with user 5, 171 becomes 171 with user 1, and 250 becomes
         /// 211 with user 40. Codes below 131 or above 250 are left alone.
         /// </summary>
         protected virtual void CheckAndChangePanicEvents()
         {
            byte evtDesc = Convert.ToByte(EventDesc);

            if (evtDesc >= 131 && evtDesc < 171)
            {
               EventDesc = (byte)131;
               // The panel's own user number is overwritten. CheckIfUserExists later keeps this
               // value because 131, 171 and 211 are in its exception list.
               UserNumber = (byte)(evtDesc - 131 + 1);
            }
            else if (evtDesc >= 171 && evtDesc < 211)
            {
               EventDesc = (byte)171;
               UserNumber = (byte)(evtDesc - 171 + 1);
            }
            else if (evtDesc >= 211 && evtDesc < 251)
            {
               EventDesc = (byte)211;
               UserNumber = (byte)(evtDesc - 211 + 1);
            }
         }
         #endregion
      }

      #region Protected Members

      // For sanity errors
      protected List<string> PropertyErrors = new List<string>();

      /// <summary>
      /// Filled in slot order by the forward event pass and read back by slot number in the reverse
      /// pass, which replaces each entry at the same index.
      /// </summary>
      protected List<CSimonXTEvent> m_SimonXTEvents = new List<CSimonXTEvent>();

      /// <summary>
      /// Read-only access to the same list, so both passes share one set of event objects.
      /// </summary>
      protected List<CSimonXTEvent> SimonXTEvents
      {
         get { return m_SimonXTEvents; }
      }
      #endregion

      #region Constructors
      /// <summary>
      /// No setup of its own; the field initializers above create the error and event lists.
      /// </summary>
      public SimonXTJobParser()
      {
      }
      #endregion
     
      #region Overrides
      /// <summary>
      /// Appends SensorCount (40) new sensor objects without clearing the list first, so index i
      /// names sensor i only when the list starts empty. The sensor passes cast each entry to
      /// CSimonXTSensor.
      /// </summary>
      protected override void InitSensorArray()
      {
         for (int i = 0; i < SensorCount; i++)
         {
            CSimonXTSensor sensor = new CSimonXTSensor();
            SimonSensors.Add(sensor);
         }
      }

      /// <summary>
      /// Turns the errors gathered in the forward pass into a job status. Property errors are
      /// checked first. If there are none, the first sensor flagged in m_ErrorSensorProps sets the
      /// status and a display message, and the loop stops there. The status changes to
      /// PROCESSED_CMPL with PROPERTY_NACK only from PENDING_PROPINSERT or PROCESSED_OK; any other
      /// status is left as it is.
      /// </summary>
      protected void CheckIfAddingError()
      {
         // Start with JobProperties
         if (PropertyErrors.Count > 0)
         {          
            IJobProperty prop = new JobProperty("Test", new SerializableErrorWrapper((int)REQUESTSERRORCODES.PROPERTY_NACK), PROPERTYACTION.ADD);
            if (((JOBSTATUS)JobSettings[JOBSETTING_ID.SETTING_JOBSTATUS].Value) == JOBSTATUS.PENDING_PROPINSERT ||
                ((JOBSTATUS)JobSettings[JOBSETTING_ID.SETTING_JOBSTATUS].Value) == JOBSTATUS.PROCESSED_OK)
            {
               // The status switch needs both of the listed current statuses to be possible; a job
               // in any other status keeps that status and its error code.
               JobSettings.SetJobStatus(JOBSTATUS.PROCESSED_CMPL, (int)REQUESTSERRORCODES.PROPERTY_NACK);
            }
         }
         else
         {
            // Then JobSensorBaseProps
            for (int i = 0; i < SensorCount; i++)
            {
               if (m_ErrorSensorProps[i])
               {
                  IJobProperty prop = new JobProperty("Test", new SerializableErrorWrapper((int)REQUESTSERRORCODES.PROPERTY_NACK), PROPERTYACTION.ADD);
                  if (((JOBSTATUS)JobSettings[JOBSETTING_ID.SETTING_JOBSTATUS].Value) == JOBSTATUS.PENDING_PROPINSERT ||
                     ((JOBSTATUS)JobSettings[JOBSETTING_ID.SETTING_JOBSTATUS].Value) == JOBSTATUS.PROCESSED_OK)
                  {
                     JobSettings.SetJobStatus(JOBSTATUS.PROCESSED_CMPL, (int)REQUESTSERRORCODES.PROPERTY_NACK);
                     // The display text is loaded by resource key, and only on the sensor path,
                     // not the property-error path.
                     JobSettings.UpdateReturnValForDisplay(E4CSRes.ResourceStrings.LoadString("WrongVerifyVal_SENSORS"));
                  }
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Fixes the sensor count at 40 for the base class and every per-sensor loop in this class.
      /// </summary>
      protected override int SensorCount
      {
         get
         {
            return SIMONXT_SENSORCOUNT;
         }
      }

      // Basically changes the m_Properties ArrayList into a JobData struct
      // after converting Key Fields and values to Base Class Field names and values.
      public override void ConvertDatabaseValuesToProperties(JobData safeArray)
      {
         // Base Parser
         ConvertDatabaseValuesToBaseProperties(safeArray);

         //
         // BRARANIX SimonXT Panel Changes
         //

         m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
         // Both versions are parsed before the pruning and sensor conversion below, which compare
         // panel versions.
         m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);

         // Version pruning runs before sensor conversion, so text tokens it marks REMOVE, and the
         // sensors it flags, are settled before the sensors are converted.
         DeletePropertiesDueToVersion();

         // OEM-only keys are dropped only when the job's OEM analysis result is ANALYZE_EQUAL.
         if (((OEMRESULT)JobSettings[JOBSETTING_ID.SETTING_PANELOEMRESULT].Value) == OEMRESULT.ANALYZE_EQUAL)
         {
            DeleteOEMCodeProtectedItems();
         }

         // Sensors are converted before events. The event pass replaces database event keys with
         // the intermediate Events_100 keys that the reverse pass expects.
         ConvertSensorDatabaseValuesToBaseProperties();
         ConvertEventDatabaseValuesToBaseProperties();

         // The installer code update runs after both conversions, and only when its flag is set.
         if (BRARANIXInstallerCodeUpdate)
            UpdateBRARANIXInstallerCode();

         // Runs last, so its scan sees the final set of ADD properties, including any sensor
         // properties the conversions downgraded to REMOVE.
         SendSensorTextGroupFix();

         if (JobProperties != null)
            Trace.WriteLine(string.Format("ConvertDatabaseValuesToProperties: After conversion prop count: {0}", JobProperties.Count));
      }

      // This will also be called just before this Property's contents are saved and cleared.
      public override JobData ConvertPropertiesToDatabaseValues()
      {
         // m_JobProperties is set to null before JobProperties is read for the trace and for the
         // conversions below.
         m_JobProperties = null;

         if (JobProperties != null)
            Trace.WriteLine(string.Format("ConvertPropertiesToDatabaseValues:  prop count: {0}", JobProperties.Count));

         //
         // BRARANIXSimonXT Panel Changes
         //
         
         ConvertSensorBasePropertiesToDatabaseValues();
         // Events are converted after sensors, mirroring the forward order. Each slot's
         // intermediate keys are swapped back to database keys here.
         ConvertEventBasePropertiesToDatabaseValues();

         // Reads the error state recorded during the forward pass on this same instance; a fresh
         // parser would find no flags.
         CheckIfAddingError();
        
         // The base class packs the converted properties into the returned JobData.
         return base.ConvertBasePropertiesToDatabaseValues();
      }
      #endregion
      #region Members

      /// <summary>
      /// Only for call-in jobs. The code length comes from the panel's ADD code-length property,
      /// else the installer code length setting, else 4. The code comes from the ADD account
      /// property, else the download installer code setting. It is then left-padded with zeros or
      /// cut to that length, and letters A to F are mapped to digits 0 to 5. For example, length 6
      /// and "1B3" give "0001B3", then "000113".
      /// </summary>
      public void UpdateBRARANIXInstallerCode()
      {
         if (IsCallin)
         {
            // For some reason we need to pad installer code with zeros only in available install code len
            int codeLen = 0;
            string val = "";
            string codelenkey = PanelType.ID + "." + SIMONXT_CODELEN;
            IJobProperty prop;
            if (JobProperties.Contains(codelenkey))
            {
               prop = JobProperties[codelenkey];
               // Need to double check the type for databound parsers since conversion could already have happened
               // but only in one direction
               if (prop.Action == PROPERTYACTION.ADD)
               {
                  // A null value fails the object test and leaves codeLen at 0; text that is not
                  // an integer also gives 0. Either way the fallbacks below apply.
                  if (prop.Value is object && !int.TryParse(prop.Value.ToString(), out codeLen))
                     codeLen = 0;
               }
            }
            if (codeLen == 0)
            {
               // The job setting is used only when the property gave no usable length, and a
               // non-numeric setting also yields 0.
               if (!int.TryParse(JobSettings[JOBSETTING_ID.SETTING_INSTALLERCODELEN].Value.ToString(), out codeLen))
                  codeLen = 0;
            }

            // In case something goes wrong set it to 4
            if (codeLen == 0)
               codeLen = 4;

            string dlcodekey = PanelType.ID + "." + SIMONXT_PANELACCOUNT;
            if (JobProperties.Contains(dlcodekey))
            {
               prop = JobProperties[dlcodekey];
               // Need to double check the type for databound parsers since conversion could already have happened
               // but only in one direction
               if (prop.Action == PROPERTYACTION.ADD && prop.Value is object)
               {
                  val = prop.Value.ToString();
               }
            }
            // An empty string, from a missing property, a non-ADD property or a null value,
            // switches to the job setting.
            if (val == "")
            {
               val = JobSettings[JOBSETTING_ID.SETTING_DLINSTALLERCODE].Value.ToString();
            }

            //make the install code same length as panel
            if (val.Length < codeLen)
            {
               int diff = codeLen - val.Length;
               if (diff > 0)
               {
                  for (int i = 0; i < diff; i++)
                  {
                     val = "0" + val;
                  }
               }
            }
            else if (val.Length > codeLen)
            {
               // Truncation keeps the leftmost characters, so "12345" with length 4 becomes
               // "1234".
               val = val.Substring(0, codeLen);
            }

            // Only uppercase A to F are mapped; lowercase letters and other characters pass
            // through unchanged.
            val = val.Replace("A", "0");
            val = val.Replace("B", "1");
            val = val.Replace("C", "2");
            val = val.Replace("D", "3");
            val = val.Replace("E", "4");
            val = val.Replace("F", "5");

            dlcodekey = PanelType.ID + "." + SIMONXT_INSTALLERCODE;
            if (JobProperties.Contains(dlcodekey))
            {
               prop = JobProperties[dlcodekey];
               // Need to double check the type for databound parsers since conversion could already have happened
               // but only in one direction
               if (prop.Action != PROPERTYACTION.ADD)
               {
                  // An existing installer code property already marked ADD keeps its own value.
                  // The computed code is written only over a non-ADD property, which is then
                  // turned into ADD.
                  prop.Value = val;
                  prop.Action = PROPERTYACTION.ADD;
               }
            }
            else
            {
               object newval = val;
               // When the key is absent, a new ADD property carries the computed code.
               prop = new JobProperty(dlcodekey, newval, PROPERTYACTION.ADD);
               JobProperties.Add(prop);
            }
         }
      }


      /// <summary>
      /// Drops the keys that only the OEM may send: six single keys, plus the phone number, phone
      /// type and combined mode for each of the four central station indexes. Keys that are absent
      /// are skipped.
      /// </summary>
      protected override void DeleteOEMCodeProtectedItems()
      {
         if (JobProperties == null)
            return;

         // Delete All OEM ONLY DBIDs

         // DL phone
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_DLPHONE))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_DLPHONE);
         // DL phone Type
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_DLPHONETYPE))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_DLPHONETYPE);
         // Automation DL code
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_DLCODE))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_DLCODE);
         // Dealer Code
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_DEALERCODE))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_DEALERCODE);
         // BRARANIX ONLY account # DBID
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_PANELACCOUNT))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_PANELACCOUNT);
         // Auto Lock DBID
         if (JobProperties.Contains(PanelType.ID + "." + SIMONXT_PHONELOCK))
            JobProperties.Remove(PanelType.ID + "." + SIMONXT_PHONELOCK);

         // Remove CS numbers and types for all 4 private CS Numbers
         for (int i = 0; i < SIMONXT_CSPHONECOUNT; i++)
         {
            // Keys have the form ID.52(i).51 for the number and ID.52(i).53 for the type; the
            // combined mode is ID.20201(i).212.
            if (JobProperties.Contains((PanelType.ID + "." + SIMONXT_CSPHONES) + "(" + i.ToString() + ")." + SIMONXT_CS_PHONENUMBER))
               JobProperties.Remove((PanelType.ID + "." + SIMONXT_CSPHONES) + "(" + i.ToString() + ")." + SIMONXT_CS_PHONENUMBER);
            if (JobProperties.Contains((PanelType.ID + "." + SIMONXT_CSPHONES) + "(" + i.ToString() + ")." + SIMONXT_CS_PHONETYPE))
               JobProperties.Remove((PanelType.ID + "." + SIMONXT_CSPHONES) + "(" + i.ToString() + ")." + SIMONXT_CS_PHONETYPE);
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_PHONECOMMMODESMAIN) + "(" + i.ToString() + ")." + DBID_SIMONXT_PHONECOMMMODESCOMBINED))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_PHONECOMMMODESMAIN) + "(" + i.ToString() + ")." + DBID_SIMONXT_PHONECOMMMODESCOMBINED);
         }     

      }

      /// <summary>
      /// Panels whose actual version compares below 1.4 get the upload-action cleanup.
      /// Version.CompareTo treats an unset build as lower than 0, so a parsed "1.4.0" is not below
      /// 1.4 and is left alone.
      /// </summary>
      private void DeletePropertiesDueToVersion()
      {
         // Delete All OEM ONLY DBIDs

         if (JobProperties == null)
            return;

         if (ActualPanelVersion.CompareTo(new Version(1, 4)) < 0)
         {
            RemoveOrChangeMiscItems(SIMONXT_UPLOADPROPACTION);
         }

      }

      /// <summary>
      /// DeletePropertiesDueToVersion, the only caller, passes SIMONXT_UPLOADPROPACTION. With it,
      /// sensor text tokens above 0x8F other than 0xFF become REMOVE with null values and flag
      /// their sensor. A hardware input 1 function above 5 other than 0xFF is removed the same way
      /// and recorded in PropertyErrors.
      /// </summary>
      private void RemoveOrChangeMiscItems(int actionToProp)
      {
         string temp = "";
         if (actionToProp == SIMONXT_REMOVEPROPACTION)
         {
            for (int i = 0; i < SensorCount; i++)
            {
               // Sensor Text Deletion for 4.7 back
               for (int j = 0; j < SIMONXT_SENSORTEXT_TOKENCOUNT; i++)
               {
                  temp = (PanelType.ID + "." + DBID_SIMONXT_SENSORTEXT) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_TEXTTOKEN + "(" + j.ToString() + ")";
                  if (JobProperties.Contains(temp))
                  {
                     JobProperties.Remove(temp);
                     m_ErrorSensorProps[i] = true;
                  }
               }
            }
         }
         else if (actionToProp == SIMONXT_UPLOADPROPACTION)
         {
            for (int i = 0; i < SensorCount; i++)
            {
               // Sensor Text Deletion for 4.7 back
               for (int j = 0; j < SIMONXT_SENSORTEXT_TOKENCOUNT; j++)
               {
                  temp = (PanelType.ID + "." + DBID_SIMONXT_SENSORTEXT) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_TEXTTOKEN + "(" + j.ToString() + ")";
                  // Each token value is read with Convert.ToByte. 0x90 is dropped, while 0x8F and
                  // 0xFF are kept.
                  if (JobProperties.Contains(temp) && (Convert.ToByte(JobProperties[temp].Value) > (byte)0x8F
                     && Convert.ToByte(JobProperties[temp].Value) != (byte)0xFF))
                  {
                     // Turned into a REMOVE with a null value instead of being deleted, so the key
                     // stays in the job.
                     JobProperties[temp].Action = PROPERTYACTION.REMOVE;
                     JobProperties[temp].Value = null;

                     // Flags this sensor index for CheckIfAddingError, which then sets the NACK
                     // status and a sensor message.
                     m_ErrorSensorProps[i] = true;
                  }
               }
            }

            temp = PanelType.ID + "." + DBID_SIMONXT_SYSTEMOPTHWIN1FUNCTION;
            // Function value 6 is dropped; 5 and 0xFF are kept.
            if (JobProperties.Contains(temp) && (Convert.ToByte(JobProperties[temp].Value) > (byte)0x05
               && Convert.ToByte(JobProperties[temp].Value) != (byte)0xFF))
            {
               JobProperties[temp].Action = PROPERTYACTION.REMOVE;
               JobProperties[temp].Value = null;

               // A non-empty PropertyErrors makes CheckIfAddingError take its property-error path,
               // which comes before the sensor flags.
               PropertyErrors.Add(temp);
            }
         }
      }

      /// <summary>
      /// Acts only when the arm command key exists. A byte value of 0 removes the command itself
      /// and adds nothing. A non-byte value adds nothing. Any other byte adds every partition
      /// status key that is missing as a REMOVE property with a null value; keys already present
      /// are not changed.
      /// </summary>
      protected void AddedPartitionStatusesIfArming()
      {
         if (JobProperties == null)
            return;

         // ARM Command
         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ARMCOMMANDMAIN + "." + DBID_SIMONXT_ARMCOMMAND))
         {
            IJobProperty prop = null;
            bool isToRemoveItem = true;

            prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ARMCOMMANDMAIN + "." + DBID_SIMONXT_ARMCOMMAND];

            // if its zero, PrimaryExitStatus can't happen. remove the DBID to avoid an error
            if (prop.Value is byte)
            {
               // Command value 0 is removed outright, and the flag stops the status placeholders
               // from being added for it.
               if (Convert.ToByte(prop.Value) == Convert.ToByte(0))
               {
                  JobProperties.Remove(prop.Key);
                  isToRemoveItem = false;
               }
            }
            else
               isToRemoveItem = false;

            // Exit Status 0
            if (isToRemoveItem)
            {
               // Each block below repeats this check-then-add pattern for one partition status
               // field.
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTALARMSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTALARMSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTARMEDSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTARMEDSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTFIRESTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTFIRESTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTFIRETROUBLESTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTFIRETROUBLESTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTKEYPADSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTKEYPADSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTINSTANTSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTINSTANTSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTAUDALARMSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTAUDALARMSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTENTRYGUARDSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTENTRYGUARDSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTCHIMESTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTCHIMESTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTENTRYDELAYSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTENTRYDELAYSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTEXITDELAYSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTEXITDELAYSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTRECENTCLOSESTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTRECENTCLOSESTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTEXITERRORSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTEXITERRORSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTLASTUSERSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTLASTUSERSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
               if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTREADYSTATUS))
               {
                  prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_PARTSTATUS + "." + DBID_SIMONXT_PARTREADYSTATUS, null, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
               }
            } // end exit status 0
         }
      }

      /// <summary>
      /// Repeats the arming pattern per sensor index with the zone bypass command. A byte value of
      /// 2 removes the command and adds nothing. Another byte adds each missing zone status key for
      /// that zone as a null REMOVE property. A non-byte value adds nothing.
      /// </summary>
      protected void AddedZoneStatusIfBypassing()
      {
         if (JobProperties == null)
            return;

         // if zone bypass status = 1, no action needed
         // if zone bypass status = 2, add unseen zone status statuses with nulled values
         for (int i = 0; i < SensorCount; i++)
         {
            // Repeats the null check inside the loop; the loop body never sets JobProperties
            // itself.
            if (JobProperties == null)
               return;

            if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONEBYPASSCMDMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONEBYPASSCMD))
            {
               IJobProperty prop = null;
               bool isToRemoveItem = true;

               prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ZONEBYPASSCMDMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONEBYPASSCMD];

               // if its is 2, ZoneStatus.BYPASSED can't happen. remove the DBID to avoid an error
               if (prop.Value is byte)
               {
                  // Value 2 removes this zone's bypass command and skips its status placeholders;
                  // other zones are handled independently.
                  if (Convert.ToByte(prop.Value) == Convert.ToByte(2))
                  {
                     JobProperties.Remove(prop.Key);
                     isToRemoveItem = false;
                  }
               }
               else
                  isToRemoveItem = false;

               // if its in bypass, BRARANIX's alarm reads saved over zones with bypassed statuses require additional checks
               if (isToRemoveItem)
               {
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSNOTRESTORED))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSNOTRESTORED, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSBYPASS))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSBYPASS, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSTAMPER))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSTAMPER, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSLOWBATT))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSLOWBATT, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSLOST))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSLOST, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
                  if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSINALARM))
                  {
                     prop = new JobProperty(PanelType.ID + "." + DBID_SIMONXT_ZONESTATUSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ZONESTATUSINALARM, null, PROPERTYACTION.REMOVE);
                     JobProperties.Add(prop);
                  }
               } // end saved status bypassed
            }
         }
      }

      // GSM Configs
      protected virtual void ConvertGSMConfigPropertiesToDatabaseValues()
      {
      }

      /// <summary>
      /// Both GSM hooks have empty bodies here; an override in a derived parser supplies any
      /// conversion.
      /// </summary>
      protected virtual void ConvertGSMConfigDataBaseValuesToBaseProperties()
      {
      }
      //System Config
      protected virtual void ConvertSystemOptionsDataBaseValuesToBaseProperties()
      {
         // Turns each stored daylight saving adjustment text "±H:MM" into a DateTime on today's
         // date. "+H" moves the hour up by 2, "-2" gives hour 0 and "-0" gives hour 2, so "+1:30"
         // becomes 03:30 and "-2:00" becomes 00:00. A blank value becomes the null date from
         // DateTools. Only string values are converted.
         if (JobProperties == null)
            return;

         for (int i = 0; i < SIMONXT_ENETCOUNT; i++)
         {
            if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_DAYLIGHTSAVINGSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_DAYLIGHTSAVINGSTIMEADJUSTMENT))
            {
               IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_DAYLIGHTSAVINGSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_DAYLIGHTSAVINGSTIMEADJUSTMENT];
               if (prop.Value is string)
               {
                  DateTime val = DateTools.ConvertToNullDateTime();
                  if (!VariantTools.VariantIsBlankString(prop.Value))
                  {
                     string dstTimeValue = ((object)prop.Value).ToString();
                     // Fixed positions: sign at 0, a single hour digit at 1, minutes at 3 and 4,
                     // so the text must be at least five characters long.
                     string signalDST = dstTimeValue.Substring(0, 1);
                     int hours = Convert.ToInt32(dstTimeValue.Substring(1, 1));
                     int minutes = Convert.ToInt32(dstTimeValue.Substring(3, 2));

                     if (signalDST == "+")
                     {
                        hours += 2;
                     }
                     else if (signalDST == "-")
                     {
                        if (hours == 2)
                           hours = 0;
                        else if (hours == 0)
                           hours = 2;
                     }

                     // Only the hour and minute carry meaning; the date part is whatever day the
                     // conversion runs.
                     val = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, minutes, 0);
                  }

                  prop.Value = val;
               }
            }
         }
      }

      /// <summary>
      /// Inverse of the method above. Hour 0 becomes "-2:MM", hour 1 becomes "-1:MM", and hours 2
      /// to 4 become "+0:MM" to "+2:MM". So 03:30 gives back "+1:30". Any other hour, or a null
      /// date, becomes an empty string.
      /// </summary>
      protected virtual void ConvertSystemOptionsPropertiesToDatabaseValues()
      {
         if (JobProperties == null)
            return;

         for (int i = 0; i < SIMONXT_ENETCOUNT; i++)
         {
            if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_DAYLIGHTSAVINGSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_DAYLIGHTSAVINGSTIMEADJUSTMENT))
            {
               IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_DAYLIGHTSAVINGSMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_DAYLIGHTSAVINGSTIMEADJUSTMENT];
               if (prop.Value is DateTime)
               {
                  string val = "";
                  if (!DateTools.IsNullDateTime(prop.Value))
                  {
                     DateTime dstTimeValue = Convert.ToDateTime(prop.Value);

                     int hours = dstTimeValue.Hour;
                     int minutes = dstTimeValue.Minute;

                     switch (hours)
                     {
                        case 0:
                           hours = 2;
                           val = "-" + hours.ToString("D1") + ":" + minutes.ToString("D2");
                           break;

                        case 1:
                           val = "-" + hours.ToString("D1") + ":" + minutes.ToString("D2");
                           break;

                        case 2:
                        case 3:
                        case 4:
                           hours -= 2;
                           val = "+" + hours.ToString("D1") + ":" + minutes.ToString("D2");
                           break;

                        default:
                           val = "";
                           break;
                     }
                  }

                  prop.Value = val;
               }
            }
         }
      }

      // Ethernet GEN configs
      // Need to convert MAC address to scrambled string
      protected virtual void ConvertEthernetConfigDataBaseValuesToBaseProperties()
      {
         // Rewrites the dotted decimal IP values of the network recipients, static address,
         // router, subnet and the two connection addresses as packed hex text, through
         // SplitIPAddresses. It also strips the dashes from the MAC address.
         if (JobProperties == null)
            return;

         // Need to split IP Address into 4 bytes
         for (int i = 0; i < SIMONXT_ENETCOUNT; i++)
         {
            if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_NETRECIPMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ETHCONFIG_NETRECIPADDR))
            {
               IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_NETRECIPMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ETHCONFIG_NETRECIPADDR];
               SplitIPAddresses(prop);
            }
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATIPADDR];
            SplitIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATROUTADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATROUTADDR];
            SplitIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATSUBNETNASK))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATSUBNETNASK];
            SplitIPAddresses(prop);
         }

         // Premier mains
         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAINIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAINIPADDR];
            SplitIPAddresses(prop);
         }
         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNPINGIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNPINGIPADDR];
            SplitIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENMACADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENMACADDR];

            // Only an ADD string value is changed; dashes between the pairs are removed, leaving
            // twelve plain hex characters for a standard MAC.
            if (prop.Value is string && prop.Action == PROPERTYACTION.ADD)
            {
               string val = prop.Value as string;
               val = val.Replace("-", "");
               prop.Value = val;
            }
         }
      }

      /// <summary>
      /// Reverse of the method above. The same IP keys go back to dotted decimal through
      /// ConcatenateIPAddresses, and the MAC gets dashes back.
      /// </summary>
      protected virtual void ConvertEthernetConfigPropertiesToDatabaseValues()
      {
         if (JobProperties == null)
            return;

         // Need to split IP Address into 4 bytes
         for (int i = 0; i < SIMONXT_ENETCOUNT; i++)
         {
            if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_NETRECIPMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ETHCONFIG_NETRECIPADDR))
            {
               IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_NETRECIPMAIN + "(" + i.ToString() + ")." + DBID_SIMONXT_ETHCONFIG_NETRECIPADDR];
               ConcatenateIPAddresses(prop);
            }
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATIPADDR];
            ConcatenateIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATROUTADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATROUTADDR];
            ConcatenateIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATSUBNETNASK))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENSTATSUBNETNASK];
            ConcatenateIPAddresses(prop);
         }

         // Premier mains
         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAINIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAINIPADDR];
            ConcatenateIPAddresses(prop);
         }
         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNPINGIPADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNMAIN + "." + DBID_SIMONXT_ETHCONFIG_PREMCONNPINGIPADDR];
            ConcatenateIPAddresses(prop);
         }

         if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENMACADDR))
         {
            IJobProperty prop = JobProperties[PanelType.ID + "." + DBID_SIMONXT_ETHCONFIG_GENMAIN + "." + DBID_SIMONXT_ETHCONFIG_GENMACADDR];
            ConcatenateMACAddress(prop);
         }
      }

      /// <summary>
      /// Reads the packed text two characters at a time, as a hex byte each, and joins the decimal
      /// values with dots, so "0AFF" becomes "10.255". A blank string is written back unchanged;
      /// non-string values are not touched.
      /// </summary>
      private void ConcatenateIPAddresses(IJobProperty prop)
      {
         if (prop.Value is string)
         {
            string val = ((object)prop.Value).ToString();

           if (!VariantTools.VariantIsBlankString(prop.Value))
            {
               IByteArray scrambled = new CByteArray();
               scrambled.Clear();
               for (int i = 0; i < val.Length; i++)
               {
                  string piece = val.Substring(i, 2);
                  // Together with the loop's own increment, this moves i forward by two per pass,
                  // onto the next pair.
                  i++;
                  // Passing SIMONXT_SENSORTEXT_TOKENCOUNT as the base works because its value is
                  // 16, so Convert.ToByte reads each pair as hexadecimal.
                  byte newval = Convert.ToByte(piece, SIMONXT_SENSORTEXT_TOKENCOUNT);
                  scrambled.Add(newval);             
               }
               val = "";
               int count = 0;
               foreach (byte b in scrambled)
               {
                  if (count != 0)
                     val += ".";
                  val += b.ToString();
                  count++;
               }
            }

            prop.Value = val;
         } 
      }

      /// <summary>
      /// Only ADD string values are converted. Each dotted part is parsed as a decimal byte and
      /// written as two uppercase hex digits, so a part of 10 gives "0A" and 255 gives "FF".
      /// Convert.ToByte throws for parts above 255 or non-numeric parts.
      /// </summary>
      private void SplitIPAddresses(IJobProperty prop)
      {
         if (prop.Action == PROPERTYACTION.ADD && prop.Value is string)
         {
            string val = ((object)prop.Value).ToString();

            if (!VariantTools.VariantIsBlankString(prop.Value))
            {
               string[] split = val.Split('.');

               int count = 0;
               val = "";
               foreach (string b in split)
               {
                  byte parsedb = Convert.ToByte(b, 10);
                  string hex = parsedb.ToString("X2");
                  val += hex;
                  count++;
               }
            }

            prop.Value = val;
         }
      }

      /// <summary>
      /// Puts a dash after every second character except the last, so "001122" becomes "00-11-22".
      /// A blank string is written back unchanged.
      /// </summary>
      private void ConcatenateMACAddress(IJobProperty prop)
      {
         if (prop.Value is string)
         {
            string val = ((object)prop.Value).ToString();

            if (!VariantTools.VariantIsBlankString(prop.Value))
            {
               string newval = "";

               for (int i = 0; i < val.Length; i++)
               {
                  newval += val.Substring(i, 1);
                  if ((i % 2) != 0 && i != (val.Length - 1))
                     newval += "-";
               }

               val = newval;
            }
            prop.Value = val;
         }
      }

      // Sensor uploads are fine on v4.7 but combined with uploads x10, the panel firmware can't discern the fact that group to sensor mappings
      // are needed so we must send this flag to display when we find this case.
      // Only applies to v1.5, which sends only LCDDisp of sensor 3900104C_1.5t as the first sensor misc uploads
      protected void SendSensorTextGroupFix()
      {
         // Applies only when the actual panel version equals 1.5. It scans the ADD properties for
         // a sensor device group key and a sensor text key, and when groups are sent without any
         // text, it adds the SensorGroupLCDFix flag as a true ADD property.
         if (JobProperties == null)
            return;

         // CompareTo must return exactly 0, so a version parsed with a build component, such as
         // 1.5.0, does not count as 1.5.
         if (ActualPanelVersion.CompareTo(new Version(1, 5)) != 0)
            return;

         bool foundSensorGroup = false;
         bool foundSensMisc = false;

         foreach (IJobProperty prop in JobProperties)
         {
            // Matches keys of the form ID.36(n).301 (device group) and ID.37(n).310(m) (sensor
            // text), built from literal ids rather than the constants above.
            if (prop.Action == PROPERTYACTION.ADD && Regex.IsMatch(prop.Key, PanelType.ID + "\\.36\\(\\d{1,}?\\)\\.301"))
            {
               foundSensorGroup = true;
            }
            if (prop.Action == PROPERTYACTION.ADD && Regex.IsMatch(prop.Key, PanelType.ID + "\\.37\\(\\d{1,}?\\)\\.310\\(\\d{1,}?\\)"))
            {
               foundSensMisc = true;
            }

         }

         // The flag key starts with the literal "50" rather than PanelType.ID, and the flag is
         // added only when groups are present and text is absent.
         if (foundSensorGroup && !foundSensMisc)
            JobProperties.Add(new JobProperty("50.SensorGroupLCDFix", true, PROPERTYACTION.ADD));
      }


      // SimonXT Sensor Conversion Functions
      protected override void ConvertSensorSpecificDBValuesToProperties(int i)
      {
         // Forward sensor conversion for index i, run only when that sensor's ID key exists. It
         // loads ID, programmed flag and alarm input. On an ADD ID it loads group and X10 unit and
         // converts to panel values. It then writes the panel values back and adds device type and
         // encryption key properties that carry the ID's action. The sensor object is kept in
         // SimonSensors for the reverse pass.
         if (JobProperties == null)
            return;

         // The cast relies on InitSensorArray having filled the list with CSimonXTSensor objects.
         CSimonXTSensor sensor = (CSimonXTSensor)SimonSensors[i];

         IJobProperty prop = null;

         bool hasgroup = false;
         bool hasx10 = false;
         bool hasai = false;

         if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID))
         {

            // Placeholder only; it is replaced at once by the ID property's own action, which then
            // governs the device type and key properties added below.
            PROPERTYACTION action = PROPERTYACTION.REMOVE;
            // Sensor ID
            prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID];
            sensor.SensorID = prop.Value;
            action = prop.Action;

            //SimonsXT Only attributes
            // Programmed by installer
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_PROGRAMMED))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_PROGRAMMED];
               // The programmed flag stays only in the sensor object. The reverse pass adds it
               // back from there when the key is missing.
               sensor.Programmed = prop.Value;
               // this data is not handled by the panel.
               JobProperties.Remove(prop.Key);
            }
            // AI Sensor Scrambled ID
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT];
               sensor.AlarmInput = prop.Value;
               hasai = true;
            }

            // Device Groups
            if (action == PROPERTYACTION.ADD)
            {
               if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP))
               {
                  hasgroup = true;
                  prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP];
                  sensor.DBGroup = prop.Value;
               }
               if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT))
               {
                  hasx10 = true;
                  prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT];
                  sensor.X10Unit = prop.Value;
               }

               // Versions are passed as doubles. If the sensor cannot be converted, the ID, group
               // and X10 properties all become REMOVE, the device type and key added below inherit
               // REMOVE, and the sensor is flagged for CheckIfAddingError.
               if (!sensor.ConvertSensorDatabaseValuesToPanelValues(VersionToDouble(UIPanelVersion), VersionToDouble(ActualPanelVersion),PanelType.ID))
               {
                  action = PROPERTYACTION.REMOVE;
                  m_ErrorSensorProps[i] = true;

                  JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID].Action = action;
                  if (hasgroup)
                     JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP].Action = action;
                  if (hasx10)
                     JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT].Action = action;
               }

               // Values are written back even after a failed conversion; the REMOVE action set
               // above keeps them from counting as ADD.
               JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID].Value = sensor.SensorID;
               if (hasgroup)
                  JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP].Value = sensor.PanelGroupMask;
               if (hasx10)
                  JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT].Value = sensor.X10Unit;
               if (hasai)
                  JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT].Value = sensor.AlarmInput;

               if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_QUICKSUPERVISION))
               {
                  // Whenever the key is present on an ADD sensor, quick supervision is forced to
                  // false regardless of its stored value.
                  JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_QUICKSUPERVISION].Value = false;
               }
            }

            // Device Type
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_DEVICETYPE))
            {           
               // Added only when missing. On the ADD path it holds the value the conversion
               // produced; otherwise it holds whatever the sensor object carried.
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_DEVICETYPE, sensor.DeviceType, action);
               JobProperties.Add(prop);
            }

            // Encryption KEY
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_ENCRYPTIONKEY))
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_ENCRYPTIONKEY, sensor.EncryptionKey, action);
               JobProperties.Add(prop);
            }

            // Replacing the entry at the same index keeps sensor i at position i for the reverse
            // pass.
            SimonSensors.RemoveAt(i);
            SimonSensors.Insert(i, sensor);
         }
      }

      /// <summary>
      /// Reverse sensor conversion for index i, run only when the ID key exists and the list holds
      /// an entry at i. It loads ID, group mask, X10 unit and alarm input. It consumes and deletes
      /// the trigger value, device type and encryption key properties, converts to database values,
      /// restores the programmed flag if missing, and writes ID, database group, X10 unit and alarm
      /// input back.
      /// </summary>
      protected override void ConvertSensorSpecificPropertiesToDBValues(int i)
      {
         if (JobProperties == null)
            return;

         IJobProperty prop = null;

         // Guards against a list shorter than i + 1, for example when the forward pass or
         // InitSensorArray has not run on this instance.
         if (SimonSensors == null || SimonSensors.Count <= i)
            return;

         CSimonXTSensor sensor = (CSimonXTSensor)SimonSensors[i];

         PROPERTYACTION action = PROPERTYACTION.REMOVE;

         if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID))
         {
            bool hasgroup = false;
            bool hasx10 = false;
            bool hasai = false;

            // Sensor ID
            prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID];
            sensor.SensorID = prop.Value;
            action = prop.Action;   // get the action, we have to ADD since we're inserting properties that don't exist)
            // Device Group
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP))
            {
               hasgroup = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP];
               sensor.PanelGroupMask = prop.Value;
            }
            // X10 Unit
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT))
            {
               hasx10 = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT];
               sensor.X10Unit = prop.Value;
            }

            // AI Sensor
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT))
            {
               hasai = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT];
               sensor.AlarmInput = prop.Value;
            }

            // DeviceTypeOur legacy behavior is to send the both the device group and devicetype, as this will always yield the same result in the JobParser
            // we need to implement this for processing all device statuses from the panel.

            // Trigger Value
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_TRIGGERVALUE))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_TRIGGERVALUE];
               // The trigger value is deleted without being read; only device type and key are
               // loaded before their properties are removed.
               JobProperties.Remove(prop.Key);
            }
            // Device type
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_DEVICETYPE))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_DEVICETYPE];
               sensor.DeviceType = prop.Value;
               JobProperties.Remove(prop.Key);
            }
            // Encryption Key            
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_ENCRYPTIONKEY))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_ENCRYPTIONKEY];
               sensor.EncryptionKey = prop.Value;
               JobProperties.Remove(prop.Key);
            }

            // Conversion runs after all inputs are loaded, because the database values depend on
            // device type, key and group together.
            sensor.ConvertSensorPanelValuesToDatabaseValues();

            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_PROGRAMMED))
            {
               // Everything is the same as base parser.
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_PROGRAMMED, sensor.Programmed, action);
               JobProperties.Add(prop);
            }

            // The ID is written back under its original action; the database group replaces the
            // panel mask read earlier.
            JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ID].Value = sensor.SensorID;
            if (hasgroup)
               JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_DEVICEGROUP].Value = sensor.DBGroup;
            if (hasx10)
               JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_X10UNIT].Value = sensor.X10Unit;
            if (hasai)
               JobProperties[(PanelType.ID + "." + DBID_SIMONXT_SENSORS) + "(" + i.ToString() + ")." + DBID_SIMONXT_SENSOR_ALARMINPUT].Value = sensor.AlarmInput;

            SimonSensors.RemoveAt(i);
            SimonSensors.Insert(i, sensor);
         } //else ignore sensors with no ID
      }

      // SimonXT Event Conversion Functions
      protected override void ConvertEventBasePropertiesToDatabaseValues()
      {
         // Holds the shared days-since-power-up value across slots. The first event that finds the
         // property removes it, and later slots reuse the value through the ref parameter.
         object dayssincepower = null;
         for (int i = 0; i < SIMONXT_EVENTCOUNT; i++)
            ConvertEvent100SpecificPropertiesToDBValues(i, ref dayssincepower);
      }

      /// <summary>
      /// Forward event loop over all 100 slots; slots without a description key are skipped inside.
      /// </summary>
      protected override void ConvertEventDatabaseValuesToBaseProperties()
      {
         for (int i = 0; i < SIMONXT_EVENTCOUNT; i++)
            ConvertEvent100SpecificDBValuesToProperties(i);
      }

      /// <summary>
      /// Forward event conversion for one slot, run only when its description key exists. Each
      /// database key present is replaced by its intermediate Events_100 key, which holds the new
      /// event's initial value as a REMOVE property. Day-high bits, event time and the shared
      /// days-since-power-up key are added if missing. The event object is appended to
      /// SimonXTEvents.
      /// </summary>
      protected void ConvertEvent100SpecificDBValuesToProperties(int eventnum)
      {
         if (JobProperties == null)
            return;

         IJobProperty prop = null;

         // Events
         if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DESC))
         {
            CSimonXTEvent newEvent = new CSimonXTEvent();

            // Sensor ID
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_EVENTDESC))
            {
               // The database description key is removed only here, when its intermediate key was
               // created; the cleanup block at the end catches the other case.
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_EVENTDESC, newEvent.EventDesc, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DESC);

            }
            // Use Code
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_USERNUMBER))
               if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_USERNUM))
               {
                  prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_USERNUM, newEvent.UserNumber, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
                  JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_USERNUMBER);
               }
            // CS Report
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CS_REPORTED))
               if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_REPORT))
               {
                  prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_REPORT, newEvent.CSReport, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
                  JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CS_REPORTED);
               }
            // Channel Data
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CHANNELDATA))
               if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_CHANNELDATA))
               {
                  prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_CHANNELDATA, newEvent.ChannelData, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
                  JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CHANNELDATA);
               }

            // Date
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DATE))
               if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATE))
               {
                  prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATE, newEvent.Date, PROPERTYACTION.REMOVE);
                  JobProperties.Add(prop);
                  JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DATE);
               }

            // Num Days
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATEHIBYTE))
            {
               // The day-high bits and event time have no database key; only intermediate keys are
               // added for them.
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATEHIBYTE, newEvent.DateHighDays, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
            }

            // Event Time
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_TIME))
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_TIME, newEvent.Time, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
            }

            // Days since power up
            if (!JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_DAYSSINCEPOWERUPSTRING)))
            {
               // The shared key has no slot index, so only the first slot with a description
               // creates it and later slots find it present.
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENT_DAYSSINCEPOWERUPSTRING), newEvent.DaysSincePowerUp, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
            }

            // Appended, so the list position equals the slot number only while every earlier slot
            // also had a description key.
            SimonXTEvents.Add(newEvent);

            // Removes any database event keys still present, such as those whose intermediate key
            // already existed and so skipped the swap above.
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DESC))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DESC);
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_USERNUMBER))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_USERNUMBER);
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CHANNELDATA))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CHANNELDATA);
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DATE))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DATE);
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CS_REPORTED))
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CS_REPORTED);

         }
      }

      /// <summary>
      /// Reverse event conversion for one slot, run only when its intermediate description key
      /// exists. It loads the slot's stored event from the intermediate keys. It consumes the
      /// day-high bits, time and shared days-since-power-up key, converts, and then writes database
      /// keys for the description and for each field that was present, removing the intermediate
      /// keys.
      /// </summary>
      protected void ConvertEvent100SpecificPropertiesToDBValues(int eventnum, ref object dayssincepower)
      {
         if (JobProperties == null)
            return;
      
         IJobProperty prop = null;

         // EventDesc (sensorid for 300)
         if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_EVENTDESC))
         {
            // The list is indexed by event number. Every call removes the entry at eventnum and
            // inserts it again at the same index, so the list order is kept.
            CSimonXTEvent oldEvent = SimonXTEvents[eventnum];

            bool hasChanneldata = false;
            bool hasDate = false;
            bool hasUserNum = false;
            bool hasCSReport = false;

            // Event and Sensor id
            prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_EVENTDESC];
            // The description is always present on this path; the other fields are loaded only if
            // their keys exist, and their flags decide what is written back.
            oldEvent.EventDesc = prop.Value;
            // ChannelData
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_CHANNELDATA))
            {
               hasChanneldata = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_CHANNELDATA];
               oldEvent.ChannelData = prop.Value;
            }
            // Date
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATE))
            {
               hasDate = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATE];
               oldEvent.Date = prop.Value;
            }
            // Use Code
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_USERNUM))
            {
               hasUserNum = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_USERNUM];
               oldEvent.UserNumber = prop.Value;
            }
            // CSReport
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_REPORT))
            {
               hasCSReport = true;
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_REPORT];
               oldEvent.CSReport = prop.Value;
            }

            // Num Days
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATEHIBYTE))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATEHIBYTE];
               oldEvent.DateHighDays = prop.Value;
               // Day-high bits and time have no database key to return to, so their intermediate
               // keys are deleted once loaded.
               JobProperties.Remove(prop.Key);
            }

            // Event Time
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_TIME))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_TIME];
               oldEvent.Time = prop.Value;
               JobProperties.Remove(prop.Key);
            }

            // Days since power up
            if (JobProperties.Contains((PanelType.ID + "." + DBID_SIMONXT_EVENT_DAYSSINCEPOWERUPSTRING)))
            {
               prop = JobProperties[(PanelType.ID + "." + DBID_SIMONXT_EVENT_DAYSSINCEPOWERUPSTRING)];
               oldEvent.DaysSincePowerUp = prop.Value;
               // The value is remembered in the ref parameter before the shared key is removed, so
               // the following slots can still decode their dates.
               dayssincepower = prop.Value;
               JobProperties.Remove(prop.Key);
            }
            else
            {
               // Slots after the first reuse the remembered value, which stays null if no slot
               // ever found the key.
               oldEvent.DaysSincePowerUp = dayssincepower;
            }

            // Rewrites Date, EventDesc and UserNumber in place, or turns the event into a null or
            // error event, before the values are copied to the database keys.
            oldEvent.ConvertEventPanelValuesToDatabaseValues();

            // The converted description goes to the database key and the intermediate key is
            // removed, and the same swap follows for each field that was present.
            prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DESC, oldEvent.EventDesc, PROPERTYACTION.REMOVE);
            JobProperties.Add(prop);
            JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_EVENTDESC);

            if (hasChanneldata)
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CHANNELDATA, oldEvent.ChannelData, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_CHANNELDATA);
            }
            if (hasDate)
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_DATE, oldEvent.Date, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_DATE);
            }
            if (hasUserNum)
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_USERNUMBER, oldEvent.UserNumber, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_USERNUM);
            }
            if (hasCSReport)
            {
               prop = new JobProperty((PanelType.ID + "." + DBID_SIMONXT_EVENTS) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_CS_REPORTED, oldEvent.CSReport, PROPERTYACTION.REMOVE);
               JobProperties.Add(prop);
               JobProperties.Remove((PanelType.ID + "." + DBID_SIMONXT_EVENT_100) + "(" + eventnum.ToString() + ")." + DBID_SIMONXT_EVENT_100_REPORT);
            }

            // Replacing the entry at the same index keeps the list aligned with slot numbers for
            // any later lookups.
            SimonXTEvents.RemoveAt(eventnum);
            SimonXTEvents.Insert(eventnum, oldEvent);
         } //else ignore events with no description
      }
      #endregion
   }
}
