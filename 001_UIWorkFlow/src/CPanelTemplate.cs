/*
 * Describes one panel template: its ID, name, panel type, panel number, description, and default
 * and custom flags. The DataRow constructor fills these scalar values by column position. The
 * other constructors set only one of two separate detail holders: Details, typed as the interface,
 * or Details2, typed as the concrete class.
 */
using System;
using PanelDefinition;
using System.Data;
using EDUIWorkflowInterfaces;
using PanelDefinition2;

namespace __UIWorkFlow
{
    public class CPanelTemplate : IPanelTemplate
    {
        private int m_ID;
        private string m_Description;
        private int m_PanelTypeID;
        private string m_PanelName;
        private int m_PanelID;
        private bool m_IsDefault;
        private bool m_IsCustom;
       
        /// <summary>
        /// This backs Details and is independent of Details2, so setting one leaves the other
        /// unchanged.
        /// </summary>
        private IObjectInstances m_Details = null;

        /// <summary>
        /// Details2 is not part of IPanelTemplate, and only the CObjectInstances constructor sets
        /// it.
        /// </summary>
        public CObjectInstances Details2 { get; set; }

        public CPanelTemplate()
        {
            m_Details = null;
        }

        /// <summary>
        /// Details2 stays null after this constructor.
        /// </summary>
        public CPanelTemplate(IObjectInstances tempDetails)
        {
            m_Details = tempDetails;
        }

        public CPanelTemplate(CObjectInstances panelDetails)
        {
            Details2=panelDetails;
        }
        
        /// <summary>
        /// Reads columns 0 to 6 as ID, Name, PanelTypeID, IsDefault, IsCustom, PanelID and
        /// Description, so a query that returns columns in another order assigns the wrong fields.
        /// Convert.ToInt32 and Convert.ToBoolean throw on DBNull. The text columns go through
        /// ToString first, so a DBNull name becomes "". Both detail holders stay null.
        /// </summary>
        public CPanelTemplate(DataRow row)
        {
            ID = Convert.ToInt32(row[0]);
            Name = Convert.ToString(row[1].ToString());
            PanelTypeID = Convert.ToInt32(row[2]);
            IsDefault = Convert.ToBoolean(row[3]);
            IsCustom = Convert.ToBoolean(row[4]);
            PanelID = Convert.ToInt32(row[5]);
            Description = Convert.ToString(row[6].ToString());
        }
        #region IPanelTemplate Members


        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public int PanelID
        {
            get
            {
                return m_PanelID;
            }
            set
            {
                m_PanelID = value;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// Name is backed by m_PanelName, which the DataRow constructor fills from column 1.
        /// </summary>
        public string Name
        {
            get
            {
                return m_PanelName;
            }
            set
            {
                m_PanelName = value;
            }
        }

        public int PanelTypeID
        {
            get
            {
                return m_PanelTypeID;
            }
            set
            {
                m_PanelTypeID = value;
            }
        }

        public bool IsCustom
        {
            get
            {
                return this.m_IsCustom;
            }
            set
            {
                m_IsCustom = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.m_IsDefault;
            }
            set
            {
                m_IsDefault = value;
            }
        }

        /// <summary>
        /// Details stays null after the parameterless, DataRow and CObjectInstances constructors
        /// unless it is set here.
        /// </summary>
        public IObjectInstances Details
        {
            get
            {
                return m_Details;
            }
            set
            {
                m_Details = value;
            }
        }
        #endregion
    }
}
