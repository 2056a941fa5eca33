using System;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;

namespace E4CSRes
{
       /// <summary>
        /// Provides strongly-typed, localizable string resources used in the assembly.
        /// </summary>
        public class ResourceStrings
        {
            /// <summary>
            /// Used internally to cache the resource manager instance.
            /// </summary>
            private static ResourceManager instance = null;

            /// <summary>
            /// Initializes a new instance
            /// </summary>
            private ResourceStrings()
            {
            }

            /// <summary>
            /// Returns the resource manager.
            /// </summary>
            private static ResourceManager GetManager()
            {
                if ( instance == null )
                {
                    // Double-checked creation: the inner test stops a second thread that waited on
                    // the lock from building another manager.
                    lock ( typeof( ResourceStrings ))
                        if (instance == null)
                        {
                            // The base name must match the embedded resource's full name, or every
                            // lookup throws and the callers see empty text.
                            instance = new ResourceManager( "E4CommRes.E4CommStrings", System.Reflection.Assembly.GetExecutingAssembly() );
                        }
                }
                return instance;
            }


            /// <summary>
            /// Returns a localized format string resource with no replacement arguments.
            /// </summary>
            /// <param name="name">The resource name.</param>
            public static string LoadString( string name )
            {
                return LoadResourceStringSafe(name);
            }

            /// <summary>
            /// Returns a localized format string resource with the given replacement arguments
            /// </summary>
            /// <param name="name">The resource name.</param>
            /// <param name="args">The format string replacement arguments.</param>
            public static string LoadString( string name, params object[] args )
            {
                return LoadResourceStringSafe(name, Thread.CurrentThread.CurrentUICulture, args);
            }
            #region " GetString replacement"
            private static string LoadResourceStringSafe(string name)
            {
                return LoadResourceStringSafe(name, System.Threading.Thread.CurrentThread.CurrentUICulture);
            }

            private static string LoadResourceStringSafe(string name, System.Globalization.CultureInfo culture)
            {
                return LoadResourceStringSafe(name, culture, null);
            }

            /// <summary>
            /// Formatting sits outside the try, so only the lookup falls back to empty text; a
            /// format error is thrown to the caller.
            /// </summary>
            private static string LoadResourceStringSafe(string name, System.Globalization.CultureInfo culture, params object[] args)
            {
                string str = "";
                try
                {
                    // A missing key gives null and a missing resource set throws; both end as
                    // empty text below.
                    str = ResourceStrings.GetManager().GetString(name, culture);
                    if (str == null)
                    {
                        str = "";
                    }
                }
                catch (Exception)
                {
                }
                // With no arguments the text is returned as is, so braces in it are not treated as
                // placeholders.
                if ((args == null) || (args.Length == 0))
                {
                    return str;
                }
                // The same culture picks both the text and the number and date formatting, e.g.
                // 1.5 prints as "1,5" under German.
                return string.Format(culture, str, args);
            }
            #endregion

        }
}
