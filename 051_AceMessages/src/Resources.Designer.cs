namespace Ace.Messages
{
    using System.Diagnostics.CodeAnalysis;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ace.Messages.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message cannot be serialized because it do not have transmittable status..
        /// </summary>
        internal static string CannotSerializeNonTransmittableMessage {
            get {
                return ResourceManager.GetString("CannotSerializeNonTransmittableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A text encoder is required..
        /// </summary>
        internal static string EncodingIsRequired {
            get {
                return ResourceManager.GetString("EncodingIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The given driver file is corrupted..
        /// </summary>
        internal static string InvalidDriverFile {
            get {
                return ResourceManager.GetString("InvalidDriverFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The given driver file has an invalid checksum..
        /// </summary>
        internal static string InvalidDriverFileChecksum {
            get {
                return ResourceManager.GetString("InvalidDriverFileChecksum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The length of the data for the given node is invalid..
        /// </summary>
        internal static string LengthOfDataIsInvalid {
            get {
                return ResourceManager.GetString("LengthOfDataIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The length of the data for the given node is too large..
        /// </summary>
        internal static string LengthOfDataIsTooLarge {
            get {
                return ResourceManager.GetString("LengthOfDataIsTooLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No argument of this type found in the given message..
        /// </summary>
        internal static string MissingMessageArgument {
            get {
                return ResourceManager.GetString("MissingMessageArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The required message identifier is not found..
        /// </summary>
        internal static string MissingMessageIdentifier {
            get {
                return ResourceManager.GetString("MissingMessageIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the property cannot be empty or null..
        /// </summary>
        internal static string MissingNameOfTheProperty {
            get {
                return ResourceManager.GetString("MissingNameOfTheProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An output stream is required..
        /// </summary>
        internal static string MissingOutputStream {
            get {
                return ResourceManager.GetString("MissingOutputStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The given driver file is not supported by current version of NAce..
        /// </summary>
        internal static string NotSupportedDriverFile {
            get {
                return ResourceManager.GetString("NotSupportedDriverFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only fully defined message that could be transmitted to a controller can be stored in a stream..
        /// </summary>
        internal static string OnlyValidMessagesCanBeStoredInAStream {
            get {
                return ResourceManager.GetString("OnlyValidMessagesCanBeStoredInAStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Out of data..
        /// </summary>
        internal static string OutOfData {
            get {
                return ResourceManager.GetString("OutOfData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The character in the data is invalid..
        /// </summary>
        internal static string TheCharacterInTheDataIsInvalid {
            get {
                return ResourceManager.GetString("TheCharacterInTheDataIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The message has been found but it has different type..
        /// </summary>
        internal static string TheGivenMessageHasInvalidType {
            get {
                return ResourceManager.GetString("TheGivenMessageHasInvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The given message is not compatible with this factory instance..
        /// </summary>
        internal static string TheGivenMessageIsNotCreatedWithThisFactory {
            get {
                return ResourceManager.GetString("TheGivenMessageIsNotCreatedWithThisFactory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The input string is too long..
        /// </summary>
        internal static string TheInputStringIsTooLong {
            get {
                return ResourceManager.GetString("TheInputStringIsTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The null value is not supported..
        /// </summary>
        internal static string TheNullValueIsNotSupported {
            get {
                return ResourceManager.GetString("TheNullValueIsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property index value is out of range..
        /// </summary>
        internal static string ThePropertyIndexValueIsOutOfRange {
            get {
                return ResourceManager.GetString("ThePropertyIndexValueIsOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property is read-only..
        /// </summary>
        internal static string ThePropertyIsReadOnly {
            get {
                return ResourceManager.GetString("ThePropertyIsReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property value is invalid..
        /// </summary>
        internal static string ThePropertyValueIsInvalid {
            get {
                return ResourceManager.GetString("ThePropertyValueIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no such property. Use GetProperty() if you want to know all available properties..
        /// </summary>
        internal static string ThereIsNoSuchProperty {
            get {
                return ResourceManager.GetString("ThereIsNoSuchProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified number of dynamic items is too large..
        /// </summary>
        internal static string TheSpecifiedNumberOfDynamicItemsIsTooLarge {
            get {
                return ResourceManager.GetString("TheSpecifiedNumberOfDynamicItemsIsTooLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value is not supported..
        /// </summary>
        internal static string TheValueIsNotSupported {
            get {
                return ResourceManager.GetString("TheValueIsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value is out of range..
        /// </summary>
        internal static string TheValueIsOutOfRange {
            get {
                return ResourceManager.GetString("TheValueIsOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to read message driver data..
        /// </summary>
        internal static string UnableToReadDriverFile {
            get {
                return ResourceManager.GetString("UnableToReadDriverFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown identifier of the stream..
        /// </summary>
        internal static string UnknownMessageIdentifier {
            get {
                return ResourceManager.GetString("UnknownMessageIdentifier", resourceCulture);
            }
        }
    }
}
