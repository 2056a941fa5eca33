/*
 * Validates and parses panel version strings of the form purpose_DDD.DDD.DDDD, where any numeric
 * field may be ***. Properties re-run a regex on the stored string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BridaFen.Enterprise.Downloader.Communications.ATS_Protocol {
	public class PanelVersion {
		public PanelVersion(String version) {
			if (version == null)
				throw new ArgumentNullException("version", "Missing version argument.");

			// "boot_012.003.0456" passes, giving Purpose "boot", Database 12, Protocol 3 and
			// Variant 456.
			if (!Regex.IsMatch(version, @"^([^_]+)_((\d\d\d)|(\*\*\*))\.((\d\d\d)|(\*\*\*))\.((\d\d\d\d)|(\*\*\*))$", RegexOptions.CultureInvariant | RegexOptions.Multiline)) {
				throw new ArgumentOutOfRangeException("version", version, "Incorrect version string");
			}

			this.version = version;
		}

		public String Purpose {
			get { return ExtractPart(@"^([^_]+)_"); }
		}

		public Int32? Database {
			get { return ExtractIntegerPart(@"_((\d\d\d)|(\*\*\*))\."); }
		}
		public Int32? Protocol {
			get { return ExtractIntegerPart(@"\.((\d\d\d)|(\*\*\*))\."); }
		}

		public Int32? Variant {
			get { return ExtractIntegerPart(@"\.((\d\d\d\d)|(\*\*\*))$"); }
		}


		public override String ToString() {
			return version;
		}
		
		
		
		private Int32? ExtractIntegerPart(String regex) {
			String value = ExtractPart(regex);
			// The regex only allows *** or digits here, so checking the first character is enough.
			// *** yields null.
			if (value[0] == '*')
				return null;
			return Int32.Parse(value, CultureInfo.InvariantCulture);
		}

		private String ExtractPart(String regex) {
			return Regex.Match(version, regex, RegexOptions.CultureInvariant | RegexOptions.Multiline).Groups[1].Value;
		}

		private String version;
	}
}
