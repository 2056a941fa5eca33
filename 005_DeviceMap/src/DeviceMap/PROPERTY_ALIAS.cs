namespace DeviceMap
{
    /// <summary>
    /// Alias names a device map defines (ALIAS Name) for properties the jobs look up by meaning.
    /// The account-number spellings the callers use all name the one alias.
    /// </summary>
    public static class PROPERTY_ALIAS
    {
        public const string PANEL_ACCT = "PANEL_ACCT";
        public const string ACCOUNTNUMBER = PANEL_ACCT;
        public const string ACCOUNT_ID = PANEL_ACCT;
        public const string PANEL_ACCT_NUMBER = PANEL_ACCT;
        public const string PanelID = PANEL_ACCT;
        public const string ACCOUNT_EXT = "ACCOUNT_EXT";
        public const string PROP_ALIAS_GSMINITSTRING = "GSM_INIT_STRING";
    }
}
