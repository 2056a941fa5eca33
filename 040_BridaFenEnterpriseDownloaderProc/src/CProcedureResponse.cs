/*
 * Base classes for procedure requests and responses, each a CollectionBase list of parameter
 * values with a name, a request ID and bounds on the parameter count. Derived procedures override
 * Init to set the name and bounds, and may override OnSet or SignatureParams for per-position type
 * rules. Values can only be appended: OnInsert runs the type check through OnSet, then rejects
 * inserts before the end and appends beyond MaxParams. The IProcedureInfo members expose the
 * bounds, a signature such as NAME(Byte arg0) and a text dump of the current values.
 */
using System;
using System.Collections;
using System.Text;

using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    /// <summary>
    /// Request side, with the same list rules as CProcedureResponse plus a Timeout.
    /// </summary>
    public class CProcedureRequest : CollectionBase, IProcedureRequest, IProcedureInfo
    {
        protected string m_Name;
        protected string m_RequestID;
        protected int m_MaxParams;
        protected int m_MinParams;
        protected int m_Timeout;
        /// <summary>
        /// Per-position type descriptions used by OnSet and SignatureParams; positions at or past
        /// its count are not type-checked by OnSet, and an empty list makes SignatureParams report
        /// void.
        /// </summary>
        protected CProcedureParams m_Parameters = new CProcedureParams();

        public CProcedureRequest()
        {
            // Init is virtual, so a derived override runs here, before the derived constructor
            // body.
            Init();
        }

        protected virtual void Init()
        {
            // -1 and null mark unset values; overrides must call base.Init before assigning their
            // own, or these resets overwrite them.
            m_Name = null;
            m_MaxParams = -1;
            m_MinParams = -1;
            m_RequestID = null;
            m_Timeout = -1;
        }

        #region Get/Sets

        protected virtual int MaxParams
        {
            get { return m_MaxParams; }
            set { m_MaxParams = value; }
        }

        protected virtual int MinParams
        {
            get { return m_MinParams; }
            set { m_MinParams = value; }
        }

        /// <summary>
        /// Name followed by SignatureParams in parentheses, e.g. NAME(Byte arg0) or NAME(void).
        /// </summary>
        protected virtual string Signature
        {
            get
            {
                StringBuilder strSig = new StringBuilder();
                strSig.Append("");
                strSig.Append(this.Name);
                strSig.Append("(");
                strSig.Append(this.SignatureParams);
                strSig.Append(")");
                return strSig.ToString();
            }
        }

        protected virtual string SignatureParams
        {
            get
            {
                StringBuilder strSig = new StringBuilder();
                strSig.Append("");
                if (m_Parameters.Count > 0)
                {
                    for (int i = 0; i < m_Parameters.Count; i++)
                    {
                        string id = m_Parameters[i].ID;
                        double temp = 0;
                        // Numeric IDs get an arg prefix so they read as identifiers: ID "0" of
                        // type byte becomes "Byte arg0", and two such entries join as "Byte arg0,
                        // UInt16 arg1".
                        if (Double.TryParse(id, out temp))
                        {
                            // Double it is a number, prepend a string char
                            id = "arg" + m_Parameters[i].ID;
                        }
                        strSig.Append(String.Format("{0} {1}", m_Parameters[i].ParamType.Name, id));
                        if (i != m_Parameters.Count - 1)
                        {
                            strSig.Append(", ");
                        }
                    }
                }
                else
                {
                    strSig.Append(SignatureNoParams);
                }
                return strSig.ToString();
            }
        }
        /// <summary>
        /// Text used when no parameter types are recorded, giving a signature such as NAME(void).
        /// </summary>
        protected internal static string SignatureNoParams
        {
            get
            {
                return "void";
            }
        }
        #endregion

        #region IProcedureRequest Members
        public virtual string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        #endregion

        #region IProcedureRequest Members

        public virtual string RequestID
        {
            get { return m_RequestID; }
            set { m_RequestID = value; }
        }

        /// <summary>
        /// Starts at -1 from Init until a caller or a derived Init sets it.
        /// </summary>
        public virtual int Timeout
        {
            get { return m_Timeout; }
            set { m_Timeout = value; }
        }
        #endregion

        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            // OnSet is virtual, so a derived type check also runs for every insert, and it runs
            // before the position and count checks.
            OnSet(index, null, value);
            // CollectionBase calls OnInsert before the item is added to InnerList, so an index
            // equal to the current count means an append; a smaller index would shift existing
            // values and is refused. Throwing here leaves the list unchanged.
            if (index != this.InnerList.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "Parameters can only be added to the end of the procedure.");
            }
            // Count is still the pre-insert count: with MaxParams 2, the third append sees 2 >= 2
            // and reports 3 parameters. A MaxParams left at -1 rejects even the first insert.
            if (List.Count >= MaxParams)
            {
                throw new CProcedureParamCountException(this, (MaxParams+1));
            }
        }

        /// <summary>
        /// This empty override replaces CollectionBase's default, which throws
        /// ArgumentNullException for null, so null values reach the ValidateType check in OnSet
        /// instead.
        /// </summary>
        protected override void OnValidate(object value)
        {
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // Only positions with a recorded CProcedureParam are checked here; others go straight
            // to the base.
            if (m_Parameters.Count > index)
            {
                CProcedureParam parameter = m_Parameters[index];
                Type newType = null;
                if (newValue != null)
                    newType = newValue.GetType();

                if (!parameter.ValidateType(newValue))
                {
                    throw new CProcedureParamTypeException(this, parameter, newType);
                }
            }
            base.OnSet(index, oldValue, newValue);
        }

        # region IProcedureInfo

        /// <summary>
        /// Lets code holding an IProcedureInfo tell requests (true) from responses (false).
        /// </summary>
        bool IProcedureInfo.IsRequest
        {
            get
            {
                return true;
            }
        }

        int IProcedureInfo.MinParams
        {
            get
            {
                return MinParams;
            }
        }
        int IProcedureInfo.MaxParams
        {
            get
            {
                return MaxParams;
            }
        }

        /// <summary>
        /// This is an explicit implementation, so only a call through an IProcedureInfo reference
        /// uses it. It lists the current values, not their types: values 5 and null give NAME(5,
        /// null).
        /// </summary>
        string IProcedureInfo.ToString()
        {
            StringBuilder strName = new StringBuilder();
            strName.Append("");
            strName.Append(this.Name);
            strName.Append("(");
            object val;
            for (int i = 0; i < this.Count; i++)
            {
                val = List[i];
                if (val == null)
                {
                    strName.Append("null");
                }
                else
                {
                    strName.Append(val.ToString());
                }
                if (i != this.Count - 1)
                {
                    strName.Append(", ");
                }
            }
            strName.Append(")");
            return strName.ToString();
        }

        string IProcedureInfo.Signature
        {
            get
            {
                return this.Signature;
            }
        }

        #endregion
    }

    /// <summary>
    /// Response side, adding a Result code to the same append-only, type-checked list rules as
    /// CProcedureRequest.
    /// </summary>
    public class CProcedureResponse : CollectionBase, IProcedureResponse, IProcedureInfo
    {
        protected int m_Result;
        protected string m_Name;
        protected string m_RequestID;
        protected int m_MaxParams;
        protected int m_MinParams;
        protected CProcedureParams m_Parameters = new CProcedureParams();
        public CProcedureResponse()
        {
            Init();
        }

        protected virtual void Init()
        {
            // -1 means no result yet, so Succeeded stays false until Result is set to 0.
            m_Result = -1;
            m_Name = null;
            m_RequestID = null;
            m_MaxParams = -1;
            m_MinParams = -1;
        }


        public virtual string RequestID
        {
            get { return m_RequestID; }
            set { m_RequestID = value; }
        }

        #region Get/Sets
        protected virtual int MaxParams
        {
            get { return m_MaxParams; }
            set { m_MaxParams = value; }
        }

        protected virtual int MinParams
        {
            get { return m_MinParams; }
            set { m_MinParams = value; }
        }

        /// <summary>
        /// Combines Name with SignatureParams, e.g. NX_584_PROTOCOL_RESPONSE(Byte NX 584 proto
        /// Response Command, IByteArray data) for that subclass.
        /// </summary>
        protected virtual string Signature
        {
            get
            {
                StringBuilder strSig = new StringBuilder();
                strSig.Append("");
                strSig.Append(this.Name);
                strSig.Append("(");
                strSig.Append(this.SignatureParams);
                strSig.Append(")");
                return strSig.ToString();
            }
        }

        /// <summary>
        /// Same rules as the request-side SignatureParams; derived responses such as
        /// NX_584_PROTOCOL_RESPONSE replace it with a fixed text.
        /// </summary>
        protected virtual string SignatureParams
        {
            get
            {
                StringBuilder strSig = new StringBuilder();
                strSig.Append("");
                if (m_Parameters.Count > 0)
                {
                    for (int i = 0; i < m_Parameters.Count; i++)
                    {
                        string id = m_Parameters[i].ID;
                        double temp = 0;
                        if (Double.TryParse(id, out temp))
                        {
                            // Double it is a number, prepend a string char
                            id = "arg" + m_Parameters[i].ID;
                        }
                        strSig.Append(String.Format("{0} {1}", m_Parameters[i].ParamType.Name, id));
                        if (i != m_Parameters.Count - 1)
                        {
                            strSig.Append(", ");
                        }
                    }
                }
                else
                {
                    strSig.Append(this.SignatureNoParams);
                }
                return strSig.ToString();
            }
        }
        protected string SignatureNoParams
        {
            get
            {
                return "void";
            }
        }
        #endregion

        #region IProcedureResponse Members

        public int Result
        {
            get
            {
                return m_Result;
            }
            set
            {
                m_Result = value;
            }
        }

        public bool Succeeded
        {
            get
            {
                // 0 is success
                return (m_Result == 0);
            }
        }
        #endregion

        #region IProcedureResponse Members
        public virtual string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        #endregion

        #region ICollectionBase Overrides
        /// <summary>
        /// Same order as the request side: type check, then the append-only check, then the count
        /// check against the pre-insert count.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            OnSet(index, null, value);
            if (index != this.InnerList.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "Parameters can only be added to the end of the procedure.");
            }
            if (List.Count >= MaxParams)
            {
                throw new CProcedureParamCountException(this, (MaxParams + 1));
            }
        }

        /// <summary>
        /// Lets null through to OnSet, where a derived OnSet or a recorded parameter decides
        /// whether null is allowed.
        /// </summary>
        protected override void OnValidate(object value)
        {
        }

        /// <summary>
        /// Derived responses call this first from their own OnSet, so both a recorded parameter
        /// type and their position rules apply.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (m_Parameters.Count > index)
            {
                CProcedureParam parameter = m_Parameters[index];
                Type newType = null;
                if (newValue != null)
                    newType = newValue.GetType();

                if (!parameter.ValidateType(newValue))
                {
                    throw new CProcedureParamTypeException(this, parameter, newType);
                }
            }
            base.OnSet(index, oldValue, newValue);
        }
        #endregion


        # region IProcedureInfo

        bool IProcedureInfo.IsRequest
        {
            get
            {
                return false;
            }
        }

        int IProcedureInfo.MinParams
        {
            get
            {
                return MinParams;
            }
        }
        int IProcedureInfo.MaxParams
        {
            get
            {
                return MaxParams;
            }
        }

        /// <summary>
        /// Dumps the values held; values 1, 2 and 3 read NAME(1, 2, 3). It can only be reached
        /// through an IProcedureInfo reference.
        /// </summary>
        string IProcedureInfo.ToString()
        {
            StringBuilder strName = new StringBuilder();
            strName.Append("");
            strName.Append(this.Name);
            strName.Append("(");
            object val;
            for (int i = 0; i < this.Count; i++)
            {
                val = List[i];
                if (val == null)
                {
                    strName.Append("null");
                }
                else
                {
                    strName.Append(val.ToString());
                }
                if (i != this.Count - 1)
                {
                    strName.Append(", ");
                }
            }
            strName.Append(")");
            return strName.ToString();
        }

        string IProcedureInfo.Signature
        {
            get
            {
                return this.Signature;
            }
        }
        #endregion
    }

    /// <summary>
    /// This is for a NO_RESPONSE
    /// </summary>
    public class CProcedureResponse_NONE : CProcedureResponse
    {
        /// <summary>
        /// The base constructor has already run this Init through virtual dispatch; calling it
        /// again sets the same values.
        /// </summary>
        public CProcedureResponse_NONE()
        {
            Init();
        }

        protected override void Init()
        {
            // Result 0 makes Succeeded true, and MaxParams 0 makes any append throw
            // CProcedureParamCountException reporting 1 parameter.
            m_Result = 0;
            m_Name = "NO_RESPONSE";
            m_RequestID = null;
            m_MaxParams = 0;
            m_MinParams = 0;
        }
    }
}
