// Stands in for the panels' own display character tables, which are not in the tree: each
// encoding hands on to the ISO 8859 code page of its language (Latin-1 where no other fits).
namespace Ace.HomeAutomation.Encodings
{
	using System.Text;

	/// <summary>A single-byte panel encoding that hands on to a standard code page.</summary>
	internal abstract class CodePageEncoding : Encoding
	{
		private readonly Encoding inner;

		protected CodePageEncoding(int codePage)
			: base(codePage)
		{
			inner = Encoding.GetEncoding(codePage);
		}

		public override int GetByteCount(char[] chars, int index, int count)
		{
			return inner.GetByteCount(chars, index, count);
		}

		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			return inner.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
		}

		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return inner.GetCharCount(bytes, index, count);
		}

		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			return inner.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
		}

		public override int GetMaxByteCount(int charCount)
		{
			return inner.GetMaxByteCount(charCount);
		}

		public override int GetMaxCharCount(int byteCount)
		{
			return inner.GetMaxCharCount(byteCount);
		}
	}

	internal sealed class UniversalEncoding : CodePageEncoding
	{
		internal UniversalEncoding() : base(28591) { }
	}

	internal sealed class ScandinavianEncoding : CodePageEncoding
	{
		internal ScandinavianEncoding() : base(28591) { }
	}

	internal sealed class FinishEncoding : CodePageEncoding
	{
		internal FinishEncoding() : base(28591) { }
	}

	internal sealed class GermanEncoding : CodePageEncoding
	{
		internal GermanEncoding() : base(28591) { }
	}

	internal sealed class PolishEncoding : CodePageEncoding
	{
		internal PolishEncoding() : base(28592) { }
	}

	internal sealed class TurkishEncoding : CodePageEncoding
	{
		internal TurkishEncoding() : base(28599) { }
	}

	internal sealed class RussianEncoding : CodePageEncoding
	{
		internal RussianEncoding() : base(28595) { }
	}

	internal sealed class GreekEncoding : CodePageEncoding
	{
		internal GreekEncoding() : base(28597) { }
	}
}
