/*
 * Security for array definitions that derives each property's scope from the array's elements
 * instead of storing one. Both methods enumerate the owning object as an IObjectDefinitionArray,
 * which goes through its indexer for each index from LowerBound through UpperBound. Each index
 * therefore yields either an element of the initialized sub-array that covers it or the one shared
 * element definition.
 */
using System;

namespace PanelDefinition {
	internal class CObjectDefinitionArraySecurity: CObjectDefinitionSecurity 	{
		public CObjectDefinitionArraySecurity(IObjectDefinition obj, IComponentObjectMgr security) : base(obj, security) {
		}
		protected CObjectDefinitionArraySecurity(CObjectDefinitionSecurity security) : base(security) {
		}

		protected override COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID) {
			// Returns FULL when every enumerated element is FULL, and NONE when every element is
			// NONE or there are none. It returns PARTIAL at the first PARTIAL or the first mix of
			// FULL and NONE. For example, FULL, FULL, NONE returns PARTIAL at the third element.
			int full = 0;
			int none = 0;
			
			COMPONENT_SCOPE thisScope;

			foreach (IObjectDefinition objDef in (IObjectDefinitionArray)Obj) {
				switch(propID) {
					case COMPONENT_PROPERTY.Download: thisScope = objDef.Security.Downloadable; break;
					case COMPONENT_PROPERTY.Upload: thisScope = objDef.Security.Uploadable; break;
					case COMPONENT_PROPERTY.Edit: thisScope = objDef.Security.Editable; break;
					case COMPONENT_PROPERTY.View: thisScope = objDef.Security.Viewable; break;
					case COMPONENT_PROPERTY.Persist: thisScope = objDef.Security.Persistable; break;
					case COMPONENT_PROPERTY.Componential: thisScope = objDef.Security.Componential; break;
					case COMPONENT_PROPERTY.IsDatabasePropertyOnly: thisScope = objDef.Security.IsDatabasePropertyOnly; break;
					default: throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
				}

				switch(thisScope){
					case COMPONENT_SCOPE.FULL:
						if(none == 0) full++; else return COMPONENT_SCOPE.PARTIAL;
						break;
					case COMPONENT_SCOPE.NONE:
						if(full == 0) none++; else return COMPONENT_SCOPE.PARTIAL;
						break;
					case COMPONENT_SCOPE.PARTIAL:
						return COMPONENT_SCOPE.PARTIAL;
				}
			}

			if(full != 0)
				return COMPONENT_SCOPE.FULL;

			return COMPONENT_SCOPE.NONE;
		}	
		protected override void SetPropertyScope(COMPONENT_PROPERTY propID, COMPONENT_SCOPE scope) {
			// Only FULL or NONE may be written, and the value goes to every enumerated element.
			// Indices not covered by a sub-array all yield the same element definition, so that
			// object is written once per such index.
			if(scope != COMPONENT_SCOPE.NONE && scope != COMPONENT_SCOPE.FULL) {
				throw new ArgumentOutOfRangeException(String.Format("Can only set scope to FULL or NONE : arg = {0}", scope.ToString()));
			}

			//then do children
			foreach (IObjectDefinition objDef in (IObjectDefinitionArray)Obj) {
				switch(propID) {
					case COMPONENT_PROPERTY.Download: objDef.Security.Downloadable = scope; break;
					case COMPONENT_PROPERTY.Upload: objDef.Security.Uploadable = scope; break;
					case COMPONENT_PROPERTY.Edit: objDef.Security.Editable = scope; break;
					case COMPONENT_PROPERTY.View: objDef.Security.Viewable = scope; break;
					case COMPONENT_PROPERTY.Persist: objDef.Security.Persistable = scope; break;
					case COMPONENT_PROPERTY.Componential: objDef.Security.Componential = scope; break;
					case COMPONENT_PROPERTY.IsDatabasePropertyOnly: objDef.Security.IsDatabasePropertyOnly = scope; break;
					default: throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
				}
			}
		}
	}
}
