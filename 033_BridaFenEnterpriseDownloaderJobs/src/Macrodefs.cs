/*
 * Decodes a packed 32-bit country value. The high 16 bits name a distributor, compared against the
 * private DISTRIBUTOR enum. The low 16 bits hold a language identifier whose low 10 bits are the
 * primary language and whose remaining bits are the sublanguage. The public IS_ and USE_
 * predicates combine a distributor check, a primary-language check and sometimes a sublanguage
 * check, all built on HIWORD, LOWORD, PRIMARYLANGID and SUBLANGID. MAKELANGID packs a language
 * identifier in the same layout. Nothing holds state, so the calls may be made in any order.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Every member is static and the constants carry no modifier, so they are private. Callers
    /// outside see only the predicates, MAKELANGID and PLATFORM, and must pass raw language numbers
    /// rather than these names.
    /// </summary>
    public static class Macrodefs
    {

        #region Language identifiers

        /// <summary>
        /// Primary-language numbers are compared with the low 10 bits of the low word. For the
        /// value 0x00020409 the low word is 0x0409, and 0x0409 &amp; 0x3ff gives 0x09, which is
        /// LANG_ENGLISH.
        /// </summary>
        const int LANG_NEUTRAL = 0;
        const int LANG_INVARIANT = 0x7f;

        const int LANG_AFRIKAANS = 0x36;
        const int LANG_ALBANIAN = 0x1c;
        const int LANG_ARABIC = 0x01;
        const int LANG_ARMENIAN = 0x2b;
        const int LANG_ASSAMESE = 0x4d;
        const int LANG_AZERI = 0x2c;
        const int LANG_BASQUE = 0x2d;
        const int LANG_BELARUSIAN = 0x23;
        const int LANG_BENGALI = 0x45;
        const int LANG_BULGARIAN = 0x02;
        const int LANG_CATALAN = 0x03;
        const int LANG_CHINESE = 0x04;
        const int LANG_CROATIAN = 0x1a;
        const int LANG_CZECH = 0x05;
        const int LANG_DANISH = 0x06;
        const int LANG_DIVEHI = 0x65;
        const int LANG_DUTCH = 0x13;
        const int LANG_ENGLISH = 0x09;
        const int LANG_ESTONIAN = 0x25;
        const int LANG_FAEROESE = 0x38;
        const int LANG_FARSI = 0x29;
        const int LANG_FINNISH = 0x0b;
        const int LANG_FRENCH = 0x0c;
        const int LANG_GALICIAN = 0x56;
        const int LANG_GEORGIAN = 0x37;
        const int LANG_GERMAN = 0x07;
        const int LANG_GREEK = 0x08;
        const int LANG_GUJARATI = 0x47;
        const int LANG_HEBREW = 0x0d;
        const int LANG_HINDI = 0x39;
        const int LANG_HUNGARIAN = 0x0e;
        const int LANG_ICELANDIC = 0x0f;
        const int LANG_INDONESIAN = 0x21;
        const int LANG_ITALIAN = 0x10;
        const int LANG_JAPANESE = 0x11;
        const int LANG_KANNADA = 0x4b;
        const int LANG_KASHMIRI = 0x60;
        const int LANG_KAZAK = 0x3f;
        const int LANG_KONKANI = 0x57;
        const int LANG_KOREAN = 0x12;
        const int LANG_KYRGYZ = 0x40;
        const int LANG_LATVIAN = 0x26;
        const int LANG_LITHUANIAN = 0x27;
        const int LANG_MACEDONIAN = 0x2f;
        const int LANG_MALAY = 0x3e;
        const int LANG_MALAYALAM = 0x4c;
        const int LANG_MANIPURI = 0x58;
        const int LANG_MARATHI = 0x4e;
        const int LANG_MONGOLIAN = 0x50;
        const int LANG_NEPALI = 0x61;
        const int LANG_NORWEGIAN = 0x14;
        const int LANG_ORIYA = 0x48;
        const int LANG_POLISH = 0x15;
        const int LANG_PORTUGUESE = 0x16;
        const int LANG_PUNJABI = 0x46;
        const int LANG_ROMANIAN = 0x18;
        const int LANG_RUSSIAN = 0x19;
        const int LANG_SANSKRIT = 0x4f;
        /// <summary>
        /// LANG_CROATIAN and LANG_SERBIAN share 0x1a, so a primary-language check cannot tell the
        /// two apart.
        /// </summary>
        const int LANG_SERBIAN = 0x1a;
        const int LANG_SINDHI = 0x59;
        const int LANG_SLOVAK = 0x1b;
        const int LANG_SLOVENIAN = 0x24;
        const int LANG_SPANISH = 0x0a;
        const int LANG_SWAHILI = 0x41;
        const int LANG_SWEDISH = 0x1d;
        const int LANG_SYRIAC = 0x5a;
        const int LANG_TAMIL = 0x49;
        const int LANG_TATAR = 0x44;
        const int LANG_TELUGU = 0x4a;
        const int LANG_THAI = 0x1e;
        const int LANG_TURKISH = 0x1f;
        const int LANG_UKRAINIAN = 0x22;
        const int LANG_URDU = 0x20;
        const int LANG_UZBEK = 0x43;
        const int LANG_VIETNAMESE = 0x2a;

        #endregion Language identifiers

        #region Sublanguage identifiers

        /// <summary>
        /// Sublanguage numbers are compared with the low word shifted right by 10, which leaves six
        /// bits, 0 to 63; the largest value here is 0x14. They mean something only together with a
        /// primary language, which is why the same small numbers repeat across languages.
        /// </summary>
        const int SUBLANG_NEUTRAL = 0x00;
        const int SUBLANG_DEFAULT = 0x01;
        const int SUBLANG_SYS_DEFAULT = 0x02;

        const int SUBLANG_ARABIC_SAUDI_ARABIA = 0x01;
        const int SUBLANG_ARABIC_IRAQ = 0x02;
        const int SUBLANG_ARABIC_EGYPT = 0x03;
        const int SUBLANG_ARABIC_LIBYA = 0x04;
        const int SUBLANG_ARABIC_ALGERIA = 0x05;
        const int SUBLANG_ARABIC_MOROCCO = 0x06;
        const int SUBLANG_ARABIC_TUNISIA = 0x07;
        const int SUBLANG_ARABIC_OMAN = 0x08;
        const int SUBLANG_ARABIC_YEMEN = 0x09;
        const int SUBLANG_ARABIC_SYRIA = 0x0a;
        const int SUBLANG_ARABIC_JORDAN = 0x0b;
        const int SUBLANG_ARABIC_LEBANON = 0x0c;
        const int SUBLANG_ARABIC_KUWAIT = 0x0d;
        const int SUBLANG_ARABIC_UAE = 0x0e;
        const int SUBLANG_ARABIC_BAHRAIN = 0x0f;
        const int SUBLANG_ARABIC_QATAR = 0x10;
        const int SUBLANG_AZERI_LATIN = 0x01;
        const int SUBLANG_AZERI_CYRILLIC = 0x02;
        const int SUBLANG_CHINESE_TRADITIONAL = 0x01;
        const int SUBLANG_CHINESE_SIMPLIFIED = 0x02;
        const int SUBLANG_CHINESE_HONGKONG = 0x03;
        const int SUBLANG_CHINESE_SINGAPORE = 0x04;
        const int SUBLANG_CHINESE_MACAU = 0x05;
        const int SUBLANG_DUTCH = 0x01;
        const int SUBLANG_DUTCH_BELGIAN = 0x02;
        /// <summary>
        /// With English at 0x09 and this sublanguage at 0x01, the common English identifier is (1
        /// &lt;&lt; 10) | 0x09 = 0x0409.
        /// </summary>
        const int SUBLANG_ENGLISH_US = 0x01;
        const int SUBLANG_ENGLISH_UK = 0x02;
        const int SUBLANG_ENGLISH_AUS = 0x03;
        const int SUBLANG_ENGLISH_CAN = 0x04;
        const int SUBLANG_ENGLISH_NZ = 0x05;
        const int SUBLANG_ENGLISH_EIRE = 0x06;
        const int SUBLANG_ENGLISH_SOUTH_AFRICA = 0x07;
        const int SUBLANG_ENGLISH_JAMAICA = 0x08;
        const int SUBLANG_ENGLISH_CARIBBEAN = 0x09;
        const int SUBLANG_ENGLISH_BELIZE = 0x0a;
        const int SUBLANG_ENGLISH_TRINIDAD = 0x0b;
        const int SUBLANG_ENGLISH_ZIMBABWE = 0x0c;
        const int SUBLANG_ENGLISH_PHILIPPINES = 0x0d;
        const int SUBLANG_FRENCH = 0x01;
        const int SUBLANG_FRENCH_BELGIAN = 0x02;
        const int SUBLANG_FRENCH_CANADIAN = 0x03;
        const int SUBLANG_FRENCH_SWISS = 0x04;
        const int SUBLANG_FRENCH_LUXEMBOURG = 0x05;
        const int SUBLANG_FRENCH_MONACO = 0x06;
        const int SUBLANG_GERMAN = 0x01;
        const int SUBLANG_GERMAN_SWISS = 0x02;
        const int SUBLANG_GERMAN_AUSTRIAN = 0x03;
        const int SUBLANG_GERMAN_LUXEMBOURG = 0x04;
        const int SUBLANG_GERMAN_LIECHTENSTEIN = 0x05;
        const int SUBLANG_ITALIAN = 0x01;
        const int SUBLANG_ITALIAN_SWISS = 0x02;
        const int SUBLANG_KASHMIRI_SASIA = 0x02;
        const int SUBLANG_KASHMIRI_INDIA = 0x02;
        const int SUBLANG_KOREAN = 0x01;
        const int SUBLANG_LITHUANIAN = 0x01;
        const int SUBLANG_MALAY_MALAYSIA = 0x01;
        const int SUBLANG_MALAY_BRUNEI_DARUSSALAM = 0x02;
        const int SUBLANG_NEPALI_INDIA = 0x02;
        const int SUBLANG_NORWEGIAN_BOKMAL = 0x01;
        const int SUBLANG_NORWEGIAN_NYNORSK = 0x02;
        /// <summary>
        /// Unlike most pairs here, the plain Portuguese entry is 0x02 and the Brazilian one is
        /// 0x01.
        /// </summary>
        const int SUBLANG_PORTUGUESE = 0x02;
        const int SUBLANG_PORTUGUESE_BRAZILIAN = 0x01;
        const int SUBLANG_SERBIAN_LATIN = 0x02;
        const int SUBLANG_SERBIAN_CYRILLIC = 0x03;
        const int SUBLANG_SPANISH = 0x01;
        const int SUBLANG_SPANISH_MEXICAN = 0x02;
        const int SUBLANG_SPANISH_MODERN = 0x03;
        const int SUBLANG_SPANISH_GUATEMALA = 0x04;
        const int SUBLANG_SPANISH_COSTA_RICA = 0x05;
        const int SUBLANG_SPANISH_PANAMA = 0x06;
        const int SUBLANG_SPANISH_DOMINICAN_REPUBLIC = 0x07;
        const int SUBLANG_SPANISH_VENEZUELA = 0x08;
        const int SUBLANG_SPANISH_COLOMBIA = 0x09;
        const int SUBLANG_SPANISH_PERU = 0x0a;
        const int SUBLANG_SPANISH_ARGENTINA = 0x0b;
        const int SUBLANG_SPANISH_ECUADOR = 0x0c;
        const int SUBLANG_SPANISH_CHILE = 0x0d;
        const int SUBLANG_SPANISH_URUGUAY = 0x0e;
        const int SUBLANG_SPANISH_PARAGUAY = 0x0f;
        const int SUBLANG_SPANISH_BOLIVIA = 0x10;
        const int SUBLANG_SPANISH_EL_SALVADOR = 0x11;
        const int SUBLANG_SPANISH_HONDURAS = 0x12;
        const int SUBLANG_SPANISH_NICARAGUA = 0x13;
        const int SUBLANG_SPANISH_PUERTO_RICO = 0x14;
        const int SUBLANG_SWEDISH = 0x01;
        const int SUBLANG_SWEDISH_FINLAND = 0x02;
        const int SUBLANG_URDU_PAKISTAN = 0x01;
        const int SUBLANG_URDU_INDIA = 0x02;
        const int SUBLANG_UZBEK_LATIN = 0x01;
        const int SUBLANG_UZBEK_CYRILLIC = 0x02;

        #endregion Sublanguage identifiers

        #region DISTRIBUTOR
        /// <summary>
        /// Distributor codes are matched against the signed high word of the country value. A high
        /// word of 0 or above 8 matches none of the distributor predicates.
        /// </summary>
        private enum DISTRIBUTOR
        {
            US = 1,
            IXROVIA = 2,
            LORRERIA = 3,
            GALTAVEX = 4,
            DAS = 5,
            LANVIZA = 6,
            JALDAREX = 7,
            ALVATEC = 8
        }
        #endregion DISTRIBUTOR

        #region Distributor Macros
        /// <summary>
        /// Each distributor predicate casts the high word to DISTRIBUTOR and compares it. For
        /// 0x00020409 the high word is 2, so only IS_IXROVIA returns true and the other seven
        /// return false.
        /// </summary>
        public static bool IS_US_PANEL(int dwCountry)
        {
            return DISTRIBUTOR.US == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_IXROVIA(int dwCountry)
        {
            return DISTRIBUTOR.IXROVIA == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_LORRERIA(int dwCountry)
        {
            return DISTRIBUTOR.LORRERIA == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_GALTAVEX(int dwCountry)
        {
            return DISTRIBUTOR.GALTAVEX == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_DAS(int dwCountry)
        {
            return DISTRIBUTOR.DAS == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_JALDAREX(int dwCountry)
        {
            return DISTRIBUTOR.JALDAREX == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_ALVATEC(int dwCountry)
        {
            return DISTRIBUTOR.ALVATEC == (DISTRIBUTOR)HIWORD(dwCountry);
        }

        public static bool IS_LANVIZA(int dwCountry)
        {
            return DISTRIBUTOR.LANVIZA == (DISTRIBUTOR)HIWORD(dwCountry);
        }
        #endregion Distributor Macros

        #region Language Macros
        /// <summary>
        /// Keeps the low 10 bits: 0x0809 &amp; 0x3ff gives 0x09.
        /// </summary>
        private static int PRIMARYLANGID(int langid)
        {
            return (langid & 0x3ff);
        }

        /// <summary>
        /// Shifts out the 10 primary bits: 0x0809 &gt;&gt; 10 gives 0x02. The argument comes from
        /// LOWORD as a short, so a low word with bit 15 set arrives negative and yields a negative
        /// result that equals no sublanguage constant.
        /// </summary>
        private static int SUBLANGID(int langid)
        {
            return (langid >> 10);
        }

        /// <summary>
        /// Compares only the primary part, so every sublanguage of a language passes, and the
        /// distributor half of the value is ignored.
        /// </summary>
        private static bool IS_PRIMARYLANGUAGE(int dwCountry, int dwLanguage)
        {
            return PRIMARYLANGID(LOWORD(dwCountry)) == dwLanguage;
        }

        /// <summary>
        /// Compares only the sublanguage part. Every caller here pairs it with a primary-language
        /// check, because sublanguage numbers repeat across languages.
        /// </summary>
        private static bool IS_SECONDARYARYLANGUAGE(int dwCountry, int dwLanguage)
        {
            return SUBLANGID(LOWORD(dwCountry)) == dwLanguage;
        }

        /// <summary>
        /// Language-only predicates such as this one accept a value from any distributor. The
        /// IS_US, IS_AC and IS_IL variants also require a distributor code.
        /// </summary>
        public static bool IS_RUSSIAN(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_RUSSIAN);
        }

        /// <summary>
        /// Requires distributor code 1 and a Spanish primary language of any sublanguage.
        /// 0x00010C0A passes (0xC0A &amp; 0x3ff = 0x0A), while 0x00020C0A fails on the distributor.
        /// </summary>
        public static bool IS_USSPANISH(int dwCountry)
        {
            return IS_US_PANEL(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_SPANISH);
        }

        public static bool IS_USFRENCH(int dwCountry)
        {
            return IS_US_PANEL(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH);
        }

        public static bool IS_HEBREW(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_HEBREW);
        }

        public static bool IS_GREEK(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_GREEK);
        }

        public static bool IS_GERMAN(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_GERMAN);
        }

        public static bool IS_DUTCH(int dwCountry)
        {
            // Accepts Dutch with any sublanguage except 0x02. 0x0813 (Dutch, sublanguage 2) fails
            // here and passes IS_BELGIAN instead, while 0x0413 (sublanguage 1) passes here.
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_DUTCH) && !IS_SECONDARYARYLANGUAGE(dwCountry, SUBLANG_DUTCH_BELGIAN);
        }

        public static bool IS_BELGIAN(int dwCountry)
        {
            // Returns true for Dutch with sublanguage 0x02, and also for French with any
            // sublanguage and any distributor. A French value such as 0x040C therefore makes both
            // IS_BELGIAN and IS_FRENCH return true.
            return (IS_SECONDARYARYLANGUAGE(dwCountry, SUBLANG_DUTCH_BELGIAN) && IS_PRIMARYLANGUAGE(dwCountry, LANG_DUTCH)) || IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH);
        }

        public static bool IS_IRELAND(int dwCountry)
        {
            // Requires English with sublanguage 0x06, for example a low word of 0x1809, which is
            // (6 << 10) | 0x09.
            return IS_SECONDARYARYLANGUAGE(dwCountry, SUBLANG_ENGLISH_EIRE) && IS_PRIMARYLANGUAGE(dwCountry, LANG_ENGLISH);
        }

        public static bool IS_FRENCH(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH);
        }

        public static bool IS_ITALAIN(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_ITALIAN);
        }

        public static bool IS_POLISH(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_POLISH);
        }

        public static bool IS_PORTUGUESE(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_PORTUGUESE);
        }

        public static bool IS_SPANISH(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_SPANISH);
        }

        public static bool IS_TURKISH(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_TURKISH);
        }

        public static bool IS_SWEDISH(int dwCountry)
        {
            return IS_PRIMARYLANGUAGE(dwCountry, LANG_SWEDISH);
        }

        /// <summary>
        /// The IS_AC predicates require distributor code 2 and then test only the primary language,
        /// so every sublanguage passes.
        /// </summary>
        public static bool IS_ACSWEDISH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_SWEDISH);
        }

        public static bool IS_ACNORWEGIAN(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_NORWEGIAN);
        }

        public static bool IS_ACDUTCH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_DUTCH);
        }

        public static bool IS_ACFRENCH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH);
        }

        public static bool IS_ACDANISH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_DANISH);
        }

        public static bool IS_ACPOLISH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_POLISH);
        }

        public static bool IS_ACCZECH(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_CZECH);
        }

        public static bool IS_ACSLOVAK(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_SLOVAK);
        }

        public static bool IS_ACITALIAN(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_ITALIAN);
        }

        /// <summary>
        /// The IS_IL predicates work the same way with distributor code 3.
        /// </summary>
        public static bool IS_ILSWEDISH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_SWEDISH);
        }

        public static bool IS_ILNORWEGIAN(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_NORWEGIAN);
        }

        public static bool IS_ILDANISH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_DANISH);
        }

        public static bool IS_ILFRENCH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH);
        }

        public static bool IS_ILITALIAN(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_ITALIAN);
        }

        public static bool IS_ILPOLISH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_POLISH);
        }

        public static bool IS_ILSPANISH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_SPANISH);
        }

        public static bool IS_ILPORTUGUESE(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_PORTUGUESE);
        }

        public static bool IS_ILDUTCH(int dwCountry)
        {
            return IS_LORRERIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_DUTCH);
        }

        /// <summary>
        /// The four USE_AC..._DEFAULTS predicates all require distributor code 2 and test disjoint
        /// language sets: English, Dutch, French, Polish; Czech, Italian; Swedish, Norwegian;
        /// Chinese. For any one value at most one of them returns true.
        /// </summary>
        public static bool USE_ACBELGIUM_DEFAULTS(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && (IS_PRIMARYLANGUAGE(dwCountry, LANG_ENGLISH) || IS_PRIMARYLANGUAGE(dwCountry, LANG_DUTCH) ||
                    IS_PRIMARYLANGUAGE(dwCountry, LANG_FRENCH) || IS_PRIMARYLANGUAGE(dwCountry, LANG_POLISH));
        }

        public static bool USE_ACITALIAN_DEFAULTS(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && (IS_PRIMARYLANGUAGE(dwCountry, LANG_CZECH) || IS_PRIMARYLANGUAGE(dwCountry, LANG_ITALIAN));
        }

        public static bool USE_ACSWEEDISH_DEFAULTS(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && (IS_PRIMARYLANGUAGE(dwCountry, LANG_SWEDISH) || IS_PRIMARYLANGUAGE(dwCountry, LANG_NORWEGIAN));
        }

        /// <summary>
        /// Matches every Chinese sublanguage, since only the primary part is tested.
        /// </summary>
        public static bool USE_ACSINGAPORE_DEFAULTS(int dwCountry)
        {
            return IS_IXROVIA(dwCountry) && IS_PRIMARYLANGUAGE(dwCountry, LANG_CHINESE);
        }
        #endregion Language macros

        #region Int16/32 Macros

        /// <summary>
        /// Returns bits 16 to 31 as a signed short, so 0x00020409 gives 2. A value with bit 31 set
        /// gives a negative short, which matches no DISTRIBUTOR member.
        /// </summary>
        private static short HIWORD(int dword)
        {
            if ((dword & 0x80000000) == 0x80000000)
                return (short)((dword >> 16) | 0x8000);
            else
                return (short)(dword >> 16);
        }
        /// <summary>
        /// Keeps bits 0 to 15. The cast to short turns values of 0x8000 and above negative, which
        /// SUBLANGID then receives as negative numbers.
        /// </summary>
        private static short LOWORD(int dword)
        {
            return (short)(dword & 0xffff);
        }

        /// <summary>
        /// Casting the low part to ushort stops it from sign-extending over the high half.
        /// MAKELONG(0x0409, 2) gives 0x00020409, the packed form the predicates read.
        /// </summary>
        private static int MAKELONG(int loword, int hiword)
        {
            return (ushort)LOWORD(loword) | (LOWORD(hiword) << 16);
        }
        /// <summary>
        /// Packs a language identifier in the layout PRIMARYLANGID and SUBLANGID read back. Both
        /// arguments are cut to 16 bits first, and MAKELANGID(0x09, 0x02) gives (2 &lt;&lt; 10) | 9
        /// = 0x0809.
        /// </summary>
        public static int MAKELANGID(int primary, int sub)
        {
            return ((ushort)sub << 10) | (ushort)primary;
        }
        #endregion Int16/32 Macros

        #region PLATFORM
        /// <summary>
        /// Unknown is 0, and the numbering differs from DISTRIBUTOR: US is 5 here but 1 there, and
        /// DAS is 4 here but 5 there. A distributor code read from a country value therefore cannot
        /// be cast to PLATFORM.
        /// </summary>
        public enum PLATFORM
        {
            Unknown = 0, //No panel selected or unknown panel family
            CS = 1, //Commercial and Residential panels
            IXROVIA = 2, //Commercial panels
            BT = 3, //Residential panels
            DAS = 4, //Tellenix panels
            US = 5, //US panels
            GALTAVEX = 6, //Galtavex panels
            ZX_NX = 7, //ZX and NX panels
            ZENTALOR = 8,//Zentalor panels
            FIRE = 9 //Fire modules
        }

        #endregion PLATFORM
    }
}
