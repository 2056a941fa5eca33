#region Using directives
using System;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading;
#endregion

namespace EDUIRes
{
    /// <summary>
    /// Facilitates internationalization by retrieving the client's strings from assembly
    /// resources.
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
                lock (typeof(ResourceStrings))
                {
                    if (instance == null)
                    {
                        instance = new ResourceManager("EDUIRes.EDUIStrings", Assembly.GetExecutingAssembly());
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
        /// Loads a name the database also holds (job types, search fields, channel types, ...)
        /// from the same string table.
        /// </summary>
        /// <param name="name">The name of the string to load.</param>
        public static string LoadEDUIDBString(string name)
        {
            return LoadResourceStringSafe(name);
        }

        /// <summary>
        /// Loads the resource string, never returning null.
        /// </summary>
        /// <param name="name">Resource key</param>
        /// <returns>Resource string</returns>
        private static string LoadResourceStringSafe(string name)
        {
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
            // A key that is missing, or a table that fails to load, gives the empty string.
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

            if (args == null || args.Length == 0)
                return resString;

            return String.Format(culture, resString, args);
        }
    }
}
