namespace JDOUI.JDOUI
{
	/// <summary>
	/// Job tree creation manager: gives the items that generate the tree the FullObjectID-keyed
	/// sub-device lookup of the tree they are being added to.
	/// </summary>
	internal interface IJobTreeCreationMgr
	{
		CSubDeviceList SubDeviceList { get; }
	}
}
