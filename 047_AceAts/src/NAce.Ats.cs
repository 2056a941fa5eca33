namespace Ace.Ats
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;
	using Ace;
	using Ace.Utilities;
	using CallbackMethod = System.AsyncCallback;

	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("Ace.Ats.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string AtsFaultException
		{
			get
			{
				return ResourceManager.GetString("AtsFaultException", resourceCulture);
			}
		}

		internal static string BlockIndexIsOutOfRange
		{
			get
			{
				return ResourceManager.GetString("BlockIndexIsOutOfRange", resourceCulture);
			}
		}

		internal static string DuplicatePanelAddress
		{
			get
			{
				return ResourceManager.GetString("DuplicatePanelAddress", resourceCulture);
			}
		}

		internal static string EmptyArrayOfBasicStamps
		{
			get
			{
				return ResourceManager.GetString("EmptyArrayOfBasicStamps", resourceCulture);
			}
		}

		internal static string EventNotSupportedYet
		{
			get
			{
				return ResourceManager.GetString("EventNotSupportedYet", resourceCulture);
			}
		}

		internal static string InvalidMessageType
		{
			get
			{
				return ResourceManager.GetString("InvalidMessageType", resourceCulture);
			}
		}

		internal static string LevelIsOutOfRange
		{
			get
			{
				return ResourceManager.GetString("LevelIsOutOfRange", resourceCulture);
			}
		}

		internal static string MissingMessage
		{
			get
			{
				return ResourceManager.GetString("MissingMessage", resourceCulture);
			}
		}

		internal static string MissingParentDevice
		{
			get
			{
				return ResourceManager.GetString("MissingParentDevice", resourceCulture);
			}
		}

		internal static string NoResponse
		{
			get
			{
				return ResourceManager.GetString("NoResponse", resourceCulture);
			}
		}

		internal static string NotConnectedException
		{
			get
			{
				return ResourceManager.GetString("NotConnectedException", resourceCulture);
			}
		}

		internal static string OutputMessageRequired
		{
			get
			{
				return ResourceManager.GetString("OutputMessageRequired", resourceCulture);
			}
		}

		internal static string RpcPanelAccessDenied
		{
			get
			{
				return ResourceManager.GetString("RpcPanelAccessDenied", resourceCulture);
			}
		}

		internal static string RpcPanelDeviceOffline
		{
			get
			{
				return ResourceManager.GetString("RpcPanelDeviceOffline", resourceCulture);
			}
		}

		internal static string RpcPanelNoSuchDevice
		{
			get
			{
				return ResourceManager.GetString("RpcPanelNoSuchDevice", resourceCulture);
			}
		}

		internal static string SendingPacketTooLarge
		{
			get
			{
				return ResourceManager.GetString("SendingPacketTooLarge", resourceCulture);
			}
		}

		internal static string SendOverClosedChannel
		{
			get
			{
				return ResourceManager.GetString("SendOverClosedChannel", resourceCulture);
			}
		}

		internal static string TheCommunicationChannelIsAlreadyInUse
		{
			get
			{
				return ResourceManager.GetString("TheCommunicationChannelIsAlreadyInUse", resourceCulture);
			}
		}

		internal static string TheControlPanelIsAlreadyOpen
		{
			get
			{
				return ResourceManager.GetString("TheControlPanelIsAlreadyOpen", resourceCulture);
			}
		}

		internal static string TheGivenMessageDoesNotImplementExpectedProtocol
		{
			get
			{
				return ResourceManager.GetString("TheGivenMessageDoesNotImplementExpectedProtocol", resourceCulture);
			}
		}

		internal static string TheOnlyAcceptableNumberOfMessagesIsOne
		{
			get
			{
				return ResourceManager.GetString("TheOnlyAcceptableNumberOfMessagesIsOne", resourceCulture);
			}
		}

		internal static string TheValueIsNotSupported
		{
			get
			{
				return ResourceManager.GetString("TheValueIsNotSupported", resourceCulture);
			}
		}

		internal static string TheValueIsOutOfRange
		{
			get
			{
				return ResourceManager.GetString("TheValueIsOutOfRange", resourceCulture);
			}
		}

		internal static string UnrecognizedFrame
		{
			get
			{
				return ResourceManager.GetString("UnrecognizedFrame", resourceCulture);
			}
		}
	}
}
