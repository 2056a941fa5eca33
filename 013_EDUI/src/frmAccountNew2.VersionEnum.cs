/*
 * Loads the names of an object's enumeration restriction into the version combo box, shows and
 * enables it, and puts the default value in its text; objects that are null, lack a restriction,
 * or use another restriction type leave the box unchanged.
 */
namespace EDUI {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using MelraRio;
    using BridaFen.Enterprise.Downloader.Communications;
    using BridaFen.Enterprise.Downloader.Jobs;
    using BridaFen.Enterprise.Downloader.Panels;
    using JobEdit;
    using PanelDefinition2;

    /// <summary>
    /// FrmAccountNew2
    /// </summary>
    public partial class frmAccountNew2 : System.Windows.Forms.Form {
        #region Private Functions
        /// <summary>
        /// Set version of object.
        /// </summary>
        /// <param name="obj">PanelDefinition object.</param>
        private void SetVersionEnum(PanelDefinition2.CObjectInstance obj) {
            if (obj != null) {
                if (obj.Restriction != null) {
                    if (obj.Restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTRICTION_TYPE_ENUM) {
                        PanelDefinition2.CRestrictionEnum en = obj.Restriction as PanelDefinition2.CRestrictionEnum;
                        // AddRange appends after any existing items, so a second call lists the
                        // names again.
                        this.cboVersion.Items.AddRange(en.GetNames());
                        this.cboVersion.Enabled = true;
                        this.cboVersion.Visible = true;
                        // This runs after the names are loaded, so the default text can match one
                        // of them.
                        this.cboVersion.Text = en.DefaultValue.ToString();
                    }
                }
            }
        }
        #endregion Private Functions
    }
}
