/*
 * Defines an array of objects as one shared element definition plus optional initialized
 * sub-arrays, each covering a range of indices. Loading reads the bounds and the componentElements
 * flag from XML attributes, and reads child ObjectDefinition and IndexedObjectKeys nodes.
 * Resolving with a type then wraps that type in an array type spanning the bounds and derives the
 * element definition from it. The indexer answers from the first sub-array that covers an index
 * and otherwise returns the shared element definition with its index set. Names, culture, parent
 * and security scopes are pushed down to the element definition and the sub-arrays.
 */
using System;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
namespace PanelDefinition
{
	internal class CObjectDefinitionArray: CObjectDefinition, IObjectDefinition, IObjectInfo, IObjectDefinitionArray, ICollection, IEnumerable, ICloneable, IList, ITypedList
	{
		/// <summary>
		/// Walks indices LowerBound through UpperBound of the collection, reading each one through
		/// the collection's indexer; the position starts one below LowerBound.
		/// </summary>
		internal class CObjDefArrayEnumerator: IEnumerator
		{
			public CObjDefArrayEnumerator(IObjectDefinitionArray coll){
				this.m_coll = coll;
				Reset();
			}

			/// <summary>
			/// With LowerBound 0 and MaxElements 3, UpperBound is 2, so this returns true for 0, 1
			/// and 2. The fourth call resets the position and returns false, so a later MoveNext
			/// starts over from the beginning.
			/// </summary>
			public bool MoveNext(){
				this.m_CurrentIndex++;
				if(this.m_CurrentIndex <= this.m_coll.UpperBound){
					return true;
				}
				this.Reset();
				return false;
			}

			public object Current{
				get{
					// Before the first MoveNext, and after an end-of-range reset, the position is
					// LowerBound - 1, so reading Current throws.
					if(this.m_CurrentIndex <= this.m_coll.LowerBound - 1) 
						throw new InvalidOperationException();
					// For indices that no sub-array covers, this returns the one shared element
					// definition with its index changed, so values read at earlier positions are
					// the same instance.
					return this.m_coll[m_CurrentIndex];
				}
			}

			public void Reset(){
				this.m_CurrentIndex = this.m_coll.LowerBound - 1;
			}
			private IObjectDefinitionArray m_coll;
			private int m_CurrentIndex = -1;
		}
		internal IObjectDefinition	m_ElementDefinition;			//The type (CObjDef) of the element contained in this array
		/// <summary>
		/// Sub-arrays loaded from child ObjectDefinition nodes, keyed by their primary key; null
		/// when none were loaded.
		/// </summary>
		protected IObjectDefinitions	m_InitializedElements;
		/// <summary>
		/// Indexed keys loaded from the IndexedObjectKeys node; CreateElementDefinition copies them
		/// into the element definition's object keys.
		/// </summary>
		internal CIndexedObjectKeys	m_ElementObjectKeys;
		/// <summary>
		/// True only for arrays built as initialized elements; it switches IndexPath to a numeric
		/// range and makes FullCount skip one parent level.
		/// </summary>
		protected bool	m_IsSubArray = false;
		/// <summary>
		/// Holds -1 until loading; LoadXmlAttrLowerBounds sets it to 0 when the attribute is
		/// absent.
		/// </summary>
		protected int	m_LowerBound = -1;
		/// <summary>
		/// Set from the componentElements attribute. FinalizeResolve then marks each element as a
		/// component member, and GetPropertyScope reports a FULL Componential scope as PARTIAL.
		/// </summary>
		internal bool	m_ElementsAreComponents = false;

