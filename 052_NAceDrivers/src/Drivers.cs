/*
 * Loads message drivers that are embedded as manifest resources in this assembly, and caches each
 * one by name through a weak reference, so an unused driver can be collected and then reloaded. A
 * version string is matched by prefix to a driver version, and that version is put in front of the
 * name to form the resource key. A lock on the cache dictionary guards lookups and inserts, and a
 * lock on each weak reference covers loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace NAceDrivers
{
	public static class Drivers
	{
		static Dictionary<string, System.WeakReference> drivers = new Dictionary<string, System.WeakReference>();
		static Dictionary<string, string> nmpVersions = new Dictionary<string, string>();

		static Drivers()
		{
			nmpVersions.Add("RC_001.33", "RC_001.33");
			nmpVersions.Add("RC_001.34", "RC_001.34");
			nmpVersions.Add("RC_001.35", "RC_001.35");
			nmpVersions.Add("RC_001.36", "RC_001.36");
			// Some versions reuse an earlier driver; "RC_001.37" maps to the "RC_001.36" resource.
			nmpVersions.Add("RC_001.37", "RC_001.36");
			nmpVersions.Add("RC_001.38", "RC_001.38");
			nmpVersions.Add("RC_001.39", "RC_001.38");
			nmpVersions.Add("RC_001.40", "RC_001.40");
			nmpVersions.Add("RC_001.41", "RC_001.41");
			nmpVersions.Add("RC_001.42", "RC_001.42");
			nmpVersions.Add("RC_001.43", "RC_001.43");
			nmpVersions.Add("RC_001.44", "RC_001.44");
			nmpVersions.Add("RC_001.45", "RC_001.45");
			nmpVersions.Add("RC_001.46", "RC_001.46");
			nmpVersions.Add("RC_001.47", "RC_001.47");
			nmpVersions.Add("RC_001.48", "RC_001.48");
			nmpVersions.Add("RC_001.49", "RC_001.49");
			nmpVersions.Add("RC_001.50", "RC_001.50");

		}

		public static string[] SupportedVersions
		{
			get
			{
				return nmpVersions.Keys.ToArray();
			}
		}

		public static Ace.IMessageDriver LoadDriver(string name, string version)
		{
			foreach (string key in nmpVersions.Keys)
			{
				// All keys have the same length, so at most one can match; "RC_001.39.2" loads
				// "RC_001.38." plus the name.
				if (version.StartsWith(key))
				{
					return LoadDriver(nmpVersions[key] + "." + name);
				}
			}
			// A version with no matching prefix returns null instead of throwing.
			return null;
		}

		public static Ace.IMessageDriver LoadDriver(string name)
		{
			WeakReference reference = null;
			lock (drivers)
			{
				if (drivers.ContainsKey(name))
				{
					reference = drivers[name];
				}
				else
				{
					reference = new WeakReference(null);
				}
			}
			Ace.IMessageDriver driver = reference.Target as Ace.IMessageDriver;
			if (driver == null)
			{
				lock (reference)
				{
					// This is read again under the entry lock, so a caller that waited here does
					// not load the driver a second time.
					driver = reference.Target as Ace.IMessageDriver;
					if (driver == null)
					{
						using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NAceDrivers.Drivers." + name))
						{
							// A driver that is not embedded has no stream.
							if (stream == null)
							{
								throw new FileNotFoundException("The message driver is not embedded in NAceDrivers.", name);
							}
							reference.Target = driver = global::Ace.Messages.MessageDriverLoader.LoadDriver(stream);
						}
					}
				}
			}
			lock (drivers)
			{
				// An entry that is already cached is kept as it is.
				if (!drivers.ContainsKey(name))
				{
					drivers.Add(name, reference);
				}
			}
			return driver;
		}
	}
}
