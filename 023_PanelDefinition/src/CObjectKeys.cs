/*
 * Models named keys for an object, plus a collection of them loaded from XML. A CObjectKey either
 * holds a literal value read from the element text or, when a property attribute is present,
 * computes its value from the attached object's full ID or full name. CIndexedObjectKey formats
 * the attached object's first index, shifted by an offset and zero-padded, into a format string.
 * CObjectKeys stores keys by name in the order they were added and tracks a primary key name;
 * indexing or enumerating it yields key values, not key objects. Computed keys need Object
 * attached before Value is read.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.Xml;

namespace PanelDefinition
{
	#region ObjectKey objects
	public class CObjectKey : ICloneable
	{
		protected string m_Name;
		protected string m_Property;
		protected string m_Value;
		/// <summary>
		/// Source of computed values. Value dereferences it whenever a property name or format is
		/// set.
		/// </summary>
		protected IObjectInfo m_Object;
		
		#region Constructors
		public CObjectKey()
		{
			this.Init();
		}
		public CObjectKey(string sName, string sValue, string sProperty)
		{
			this.Init();
			m_Name = sName;
			m_Value = sValue;
			m_Property = sProperty;
		}
		protected CObjectKey(CObjectKey key)
		{
			this.Init();
			m_Name = key.m_Name;
			m_Value = key.m_Value;
			m_Property = key.m_Property;
			m_Object = null; // must be added later
		}

		/// <summary>
		/// Virtual, so when a CIndexedObjectKey is built, the base constructor's call already runs
		/// the derived override and also resets the indexed fields.
		/// </summary>
		protected virtual void Init()
		{
			m_Name = null;
			m_Property = null;
			m_Value = null;
			m_Object = null;
		}
		#endregion

		#region Properties
		public string Name
		{
			get
			{
				return(m_Name);
			}
		}
		public virtual string Property
		{
			get
			{
				return(m_Property);
			}
		}
		/// <summary>
		/// With no property name, returns the literal. Otherwise it reads FullObjectID or
		/// FullObjectName from Object on every call, so it follows later changes to that object.
		/// Any other property name throws CTraceException.
		/// </summary>
		public virtual string Value
		{
			get
			{
				if (this.Property == null)
					return(m_Value);
				switch (this.Property)
				{
					case "FullObjectID":
						return(this.Object.FullObjectID);
					case "FullObjectName":
						return(this.Object.FullObjectName);
					default:
						throw(new CTraceException("Invalid property for CObjectKey"));
				}
			}
		}
		public IObjectInfo Object
		{
			get
			{
				return(m_Object);
			}

			set
			{
				m_Object = value;
			}
		}
		#endregion

		#region XML Handler
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			this.LoadXmlObjectKey(xmlRdr);
		}

		/// <summary>
		/// The reader must be on an ObjectKey start element. Attributes are read first because the
		/// value step depends on whether a property name was given.
		/// </summary>
		protected void LoadXmlObjectKey(XmlTextReader xmlRdr)
		{
			if (xmlRdr.NodeType != XmlNodeType.Element || xmlRdr.Name != "ObjectKey") 
				throw(new XmlNodeHandlerArgumentException("LoadXmlObjectKey", xmlRdr));

			this.LoadXmlObjectKeyAttributes(xmlRdr);
			this.LoadXmlObjectKeyValue(xmlRdr);
		}
		protected void LoadXmlObjectKeyAttributes(XmlTextReader xmlRdr)
		{
			string sVal;
			sVal = xmlRdr.GetAttribute("name");
			m_Name = sVal;
			sVal = xmlRdr.GetAttribute("property");
			m_Property = sVal;
		}
		/// <summary>
		/// For a property key nothing is read, and the reader stays on the start element.
		/// </summary>
		protected void LoadXmlObjectKeyValue(XmlTextReader xmlRdr)
		{
			string sVal = null;
			if (this.Property != null) // not a serializable string if Property exists
			{
				m_Value = sVal;
				return;
			}
			// A literal key needs an element with a body, so a self-closing ObjectKey throws. For
			// example, a body of 42 stores "42", and an open tag followed directly by its closing
			// tag stores an empty string.
			if (xmlRdr.IsEmptyElement == true)
				throw(new CTraceException(string.Format("{0} empty element XML used for non nil value", this.GetType())));
			// Advances to the first text node anywhere inside the element, or to the closing
			// ObjectKey tag if there is none.
			while (xmlRdr.NodeType != XmlNodeType.Text && (xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != "ObjectKey"))
			{
				xmlRdr.Read();
			}
			if (xmlRdr.NodeType == XmlNodeType.Text)
			{
				sVal = xmlRdr.Value;

				xmlRdr.Read();
			}
			else
				sVal = string.Empty;
			// Consumes the rest so the reader ends on the closing tag, which the collection loader
			// expects before its next Read.
			while(xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != "ObjectKey")
			{
				xmlRdr.Read();
			}
			m_Value = sVal;
		}
		#endregion

		#region ICloneable Members
		public virtual object Clone()
		{
			return(new CObjectKey(this));
		}
		#endregion
	}

	public class CIndexedObjectKey : CObjectKey
	{
		#region Member variables
		/// <summary>
		/// Composite format whose single placeholder receives the padded index.
		/// </summary>
		internal string m_Format;
		/// <summary>
		/// Custom numeric format of MinIndexDigits zeros. For example, 3 digits gives "000", so
		/// index 7 prints as 007. It is null until MinIndexDigits is set, which formats the number
		/// without padding.
		/// </summary>
		internal string m_IndexFormat;
		internal int m_IndexOffset;
		internal int m_MinIndexDigits;
		#endregion

		#region Contructors
		public CIndexedObjectKey() : base()
		{
			this.Init();
		}
		protected CIndexedObjectKey(CIndexedObjectKey key) : base(key)
		{
			m_Format = key.m_Format;
			m_IndexFormat = key.m_IndexFormat;
			m_IndexOffset = key.m_IndexOffset;
			m_MinIndexDigits = key.m_MinIndexDigits;
		}

		protected override void Init()
		{
			base.Init();
			m_Format = null;
			m_IndexFormat = null;
			m_IndexOffset = 0;
			m_MinIndexDigits = 1;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Always null, whatever property attribute the XML carried, so the
		/// FullObjectID/FullObjectName path is never used for an indexed key.
		/// </summary>
		public override string Property
		{
			get
			{
				return(null);
			}
		}
		public string Format
		{
			get
			{
				return(m_Format);
			}
		}
		public int IndexOffset
		{
			get
			{
				return(m_IndexOffset);
			}
		}
		public int MinIndexDigits
		{
			get
			{
				return(m_MinIndexDigits);
			}
			// Also rebuilds the padding pattern. A negative value throws from the string
			// constructor.
			set
			{
				m_MinIndexDigits = value;
				m_IndexFormat = new string('0', value);
			}
		}
		/// <summary>
		/// Without a format, returns the stored literal; this loader reads no element text for this
		/// type. With a format, it formats Indices[0] plus IndexOffset. For example, format
		/// "Item{0}", index 4, offset 1 and 3 digits give "Item005".
		/// </summary>
		public override string Value
		{
			get
			{
				if (this.Format == null)
					return(m_Value);
				return(string.Format(this.Format, (this.Object.Indices[0] + IndexOffset).ToString(m_IndexFormat)));
			}
		}
		#endregion

		#region XML Handler
		public override void LoadXml(XmlTextReader xmlRdr)
		{
			LoadXmlIndexedObjectKey(xmlRdr);
		}

		/// <summary>
		/// Reads only attributes. The reader stays on the start element and any element text is
		/// left unread.
		/// </summary>
		protected void LoadXmlIndexedObjectKey(XmlTextReader xmlRdr)
		{
			if (xmlRdr.NodeType != XmlNodeType.Element || xmlRdr.Name != "IndexedObjectKey") 
				throw(new XmlNodeHandlerArgumentException("LoadXmlIndexedObjectKey", xmlRdr));

			LoadXmlIndexedObjectKeyAttributes(xmlRdr);
		}
		protected void LoadXmlIndexedObjectKeyAttributes(XmlTextReader xmlRdr)
		{
			string sVal;
			
			this.LoadXmlObjectKeyAttributes(xmlRdr); // get base attributes.

			sVal = xmlRdr.GetAttribute("format");
				m_Format = sVal;
			sVal = xmlRdr.GetAttribute("indexOffset");
				// A missing attribute defaults to offset 0 and one digit. A non-numeric attribute
				// makes int.Parse throw FormatException. The digit count is set through the
				// property so the padding pattern is rebuilt with it.
				m_IndexOffset = (sVal != null ? int.Parse(sVal) : 0);
			sVal = xmlRdr.GetAttribute("minIndexDigits");
				this.MinIndexDigits = (sVal != null ? int.Parse(sVal) : 1);
		}
		#endregion

		#region ICloneable Members
		public override object Clone()
		{
			return(new CIndexedObjectKey(this));
		}
		#endregion

	}
	#endregion

	#region ObjectKeys Collection
	public class CObjectKeys : CDictionaryList, IList, ITypedList, INamedStringList, ICloneable
	{
		#region Member Variables
					  /// <summary>
					  /// Name of the key whose value PrimaryKey returns. XML loading changes it
					  /// only when primaryKeyName is present.
					  /// </summary>
					  protected string m_PrimaryKeyName; 
		/// <summary>
		/// Snapshot of the key names in add order, rebuilt from m_KeyNamesList after every Add.
		/// </summary>
		protected string[] m_KeyNames;
		protected ArrayList m_KeyNamesList;
		#endregion

		#region Constructors
					  public CObjectKeys() 
					  {
					  }
		/// <summary>
		/// Copies the primary key name and the names array but no keys; Clone adds those
		/// afterwards. m_KeyNamesList is not copied, so the first Add in the copy replaces the
		/// copied array with names built from the cloned keys.
		/// </summary>
		protected CObjectKeys(CObjectKeys keys) 
		{
			this.PrimaryKeyName = keys.PrimaryKeyName;
			if (keys.m_KeyNames != null)
				m_KeyNames = (string[])keys.m_KeyNames.Clone();
			else
				m_KeyNames = null;
			this.Object = null; // not applicable
		}
		#endregion

		#region Properties
		#region Accessors
		   /// <summary>
		   /// Returns the key's computed Value, not the key object; GetObjectKey gives the key
		   /// itself.
		   /// </summary>
		   public string this[int index] 
		 {	get	{	return((base[index] as CObjectKey).Value); }
		 }
		   /// <summary>
		   /// A null name throws. A name whose lookup yields no key returns null.
		   /// </summary>
		   public string this[string keyName] 
		 {	get	
			{
				if (keyName == null)
					throw(new CTraceException("CObjectKeys: keyName cannot be null."));
				CObjectKey key = (CObjectKey)base[keyName];
				if (key != null)
					return(key.Value);
				return(null);
			}
		 }

		public string[] KeyNames
		{
			get
			{
				return(m_KeyNames);
			}
		}
		public string PrimaryKeyName
		{
			get
			{
				return(m_PrimaryKeyName);
			}
			set
			{
				m_PrimaryKeyName = value;
			}
		}
		/// <summary>
		/// Throws when no primary key name has been set, because the name indexer rejects null.
		/// </summary>
		public string PrimaryKey
		{
			get
			{
				return(this[this.PrimaryKeyName]);
			}
		}

		/// <summary>
		/// Write-only. It attaches one object to every key held now; keys added later are not
		/// attached.
		/// </summary>
		public IObjectInfo Object
		{
			set
			{
				for (int i = 0; i < this.Count; i++)
				{
					this.GetObjectKey(i).Object = value;
				}
			}
		}
		#endregion
		#endregion

		#region Methods
		   public CObjectKey GetObjectKey(int index)
		   {
			   return((CObjectKey)base[index]);
		   }
		
					  /// <summary>
					  /// Records the name, stores the pair, then refreshes KeyNames. The key must
					  /// be a string and the value a CObjectKey, or the casts throw.
					  /// </summary>
					  public override void Add(object key, object value)
			{
				if (m_KeyNamesList == null)
					m_KeyNamesList = new ArrayList();
			m_KeyNamesList.Add(key);
			base.Add((string)key, (CObjectKey )value);
			RefreshKeyNames();
		}
		protected void RefreshKeyNames()
		{
			this.m_KeyNames = null;
			if (m_KeyNamesList != null)
				this.m_KeyNames = (string[])m_KeyNamesList.ToArray(typeof(System.String));
		}
		#endregion

		#region XML Handlers
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			this.LoadXmlObjectKeys(xmlRdr);
		}

		#region LoadXmlObjectKeys
		/// <summary>
		/// Reads attributes and, for a non-empty element, dispatches each child by name until the
		/// matching end tag; any other node, text included, throws. Each child handler leaves the
		/// reader on that child's last node, so Read plus MoveToContent moves to the next sibling.
		/// </summary>
		protected void LoadXmlObjectKeys(XmlTextReader xmlRdr)
		{
			// Keeps the enclosing element's name so that any wrapper element name can hold the
			// keys.
			string parent = xmlRdr.Name;
			this.LoadXmlObjectKeysAttributes(xmlRdr);
			if (xmlRdr.IsEmptyElement)
				return;

			xmlRdr.Read();
			xmlRdr.MoveToContent();

			while(xmlRdr.NodeType != XmlNodeType.EndElement || xmlRdr.Name != parent)
			{
				switch (xmlRdr.Name)
				{
					case "ObjectKey":
						this.LoadXmlObjectKey(xmlRdr);
						break;
					case "IndexedObjectKey":
						this.LoadXmlIndexedObjectKey(xmlRdr);
						break;
					default:
						throw(new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectKeys", xmlRdr));
				}
				xmlRdr.Read();
				xmlRdr.MoveToContent();
			}
		}
		protected void LoadXmlObjectKeysAttributes(XmlTextReader xmlRdr)
		{
			string sVal;
			sVal = xmlRdr.GetAttribute("primaryKeyName");
			if (sVal != null)
				this.PrimaryKeyName = sVal;
		}

		protected void LoadXmlObjectKey(XmlTextReader xmlRdr)
		{
			CObjectKey key = new CObjectKey();
			key.LoadXml(xmlRdr);
			this.Add(key.Name, key);
		}
		protected void LoadXmlIndexedObjectKey(XmlTextReader xmlRdr)
		{
			CIndexedObjectKey key = new CIndexedObjectKey();
			key.LoadXml(xmlRdr);
			this.Add(key.Name, key);
		}
		#endregion
		#endregion

		#region IEnumerable Members (Enumerates Values)
		/// <summary>
		/// Enumerates key values as strings, by position, rather than key objects or dictionary
		/// entries.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (new CObjectKeyValueEnumerator(this));
		}

		/// <summary>
		/// Same reset-to-minus-one behaviour as the instance enumerator, but Current yields the
		/// computed value.
		/// </summary>
		protected class CObjectKeyValueEnumerator : IEnumerator
		{
			private CObjectKeys m_coll;
			private int m_CurrentIndex = -1;
			public CObjectKeyValueEnumerator(CObjectKeys coll)
			{
				m_coll = coll;
				m_CurrentIndex = -1;
			}
			public bool MoveNext()
			{
				++m_CurrentIndex;
				if (m_CurrentIndex < m_coll.Count)
					return true;
				else
				{
					m_CurrentIndex = -1;
					return false;
				}
			}
			public object Current
			{
				get 
				{
					if (m_CurrentIndex <= -1) // Jump out if beyond the edges
					{
						throw new InvalidOperationException();
					}
					return m_coll[m_CurrentIndex]; // get the value
				}
			}
			public void Reset()
			{
				m_CurrentIndex = -1;
			}
		}
		#endregion

		#region ICollection Signature Overrides
		object IList.this[int index]
		{
			get
			{
				return(this[index]);
			}
			set
			{
				throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.this[set]"));
			}
		}

		int IList.Add(object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Add"));
		}

		void IList.Clear()
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Clear"));
		}

		/// <summary>
		/// Compares values as strings with ==, so the match is on string content. A non-string
		/// argument throws on the cast.
		/// </summary>
		bool IList.Contains(object value)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] == (string)value)
					return(true);
			}
			return(false);
		}

		/// <summary>
		/// Returns the first position whose value equals the argument, or -1.
		/// </summary>
		int IList.IndexOf(object value)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (((string)value) == this[i])
					return(i);
			}
			return(-1);
		}

		void IList.Insert(int index, object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Insert"));
		}

		/// <summary>
		/// This applies to IList consumers only; keys can still be added through Add(object,
		/// object).
		/// </summary>
		bool IList.IsFixedSize
		{
			get
			{
				return(true);
			}
		}
		bool IList.IsReadOnly
		{
			get
			{
				return(true);
			}
		}

		void IList.Remove(object value)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.Remove"));
		}

		void IList.RemoveAt(int index)
		{
			throw(new NotSupportedException("Not Supported:" + GetType().ToString() + " IList.RemoveAt"));
		}
		#endregion

		#region ITypedList Members
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return(System.ComponentModel.TypeDescriptor.GetProperties(null));
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return(this.GetType().Name);
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Builds an empty copy through the protected constructor, then clones and adds each key.
		/// Names, order and the primary key name carry over, but the attached object does not,
		/// because cloned keys start with no object.
		/// </summary>
		public virtual object Clone()
		{
			CObjectKeys objectKeys = new CObjectKeys(this);
			int cnt = this.Count;
			objectKeys.Clear();
			CObjectKey objKey;
			for (int i = 0; i < cnt; i++)
			{
				objKey = (CObjectKey)(base[i] as CObjectKey).Clone();
				objectKeys.Add(objKey.Name, objKey);
			}
			return(objectKeys);
		}
		#endregion
	}
	#endregion
}
