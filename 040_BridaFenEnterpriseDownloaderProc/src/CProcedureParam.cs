/*
 * Holds one named, indexed procedure parameter whose declared type controls which values it
 * accepts. The Value setter runs ValidateType and silently keeps the previous value when a
 * candidate is rejected.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Procedures {
    public class CProcedureParam : IProcedureParam {
        // Fields
        protected string m_ID;
        protected int m_Index;
        protected Type m_ParamType;
        protected bool m_CanBeNull;
        protected object m_Value;

        // Constructor
        public CProcedureParam() {
            this.Clear();
        }

        public CProcedureParam(string id, int index, Type paramType, bool canBeNull) {
            this.Clear();

            this.m_ID = id;
            this.m_Index = index;
            this.m_ParamType = paramType;
            this.m_CanBeNull = canBeNull;
        }

        // Methods
        public void Clear() {
            // Clear resets every field except m_Index, so an index set earlier survives a Clear.
            m_ID = null;
            m_ParamType = null;
            m_CanBeNull = false;
            m_Value = null;
        }

        // Properties
        public bool CanBeNull {
            get { return this.m_CanBeNull; }
            set { this.m_CanBeNull = value; }
        }
        public string ID {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }
        public int Index {
            get { return this.m_Index; }
            set { this.m_Index = value; }
        }
        public Type ParamType {
            get { return this.m_ParamType; }
            set { this.m_ParamType = value; }
        }
        public object Value {
            get { return this.m_Value; }
            set {
                if (this.ValidateType(value)) {
                    this.m_Value = value;
                }
            }
        }

        public bool ValidateType(object testValue) {
            Type valueType = null;
            if (testValue != null) {
                valueType = testValue.GetType();
            }

            // An exact runtime type match passes, and a null value passes only when CanBeNull is
            // set.
            if (valueType != this.ParamType) {
                if (valueType == null) {
                    return this.CanBeNull;
                } else if (valueType.GetInterface(this.ParamType.Name) != null) {
                    return true;
                }
                return false;
            }
            return true;
        }
    }
}