		public CObjectDefinitionArray()
		{
			// Init does not touch the key collection, so the collection is created afterwards.
			Init();
			CreateIndexedObjectKeysCollection();
		}
		protected CObjectDefinitionArray(bool bIsSubArray)
		{
			// Init clears m_IsSubArray, so the flag is assigned after it.
			Init();
			m_IsSubArray = bIsSubArray;
			CreateIndexedObjectKeysCollection();
		}
		protected CObjectDefinitionArray(CObjectDefinitionArray cObjDefArray):
			base(cObjDefArray)
		{
			// Makes a deep copy. The element definition, initialized elements and keys are cloned,
			// not shared, and the cloned element definition's Container is pointed at the new
			// array. The source must have non-null m_ElementNameFormat and m_ElementObjectKeys.
			this.m_LowerBound = cObjDefArray.LowerBound;
			this.m_ElementsAreComponents = cObjDefArray.m_ElementsAreComponents;
			this.m_ElementNameFormat = (CElementNameFormat) cObjDefArray.m_ElementNameFormat.Clone(); 
			if (cObjDefArray.ElementDefinition != null)
			{
				this.m_ElementDefinition = (IObjectDefinition)((ICloneable) cObjDefArray.ElementDefinition).Clone();
				((CObjectDefinition) this.m_ElementDefinition).Container = this;
			}
			this.m_IsSubArray = cObjDefArray.m_IsSubArray;
            if (cObjDefArray.InitializedElements != null)
            {
                this.m_InitializedElements = (IObjectDefinitions)((ICloneable)cObjDefArray.InitializedElements).Clone();
            }
			this.m_ElementObjectKeys = (CIndexedObjectKeys) cObjDefArray.m_ElementObjectKeys.Clone();
		}
		protected void Init(){
			m_LowerBound = -1;
			m_InitializedElements = null;
			m_ElementDefinition = null;
			m_IsSubArray = false;
			m_ElementsAreComponents = false;
		}
		public override IObjectInstance CreateObject()
		{
			return new CObjectInstanceArray(this);
		}
		protected void CreateIndexedObjectKeysCollection(){
			if(m_ElementObjectKeys == null){
				m_ElementObjectKeys = new CIndexedObjectKeys();
			}
		}

		/// <summary>
		/// Counts the array as resolved only when the base definition is resolved, the initialized
		/// elements (if any) are resolved, and an element definition exists and is resolved. A
		/// missing element definition makes the result false.
		/// </summary>
		internal bool CalculateIfArrayResolved(){

			if(CalculateIfResolved() == false )					{return false;}
			if(m_InitializedElements != null && m_InitializedElements.IsResolved == false)
				{return false;}
			if(this.ElementDefinition != null){
				if(this.ElementDefinition.IsResolved == false)
					{return false;;}
			}
			else
			{
				return false;
			}
			
			return true;
		}
		/////////////////////////////////////////////////
		/// <summary>
		/// This is used to identify elements of structures in arrays in loading a
		/// structure.  This is to support initialized elements when the array is part of a structure
		/// </summary>
		protected bool IsSubArray{
			get{return m_IsSubArray;}
		}
		protected bool IsValidSubArray(CObjectDefinitionArray subArray){
			//check the object name and the remote type for these, they should be identical to this
			return subArray.Type.TypeName == Type.TypeName && subArray.BaseObjectID == BaseObjectID;
		}
		protected bool ResolveElementDefinition(){
			// Builds the element definition only once, and only after the base definition is
			// resolved. An element type that is itself an array uses this class's factory, giving
			// a nested array element; any other type uses the base factory. The method returns
			// true whether or not anything was built.
			if(m_ElementDefinition == null && CalculateIfResolved() == true){
				METATYPE met = ((IArrayType)Type).ElementType.MetaType;
				if(met == METATYPE.METATYPE_ARRAY){
					m_ElementDefinition = CreateElementDefinition(this);
				}
				else { m_ElementDefinition = CObjectDefinition.CreateElementDefinition(this);}
			}

			return true;
		}
		/// <summary>
		/// Creates the definition of the element for this array.
		/// </summary>
		internal static IObjectDefinition CreateElementDefinition(IObjectDefinition arrayDefinition){
			// Copies the array definition, then narrows the copy to one element: min and max of 1,
			// lower bound -1, and the array type's ElementType as its type. It throws
			// CTraceException unless the argument is an array whose base resolution succeeds.
			if(arrayDefinition.IsArray == true
				&& ((CObjectDefinition)arrayDefinition).CalculateIfResolved() == true ){
				CObjectDefinitionArray elementDefinition = new CObjectDefinitionArray((CObjectDefinitionArray)arrayDefinition);
				elementDefinition.m_MinElements = 1;
				elementDefinition.m_MaxElements = 1;
				elementDefinition.m_LowerBound = -1;
				elementDefinition.Parent = arrayDefinition.Parent;
				elementDefinition.m_Type = ((IArrayType)arrayDefinition.Type).ElementType;
				elementDefinition.m_Resolved = ((CObjectDefinition)arrayDefinition).CalculateIfResolved();
				//move keys to element
				CIndexedObjectKeys keys = ((CObjectDefinitionArray) arrayDefinition).m_ElementObjectKeys;
				for(int i = 0; i < keys.Count; i++){
					CObjectKey key = keys.GetObjectKey(i);
					((CObjectKeys)elementDefinition.m_ObjectKeys).Add(key.Name, key);
				}
				//move restrictions to element
				METATYPE type = ((IArrayType) arrayDefinition.Type).ElementType.MetaType;
				// Only simple element types carry restrictions, taken from the type's defaults;
				// other element types get none.
				if(type == METATYPE.METATYPE_SIMPLE )
				{
					elementDefinition.m_Restrictions = ((ISimpleType)((IArrayType)arrayDefinition.Type).ElementType).DefaultRestrictions;
				}	
				else { elementDefinition.m_Restrictions = null;}
				
				// Starts the element at index 0; the indexer changes the index on each access.
				elementDefinition.SetIndicesValue(0, 0);
				elementDefinition.Container = arrayDefinition;		
				return elementDefinition;
			}
			throw(new CTraceException( "CreateElementDefinition:Object is not array" ));
		}
		protected bool ResolveInitializedElements(){
			// Resolves each unresolved initialized element against a type set that holds only this
			// array's own type, keyed by its name. The result is the AND of those calls, and it is
			// true when there are no initialized elements.
			bool bResolved = false;
			if(m_InitializedElements != null){	
				if(m_InitializedElements.IsResolved == false){
					bResolved = true;
					CObjectTypes types = new CObjectTypes();
					types.Add(Type.TypeName, Type);
					
					foreach(CObjectDefinition objDef in m_InitializedElements){
						if(objDef.IsResolved == false){
							bResolved &= objDef.ResolveWithTypes(types);
						}
					}		
				}
			}
			else { bResolved = true; }

			return bResolved;
		}

