using System.Windows.Forms;
using MelraRio;
using PanelDefinition;

namespace PDOUI
{
  public partial class CPDOCell
  {
    /// <summary>
    /// Number lists up to this size are offered as a drop-down list, longer ones are typed in.
    /// </summary>
    public const int MAX_LIST_ITEMS = 256;

    /// <summary>
    /// Picks the cell for an object from its restriction: a drop-down list of names for an
    /// enumeration, a spin box for a number range, a drop-down list for a short number list, a
    /// date picker for dates and times, a check box for a boolean and a text box (limited to the
    /// pattern's length) otherwise.
    /// </summary>
    public static DataGridViewCell GetSimpleObjectCellType(IObjectInstance obj)
    {
      IRestriction restriction = (obj.Restrictions == null) ? null : obj.Restrictions.Restriction;
      if (restriction is IDataTypeRestriction && ((IDataTypeRestriction)restriction).Name == "boolean")
        return new DataGridViewCheckBoxCell();
      if (restriction is IEnumeratedType)
      {
        DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell();
        combo.Items.AddRange(((IEnumeratedType)restriction).GetNames());
        return combo;
      }
      if (restriction is INumRange)
      {
        INumRange range = (INumRange)restriction;
        DataGridViewNumericUpDownCell number = new DataGridViewNumericUpDownCell();
        number.Minimum = range.min;
        number.Maximum = range.max;
        number.Increment = range.step > 0 ? range.step : 1;
        number.Hexadecimal = range.hex;
        return number;
      }
      if (restriction is INumSequence && ((INumSequence)restriction).Count <= MAX_LIST_ITEMS)
      {
        DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell();
        foreach (int val in (INumSequence)restriction)
          combo.Items.Add(val);
        combo.ValueType = typeof(int);
        return combo;
      }
      if (restriction is IDateTimeRestriction)
        return new DataGridViewCalendarCell();
      DataGridViewTextBoxCell text = new DataGridViewTextBoxCell();
      if (restriction is IStringPattern && ((IStringPattern)restriction).maxLength > 0)
        text.MaxInputLength = ((IStringPattern)restriction).maxLength;
      return text;
    }
  }
}
