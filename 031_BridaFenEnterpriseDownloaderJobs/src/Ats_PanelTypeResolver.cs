/*
 * Works out a panel type from a set of device values, and maps a numeric panel language to a text
 * encoding. The resolver owns one Ats_PanelValues instance that callers fill through PanelValues.
 * Every read of PanelTypeInfo or IsValid recomputes the type from those values and hands back the
 * same shared CPanelTypeInfo object rather than a new one. Assigning PanelTypeInfo stores nothing
 * and only resets the held values. The static encoding helpers are separate from the instance
 * state: SelectEncoding gives an encoding name or null, and CreateEncoding turns that name into an
 * Encoding, falling back to ASCII.
 */
using System;
using System.Text;
using BridaFen.Enterprise.Downloader.Panels;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    public class Ats_PanelTypeResolver : IPanelTypeResolver
    {
        /// <summary>
        /// A single instance is returned by every successful CalculatePanelType call, and its ID is
        /// set again on each match, so earlier results and later results are the same object.
        /// </summary>
        protected IPanelTypeInfo m_PanelTypeInfo = new CPanelTypeInfo();
        /// <summary>
        /// The values store the resolver reads from; it is created once, and callers fill it
        /// through PanelValues before reading PanelTypeInfo.
        /// </summary>
        protected IDeviceValues m_PanelValues = new Ats_PanelValues();

        public Ats_PanelTypeResolver()
            : base()
        {
        }

        public IPanelTypeInfo PanelTypeInfo
        {
            // The result is not cached: each read recomputes it from the current values, so it
            // follows any change made to PanelValues.
            get { return CalculatePanelType(this.PanelValues); }

            // The assigned value is ignored; assignment only resets the held device values, and
            // this is the only way this class offers to clear them.
            set { m_PanelValues.Reset(); }
        }

        public IDeviceValues PanelValues
        {
            get { return m_PanelValues; }
        }

        public bool IsValid
        {
            // This goes through the PanelTypeInfo getter, so each validity check runs the
            // product-name match again.
            get { return (PanelTypeInfo != null); }
        }

        public bool ValuesAreCompatible(IPanelTypeInfo panelType, IDeviceValues values)
        {
            // This always throws, so this resolver cannot be used to check compatibility.
            throw (new NotSupportedException());
        }

        protected IPanelTypeInfo CalculatePanelType(IDeviceValues deviceVals)
        {
            // The result stays null when the values are empty or the product name is not one of
            // the four listed below.
            IPanelTypeInfo newType = null;
            if (!deviceVals.IsEmpty)
            {
                // The 'as' cast yields null if the entry holds a non-string, and null then fails
                // every comparison below. The comparisons are exact and case-sensitive, so
                // "ats2000a" would not match.
                string dname = deviceVals["device.FWID_ProductName"] as string;
                if (dname == "ATS2000A" || dname == "ATS2000AIP"
                    || dname == "ATS1000A" || dname == "ATS1000AIP")
                {
                    // Every matched product gets the same ID. The shared object is changed and
                    // returned, so no new type info is created per call.
                    m_PanelTypeInfo.ID = ("200" as string);
                    newType = m_PanelTypeInfo;
                }

            }

            return newType;
        }


        #region Language and Encoding values & resolution

        public static System.Text.Encoding CreateEncoding(int panelLanguage)
        {
            // The requested language number is written to the console on each call.
            System.Console.WriteLine("CreateEncoding({0})", panelLanguage);
            string encName = SelectEncoding(panelLanguage);
            // Unknown language numbers fall back to ASCII. For example, 19 has no case in
            // SelectEncoding, so it gets null and produces Encoding.ASCII.
            if (encName == null)
                return Encoding.ASCII;
            return Encoding.GetEncoding(encName);
        }

        //http://publib.boulder.ibm.com/tividd/td/ITWSW/ARsocod/config_guide/encodingoverview.html
        //http://publib.boulder.ibm.com/tividd/td/ITWSW/ARSOCOD/config_guide/encodingoverview.html
        public static String SelectEncoding(int panelLanguage)
        {
            // The returned name is one Encoding.GetEncoding accepts. Numbers without a case, such
            // as 19, 30 to 63, 92 to 135 or anything above 239, return null. Many numbers share
            // one name; for example, 64 through 67 all give iso-8859-1.
            switch (panelLanguage)
            {
                case 1: return "iso-8859-1";//Danish;
                case 2: return "iso-8859-1";//Dutch;
                case 3: return "iso-8859-1";//English_UK;
                case 4: return "iso-8859-5";//Finnish;
                case 5: return "iso-8859-5";//Finnish_CS;
                case 6: return "iso-8859-1";//French;
                case 7: return "iso-8859-2";//Czech
                case 8: return "iso-8859-2";
                case 9: return "iso-8859-1";//German
                case 10: return "iso-8859-4";//Greek
                case 11: return "iso-8859-1";//Italian
                case 12: return "iso-8859-6";//Norwegian
                case 13: return "iso-8859-1";
                case 14: return "iso-8859-7";
                case 15: return "iso-8859-8";
                case 16: return "iso-8859-2";
                case 17: return "iso-8859-1";
                case 18: return "iso-8859-1";//Swedish
                case 20: return "iso-8859-4";
                case 21: return "iso-8859-4";
                case 22: return "iso-8859-2";
                case 23: return "iso-8859-2";//Polish
                case 24: return "iso-8859-5";
                case 25: return "iso-8859-2";//Romanian
                case 26: return "iso-8859-2";//Slovak
                case 27: return "windows-874";
                case 28: return "iso-8859-9";
                case 29: return "iso-8859-5";

                // Each group of labels falls through to the single return after the group's last
                // label.
                case 64: //PAL_Danish 
                case 65: //PAL_Dutch
                case 66: //PAL_EnglishUS
                case 67: //PAL_EnglishUK
                    return "iso-8859-1";

                case 68: //PAL_Finnish 
                case 69: //PAL_Finnish CS
                case 70: //PAL_French
                case 71: //PAL_German
                    return "iso-8859-1";

                case 76: //PAL_Italian
                case 77: //PAL_Norwegian
                case 78: //PAL_Portuguese
                case 79: //PAL_Spanish
                    return "iso-8859-1";
                case 80: //PAL_Swedish
                case 81: //PAL_French_Canadian
                case 82: //PAL_Hungarian
                case 83: //PAL_Icelandic
                    return "iso-8859-1";

                case 84: //PAL_Polish
                case 86: //PAL_Slovak
                    return "iso-8859-2";

                case 85: //PAL_Russian 
                case 87: //PAL_Ukrainian
                    return "iso-8859-5";

                case 88: //PAL_Italian CH 
                case 89: //PAL_German CH
                case 90: //PAL_French CH
                case 91: //PAL_Hebrew
                    return "iso-8859-1";

                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                case 141:
                case 142:
                case 143:
                    return "iso-8859-1";

                case 144:
                case 145:
                case 146:
                case 147:
                case 148:
                case 149:
                case 150:
                case 151:
                    return "iso-8859-1";

                case 192: //PAL_Islam_Config_192_0
                case 193: //PAL_Islam_Config_192_1
                case 194: //PAL_Islam_Config_192_2
                case 195: //PAL_Islam_Config_192_3
                case 196: //PAL_Islam_Config_192_4
                case 197: //PAL_Islam_Config_192_5
                case 198: //PAL_Islam_Config_192_6
                case 199: //PAL_Islam_Config_192_7
                case 200: //PAL_Islam_Config_192_8
                case 201: //PAL_Islam_Config_192_9
                case 202: //PAL_Islam_Config_192_10
                case 203: //PAL_Islam_Config_192_11
                case 204: //PAL_Islam_Config_192_12
                case 205: //PAL_Islam_Config_192_13
                case 206: //PAL_Islam_Config_192_14
                case 207: //PAL_Islam_Config_192_15
                    return "iso-8859-6";

                case 208: //PAL_Western_Europen_208_0
                case 209: //PAL_Western_Europen_208_1
                case 210: //PAL_Western_Europen_208_2
                case 211: //PAL_Western_Europen_208_3
                case 212: //PAL_Western_Europen_208_4
                case 213: //PAL_Western_Europen_208_5
                case 214: //PAL_Western_Europen_208_6
                case 215: //PAL_Western_Europen_208_7
                case 216: //PAL_Western_Europen_208_8
                case 217: //PAL_Western_Europen_208_9
                case 218: //PAL_Western_Europen_208_10
                case 219: //PAL_Western_Europen_208_11
                case 220: //PAL_Western_Europen_208_12
                case 221: //PAL_Western_Europen_208_13
                case 222: //PAL_Western_Europen_208_14
                case 223: //PAL_Western_Europen_208_15
                    return "iso-8859-1";

                case 224: //PAL_Eastern_Europen_224_0
                case 225: //PAL_Eastern_Europen_224_1
                case 226: //PAL_Eastern_Europen_224_2
                case 227: //PAL_Eastern_Europen_224_3
                case 228: //PAL_Eastern_Europen_224_4
                case 229: //PAL_Eastern_Europen_224_5
                case 230: //PAL_Eastern_Europen_224_6
                case 231: //PAL_Eastern_Europen_224_7
                case 232: //PAL_Eastern_Europen_224_8
                case 233: //PAL_Eastern_Europen_224_9
                case 234: //PAL_Eastern_Europen_224_10
                case 235: //PAL_Eastern_Europen_224_11
                case 236: //PAL_Eastern_Europen_224_12
                case 237: //PAL_Eastern_Europen_224_13
                case 238: //PAL_Eastern_Europen_224_14
                case 239: //PAL_Eastern_Europen_224_15
                    return "iso-8859-1";

                // A miss returns null rather than throwing, so every caller must handle a missing
                // encoding, as CreateEncoding does.
                default: return null;
            }

        }
        #endregion 
    }
}
