/*
 * Builds and fills DataGridView cells for object instances, picking each cell's editor from the
 * instance's restriction. GetSimpleObjectCellType creates the cell and its tooltip.
 * InitializeWithObject puts that cell into the caller's variable, tags it and gives it a first
 * value. GetValue and SetValue convert between the shown value and the instance's base value
 * through the same restriction, reading the instance from a CGridObject in the Tag;
 * InitializeWithObject stores the CObjectInstance itself in the Tag. Security scopes decide
 * read-only state and, for some types, whether a plain text box replaces the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PanelDefinition2;
using MelraRio;
using System.Xml.Serialization;
using System.Threading;


namespace PDOUI2
{
/// <summary>
/// This class deals with the original value of the CObjectInstance.
/// </summary>
public static class CPDOCell
{
  /// <summary>
  /// Gives null when the Tag is not a CGridObject, when it has no instance, or when the instance is
  /// not simple.
  /// </summary>
  public static object GetValue(DataGridViewCell cell)
  {
    if (cell.Tag is CGridObject)
    {
      CObjectInstance obj = (cell.Tag as CGridObject).ObjectInstance;
      if (obj != null && obj.IsSimple)
      {
        return obj.Restriction.BaseValue(cell.Value);
      }
    }
    return null;
  }

  /// <summary>
  /// ReadOnly is only ever set to true here, so a cell that has been made read-only stays read-only
  /// across later calls.
  /// </summary>
  public static void SetValue(DataGridViewCell cell, object value)
  {
    if (cell.Tag != null && cell.Tag is CGridObject)
    {
      CObjectInstance obj = (cell.Tag as CGridObject).ObjectInstance;
      if (obj != null)
      {
        if (obj.IsSimple)
        {
          // A never-viewable instance gets no value. It also returns before the alignment step, so
          // the cell keeps its old value and alignment.
          if (obj.Security.Viewable == COMPONENT_SCOPE.CMP_NEVER)
          {
            cell.ReadOnly = true;
            return;
          }
          try
          {
            cell.Value = obj.Restriction.CellValue(value);
          }
          catch (ArgumentOutOfRangeException e)
          {
            // A value the restriction rejects leaves the old value in place and shows an error,
            // owned by the grid's form, that names the instance.
            MessageBox.Show(cell.DataGridView.FindForm(),
              e.Message + " for " + obj.FullName,
              Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
        // This check runs for simple and non-simple instances alike; for simple ones the viewable
        // case has already returned above.
        if (obj.Security.Viewable == COMPONENT_SCOPE.CMP_NEVER ||
            obj.Security.Editable == COMPONENT_SCOPE.CMP_NEVER)
        {
          cell.ReadOnly = true;
        }
      }
    }
    cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
  }

  /// <summary>
  /// The cell is passed by ref because it is replaced by a new cell object. The instance must map
  /// to some cell type, since the result is used without a null check.
  /// </summary>
  public static void InitializeWithObject(ref DataGridViewCell cell, CObjectInstance obj)
  {
    cell = CPDOCell.GetSimpleObjectCellType(obj);
    cell.Tag = obj;
    cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

    if (obj.IsSimple )
    {
      // RST_ENUM is the only other restriction that yields a combo, so this branch selects the
      // first listed number and ignores SavedValue. An empty list makes Items[0] throw.
      if ((cell is DataGridViewComboBoxCell) &&
           obj.Restriction.Type != RESTRICTION_TYPE.RST_TYPE)
      {
        cell.Value = (cell as DataGridViewComboBoxCell).Items[0];
        (cell as DataGridViewComboBoxCell).Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        if (cell.OwningColumn != null) cell.OwningColumn.Width = cell.OwningColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false);
      }
      else if (obj.SavedValue != null)
      {
        // Other cells, RST_TYPE combos included, show SavedValue converted by the restriction, or
        // by one built from DataType when there is none.
        cell.Value = (obj.Restriction ?? new CRestrictionDataType(obj.DataType)).CellValue(obj.SavedValue);
      }
    }
  }

  /// <summary>
  /// Returns a new, unattached cell. It returns null for a non-simple instance, or for a
  /// restriction type or data type with no case below.
  /// </summary>
  public static DataGridViewCell GetSimpleObjectCellType(CObjectInstance obj)
  {
    string dataType = obj.DataType;

    DataGridViewCell C = null;
    DataGridViewComboBoxCell comboCell = null;
    DataGridViewTextBoxCell textCell = null;
    DataGridViewNumericUpDownCell numericCell = null;
    DataGridViewCalendarCell calendarCell = null;
    DateTimePickerFormat format = DateTimePickerFormat.Custom;
    string strRange = String.Empty;

    if (obj.IsSimple)
    {
      CRestriction Restriction = obj.Restriction;
      if (Restriction == null)
      {
        Restriction = new CRestrictionDataType(obj.DataType);
      }

      if (Restriction != null)
      {
        // A custom editor ID takes precedence over every restriction type. The cell becomes a
        // button labelled with the name and an ellipsis, such as "Timeout...".
        if (!string.IsNullOrEmpty(obj.CustomEditorID))
        {
          C = new DataGridViewButtonCellWithDisable();
          C.Value = obj.Name + "...";
        }
        else
        {
          switch (Restriction.Type)
          {
            case RESTRICTION_TYPE.RST_ENUM:
              CRestrictionNumList num = Restriction as CRestrictionNumList;
              comboCell = new DataGridViewComboBoxCell();
              foreach (int val in num.Values)
                comboCell.Items.Add(val);
              comboCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
              comboCell.ValueType = typeof(int);
              
              C = comboCell;
              break;

            // The range sets the up-down bounds, step, hex display and zero decimals. For First 0
            // and Last 100 the tooltip suffix is "(Range: 0 - 100)".
            case RESTRICTION_TYPE.RST_RANGE:
              numericCell = new DataGridViewNumericUpDownCell();

              CRestrictionNumRange range = Restriction as CRestrictionNumRange;

              numericCell.Maximum = range.Last;
              numericCell.Minimum = range.First;
              numericCell.Increment = range.Step;
              numericCell.DecimalPlaces = 0;
              numericCell.Hexadecimal = range.Hex;

              strRange = String.Format("(Range: {0} - {1})", range.First, range.Last);

              string strFormat = range.format;
              if (!string.IsNullOrEmpty(obj.Format)) strFormat = obj.Format;

              // When the instance's Format (or else the range's format) is supported by the
              // time-span provider, a masked text cell replaces the up-down cell. That format then
              // sets the mask, the display format and the bounds shown in the tooltip.
              if (TimeSpanFormatProvider.IsFormatSupported(strFormat))
              {
                MelraRio.DataGridViewMaskedTextBoxCell maskedCell = new DataGridViewMaskedTextBoxCell();
                // Last 5400 switches to HHMMSS; Last 3599 keeps MMSS.
                if (strFormat == "MMSS" && range.Last >= 3600) {
                  strFormat = "HHMMSS";
                }
                maskedCell.Mask = TimeSpanFormatProvider.GetMaskFromFormat(strFormat);

                TimeSpanFormatProvider formatProvider = new TimeSpanFormatProvider();

                maskedCell.Style.FormatProvider = formatProvider;
                maskedCell.Style.Format = strFormat;

                strRange = String.Format("[Format: ({2}); Range: {0} - {1}]",
                  formatProvider.Format(strFormat, range.First, formatProvider),
                  formatProvider.Format(strFormat, range.Last, formatProvider),
                  TimeSpanFormatProvider.GetCustomFormat(strFormat).ToUpper());

                C = maskedCell;
                break;
              }

              C = numericCell;
              break;

            case RESTRICTION_TYPE.RST_PATTERN:
              textCell = new DataGridViewTextBoxCell();

              // Input is capped at maxLength, and a non-blank format goes to a character-casing
              // provider.
              CRestrictionPattern pattern = Restriction as CRestrictionPattern;
              textCell.MaxInputLength = pattern.maxLength;

              if (!string.IsNullOrWhiteSpace(pattern.format))
              {
                textCell.Style.FormatProvider = new CharacterCasingFormatProvider();
                textCell.Style.Format = pattern.format;
              }
              
              C = textCell;
              textCell = null;
              break;

            // Unlike RST_ENUM, this combo holds name strings and has no ValueType set.
            case RESTRICTION_TYPE.RST_TYPE:
              CRestrictionEnum types = Restriction as CRestrictionEnum;
              comboCell = new DataGridViewComboBoxCell();
              comboCell.Items.AddRange(types.GetNames());
              C = comboCell;
              comboCell = null;
              break;

            case RESTRICTION_TYPE.RST_DATETIME:
              calendarCell = new DataGridViewCalendarCell();
              CRestrictionDateTime dateTimeRestriction = Restriction as CRestrictionDateTime;

              // A never-editable date-time becomes a plain text box, and none of the picker
              // settings below apply to it.
              if (obj.Security.Editable == COMPONENT_SCOPE.CMP_NEVER)
              {
                C = new DataGridViewTextBoxCell();
                break;
              }

              calendarCell.CustomFormat = dateTimeRestriction.FormatString;
              // A restriction without date members, or one whose format equals the UI culture's
              // short time pattern, gets an up-down picker; others get the calendar. Both branches
              // use the Custom format.
              if (!dateTimeRestriction.HasDateMembers ||
                dateTimeRestriction.FormatString == Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern)
              {
                format = DateTimePickerFormat.Custom;
                string timeFormat = dateTimeRestriction.FormatString;
                // Unless members are DTM_TIME_MINUTES or DTM_DATE_TIME, seconds are dropped, so
                // "HH:mm:ss" becomes "HH:mm".
                if (dateTimeRestriction.members != DATETIME_MEMBERS.DTM_TIME_MINUTES &&
                  dateTimeRestriction.members != DATETIME_MEMBERS.DTM_DATE_TIME &&
                  timeFormat.Contains(":ss"))
                {
                  timeFormat = timeFormat.Replace(":ss", "");
                }
                calendarCell.CustomFormat = timeFormat;
                calendarCell.ShowUpDown = true;
              }
              else
              {
                format = DateTimePickerFormat.Custom;
                calendarCell.ShowUpDown = false;
              }
              if (dateTimeRestriction.Nillable) calendarCell.ShowCheckBox = true;

              calendarCell.Format = format;
              C = calendarCell;
              calendarCell = null;
              break;

            // Time ranges make the same choice, but the up-down case uses the Time format, and
            // there is no editability check.
            case RESTRICTION_TYPE.RST_TIME_RANGE:
              calendarCell = new DataGridViewCalendarCell();
              CDateTimeRange dateTimeRange = Restriction as CDateTimeRange;

              calendarCell.CustomFormat = dateTimeRange.FormatString;

              if (!dateTimeRange.HasDateMembers ||
                dateTimeRange.FormatString == Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern)
              {
                format = DateTimePickerFormat.Time;
                calendarCell.ShowUpDown = true;
              }
              else
              {
                format = DateTimePickerFormat.Custom;
                calendarCell.ShowUpDown = false;
              }

              if (dateTimeRange.Nillable) calendarCell.ShowCheckBox = true;

              calendarCell.Format = format;
              C = calendarCell;
              calendarCell = null;
              break;

            // A data type name not listed here leaves C null. int and long get up-down cells
            // spanning their full range, swapped for a text box when never editable.
            case RESTRICTION_TYPE.RST_DATATYPE:
              switch (obj.DataType)
              {
                case "boolean":
                  C = new DataGridViewCheckBoxCell();
                  break;

                case "string":
                  C = new DataGridViewTextBoxCell();
                  break;

                case "dateTime":
                  calendarCell = new DataGridViewCalendarCell();
                  calendarCell.Format = DateTimePickerFormat.Short;
                  C = calendarCell;
                  calendarCell = null;
                  break;

                case "int":
                  numericCell = new DataGridViewNumericUpDownCell();
                  numericCell.Maximum = Int32.MaxValue;
                  numericCell.Minimum = Int32.MinValue;
                  numericCell.Increment = 1;
                  numericCell.DecimalPlaces = 0;
                  C = numericCell;
                  if (obj.Security.Editable == COMPONENT_SCOPE.CMP_NEVER) C = new DataGridViewTextBoxCell();
                  break;

                case "long":
                  numericCell = new DataGridViewNumericUpDownCell();
                  numericCell.Maximum = Int64.MaxValue;
                  numericCell.Minimum = Int64.MinValue;
                  numericCell.Increment = 1;
                  numericCell.DecimalPlaces = 0;
                  C = numericCell;
                  if (obj.Security.Editable == COMPONENT_SCOPE.CMP_NEVER) C = new DataGridViewTextBoxCell();
                  break;
              }
              break;
          }
        }
      }
    }
    // No tooltip is set when Description is literally "Description". Otherwise the suffix is
    // appended after a space even when it is empty; "Delay" with range 0 to 100 gives "Delay
    // (Range: 0 - 100)".
    if (C != null && obj.Description != "Description")
    {
      C.ToolTipText = obj.Description + " " + strRange;
    }


    return C;

  }

}
}