		internal override void AddStringResources(IStringResources resources){
			((CObjectDefinition)m_ElementDefinition).AddStringResources(resources);
			if(InitializedElements != null){
				foreach(CObjectDefinition objDef in InitializedElements){
					objDef.AddStringResources(resources);
				}
			}
			base.AddStringResources (resources);
		}

		/// <summary>
		/// Finalize array-specific security -
		/// If elements are components, set all elements to component members
		/// </summary>
		protected override void FinalizeResolve() {
			base.FinalizeResolve ();
			// Iterating this array goes through the indexer, so the shared element definition is
			// marked once for each index that no sub-array covers.
			if (m_ElementsAreComponents)
				foreach (CObjectDefinition objDef in this) {
					objDef.IsComponentMember = true;
				}
		}

		/// <summary>
		/// Sets IsComponentMember property - this means object is a member of component but is not,
		/// per se, the component itself.
		/// </summary>
		public override bool IsComponentMember {
			get { return base.IsComponentMember;}
			set { base.IsComponentMember = value;}
		}
	
		public override string CultureCode {
			get { return base.CultureCode;}
			// Pushes the culture down to the element definition and to each initialized element
			// before storing it on the array.
			set { if (ElementDefinition != null) ((CObjectDefinition) ElementDefinition).CultureCode = value;
				if (InitializedElements != null) 
					foreach (CObjectDefinition objDef in InitializedElements) 
						objDef.CultureCode = value;
				base.CultureCode = value;
			}
		}
	
		public override int ObjectCount{
			// The element count of an array is its MaxElements, not MinElements.
			get{return this.MaxElements;}
		}

		public override int FullCount {
			// Multiplies the element count by the count of the enclosing definition. A sub-array
			// uses its grandparent's FullCount, because its parent is the array it belongs to. For
			// example, a parent FullCount of 2 and MaxElements of 5 give 10, and an array with no
			// parent returns just its element count.
			get {int retVal = 1;bool hasParent = Parent != null;int ParentCount = 1;int ParentsParentCount = 1;
				if(hasParent){
					ParentCount = this.Parent.FullCount;
					if(this.Parent.Parent != null){
						ParentsParentCount = this.Parent.Parent.FullCount;
					}
				}
				if(this.IsSubArray) {
					retVal = ParentsParentCount;
				}else{
					retVal = ParentCount;
				}
				return retVal * ObjectCount;
			}
		}

		internal override IObjectDefinition Parent{
			get{return base.Parent;}
			set{
				// Keeps the element definition and the initialized elements under the same parent
				// as the array itself.
				base.Parent = value;
				if(this.ElementDefinition != null){
					((CObjectDefinition) ElementDefinition).Parent = value;
				}
				if(this.InitializedElements != null){	
					foreach(CObjectDefinition objDef in this.InitializedElements){
						objDef.Parent = value;
					}
				}
			}
		}

