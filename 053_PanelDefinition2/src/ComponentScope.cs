using System.Runtime.CompilerServices;

namespace PanelDefinition2
{
    /// <summary>
    /// Represents the part of hierarchy indicating the component's scope. 
    /// </summary>
    public enum COMPONENT_SCOPE
    {
        /// <summary>
        /// Indicates that the component is not yet declared its scope.
        /// </summary>
        NONE,

        /// <summary>
        /// Indicates that the variables may contain all informations of a component.
        /// </summary>
        FULL,

        /// <summary>
        /// Indicates that the variables are only get/setmethod fo component properties. 
        /// </summary>
        PARTIAL,

        // Names the callers use for the scopes above.
        COMPONENT_SCOPE_NONE = NONE, SCOPE_NONE = NONE, eSCOPE_NONE = NONE, CS_NONE = NONE, CMP_NEVER = NONE,
        DISABLED = NONE, DEAD = NONE,
        External = FULL, COMPONENT = FULL, STATIC = FULL
    };

    /// <summary>
    ///  Represents the member of predefined type of date and time.
    /// </summary>
    public enum DATETIME_MEMBERS
    {
        /// <summary>
        /// The member names are used as they stand, so renaming one changes its name as text.
        /// </summary>
        date, time, timeLong, timeSpan, timeSpanLong, timeHour, timeMinute,
        dateTime, gYear, gYearMonth, gMonth, gMonthDay, gDay,
        // Names the callers use for the members above.
        DTM_DATE_TIME = dateTime, DTM_TIME_MINUTES = timeMinute
    }

    /// <summary>
    ///  Represents the units of date and time.
    /// </summary>
    public enum DATETIME_UNITS
    {
        /// <summary>
        /// Values count up from 0 in the order listed.
        /// </summary>
        years, months, days, hours, minutes, seconds, milliSeconds
    }

    /// <summary>
    ///  Represents the properties of an COMPONENT.
    /// </summary>
    public enum COMPONENT_PROPERTY
    {
        /// <summary>
        /// The members after None count up from 1 in order, so inserting or reordering one changes
        /// the stored numbers of the rest.
        /// </summary>
        None = 0,
        // performs a put, update or createa request to device
        Upload,
        // performs a get or fetch request to device 
        Download, 
        // indicates property editable or not
        Edit,
        // indicates property visible or not
        View, 
        // indcates property persisted or not
        Persist,
        // indicates property hierarchial or propert type
        Componential,
        // indicates whether this property should be shown in DBtoCardInfo
        IsDatabasePropertyOnly
    };
}
