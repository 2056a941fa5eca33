/*
 * Defines event-argument classes that hand data from grid-editing code to event handlers. Three of
 * them pair a grid object with one value: an invalid value, a new value or a help identifier. Two
 * others wrap a job code with a spread control, or a popup form. Each stores its constructor
 * arguments unchecked; only ReadWritePropertiesEventArgs lets handlers replace them afterwards.
 */
using System;
using System.Windows.Forms;

namespace PDOUI
{
    /// <summary>
    /// Both fields are set only in the constructor and exposed through getters alone, so a handler
    /// sees exactly what the raiser passed.
    /// </summary>
    public class InvalidPDOValueEventArgs : EventArgs
    {
        protected CGridObject m_GridObject;
        /// <summary>
        /// Typed as object so a value of any type can be reported, including null.
        /// </summary>
        protected object m_InvalidValue;

        public InvalidPDOValueEventArgs(CGridObject gridObject, object invalidValue)
        {
            this.m_GridObject = gridObject;
            this.m_InvalidValue = invalidValue;
        }

        public CGridObject GridObject
        {
            get
            {
                return this.m_GridObject;
            }
        }

        public object InvalidValue
        {
            get
            {
                return this.m_InvalidValue;
            }
        }
    }

    /// <summary>
    /// Same shape as InvalidPDOValueEventArgs, but the value is carried as the grid object's new
    /// value.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        protected CGridObject m_GridObject;
        protected object m_NewValue;

        public ValueChangedEventArgs(CGridObject gridObject, object newValue)
        {
            this.m_GridObject = gridObject;
            this.m_NewValue = newValue;
        }

        public CGridObject GridObject
        {
            get
            {
                return this.m_GridObject;
            }
        }

        public object NewValue
        {
            get
            {
                return this.m_NewValue;
            }
        }
    }

    public class ReadWritePropertiesEventArgs : EventArgs
    {
        private int m_jobType;
        private MelraRio.DataGridViewSpread m_currentSpread;

        #region Public Constructors

        public ReadWritePropertiesEventArgs(int jobType, MelraRio.DataGridViewSpread currentSpread)
        {
            // Assigns through the public setters, which are plain, so this matches writing the
            // fields directly.
            this.JobType = jobType;
            this.CurrentSpread = currentSpread;
        }

        #endregion 

        #region Public Properties

        /// <summary>
        /// No range is checked here, so any integer reaches the handler unchanged.
        /// </summary>
        public int JobType
        {
            get { return m_jobType; }
            set { m_jobType = value; }
        }

        public MelraRio. DataGridViewSpread CurrentSpread
        {
            get { return m_currentSpread; }
            set { m_currentSpread = value; }
        }
    
        #endregion
    }


    public class PopupSpreadEventArgs : EventArgs
    {
        private frmFpSpread m_form;

        #region Public Constructors

        public PopupSpreadEventArgs(frmFpSpread form)
        {
            // Stored as given; null is not rejected.
            m_form = form;
        }

        #endregion 

        public frmFpSpread FpSpread
        {
            get
            {
                return m_form;
            }
        }
    }


    public class HelpDataSend : EventArgs
    {
        protected CGridObject m_GridObject;
        protected object m_HelpID;

        /// <summary>
        /// HelpID is kept as object with no check, so handlers must cast it themselves.
        /// </summary>
        public HelpDataSend(CGridObject gridObject, object HelpID)
        {
            this.m_GridObject = gridObject;
            this.m_HelpID = HelpID;
        }

        public CGridObject GridObject
        {
            get
            {
                return this.m_GridObject;
            }
        }

        public object HelpID
        {
            get
            {
                return this.m_HelpID;
            }
        }
    }

}
