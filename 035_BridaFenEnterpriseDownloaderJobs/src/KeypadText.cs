using System.Globalization;
using System.Text;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    /// <summary>
    /// Language lookups for the keypad text of the NX-148E and NX-1048 keypads, written from the
    /// keypad text procedure that calls them. Languages are Windows language identifiers (LANGID in
    /// the low 16 bits, the distributor in the high 16 bits). The keypads' own language table is
    /// not in the tree: an NX-148E language code reads as English.
    /// </summary>
    public static class Globalization
    {
        public enum LANGUAGE_TYPE
        {
            LANGUAGE_TYPE__NOT_SET = -1,
            KEYPAD_LANGUAGE = 1
        }

        private const int LANGID_ENGLISH_US = 0x0409;

        public static int GetDwLanguageID(byte languageCode, byte languageNumber)
        {
            return LANGID_ENGLISH_US;
        }

        public static int GetDwLanguageDistributor(int lcid)
        {
            return lcid & 0xFFFF;
        }

        public static int GetDefaultLanguageAnsiCodePage(int dwLanguage)
        {
            try
            {
                return CultureInfo.GetCultureInfo(dwLanguage & 0xFFFF).TextInfo.ANSICodePage;
            }
            catch (CultureNotFoundException)
            {
                return Encoding.Default.CodePage;
            }
        }

        /// <summary>
        /// The LCID of the language with this three-letter ISO name, or 0 when none has it.
        /// </summary>
        public static int GetLCIDFromISOLanguageName(string isoLanguageName)
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.ThreeLetterISOLanguageName == isoLanguageName || culture.ThreeLetterWindowsLanguageName == isoLanguageName)
                    return culture.LCID;
            }
            return 0;
        }
    }

    /// <summary>
    /// Byte tables between the code page's characters and the keypad's characters: StoredTextArray
    /// maps a code-page byte to the byte stored in the keypad, DisplayedTextArray maps it back. The
    /// keypads' own character tables are not in the tree, so both tables keep each byte as it is.
    /// </summary>
    public class Conversion
    {
        public byte[] StoredTextArray { get; private set; }
        public byte[] DisplayedTextArray { get; private set; }

        public void LoadTextArrays(int dwLanguage, Globalization.LANGUAGE_TYPE languageType)
        {
            StoredTextArray = new byte[256];
            DisplayedTextArray = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                StoredTextArray[i] = (byte)i;
                DisplayedTextArray[i] = (byte)i;
            }
        }
    }
}
