/*
 * Abstract base for value restrictions. Subclasses supply the type, default value, null value and
 * validation, while the display, cell and base conversions default to Convert.ToString or to
 * returning the value unchanged.
 */
using System;

namespace PanelDefinition {
    internal abstract class CRestriction:IRestriction, ICloneable {

        //  individual
        public abstract RESTRICTION_TYPE Type{ get; }
        public bool IsEnumerated
        {
            get { return ( Type == RESTRICTION_TYPE.RESTRICTION_ENUM ); }
        }

        /// <summary>This is a shallow copy</summary>
        /// <returns></returns>
        public Object Clone()
        {
            // MemberwiseClone copies field values, so reference-typed fields stay shared between
            // the copy and the original.
            return MemberwiseClone();
        }

    #region IRestriction Members

        public abstract object DefaultValue{ get; }
        public abstract object NullValue{ get; }

        public abstract bool Validate(object val);
        public virtual string DisplayValue( object value) { return Convert.ToString( value ); }
        public virtual object CellValue( object value) { return value; }
        public virtual object BaseValue( object value) { return value; }

    #endregion

    }
}
