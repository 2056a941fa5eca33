/*
 * Defines the classes XmlSerializer uses to read and write a UserCodes element. That element is a
 * list of users with an AccountNumber attribute. Each entry is either a base User or one of the
 * derived types listed on User, and each derived type carries its own partition and permission
 * flags. The XmlInclude list is what lets the serializer write and read those derived types,
 * marking them with an xsi:type attribute. UserNumber and UserCode are shared by all of them.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CommonTools.Serialization
{
	 ///<summary>
     /// Encapsulates UserCode Handling
	 ///</summary>
	[Serializable(), XmlRoot(Namespace = "", ElementName = "UserCodes")]
	public class UserCodes : List<User>
	{
		[XmlAttribute()]
		public string AccountNumber;
	}
    /// <summary>
    /// Each derived user type must be listed here for XmlSerializer to handle it within UserCodes;
    /// a UserCodes list may hold any of the listed types.
    /// </summary>
    [Serializable()]
	[XmlInclude(typeof(Concord3User))]
	[XmlInclude(typeof(Concord4User))]
	[XmlInclude(typeof(Concord4ExpressUser))]
	[XmlInclude(typeof(ConcordExpressUser))]
	[XmlInclude(typeof(EuroConcordUser))]
    public class User
    {
        public int UserNumber;
        public string UserCode;
    }

	#region Specific Types of User
	[Serializable(), XmlRoot("User")]
	public class Concord3User : User
	{
		/// <summary>
		/// Concord3User and EuroConcordUser hold a single partition number as a byte, whereas
		/// Concord4User and Concord4ExpressUser use one boolean per partition.
		/// </summary>
		public byte Partition;
		public bool DirectBypass;
		public bool RemoteAccess;
		public bool PartitionJump;
		public bool SystemTests;
		public bool LatchkeyReport;
	}
	[Serializable()]
	public class Concord4User : User
	{
		public bool Partition1;
		public bool Partition2;
		public bool Partition3;
		public bool Partition4;
		public bool Partition5;
		public bool Partition6;
		public bool DirectBypass;
		public bool RemoteAccess;
		public bool PartitionJump;
		public bool SystemTests;
		public bool LatchkeyReport;
	}
	[Serializable()]
	public class Concord4ExpressUser : User
	{
		public bool Partition1;
		public bool Partition2;
		public bool DirectBypass;
		public bool RemoteAccess;
		public bool SystemTests;
		public bool LatchkeyReport;
	}
	[Serializable()]
	public class ConcordExpressUser : User
	{
		public bool DirectBypass;
		public bool SystemTests;
	}
	[Serializable(), XmlRoot("User")]
	public class EuroConcordUser : User
	{
		public byte Partition;
		public bool DirectBypass;
		public bool RemoteAccess;
		public bool PartitionJump;
		public bool SystemTests;
	}
	#endregion
}
