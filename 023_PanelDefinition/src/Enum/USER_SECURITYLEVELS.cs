namespace PanelDefinition.Enum
{
	/// <summary>
	/// Operator security levels as user right IDs (tblUserRights): LOW is the limited system access right.
	/// </summary>
	public enum USER_SECURITYLEVELS
	{
		LOW = 11
	}
}
