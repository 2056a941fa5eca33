/*
 * Wraps the data object shown in one grid cell, either a single object instance or a single object
 * group, together with the grid location it sits at and a location for its editor. The two
 * property setters refuse to store one kind while the other is set, so a wrapper never holds both.
 * Key, Name and Description read from whichever kind is present, and IsGroup decides which.
 * ATSFilterControl keeps these wrappers in cell Tags and reads ObjectInstance from them.
 */
using PanelDefinition;

namespace PDOUI
{
    public class CGridObject
    {
        #region Data Members
        protected IObjectInstance m_ObjectInstance;
        protected IObjectGroup m_ObjectGroup;
        protected CGridLocation m_GridLocation;
        protected CGridLocation m_EditorLocation;
        #endregion
        
        #region Construction, Destruction
        /// <summary>
        /// Starts with no data object and two separate unset locations.
        /// </summary>
        protected void Init()
        {
            m_ObjectInstance = null;
            m_ObjectGroup = null;
            m_GridLocation = new CGridLocation();
            m_EditorLocation = new CGridLocation();
        }
        public CGridObject()
        {
            Init();
        }

        /// <summary>
        /// The location is copied, so the caller may reuse its own object; EditorLocation then
        /// points to that same copy, so changing the fields of one changes the other.
        /// </summary>
        public CGridObject(CGridLocation location, IObjectInstance objInst)
        {
            Init();
            ObjectInstance = objInst;
            Location = new CGridLocation(location);
            EditorLocation = Location;
        }


        public CGridObject(CGridLocation location, IObjectGroup objGroup)
        {
            Init();
            ObjectGroup = objGroup;
            Location = new CGridLocation(location);
            EditorLocation = Location;
        }

        /// <summary>
        /// editLocation is stored as given, not copied; when it is null, the editor shares the
        /// copied Location.
        /// </summary>
        public CGridObject(CGridLocation location, CGridLocation editLocation, IObjectInstance objInst)
        {
            Init();
            ObjectInstance = objInst;
            Location = new CGridLocation(location);
            if (editLocation != null)
                EditorLocation = editLocation;
            else
                EditorLocation = Location;
        }


        public CGridObject(CGridLocation location, CGridLocation editLocation, IObjectGroup objGroup)
        {
            Init();
            ObjectGroup = objGroup;
            Location = new CGridLocation(location);
            if (editLocation != null)
                EditorLocation = editLocation;
            else
                EditorLocation = Location;
        }
       
        #endregion Construction, Destruction

        public CGridLocation EditorLocation
        {
            get { return m_EditorLocation; }
            set { m_EditorLocation = value; }
        }
        public CGridLocation Location
        {
            get { return m_GridLocation; }
            set { m_GridLocation = value; }
        }


        #region Public Properties
        public IObjectInstance ObjectInstance
        {
            get { return m_ObjectInstance; }
            set 
            {
                // Throws CTraceException when a group is already set. Assigning null is allowed,
                // and an instance must first be set back to null before a group can be assigned.
                if (this.ObjectGroup == null)
                {
                    m_ObjectInstance = value;
                }
                else
                    throw new CTraceException("CGridObject: Cannot assign both a group and instance to a GridObject");
            }
        }

        public IObjectGroup ObjectGroup
        {
            get { return m_ObjectGroup; }
            set 
            {
                if (this.ObjectInstance == null)
                {
                    m_ObjectGroup = value;
                }
                else
                    throw new CTraceException("CGridObject: Cannot assign both a group and instance to a GridObject");
            }
        }

        /// <summary>
        /// True only when a group is present; the delegating properties below rely on it to choose
        /// their source.
        /// </summary>
        public bool IsGroup 
        {
            get
            {
                return m_ObjectGroup != null;
            }
        }


        /// <summary>
        /// Returns the group's Key or the instance's FullObjectID; when neither is set, the
        /// instance branch throws NullReferenceException.
        /// </summary>
        public string Key
        {
            get
            {
                if (IsGroup)
                    return ObjectGroup.Key;
                else
                    return ObjectInstance.FullObjectID;
            }
        }

        public string Name
        {
            get
            {
                if (IsGroup)
                    return ObjectGroup.Name;
                else
                    return ObjectInstance.Name;
            }
        }

        public string Description
        {
            get
            {
                if (IsGroup)
                    return ObjectGroup.Description;
                else
                    return ObjectInstance.Description;
            }
        }
        #endregion Public Properties
    }
    

}
