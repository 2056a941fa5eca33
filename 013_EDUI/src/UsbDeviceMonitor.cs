/*
 * Detects USB devices of one interface class and opens a communication channel to each one it
 * recognizes. A hidden window receives WM_DEVICECHANGE broadcasts for the class, and Scan
 * enumerates devices already present; both paths queue RecognizeArrivedDevice on the thread pool
 * with the device path. Recognition checks the USB descriptor, opens a UsbChannel and registers
 * handle notifications for it. It then raises DetectDevice so subscribers can supply Info, and
 * lists the channel and raises Arrived. Handle broadcasts later close, drop or reopen listed
 * channels. The usbDevices list is shared between the window thread and pool threads and is
 * guarded by locking the list itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Ace.Communication;
using ZalvaRel.Usb;
using Ace.CA;

namespace EDUI
{
	/// <summary>
	/// USB device monitor.
	/// </summary>
	internal sealed class UsbDeviceMonitor : NativeWindow
	{
		/// <summary>
		/// Byte offset of dbcc_name inside DEV_BROADCAST_DEVICEINTERFACE; GetPathDetails reads the
		/// path string starting there.
		/// </summary>
		private static readonly int DevBroadcastDeviceInterfaceNameOffset =
			Marshal.OffsetOf(typeof (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE), "dbcc_name").ToInt32();

		private const int DigcfPresent = 0x0002;
		private const int DigcfDeviceInterface = 0x0010;

		private const int DbtDevNodesChanged = 0x0007;
		/// <summary>
		/// wParam &amp; 0xC000 equals 0x8000 for each of the codes 0x8000 to 0x8004 below, so
		/// HandleDeviceChange lets these through and drops codes such as 0x0007.
		/// </summary>
		private const int DbtEventTypeMask = 0xC000;
		private const int DbtDeviceArrival = 0x8000;
		private const int DbtDeviceQueryRemove = 0x8001;
		private const int DbtDeviceQueryRemoveFailed = 0x8002;
		private const int DbtDeviceRemovePending = 0x8003;
		private const int DbtDeviceRemoveComplete = 0x8004;

		private readonly Guid deviceInterfaceIdentifier;
		/// <summary>
		/// Holds only channels whose recognition finished with non-null Info. Every access takes
		/// lock(usbDevices).
		/// </summary>
		private readonly List<UsbChannel> usbDevices = new List<UsbChannel>();

		/// <summary>
		/// Registration for class broadcasts, released in Dispose through Unregister.
		/// </summary>
		private IntPtr deviceClassNotificationHandle;
		private bool disposed;

		internal UsbDeviceMonitor()
		{
			deviceInterfaceIdentifier = NativeMethods.DEVINTERFACE_USB_DEVICE;
			// The window must exist before Register, because Handle is the recipient of the
			// notifications that WndProc then receives.
			CreateHandle(new CreateParams());
			deviceClassNotificationHandle = Register(Handle, deviceInterfaceIdentifier);
		}

		~UsbDeviceMonitor()
		{
			// Dispose does not branch on its flag, so finalization also closes and unregisters
			// listed channels.
			Dispose(false);
		}

		/// <summary>
		/// Arrived and Removed are raised on pool threads through Notify. DetectDevice is raised
		/// directly on the pool thread doing recognition.
		/// </summary>
		internal event EventHandler<DetectEventArgs> Arrived;
		internal event EventHandler<DetectEventArgs> Removed;
		internal event EventHandler<DetectEventArgs> DetectDevice;

		/// <summary>
		/// Enumerates interfaces of the class that are present now and queues recognition for each;
		/// throws once the monitor is disposed.
		/// </summary>
		internal void Scan()
		{
			if(disposed)
			{
				throw new ObjectDisposedException("DeviceMonitor");
			}

			var interfaceClassGuid = deviceInterfaceIdentifier;

			IntPtr deviceInfoHandle = IntPtr.Zero;

			try
			{
				deviceInfoHandle =
					NativeMethods.SetupDiGetClassDevs(ref interfaceClassGuid, null, IntPtr.Zero,
													  DigcfPresent | DigcfDeviceInterface);

				// A zero handle is turned into an exception built from the last Win32 error.
				if(deviceInfoHandle == IntPtr.Zero)
				{
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				}

				// detailDataSize is the cbSize value written into the first int of each detail
				// buffer. detailDataSizeFixed is the offset of DevicePath, where the path string
				// starts.
				var detailDataSize = Marshal.SizeOf(typeof (NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA));
				var detailDataSizeFixed = Marshal.OffsetOf(typeof (NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA), "DevicePath").ToInt32();

				// Runs until SetupDiEnumDeviceInterfaces reports ErrorNoMoreItems; any other
				// failure throws and ends the scan.
				for(var deviceIndex = 0;; deviceIndex++)
				{
					var arrivalTime = Environment.TickCount;

					var deviceInterfaceData = new NativeMethods.SP_DEVICE_INTERFACE_DATA();
					deviceInterfaceData.cbSize = Marshal.SizeOf(deviceInterfaceData);

					// Get device interface data.

					var success = NativeMethods.SetupDiEnumDeviceInterfaces(deviceInfoHandle,
																			IntPtr.Zero, ref interfaceClassGuid, deviceIndex, ref deviceInterfaceData);

					if(!success)
					{
						if(Marshal.GetLastWin32Error() == NativeMethods.ErrorNoMoreItems)
						{
							break;
						}

						Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
					}

					// Get structure's buffer size.

					var deviceDetailDataSize = 0;

					// First call passes no buffer only to learn the required size, so the only
					// failure accepted is ErrorInsufficientBuffer.
					success = NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoHandle,
																			ref deviceInterfaceData, IntPtr.Zero, 0, ref deviceDetailDataSize, IntPtr.Zero);

					var status = Marshal.GetLastWin32Error();

					if(!success && (status != NativeMethods.ErrorInsufficientBuffer))
					{
						Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
					}

					var deviceDetailData = IntPtr.Zero;

					try
					{
						// Allocate unmanaged memory for structure (data + buffer size).

						deviceDetailData = Marshal.AllocHGlobal(deviceDetailDataSize);

						// Marshal structure data.

						Marshal.WriteInt32(deviceDetailData, detailDataSize);

						// Second call gets data into structure.

						success = NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoHandle,
																				ref deviceInterfaceData, deviceDetailData, deviceDetailDataSize, ref deviceDetailDataSize, IntPtr.Zero);

						// If the buffer header is rejected with ErrorInvalidUserBuffer, the call
						// is retried with cbSize = DevicePath offset + one char. With a 4-byte
						// offset and 2-byte chars that is 6. The variable keeps the new value for
						// later devices in this loop.
						if(!success)
						{
							status = Marshal.GetLastWin32Error();
							if(status != NativeMethods.ErrorInvalidUserBuffer)
							{
								Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
							}

							// Apparently, WinXP checks buffer size strictly.

							detailDataSize = detailDataSizeFixed + Marshal.SystemDefaultCharSize;

							Marshal.WriteInt32(deviceDetailData, detailDataSize);

							// Second call gets data into structure.

							success = NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoHandle,
																					ref deviceInterfaceData, deviceDetailData, deviceDetailDataSize, ref deviceDetailDataSize,
																					IntPtr.Zero);

							if(!success)
							{
								Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
							}
						}

						// Extract device path.

						var path = Marshal.PtrToStringAuto(new IntPtr(deviceDetailData.ToInt64() + detailDataSizeFixed));

						// path and arrivalTime are declared inside the loop, so each queued item
						// captures its own device's values.
						ThreadPool.QueueUserWorkItem(delegate { RecognizeArrivedDevice(path, arrivalTime); });
					}
					finally
					{
						// Runs even when a call above throws; freeing IntPtr.Zero does nothing.
						Marshal.FreeHGlobal(deviceDetailData);
					}
				}
			}
			finally
			{
				if(deviceInfoHandle != IntPtr.Zero)
				{
					NativeMethods.SetupDiDestroyDeviceInfoList(deviceInfoHandle);
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			// Device broadcasts are ignored after disposal, but every message still reaches
			// base.WndProc.
			if(m.Msg == NativeMethods.WM_DEVICECHANGE && !disposed)
			{
				HandleDeviceChange(ref m);
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Copies a DEV_BROADCAST_DEVICEINTERFACE filter for the class into unmanaged memory and
		/// registers the window for it; flag 0 names a window handle as recipient. The buffer is
		/// freed in finally whether or not registration succeeds.
		/// </summary>
		private static IntPtr Register(IntPtr recipientWindowHandle, Guid interfaceClass)
		{
			var broadcastInterface = new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE();
			broadcastInterface.dbcc_size = Marshal.SizeOf(typeof (NativeMethods.DEV_BROADCAST_DEVICEINTERFACE));
			broadcastInterface.dbcc_devicetype = NativeMethods.DbtDevtypDeviceinterface;
			broadcastInterface.dbcc_classguid = interfaceClass;

			IntPtr interfaceBuffer = IntPtr.Zero;

			try
			{
				interfaceBuffer = Marshal.AllocHGlobal(broadcastInterface.dbcc_size);

				Marshal.StructureToPtr(broadcastInterface, interfaceBuffer, true);

				var deviceNotificaitonHandle = NativeMethods.RegisterDeviceNotification(recipientWindowHandle, interfaceBuffer, 0);

				if(deviceNotificaitonHandle == IntPtr.Zero)
				{
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				}

				return deviceNotificaitonHandle;
			}
			finally
			{
				Marshal.FreeHGlobal(interfaceBuffer);
			}
		}

		/// <summary>
		/// Registers the window for broadcasts about one open file handle. These arrive with
		/// DbtDevtypHandle and let HandleDeviceHandleChange find the channel.
		/// </summary>
		private static IntPtr Register(IntPtr recipientWindowHandle, IntPtr handle)
		{
			var broadcastHandle = new NativeMethods.DEV_BROADCAST_HANDLE();
			broadcastHandle.dbch_size = Marshal.SizeOf(typeof (NativeMethods.DEV_BROADCAST_HANDLE));
			broadcastHandle.dbch_devicetype = NativeMethods.DbtDevtypHandle;
			broadcastHandle.dbch_handle = handle;

			IntPtr broadcastHandleBuffer = IntPtr.Zero;

			try
			{
				broadcastHandleBuffer = Marshal.AllocHGlobal(broadcastHandle.dbch_size);

				Marshal.StructureToPtr(broadcastHandle, broadcastHandleBuffer, true);

				var deviceNotificaitonHandle = NativeMethods.RegisterDeviceNotification(recipientWindowHandle, broadcastHandleBuffer, 0);

				if(deviceNotificaitonHandle == IntPtr.Zero)
				{
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				}

				return deviceNotificaitonHandle;
			}
			finally
			{
				Marshal.FreeHGlobal(broadcastHandleBuffer);
			}
		}

		private static void Unregister(ref IntPtr handle)
		{
			// The caller's field is zeroed before the native call, so it no longer holds the
			// registration even if the call fails.
			var value = handle;
			handle = IntPtr.Zero;
			NativeMethods.UnregisterDeviceNotification(value);
		}

		private static string GetPathDetails(IntPtr details)
		{
			// Extract device path.

			var header =
				(NativeMethods.DEV_BROADCAST_HDR)Marshal.PtrToStructure(details, typeof (NativeMethods.DEV_BROADCAST_HDR));

			// The path is read as a string at the dbcc_name offset from the start of the
			// broadcast.
			return Marshal.PtrToStringAuto(new IntPtr(details.ToInt64() + DevBroadcastDeviceInterfaceNameOffset));
		}

		private static bool RecognizeUsbDevice(string path)
		{
			try
			{
				// dump some info
				Trace.WriteLine(path);
				return true;
			}
			catch(Exception e)
			{
				Trace.WriteLine(e.Message);
				return false;
			}
		}

		private void HandleDeviceChange(ref Message m)
		{
			// Node-change broadcasts carry no structure in lParam, so they are answered and
			// skipped.
			if(m.WParam.ToInt32() == DbtDevNodesChanged)
			{
				m.Result = IntPtr.Zero;
				return;
			}

			// Only codes in the 0x8000 family with a structure pointer go on to be read.
			if((m.WParam.ToInt32() & DbtEventTypeMask) != DbtDeviceArrival ||
			   m.LParam == IntPtr.Zero)
			{
				m.Result = IntPtr.Zero;
				return;
			}

			var broadcast = (NativeMethods.DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof (NativeMethods.DEV_BROADCAST_HDR));

			switch(broadcast.dbch_devicetype)
			{
				case NativeMethods.DbtDevtypDeviceinterface:
					HandleDeviceInterfaceChange(m.WParam.ToInt32(), m.LParam);
					break;

				case NativeMethods.DbtDevtypHandle:
					HandleDeviceHandleChange(m.WParam.ToInt32(), m.LParam);
					break;
			}

			// Necessary as per section "Registering for Device Notification" of MSDN.

			m.Result = IntPtr.Zero;
		}

		/// <summary>
		/// Only arrivals are handled here; removals of listed devices come through their handle
		/// registrations.
		/// </summary>
		private void HandleDeviceInterfaceChange(int eventType, IntPtr broadcastInfo)
		{
			if(eventType != DbtDeviceArrival)
			{
				// we use Arrived event only, device being removed is overkill
				return;
			}

			// The time is taken on the window thread, before the work is queued.
			var arrivalTime = Environment.TickCount;

			var path = GetPathDetails(broadcastInfo);

			ThreadPool.QueueUserWorkItem(delegate { RecognizeArrivedDevice(path, arrivalTime); });
		}

		private void HandleDeviceHandleChange(int eventType, IntPtr broadcastInfo)
		{
			var deviceHandle = (NativeMethods.DEV_BROADCAST_HANDLE)
							   Marshal.PtrToStructure(broadcastInfo, typeof (NativeMethods.DEV_BROADCAST_HANDLE));

			// Broadcasts belonging to a handle that has no channel in the list are ignored.
			// The list is also changed by recognition on the thread pool, so each use takes its lock.
			UsbChannel channel;
			lock(usbDevices) channel = usbDevices.Find(u => u.NotifyHandle == deviceHandle.dbch_hdevnotify);

			if(channel == null)
			{
				return;
			}

			switch(eventType)
			{
				// Closes the channel's file so the system can go ahead with the removal; the
				// channel stays listed until a later broadcast.
				case DbtDeviceQueryRemove: // close
					channel.Close();
					break;

				// Both complete removal and pending removal unlist the channel and raise Removed.
				// Only complete removal also closes it here.
				case DbtDeviceRemoveComplete: // remove after close
					channel.Unregister();
					channel.Close();
					lock(usbDevices) usbDevices.Remove(channel);
					Notify(Removed, channel);
					break;

				case DbtDeviceRemovePending: // remove
					channel.Unregister();
					lock(usbDevices) usbDevices.Remove(channel);
					Notify(Removed, channel);
					break;

				// The removal was cancelled, so the old channel is dropped and a new channel is
				// opened on the same path, registered, listed and announced with Arrived.
				case DbtDeviceQueryRemoveFailed: // reopen
					channel.Unregister();
					lock(usbDevices) usbDevices.Remove(channel);
					Notify(Removed, channel);
					channel = new UsbChannel(this, channel.Path);
					channel.Register();
					lock(usbDevices) usbDevices.Add(channel);
					Notify(Arrived, channel);
					break;

				default:
					break;
			}
		}
		/// <summary>
		/// Reads the device descriptor. Matches vendor 0x1560, product 0x8100 to 0x8103 inclusive,
		/// class 0x02, subclass 0x00 and protocol 0x00; product 0x8104, for example, is rejected.
		/// </summary>
		private bool RecognizeATS1000A(string path)
		{
			var descriptor = UsbDevice.GetDeviceDescriptor(path);

			return (descriptor.Vendor == 0x1560 && (descriptor.Product >= 0x8100 && descriptor.Product <= 0x8103) && // compatible device
					descriptor.DeviceClass == 0x02 && descriptor.DeviceSubClass == 0x00 && descriptor.DeviceProtocol == 0x00);  // communication device
		}

		private bool RecognizeAIO(string path)
		{
			return false;
		}

		/// <summary>
		/// Runs on a pool thread. Paths that fail the descriptor check are ignored, and exceptions
		/// from recognition are swallowed after the cleanup below.
		/// </summary>
		private void RecognizeArrivedDevice(string path, int arrivalTime)
		{
			UsbChannel channel = null;

			try
			{
				if(RecognizeATS1000A(path))
				{
					channel = new UsbChannel(this, path);

					channel.Register();

					DetectEventArgs e = new DetectEventArgs();
					e.Channel = channel;
					// Subscribers fill in e.Info; DetectDevice is called without a null check, so
					// when it has no subscriber the resulting exception is caught below, where the
					// channel is released.
					DetectDevice(this, e);

					// Info is copied to the channel before the test, so the catch block can tell a
					// listed channel from one that failed first.
					channel.Info = e.Info;
					if(channel.Info == null)
					{
						channel.Unregister();
						channel.Close();
						return;
					}
					else
					{
						lock(usbDevices) usbDevices.Add(channel);

						Notify(Arrived, channel);
					}

				}
			}
			catch(Exception)
			{
				// A channel that failed before it was listed (Info is still null) keeps the file
				// and the notification, so both are released here.
				if(channel != null && channel.Info == null)
				{
					channel.Unregister();
					channel.Close();
				}
			}
		}

		private void Notify(EventHandler<DetectEventArgs> handler, UsbChannel channel)
		{
			// A null handler queues nothing. Each queued call builds new arguments, reading
			// channel.Info when it runs.
			if(handler != null)
			{
				ThreadPool.QueueUserWorkItem(delegate { handler(this, new DetectEventArgs(channel, channel.Info)); });
			}
		}

		private void Dispose(bool explicitDispose)
		{
			// The flag makes repeated calls do nothing. Listed channels are closed and
			// unregistered under the lock, the list is cleared, and the class registration is
			// released.
			if(!disposed)
			{
				disposed = true;

				lock(usbDevices)
				{
					foreach(var channel in usbDevices)
					{
						channel.Close();
						channel.Unregister();
					}

					usbDevices.Clear();
				}

				Unregister(ref deviceClassNotificationHandle);
			}
		}

		internal class DetectEventArgs : EventArgs
		{
			/// <summary>
			/// Used for DetectDevice, whose subscribers fill Info; Channel is set by the caller.
			/// </summary>
			public DetectEventArgs()
			{
			}

			public DetectEventArgs(AbstractCommunicationChannel channel, ICADeviceDiscovery info)
			{
				Channel = channel;
				Info = info;
			}

			public AbstractCommunicationChannel Channel { get; set; }
			public ICADeviceDiscovery Info { get; set; }
		}

		/// <summary>
		/// Owns a file handle opened exclusively on the device path and an asynchronous FileStream
		/// over it. A read loop started in the constructor passes every received block to
		/// DataReceived.
		/// </summary>
		private sealed class UsbChannel : AbstractCommunicationChannel
		{
			private readonly UsbDeviceMonitor monitor;
			private readonly string path;
			private readonly Microsoft.Win32.SafeHandles.SafeFileHandle handle;
			private readonly Stream stream;

			private IntPtr notifyHandle;
			private bool disposed;

			internal UsbChannel(UsbDeviceMonitor monitor, string path)
			{
				this.monitor = monitor;
				this.path = path;

				// Overlapped is needed because the FileStream below is created with isAsync true;
				// FileShare.None keeps other openers out while the channel lives.
				handle = NativeMethods.CreateFile(
					path, NativeMethods.FileAccess.GenericRead | NativeMethods.FileAccess.GenericWrite, NativeMethods.FileShare.None, IntPtr.Zero,
					NativeMethods.CreationDisposition.OpenExisting, NativeMethods.FileAttributes.Overlapped, IntPtr.Zero);

				// The constant is above 0, so the branch always runs and sets a 1 ms read interval
				// timeout through SetCommTimeouts.
				const uint ReadIntervalTimeout = 1;

				if(ReadIntervalTimeout > 0)
				{
					var timeOuts = new NativeMethods.COMMTIMEOUTS();
					timeOuts.ReadIntervalTimeout = ReadIntervalTimeout;
					NativeMethods.SetCommTimeouts(handle, ref timeOuts);
				}

				stream = new FileStream(handle, FileAccess.ReadWrite, 1024, true);

				var buffer = new byte[4096];

				// The first read starts here. ReadCallback starts each next read with the same
				// 4096-byte buffer, passed as the state object.
				stream.BeginRead(buffer, 0, buffer.Length, ReadCallback, buffer);
			}

			private object Channel
			{
				get { return this; }
			}

			private int Speed
			{
				get { return 12000000; }
			}

			private int Delay
			{
				get { return 0; }
			}

			private void Disconnect()
			{
				Close();
			}

			internal string Path
			{
				get { return path; }
			}

			internal IntPtr NotifyHandle
			{
				get { return notifyHandle; }
			}

			internal ICADeviceDiscovery Info { get; set; }

			/// <summary>
			/// Writes synchronously and flushes, so the bytes are passed to the device before the
			/// method returns.
			/// </summary>
			public override void Write(byte[] buffer, int offset, int count)
			{
				stream.Write(buffer, offset, count);
				stream.Flush();
			}

			internal void Register()
			{
				// The monitor's window receives this handle's broadcasts; NotifyHandle is the key
				// HandleDeviceHandleChange matches against.
				notifyHandle = UsbDeviceMonitor.Register(monitor.Handle, handle.DangerousGetHandle());
			}

			internal void Unregister()
			{
				UsbDeviceMonitor.Unregister(ref notifyHandle);
			}

			internal void Close()
			{
				stream.Close();
				// After the stream is closed, the handle is marked invalid.
				handle.SetHandleAsInvalid();
			}

			protected override void Dispose(bool explicitDispose)
			{
				try
				{
					// Set first, so read failures caused by closing the stream are dropped in
					// ReadCallback.
					disposed = true;

					if(explicitDispose)
					{
						Close();
						Unregister();

						// Removed is raised only when this channel was still listed.
						lock (monitor.usbDevices)
							if (monitor.usbDevices.Remove(this))
							    monitor.Notify(monitor.Removed, this);
					}
				}
				finally
				{
					base.Dispose(explicitDispose);
				}
			}

			private void ReadCallback(IAsyncResult ar)
			{
				var buffer = (byte[]) ar.AsyncState;

				try
				{
					// The received length, which may be 0, is passed on as is.
					var length = stream.EndRead(ar);

					base.DataReceived(buffer, 0, length);
				}
				catch(Exception e)
				{
					// Errors after disposal are dropped; earlier ones go to ForwardException and
					// the next read is still attempted.
					if(disposed)
					{
						// race
						return;
					}

					base.ForwardException(e);
				}

				try
				{
					// Starts the next read, keeping the loop going until a read can no longer be
					// started.
					stream.BeginRead(buffer, 0, buffer.Length, ReadCallback, buffer);
				}
				catch(Exception e)
				{
					if(disposed)
					{
						// race
						return;
					}

					base.ForwardException(e);
				}
			}
		}
	}
}