		public override bool IsArray{
			get{return true;}
		}

		protected override int  MinElements{
			get{return this.m_MinElements;}
		}

		protected override int  MaxElements{
			get{return this.m_MaxElements;}
		}

		protected override string IndexPath {
			get{

				// A sub-array describes itself by the index range it covers, built from LowerBound
				// and UpperBound; a top-level array uses "()".
				if(this.IsSubArray == true){
					return new CNumericRange(this.LowerBound, this.UpperBound).ToString();
				}
				return "()";
		}	}

		protected override bool ResolveChildren(IObjectDefinitions children) {
			// Initialized elements are resolved before the children are copied and bound.
			ResolveInitializedElements();
			return this.CopyAndBindChildren (children);
		}

		protected override bool ResolveWithType(IObjectType iObjectType){
			// Base resolution runs only when the array is not yet resolved. Once resolved, the
			// given type is wrapped in an array type described as "[lower..upper]", for example
			// "[0..2]" for lower bound 0 and 3 elements. That array type becomes m_Type, which
			// ResolveElementDefinition reads to get the element type.
			if(iObjectType.IsResolved == false)  {return false; }
			if(this.CalculateIfResolved() == false){
				base.ResolveWithType (iObjectType);
			}

			if(CalculateIfResolved() == true){
				CArrayType arrayType = new CArrayType();
				IObjectType elementType;
				string arrayDescription;
				arrayDescription = String.Format("[{0}..{1}]", this.LowerBound, this.UpperBound);
				elementType = CArrayType.CreateArrayType(iObjectType, arrayDescription.ToCharArray(), 0); 
				m_Type = elementType;
				// The element definition must exist before its BaseObjectName is read on the next
				// line.
				this.ResolveElementDefinition();
				this.RenameInitializedElements(this.ElementDefinition.BaseObjectName);
			}
			return this.CalculateIfArrayResolved();

		}

		internal override void RenameObject(string newName){
			// Renames the element definition and the initialized elements along with the array.
			base.RenameObject(newName);
			((CObjectDefinition)this.m_ElementDefinition).RenameObject(newName);
			RenameInitializedElements(newName);
		}

		protected void RenameInitializedElements(string newName){
			// Each initialized element is cast to an array definition and renamed with this
			// array's m_BaseObjectName.
			if(m_InitializedElements != null){	
				foreach(CObjectDefinitionArray objDef in m_InitializedElements){
					objDef.RenameObject(m_BaseObjectName);
				}
			}
		}
		protected override void CreateSecurity(IComponentObjectMgr security) {
			// The array security object derives each scope from the array's enumerated elements.
			m_Security = new CObjectDefinitionArraySecurity(this, security);
		}

		protected override void LoadXmlObjectDefinition(XmlTextReader xmlRdr){
			string xmlElementName = xmlRdr.Name;
			//move Through Attributes
			LoadXmlAttributes(xmlRdr);

			LoadXmlStringResources(xmlRdr);

			// An empty element has no children to read. Otherwise the loop reads child nodes until
			// it reaches the end tag whose name matches the start tag. Each handler must leave the
			// reader on the last node of its child, because the loop reads once more before
			// testing. Any child other than ObjectDefinition or IndexedObjectKeys throws.
			if(xmlRdr.IsEmptyElement == false){
				xmlRdr.Read();
				xmlRdr.MoveToContent();
				while((xmlRdr.NodeType != XmlNodeType.EndElement) || xmlRdr.Name != xmlElementName){
					switch(xmlRdr.Name){
					case "ObjectDefinition":
						LoadXmlInitializedArrayElements(xmlRdr);
						break;
					case "IndexedObjectKeys":
						LoadXmlIndexedObjectKeys(xmlRdr);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlObjectDefinition", xmlRdr);
					}

					xmlRdr.Read();
					xmlRdr.MoveToContent();
				}
			}
		}
		protected override void LoadXmlAttributes(XmlTextReader xmlRdr){
			base.LoadXmlAttributes(xmlRdr);
			string strMemberVal = null;
			// Missing minElements or maxElements defaults to 1, and non-numeric text makes
			// int.Parse throw. componentElements is false when absent, and bool.Parse accepts only
			// "true" or "false", in any letter case.
			strMemberVal = xmlRdr.GetAttribute("minElements");
			this.m_MinElements = (strMemberVal == null) ?  1 : int.Parse(strMemberVal);
			strMemberVal = xmlRdr.GetAttribute("maxElements");
			this.m_MaxElements = (strMemberVal == null) ?  1 : int.Parse(strMemberVal);
			strMemberVal = xmlRdr.GetAttribute("componentElements");
			this.m_ElementsAreComponents = strMemberVal != null && bool.Parse(strMemberVal);
			LoadXmlAttrLowerBounds(xmlRdr);
		}

