namespace PanelDefinition
{
	/// <summary>
	/// Scope level applied to a component property; the numeric values are fixed and may be stored
	/// or compared by value.
	/// </summary>
	public enum COMPONENT_SCOPE
	{
		NONE = 0, // No Scoping
		FULL = 1, // Full Scoping
		PARTIAL = 2, // Partial Scoping

		// Names the callers use for the scopes above.
		None = NONE, COMPONENT_SCOPE_NONE = NONE, OBJECT_SCOPE_NONE = NONE, NO = NONE, DENIED = NONE,
		NO_ACCESS = NONE, COMPONENT_HIDDEN = NONE, CLEARED = NONE, DB = NONE, INST = NONE, DISABLE = NONE,
		SCOPE_PRIVATE = NONE, NON_WORKCONNECT = NONE, ORG_WORKSTATION = NONE,
		External = FULL, COMPONENT_VIEWABLE = FULL, SET = FULL, eDevice = FULL, USER_INSTALLER = FULL,
		View = FULL,
		eComponent = PARTIAL
	}

	/// <summary>
	/// Identifies which of the component properties is meant; each name matches one
	/// IComponentProperty member on IComponentObjectMgr.
	/// </summary>
	public enum COMPONENT_PROPERTY
	{
		None = 0,
		Upload = 1, // Uploadable
		Download = 2, // Downloadable
		Edit = 3, // Editable
		View = 4, // Viewable
		Persist = 5, // Persistable
		Componential = 6, // Componential
		IsDatabasePropertyOnly = 7 // Database Property Only
	}

    public interface IComponentProperty
    {
        COMPONENT_SCOPE Scope
        {
			get;
			set;
        } // Get and Set Scope of the property

		/// <summary>
		/// Once true, Scope is expected to stay as it is.
		/// </summary>
		bool IsLocked
		{
			get;
		} // Determines if the Componennt Property has been locked

		/// <summary>
		/// Used to effectively lock a Componential Property at its current Scope. Once Locked, it cannot be changed.
		/// </summary>
		void Lock();
    } // IInterface Property
}
