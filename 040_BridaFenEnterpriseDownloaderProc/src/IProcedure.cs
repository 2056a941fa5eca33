using System.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    /// <summary>
    /// Shared read-only view of requests and responses, used for diagnostics and error messages.
    /// </summary>
    public interface IProcedureInfo
    {
        /// <summary>
        /// True for requests and false for responses, since both types implement this interface.
        /// </summary>
        bool IsRequest {get; }

        /// <summary>
        /// Get the name of the procedure
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Both base classes return null here until a RequestID is assigned.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// Return the minimum number of parameters the procedure takes.
        /// </summary>
        int MinParams { get; }

        /// <summary>
        /// Get the maximum number of parameters the procedure takes.
        /// </summary>
        int MaxParams { get; }

        /// <summary>
        /// Construct a human readable string of all the information about this procedure
        /// </summary>
        string ToString();

        /// <summary>
        /// Build the code signature for the procedure, e.g. void DOWNLOAD_SETUP(byte setting)
        /// </summary>
        string Signature { get; }
    }

   
    /// <summary>
    /// Defines a collection of requests sent to the panel
    /// </summary>
    public interface IProcedureRequest : IList
    {
        string Name { get; }
        string RequestID { get; }
        /// <summary>
        /// Both base classes return -1 here until a Timeout is assigned.
        /// </summary>
        int Timeout { get; }
    }

    public interface IProcedureRequests : ICollection
    {
        /// <summary>
        /// Lookup by position, in the order the requests are stored.
        /// </summary>
        IProcedureRequest this[int index]
        {
            get;
        }

        /// <summary>
        /// Get the IProcedureRequest that matches the given name
        /// </summary>
        IProcedureRequest this[string key]
        {
            get;
        }

        bool Contains(IProcedureRequest value);
        bool Contains(string key);

        int IndexOf(IProcedureRequest value);
    }

    /// <summary>
    /// A specific procedure - also a collection of parameters
    /// </summary>
    public interface IProcedureResponse : IList
    {
        /// <summary>
        /// True only when Result is 0.
        /// </summary>
        bool Succeeded { get; }
        /// <summary>
        /// Settable so that the panel's result code can be stored after the response is built.
        /// </summary>
        int Result { get; set; }
        string Name { get; }
        string RequestID { get; }
    }

    public interface IProcedureResponses : ICollection
    {
        IProcedureResponse this[int index]
        {
            get;
        }

        /// <summary>
        /// Get the IProcedureResponse that matches the given name
        /// </summary>
        IProcedureResponse this[string key]
        {
            get;
        }

        bool Contains(IProcedureResponse value);
        bool Contains(string key);

        int IndexOf(IProcedureResponse value);
    }
}
