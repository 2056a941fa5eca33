#region Using directives
using System;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading;
#endregion

namespace E3JobRes
{
    /// <summary>
    /// Facilitates internationalization by retrieving strings from assembly resources.
    /// </summary>
    public class ResourceStrings
    {
        private static ResourceManager instance;
        private ResourceStrings()
        {

        }
        private static ResourceManager GetManager()
        {
            if (instance == null)
            {
                // The second null check inside the lock keeps two threads from both creating a
                // manager on first use.
                lock (typeof(ResourceStrings))
                {
                    if (instance == null)
                    {
                        // The base name must match the embedded resource name in this assembly. If
                        // it does not, every lookup throws and is caught, so every string comes
                        // back empty.
                        instance = new ResourceManager("E3JobRes.E3JobStrings", Assembly.GetExecutingAssembly());
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Loads the string from resources.
        /// </summary>
        /// <param name="name">The name of the string to load.</param>
        public static string LoadString(string name)
        {
            return LoadResourceStringSafe(name);
        }

        /// <summary>
        /// Loads the string from resources.
        /// </summary>
        /// <param name="name">The name of the string to load.</param>
        /// <param name="args">Optional parameters for string insertion.</param>
        public static string LoadString(string name, params object[] args)
        {
            return LoadResourceStringSafe(name, Thread.CurrentThread.CurrentUICulture, args);
        }


        /// <summary>
        /// Loads the resource string, never returning null.
        /// </summary>
        /// <param name="name">Resource key</param>
        /// <returns>Resource string</returns>
        private static string LoadResourceStringSafe(string name)
        {
            // Uses the calling thread's UI culture, so results depend on which thread calls.
            return LoadResourceStringSafe(name, Thread.CurrentThread.CurrentUICulture);
        }


        /// <summary>
        /// Loads the resource string, never returning null.
        /// </summary>
        /// <param name="name">Resource key</param>
        /// <param name="culture">Resource culture</param>
        /// <returns>Resource string</returns>
        private static string LoadResourceStringSafe(string name, CultureInfo culture)
        {
            return LoadResourceStringSafe(name, culture, null);
        }


        /// <summary>
        /// Loads the resource string, never returning null.
        /// </summary>
        /// <param name="name">Resource key</param>
        /// <param name="culture">Resource culture</param>
        /// <param name="args">Optional parameters for string insertion.</param>
        /// <returns>Resource string</returns>
        private static string LoadResourceStringSafe(string name, CultureInfo culture, params object[] args)
        {
            // Any exception from the lookup, such as a missing resource file, leaves this empty
            // value in place. That is why callers never see null.
            string resString = "";
            try
            {
                resString = GetManager().GetString(name, culture);
                if (resString == null)
                    resString = "";
            }
            catch
            {
            }

            // With no arguments the text is returned as stored, so braces in it need no escaping.
            if (args == null || args.Length == 0)
                return resString;

            // Only reached with at least one argument. A key that is missing or failed to load
            // formats as the empty string, so the arguments are dropped. A brace pattern that does
            // not match the arguments can throw FormatException here, because this call sits
            // outside the try block.
            return String.Format(culture, resString, args);
        }
    }
}
