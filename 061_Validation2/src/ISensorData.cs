/*
 * Read-only view of sensor-type tables, where each list holds one entry per table row. The first
 * group holds values as strings or flag arrays. The EditAttributes group holds enable flags.
 */
using System.Collections.Generic;

namespace Validation2
{
    public interface ISensorData
    {
        List<bool[]> BinaryOptionsValue { get; }
        List<string> StayModeTable { get; }
        List<string> NightModeTable { get; }
        List<string> SensorType { get; }
        List<string> DisplayCategory { get; }
        List<string> ChimeMode { get; }
        List<string> KswMode { get; }
        List<string> TechnicalMode { get; }
        List<string> EntryDelay { get; }
        List<string> AlarmType { get; }
        List<string> ShortSupervision { get; }
        List<string> LongSupervision { get; }

        #region EditAttributes

        /// <summary>
        /// Each element is one row of flags with one bool per option, while the other edit tables
        /// below use a single bool per row.
        /// </summary>
        List<bool[]> BinaryOptionsEnabled { get; }
        List<bool> ChimeModeEnabled { get; }
        List<bool> DisplayCatEnabled { get; }
        List<bool> KswModeEnabled { get; }
        List<bool> EntryDelayEnabled { get; }
        List<bool> TechnicalEnabled { get; }
        List<bool> AlarmTypeEnabled { get; }
        List<bool> StayModeEnabled { get; }
        List<bool> NightModeEnabled { get; }
        #endregion EditAttributes
    }
}
