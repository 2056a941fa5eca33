/*
 * Exposes a fixed set of text encodings as static Encoding properties, each backed by a private
 * static field that starts null. A property builds its encoding the first time it is read and then
 * keeps returning that stored instance. The char constants use consecutive code points in the
 * Unicode Private Use Area, so they can stand for device glyphs without colliding with assigned
 * characters.
 */
namespace Ace.HomeAutomation
{
	using System.Text;

	using Ace.HomeAutomation.Encodings;

	/// <summary>Example encodings for Home Automation.</summary>
	public static class HomeAutomationEncodings
	{
		// We wouldn't ever expect these characters to be displayed properly on a
		// computer since they don't actually exist in Unicode.  We localize to
		// circumvent the need to exactly re-implement all the extended char sets.
		public const char GreekAlphaWithDotAboveCharacter     = '\xEF00';
		/// <summary>
		/// Keep any added glyph constants in this consecutive private-use run, inside
		/// U+E000–U+F8FF, so they never overlap a standard character.
		/// </summary>
		public const char GreekAlphaWithTwoDotsAboveCharacter = '\xEF01';
		public const char SuperscriptEuroCharacter            = '\xEF02';
		public const char UpDownCharacter                     = '\xEF03';
		public const char PulseSymbolCharacter                = '\xEF04';

		private static Encoding universal;
		/// <summary>
		/// The null check on the backing field decides construction; every read after the first
		/// returns that same object.
		/// </summary>
		public static Encoding Universal
		{
			get
			{
				if (null == universal)
					universal = new UniversalEncoding();
				return universal;
			}
		}

		private static Encoding scandinavian;
		public static Encoding Scandinavian
		{
			get
			{
				if (null == scandinavian)
					scandinavian = new ScandinavianEncoding();
				return scandinavian;
			}
		}

		private static Encoding finish;
		public static Encoding Finish
		{
			get
			{
				if (null == finish)
					finish = new FinishEncoding();
				return finish;
			}
		}

		private static Encoding german;
		public static Encoding German
		{
			get
			{
				if (null == german)
					german = new GermanEncoding();
				return german;
			}
		}

		private static Encoding polish;
		public static Encoding Polish
		{
			get
			{
				if (null == polish)
					polish = new PolishEncoding();
				return polish;
			}
		}

		private static Encoding turkish;
		public static Encoding Turkish
		{
			get
			{
				if (null == turkish)
					turkish = new TurkishEncoding();
				return turkish;
			}
		}

		private static Encoding russian;
		public static Encoding Russian
		{
			get
			{
				if (null == russian)
					russian = new RussianEncoding();
				return russian;
			}
		}

		/// <summary>
		/// An encoding whose property is never read is never constructed.
		/// </summary>
		private static Encoding greek;
		public static Encoding Greek
		{
			get
			{
				if (null == greek)
					greek = new GreekEncoding();
				return greek;
			}
		}
	}
}
