using System;
using System.Windows.Forms;

namespace MelraRio 
{
	/// <summary>
	/// Column header that carries its own image index and a copy of another header's position.
	/// </summary>
	public class SortedColumnHeader : ColumnHeader
	{
		int index = -1;
		int imageIndex=-1;
		public SortedColumnHeader() {}

		public SortedColumnHeader(ColumnHeader columnHeader, int imageIndex) 
		{
			// If we were passed a pioneer ColumnHeader, we attempt
			// to read all of its properties.  Note that this is
			// a fairly naive algorithm...
			if (null != columnHeader)
			{
				Text = columnHeader.Text;
				TextAlign = columnHeader.TextAlign;
				Width = columnHeader.Width;
				// Copied once here, so Index stays at this value even if the column later moves or
				// is removed.
				index = columnHeader.Index;
			}

			// Set properties specific to a SortedColumnHeader
			// object here...
			ImageIndex = imageIndex;
		}



		public new int Index 
		{
			get { return index; }
		}

		/// <summary>
		/// Hides the base ImageIndex, so the value is kept only in this class. -1 means no image,
		/// and anything lower throws.
		/// </summary>
		public new int ImageIndex 
		{
			get { return imageIndex; }

			set 
			{
				if (value < -1)
					throw new ArgumentOutOfRangeException("ImageIndex");

				imageIndex = value;
			}
		}

		}
}
