using System;
using System.Windows.Forms;

namespace MelraRio
{
	///   <summary>
	///Enumberstion of the different types of sorting available.   </summary>
	public enum ListViewColumnSortType
	{
		/// <summary>
		/// Enumerates the sort types available.
		/// </summary>
		Normal,
		Numeric,
		DateTime,
	}
}
