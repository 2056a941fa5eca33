using System.Globalization;
using System.Resources;
using System.Threading;

namespace EnterpriseInstaller
{
    /// <summary>
    /// This class loads localized strings from the application resources
    /// </summary>
    public class ResourceStrings
    {
        /// <summary>
        /// Private instance of the resource manager
        /// </summary>
        private static ResourceManager instance;

        /// <summary>
        /// Private constructor
        /// </summary>
        private ResourceStrings()
        {
        }

        /// <summary>
        /// This method is used to Get a Resource Manager
        /// </summary>
        private static ResourceManager GetManager()
        {
            // Created once on first use. The second null check inside the lock stops two threads
            // both creating it.
            if (instance == null)
            {
                lock (typeof(ResourceStrings))
                {
                    // Double check to make sure instance is null
                    if (instance == null)
                    {
                        // The base name must match the embedded resource name in this assembly, or
                        // GetString throws MissingManifestResourceException, which the caller
                        // swallows.
                        instance = new ResourceManager("EnterpriseInstaller.E3Installer", System.Reflection.Assembly.GetExecutingAssembly());
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// This method is used to load a resource string from the resource manager
        /// </summary>
        /// <param name="name">the string resource id</param>
        public static string LoadString(string name)
        {
            return LoadResourceStringSafe(name);
        }

        /// <summary>
        /// This method is used to load a resource string from the resource manager
        /// and Format the string with the array args and CurrentUICulture.
        /// </summary>
        /// <param name="name">the string resource id</param>
        /// <param name="args">arguments for the format</param>
        public static string LoadString(string name, params object[] args)
        {
            return LoadResourceStringSafe(name, Thread.CurrentThread.CurrentUICulture, args);
        }

        /// <summary>
        /// This method is used to load a resource string from the resource manager 
        /// using the current ui culture. 
        /// </summary>
        /// <param name="name">the string resource id</param>
        private static string LoadResourceStringSafe(string name)
        {
            return LoadResourceStringSafe(name, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// This method is used to load a resource string from the resource manager 
        /// using a specific ui culture 
        /// </summary>
        /// <param name="name">the string resource id</param>
        /// <param name="culture">the ui culture to find the resource under</param>
        private static string LoadResourceStringSafe(string name, CultureInfo culture)
        {
            return LoadResourceStringSafe(name, culture, null);
        }

        /// <summary>
        /// This method is used to load a resource string from the resource manager
        /// using CurrentUICulture and Format the string with the array args.   
        /// </summary>
        /// <param name="name">the string resource id</param>
        /// <param name="culture">the ui culture to find the resource under</param>
        /// <param name="args">arguments for the format</param>
        private static string LoadResourceStringSafe(string name, CultureInfo culture, params object[] args)
        {
            string resourceString = "";

            try
            {
                // A missing key returns null and any exception is swallowed, so this always yields
                // a string, "" at worst.
                resourceString = GetManager().GetString(name, culture);
                if (resourceString == null)
                {
                    resourceString = "";
                }
            }

            catch 
            {
            }

            string.IsNullOrEmpty(resourceString);

            if (args != null && args.Length > 0)
            {
                // Formatting runs outside the try, so a FormatException from a bad format string
                // or too few args reaches the caller.
                return string.Format(culture, resourceString, args);
            }

            return resourceString;
        }

    }
}