		protected override void LoadXmlStringResources(XmlTextReader xmlRdr){
			base.LoadXmlStringResources(xmlRdr);
			// The element name comes from resElementName when present and otherwise falls back to
			// the object's own name. Its key comes from StringKey("elementName").
			string strName = xmlRdr.GetAttribute("resElementName"); // XML 1.0 Definition
			if(strName != null){
				m_ElementNameFormat.DefaultName = new CStringResource(StringKey("elementName"), strName, true);
			}
			else{
				m_ElementNameFormat.DefaultName = new CStringResource(StringKey("elementName"), m_Name.Value, true);
			}
		}
		protected void LoadXmlAttrLowerBounds(XmlTextReader xmlRdr){
			string strLowerBound = null;
			strLowerBound = xmlRdr.GetAttribute("lowerBound");
			int i = 0;
			// A missing attribute gives 0, and "3" gives 3. A negative value is ignored, so the
			// bound keeps its earlier value, which is -1 after Init.
			if(strLowerBound == null){
				m_LowerBound = 0;
				return;
			}

			i = int.Parse(strLowerBound);
			if(i >= 0){
				m_LowerBound = i;
			}
		}
		protected void LoadXmlIndexedObjectKeys(XmlTextReader xmlRdr){
			this.m_ElementObjectKeys.LoadXml(xmlRdr);
		}
		protected void LoadXmlInitializedArrayElements(XmlTextReader xmlRdr){
			// Each ObjectDefinition child becomes a sub-array loaded from the current node and
			// stored under its primary key; the collection is created on first use.
			CObjectDefinitionArray initializedArray = new CObjectDefinitionArray(true);
			
			initializedArray.LoadXml(xmlRdr);
			if(m_InitializedElements == null){
				m_InitializedElements = new CObjectDefinitions();
			} 
			((CObjectDefinitions)this.m_InitializedElements).Add(((IObjectInfo)initializedArray).Keys.PrimaryKey, initializedArray);
		}
		protected CObjectDefinitionArray InitializeArray(CObjectDefinitionArray dest, CObjectDefinitionArray initializer){
			return dest;
		}

		protected override string StringKey(string stringName) {
			// Keys known to the base class take priority; only "elementName" is added here, as
			// ObjectName plus "_ELEMENTNAME".
			string retVal = null;
			retVal = base.StringKey(stringName); 
			if(retVal != null) { return retVal;}
			if(stringName == "elementName"){return ObjectName + "_ELEMENTNAME"; }
			return null;
		}
		int IObjectInfo.ObjectCount{
			get{return ObjectCount;}
		}
		bool IObjectInfo.IsArray{
			get{return IsArray;}
		}
		int IObjectDefinition.FullCount{
			get {return this.FullCount;}
		}

