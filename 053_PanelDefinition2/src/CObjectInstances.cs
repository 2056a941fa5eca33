/*
 * Keeps a set of object instances keyed by FullObjectID and reduces them to single answers for the
 * whole set: dirty, simple, and one security scope per capability. The string indexer tries its
 * own key first, then walks the items to match by ID or name, or passes a dotted or legacy
 * array-style key to that item's Children. The four capability properties read through
 * GetPropertyScope, which folds every item's scope into FULL, NONE or PARTIAL. They write through
 * SetPropertyScope, which pushes one scope onto each item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PanelDefinition2
{
    public class CObjectInstances : KeyedCollection<string, CObjectInstance>
    {
        /// <summary>
        /// KeyedCollection rejects a duplicate key with ArgumentException, so two items sharing a
        /// FullObjectID cannot both be added.
        /// </summary>
        protected override string GetKeyForItem(CObjectInstance item)
        {
            return item.FullObjectID;
        }

        public bool IsDirty
        {
            get
            {
                // True as soon as any item is dirty; an empty collection is never dirty.
                return this.Any(a => a.IsDirty);
            }
        }

        /// <summary>
        /// Every item is cleaned, whether or not it reports itself dirty.
        /// </summary>
        public void Clean()
        {
            foreach (CObjectInstance o in this)
            {
                o.Clean();
            }
        }

        public bool IsSimple
        {
            get
            {
                foreach (CObjectInstance property in this)
                {
                    if (!property.IsSimple)
                        return false;
                }

                // Reached only when no item is non-simple, so an empty collection is told apart
                // here and reported as not simple.
                if (this.Count == 0)
                    return false;	// not simple if there is nothing

                return true;
            }
        }

        /// <summary>
        /// Hides the base indexer so that a missing key gives null instead of KeyNotFoundException
        /// when called through this type.
        /// </summary>
        public new CObjectInstance this[string key]
        {
            get
            {
                // Is this my key?
                if (Contains(key))
                    return base[key];

                // Is this my Child's key
                foreach (CObjectInstance field in this)
                {
                    // Items are tried in collection order and the first match wins. For key "A.B"
                    // and an item whose FullObjectID is "A", the whole key "A.B" is passed to that
                    // item's Children. Whatever Children returns, including null, is returned
                    // without trying later items.
                    if (field.FullObjectID.Equals(key) || field.FullObjectName.Equals(key))
                        return field;
                    else if (key.StartsWith(field.FullObjectID + ".") || key.StartsWith(field.FullObjectName + "."))
                        return field.Children[key];
                    else if (field.FullObjectID.EndsWith("()"))
                    {
                        // Dropping the final character turns an ID such as "Arr()" into "Arr(", so
                        // an old-style key such as "Arr(3).X" still reaches that item's Children.
                        if (key.StartsWith(field.FullObjectID.Substring(0, field.FullObjectID.Length - 1)) || key.StartsWith(field.FullObjectName.Substring(0, field.FullObjectName.Length - 1)))
                            return field.Children[key];		// This is a legacy issue - we need to manage the old [] array format
                    }
                }

                // Otherwise, we are not able to find it...
                return null;
            }
        }

        /// <summary>
        /// Reading folds all items into one scope. Setting writes the value onto each item. An
        /// empty collection reads as NONE.
        /// </summary>
        public COMPONENT_SCOPE Viewable
        {
            get
            {
                return GetPropertyScope(COMPONENT_PROPERTY.View);
            }
            set
            {
                SetPropertyScope(COMPONENT_PROPERTY.View, value);
            }
        }

        public COMPONENT_SCOPE Editable
        {
            get
            {
                return GetPropertyScope(COMPONENT_PROPERTY.Edit);
            }
            set
            {
                SetPropertyScope(COMPONENT_PROPERTY.Edit, value);
            }
        }

        public COMPONENT_SCOPE Uploadable
        {
            get
            {
                return GetPropertyScope(COMPONENT_PROPERTY.Upload);
            }
            set
            {
                SetPropertyScope(COMPONENT_PROPERTY.Upload, value);
            }
        }

        public COMPONENT_SCOPE Downloadable
        {
            get
            {
                return GetPropertyScope(COMPONENT_PROPERTY.Download);
            }
            set
            {
                SetPropertyScope(COMPONENT_PROPERTY.Download, value);
            }
        }

        /// <summary>
        /// Each item's CObjectSecurity setter accepts only FULL or NONE. PARTIAL throws
        /// ArgumentOutOfRangeException at the first unlocked item. A locked item silently keeps its
        /// old value, so a later read can still give PARTIAL.
        /// </summary>
        protected void SetPropertyScope(COMPONENT_PROPERTY prop, COMPONENT_SCOPE scope)
        {
            foreach (CObjectInstance field in this)
            {
                switch (prop)
                {
                    case COMPONENT_PROPERTY.Componential: field.Security.Componential = scope; break;
                    case COMPONENT_PROPERTY.Download: field.Security.Downloadable = scope; break;
                    case COMPONENT_PROPERTY.Edit: field.Security.Editable = scope; break;
                    case COMPONENT_PROPERTY.IsDatabasePropertyOnly: field.Security.IsDatabasePropertyOnly = scope; break;
                    case COMPONENT_PROPERTY.Persist: field.Security.Persistable = scope; break;
                    case COMPONENT_PROPERTY.Upload: field.Security.Uploadable = scope; break;
                    case COMPONENT_PROPERTY.View: field.Security.Viewable = scope; break;
                }
            }
        }

        /// <summary>
        /// Counts FULL and NONE items until the two kinds meet. For FULL, FULL, NONE, iFULL reaches
        /// 2 and the NONE then returns PARTIAL. All FULL gives FULL, and all NONE or no items gives
        /// NONE.
        /// </summary>
        protected COMPONENT_SCOPE GetPropertyScope(COMPONENT_PROPERTY propID)
        {
            int iFULL = 0;
            int iNONE = 0;
            COMPONENT_SCOPE scope;

            foreach (CObjectInstance field in this)
            {
                switch (propID)
                {
                    case COMPONENT_PROPERTY.Download: scope = field.Security.Downloadable; break;
                    case COMPONENT_PROPERTY.Upload: scope = field.Security.Uploadable; break;
                    case COMPONENT_PROPERTY.Edit: scope = field.Security.Editable; break;
                    case COMPONENT_PROPERTY.View: scope = field.Security.Viewable; break;
                    case COMPONENT_PROPERTY.Persist: scope = field.Security.Persistable; break;
                    case COMPONENT_PROPERTY.Componential: scope = field.Security.Componential; break;
                    case COMPONENT_PROPERTY.IsDatabasePropertyOnly: scope = field.Security.IsDatabasePropertyOnly; break;
                    default: throw new ArgumentOutOfRangeException("COMPONENT_PROPERTY must be Upload, Download, View or Edit");
                }

                switch (scope)
                {
                    case COMPONENT_SCOPE.FULL:		// Have found a field that is full, are all previous fields none, if so, return partial
                        {
                            if (iNONE == 0)
                                iFULL++;
                            else
                                return COMPONENT_SCOPE.PARTIAL;
                            break;
                        }
                    case COMPONENT_SCOPE.NONE:			// Have found a field that is none, are all previous fields full, if so, return partial
                        {
                            if (iFULL == 0)
                                iNONE++;
                            else
                                return COMPONENT_SCOPE.PARTIAL;
                            break;
                        }
                    // One PARTIAL item decides the result at once; the remaining items are not
                    // read.
                    case COMPONENT_SCOPE.PARTIAL:		// The properties of this field are partial, therefore, aggregate scope is partial
                        {
                            return COMPONENT_SCOPE.PARTIAL;
                        }
                }
            }

            // We haven't found a PARTIAL field, so we are either full, or none....
            if (iFULL != 0)
                return COMPONENT_SCOPE.FULL;
            else
                return COMPONENT_SCOPE.NONE;
        }
    }

}
