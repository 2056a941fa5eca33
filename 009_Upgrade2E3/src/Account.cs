namespace Upgrade2E3
{
	/// <summary>
	/// One converted Toolbox account as kept by Accounts: the source account number and prefix,
	/// the E3 panel it became and that panel's type. A value type: Accounts stores it back after a
	/// change.
	/// </summary>
	public struct Account
	{
		public string AccountNumber;
		public string AccountPre;
		public int Enterprise3AccountPkid;
		public int E3PanelTypeID;
		public bool SimonConverted;
	}
}