		protected override COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID){
			// Combines the scope read from the element definition with those of each initialized
			// element. Any PARTIAL, or a mix of FULL and NONE, returns PARTIAL at once. If every
			// scope is FULL, the result is FULL, except for Componential with component elements,
			// which gives PARTIAL; if every scope is NONE, the result is NONE. For example, an
			// element definition that is FULL and one initialized element that is NONE give
			// PARTIAL. An exception is shown in a message box and then rethrown.
			try{
			int full = 0;
			int none = 0;

			COMPONENT_SCOPE thisScope;
			//First Do Me
			switch(propID){
				case COMPONENT_PROPERTY.Download:
					thisScope = m_ElementDefinition.Security.Downloadable;
					break;
				case COMPONENT_PROPERTY.Upload:
					thisScope = m_ElementDefinition.Security.Uploadable;
					break;
				case COMPONENT_PROPERTY.Edit:
					thisScope = m_ElementDefinition.Security.Editable;
					break;
				case COMPONENT_PROPERTY.View:
					thisScope = m_ElementDefinition.Security.Viewable;
					break;
				case COMPONENT_PROPERTY.Persist:
					thisScope = m_ElementDefinition.Security.Persistable;
					break;
				case COMPONENT_PROPERTY.Componential:
					thisScope = m_ElementDefinition.Security.Componential;
					break;
				case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
					thisScope = m_ElementDefinition.Security.IsDatabasePropertyOnly;
					break;
				default:
					throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View, Edit, Persistable, Componential, or IsDatabasePropertyOnly");
			}

			switch(thisScope){
				case COMPONENT_SCOPE.FULL:
					if(none == 0)
						full++;
					else
						return COMPONENT_SCOPE.PARTIAL;
					break;
				case COMPONENT_SCOPE.NONE:
					if(full == 0)
						none++;
					else
						return COMPONENT_SCOPE.PARTIAL;
					break;
				case COMPONENT_SCOPE.PARTIAL:
					return COMPONENT_SCOPE.PARTIAL;
			}

			//then do children
			if(m_InitializedElements != null){
				foreach(IObjectDefinition objDef in this.m_InitializedElements){
					switch(propID){
						case COMPONENT_PROPERTY.Download:
							thisScope = objDef.Security.Downloadable;
							break;
						case COMPONENT_PROPERTY.Upload:
							thisScope = objDef.Security.Uploadable;
							break;
						case COMPONENT_PROPERTY.Edit:
							thisScope = objDef.Security.Editable;
							break;
						case COMPONENT_PROPERTY.View:
							thisScope = objDef.Security.Viewable;
							break;
						case COMPONENT_PROPERTY.Persist:
							thisScope = objDef.Security.Persistable;
							break;
						case COMPONENT_PROPERTY.Componential:
							thisScope = objDef.Security.Componential;
							break;
						case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
							thisScope = objDef.Security.IsDatabasePropertyOnly;
							break;
						default:
							throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit, Persist, Componential, or IsDatabasePropertyOnly");
					}

					switch(thisScope){
						case COMPONENT_SCOPE.FULL:
							if(none == 0)
								full++;
							else
								return COMPONENT_SCOPE.PARTIAL;
							break;
						case COMPONENT_SCOPE.NONE:
							if(full == 0)
								none++;
							else
								return COMPONENT_SCOPE.PARTIAL;
							break;
						case COMPONENT_SCOPE.PARTIAL:
							return COMPONENT_SCOPE.PARTIAL;
					}
				}
			}

			//EndTheOtherChildren
			if(full != 0){ 
				if (propID == COMPONENT_PROPERTY.Componential && m_ElementsAreComponents)
					return COMPONENT_SCOPE.PARTIAL;
				return COMPONENT_SCOPE.FULL;
			}

			//else, we've either got no children & no useful info to report, split,
			//		or all children report scope of none.
			//	In any of these cases, we're reporting the scope of none
			return COMPONENT_SCOPE.NONE;  //All None or no children
		}	
			catch ( Exception e ) { 
				System.Windows.Forms.MessageBox.Show ( e.Message); 
				throw e;
			}

		}
		protected override void SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope){
			// The base call runs first; after it, only FULL or NONE may be written. The scope is
			// then written to the element definition and to each initialized element.
			base.SetPropertyScope(propID, scope);
			if(scope != COMPONENT_SCOPE.NONE && scope != COMPONENT_SCOPE.FULL){
				throw new ArgumentOutOfRangeException(String.Format("Can only set scope to FULL or NONE : arg = {0}", scope.ToString()));
			}
			//First do me
			switch(propID){
				case COMPONENT_PROPERTY.Download:
					m_ElementDefinition.Security.Downloadable = scope;
					break;
				case COMPONENT_PROPERTY.Upload:
					m_ElementDefinition.Security.Uploadable = scope;
					break;
				case COMPONENT_PROPERTY.Edit:
					m_ElementDefinition.Security.Editable = scope;
					break;
				case COMPONENT_PROPERTY.View:
					m_ElementDefinition.Security.Viewable = scope;
					break;
				case COMPONENT_PROPERTY.Persist:
					m_ElementDefinition.Security.Persistable = scope;
					break;
				case COMPONENT_PROPERTY.Componential:
					m_ElementDefinition.Security.Componential = scope;
					break;
				case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
					m_ElementDefinition.Security.IsDatabasePropertyOnly = scope;
					break;
				default:
					throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit, Persist, Componential");
			}
		
			//then do children
			if(this.InitializedElements != null){
				foreach(IObjectDefinition objDef in this.InitializedElements){
					switch(propID){
						case COMPONENT_PROPERTY.Download:
							objDef.Security.Downloadable = scope;
							break;
						case COMPONENT_PROPERTY.Upload:
							objDef.Security.Uploadable = scope;
							break;
						case COMPONENT_PROPERTY.Edit:
							objDef.Security.Editable = scope;
							break;
						case COMPONENT_PROPERTY.View:
							objDef.Security.Viewable = scope;
							break;
						case COMPONENT_PROPERTY.Persist:
							objDef.Security.Persistable = scope;
							break;
						case COMPONENT_PROPERTY.Componential:
							objDef.Security.Componential = scope;
							break;
						case COMPONENT_PROPERTY.IsDatabasePropertyOnly:
							objDef.Security.IsDatabasePropertyOnly = scope;
							break;
						default:
							throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
					}
				}
			}
		}

		public override Object Clone(){
			// Uses the copy constructor, so the clone has its own element definition, initialized
			// elements and keys.
			return new CObjectDefinitionArray(this);
		}
		Object ICloneable.Clone(){
			return Clone();
		}

		public  override int LowerBound{
			get{return m_LowerBound;}
		}
		public  override int  UpperBound{
			// With lower bound 1 and 4 elements, this gives 4. With 0 elements it gives LowerBound
			// - 1, an empty range.
			get{return this.LowerBound + this.ObjectCount - 1;}
		}
		protected IObjectDefinitions InitializedElements {
			get{return m_InitializedElements;}
		}
		public IObjectDefinition ElementDefinition{
			get{return this.m_ElementDefinition;}
		}
		public  IObjectDefinition this[int index]{
			get{
				// Valid indices run from LowerBound through UpperBound. Sub-arrays are searched in
				// collection order, and the first one covering the index answers through its own
				// indexer. Otherwise the shared element definition gets the index and is returned.
				// For example, with bounds 0..9 and a sub-array covering 2..4, index 3 comes from
				// the sub-array and index 7 from the element definition. With no element
				// definition, the call throws CTraceException.
				if(index < LowerBound || index > UpperBound)
				{	throw(new ArgumentOutOfRangeException(String.Format("index must be between {0} and {1} : {2}", this.LowerBound, this.UpperBound, index)));}
				if(m_InitializedElements != null){
					foreach(IObjectDefinitionArray objDef in m_InitializedElements){
						if(index >= objDef.LowerBound && index <= objDef.UpperBound ){
							return objDef[index];
						}
					}
				}
			
				if(ElementDefinition != null){
					((CObjectDefinition)ElementDefinition).SetIndicesValue(0, index);
					return ElementDefinition;
				}
				throw new CTraceException();
			}
		}
		public bool IsSynchronized {
			get { return false; }
		}

		public int Count {
			get{return ObjectCount;}
		}

		public void CopyTo ( Array array, int index )
		{
		}

		#region ITypedList Members
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors){
			// Data binding sees the properties of a plain CObjectDefinition, not those of the
			// elements.
			return TypeDescriptor.GetProperties(new CObjectDefinition());
		}
		public string GetListName(PropertyDescriptor[] listAccessors){
			return GetType().Name;
		}
		#endregion
		
		#region ICollection Members


		public object SyncRoot	{
			get { return null; }
		}

		#endregion		
		#region IEnumerable Members

		public IEnumerator GetEnumerator()	{
			return new CObjDefArrayEnumerator(this);
		}
		#endregion

		#region IList Members

		object IList.this[int index]		{
			// IList indices are zero-based, so LowerBound is added to them; with lower bound 1,
			// IList index 0 reads element 1.
			get { return this[index + LowerBound]; }
			set { throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.this[set]"); }
		}

		int IList.Add(object value)	{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Add");
		}

		void IList.Clear()	{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Clear");
		}

		bool IList.Contains(object value) {
			return false;
		}

		int IList.IndexOf(object value){
			return -1;
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Insert");
		}

		bool IList.IsFixedSize
		{
			// The array is exposed as fixed-size and read-only, and every IList mutator throws
			// NotSupportedException.
			get { return true; }
		}

		bool IList.IsReadOnly		{
			get { return true; }
		}

		void IList.Remove(object value)		{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Remove"); 
		}

		void IList.RemoveAt(int index)		{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.RemoveAt");
		}
		#endregion
	}
}
