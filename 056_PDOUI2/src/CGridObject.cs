/*
 * Wraps one panel object, either a single CObjectInstance or a CObjectGroup, together with its
 * grid position and a separate editor position. The ObjectInstance and ObjectGroup setters each
 * throw CTraceException when the other one is already set. Value changes on a wrapped instance are
 * re-raised as this object's ValueChanged event. Name, Description and Key read through to
 * whichever object is held, and the nested CGridObjects collection indexes grid objects by that
 * Key.
 */
using System.Collections.ObjectModel;
using PanelDefinition2;

namespace PDOUI2
{
    public class CGridObject
    {
        #region Members

        protected CObjectInstance m_ObjectInstance;
        protected CObjectGroup m_ObjectGroup;
        protected CGridLocation m_GridLocation;
        protected CGridLocation m_EditorLocation;

        #endregion

        #region Methods

        /// <summary>
        /// Gives each location a fresh CGridLocation so a default-constructed object has non-null
        /// locations; the other constructors call this first and then replace the location fields.
        /// </summary>
        protected void Init()
        {
            m_ObjectInstance = null;
            m_ObjectGroup = null;
            m_GridLocation = new CGridLocation();
            m_EditorLocation = new CGridLocation();
        }

        #endregion

        public CGridObject()
        {
            Init();
        }
        public event ValueChangedEventHandler ValueChanged;
        /// <summary>
        /// Re-raises the instance's change with this grid object as sender and source and the
        /// changed object's Value as payload; the null check skips raising when nobody has
        /// subscribed.
        /// </summary>
        private void m_ObjectInstance_ValueChangedEvent(object sender,
            CObjectInstance.ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, new ValueChangedEventArgs(this, e.ChangedObject.Value));
        }


        public CGridObject(CGridLocation location, CObjectInstance objInst)
        {
            Init();
            ObjectInstance = objInst;
            // Make copy of the passed in location object
            this.Location = new CGridLocation(location);
            // EditorLocation and Location end up as the same copied object, so a change made
            // through one is seen through the other.
            EditorLocation = Location;
        }

        public CGridObject(CGridLocation location, CObjectGroup objGroup)
        {
            Init();
            ObjectGroup = objGroup;
            // Make copy of the passed in location object
            this.Location = new CGridLocation(location);
            EditorLocation = Location;
        }

        public CGridObject(CGridLocation location, CGridLocation editLocation,
            CObjectInstance objInst)
        {
            Init();
            ObjectInstance = objInst;
            // Make copy of the passed in location object
            this.Location = new CGridLocation(location);
            // A supplied editor location is stored as passed, not copied like Location; null falls
            // back to sharing the Location copy.
            if (editLocation != null)
                EditorLocation = editLocation;
            else
                EditorLocation = Location;
        }

        public CGridObject(CGridLocation location, CGridLocation editLocation,
            CObjectGroup objGroup)
        {
            Init();
            ObjectGroup = objGroup;
            // Make copy of the passed in location object
            this.Location = new CGridLocation(location);
            if (editLocation != null)
                EditorLocation = editLocation;
            else
                EditorLocation = Location;
        }

        #region Properties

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

        public CObjectInstance ObjectInstance
        {
            get { return m_ObjectInstance; }
            set
            {
                // Only blocks assignment while a group is held; an instance that is already set
                // can be replaced.
                if (ObjectGroup == null)
                {
                    m_ObjectInstance = value;
                    // Removing before adding keeps one handler on the instance when the same
                    // instance is assigned again.
                    m_ObjectInstance.ValueChangedEvent -= new CObjectInstance.ValueChangedEventHandler(m_ObjectInstance_ValueChangedEvent);
                    m_ObjectInstance.ValueChangedEvent += new CObjectInstance.ValueChangedEventHandler(m_ObjectInstance_ValueChangedEvent);
                }
                else
                    throw new CTraceException("CGridObject: Cannot assign both a group and instance to a GridObject");
            }
        }

        public CObjectGroup ObjectGroup
        {
            get { return m_ObjectGroup; }
            set
            {
                if (ObjectInstance == null)
                    m_ObjectGroup = value;
                else
                    throw new CTraceException("CGridObject: Cannot assign both a group and instance to a GridObject");
            }
        }

        public bool IsGroup
        {
            get
            { return m_ObjectGroup != null; }
        }

        public string Key
        {
            get
            {
                // For instances, the key is FullObjectID; KeyedCollection throws ArgumentException
                // when an item whose key is already present is added.
                if (IsGroup) 
                    return "";
                else
                    return ObjectInstance.FullObjectID;
            }
        }

        public string Name
        {
            get
            {
                // IsGroup picks the source here and in Description: the group when one is held,
                // otherwise the instance.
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

        #endregion

        public class CGridObjects : KeyedCollection<string, CGridObject>
        {
            /// <summary>
            /// The collection stores each key when the item is added, so a grid object's key should
            /// not change while it is a member.
            /// </summary>
            protected override string GetKeyForItem(CGridObject item)
            {
                return item.Key;
            }
        }
    }
}
