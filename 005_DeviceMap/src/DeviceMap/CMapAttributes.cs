/*
 * Holds an optional set of map attributes as plain get/set properties over private fields. IsEmpty
 * reports whether none of them has been set. Clone returns a copy in which the five IByteArray
 * attributes are duplicated, so the copy does not share them with the original. The string and
 * bool values are copied directly. IncludePad is an auto-property, but IsEmpty and Clone still
 * cover it.
 */
using System;
using CommonTools.Collections;

namespace DeviceMap
{
	/// <summary>
	/// Summary description for MapAttributes.
	/// </summary>
	public class CMapAttributes : IMapAttributes
	{
		IByteArray m_BackPad;
		string m_Byte;
		IByteArray m_Default;
		string m_Format;
		IByteArray m_FrontPad;
		IByteArray m_Mask;
		string m_MemStorage;
		IByteArray m_NullAttr;
		bool m_CustomMemoryMapping;
		string m_Shortcut;
		string m_NoPadding;
        public bool IncludePad { get; set; }

		public CMapAttributes()
		{
		}

        public IByteArray BackPad
        {
            get { return m_BackPad; }
            set { m_BackPad = value; }
        }

        public string Byte
        {
            get { return m_Byte; }
            set { m_Byte = value; }
        }
        public IByteArray Default
        {
            get { return m_Default; }
            set { m_Default = value; }
        }

        public string Format
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        public IByteArray FrontPad
        {
            get { return m_FrontPad; }
            set { m_FrontPad = value; }
        }

        public IByteArray Mask
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public string MemStorage
        {
            get { return m_MemStorage; }
            set { m_MemStorage = value; }
        }

        public IByteArray NullAttr
        {
            get { return m_NullAttr; }
            set { m_NullAttr = value; }
        }

        public bool CustomMemoryMapping
        {
            get { return m_CustomMemoryMapping; }
            set { m_CustomMemoryMapping = value; }
        }

        public string Shortcut
        {
            get { return m_Shortcut; }
            set { m_Shortcut = value; }
        }

        public string NoPadding
        {
            get { return m_NoPadding; }
            set { m_NoPadding = value; }
        }

        /// <summary>
        /// True only when every reference field is null and both CustomMemoryMapping and IncludePad
        /// are false. Any non-null string, even one of no length, makes the attributes non-empty.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                if ((m_BackPad == null) &&
                         (m_Byte == null) &&
                         (m_Default == null) &&
                         (m_Format == null) &&
                         (m_FrontPad == null) &&
                         (m_Mask == null) &&
                         (m_MemStorage == null) &&
                         (m_NullAttr == null) &&
                         (m_CustomMemoryMapping == false) &&
                         (m_Shortcut == null) &&
                         (m_NoPadding == null) &&
                         (IncludePad == false))
                    return true;

                return false;
            }
        }

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone first copies every field, including IncludePad's backing field. The
		/// byte-array fields are then replaced through the setters with their own clones. Each
		/// non-null byte array must implement ICloneable, or the cast throws InvalidCastException.
		/// </summary>
		public IMapAttributes Clone()
		{
			IMapAttributes clone = (IMapAttributes)this.MemberwiseClone();

			// An attribute that was never set stays null in the copy, so a source that IsEmpty
			// yields an empty clone.
			if (this.BackPad != null) 
				clone.BackPad = (IByteArray)((ICloneable)this.BackPad).Clone();
			if (this.Default != null)
				clone.Default = (IByteArray)((ICloneable)this.Default).Clone();
			if (this.FrontPad != null)
				clone.FrontPad = (IByteArray)((ICloneable)this.FrontPad).Clone();
			if (this.Mask != null)
				clone.Mask = (IByteArray)((ICloneable)this.Mask).Clone();
			if (this.NullAttr != null)
				clone.NullAttr = (IByteArray)((ICloneable)this.NullAttr).Clone();
			
			return clone;
		}

		#endregion
	}
}
