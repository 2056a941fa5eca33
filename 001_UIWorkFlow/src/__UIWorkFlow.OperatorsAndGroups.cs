/*
 * Implements the operator, user-group, panel-lookup and archived-account side of the panel account
 * workflow on top of the ServerTransServer and ServerE3TransServer calls, all of which take the
 * shared DBConnect. Write methods follow one pattern: they build parameter arrays or
 * SetupOperation batches, send them, treat a positive return as success, and then rebuild the
 * matching cached list through LoadOperators or LoadUserGroups. Panel types, panel statuses and
 * job types are built on first read into the m_ fields and kept until something replaces them.
 * Most methods catch exceptions, log them through m_ErrorClassObject and return 0 or false, while
 * ArchiveAccount logs and rethrows.
 */
using System;
using System.Windows.Forms;
using CommonTools;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefError = PanelDefinition.PanelDefinitionsException.ErrCode;
using Error = __UIError.CError;
using System.Data;
using PanelDefinition;
using PanelDefinition2;
using Validation;
using PanelDefinition.Common.GetObjects;
using PDOManager;

namespace __UIWorkFlow
{
    /// <summary>
    /// This sams is the data layer UIWorkFlow
    /// </summary>
    public partial class __UIWorkFlow
        : IPanelAccountWorkflow
    {
        /// <summary>
        /// Gets panel instance.
        /// </summary>
        /// <param name="sPanelTypeID">The panel type ID</param>
        /// <returns></returns>
        public IPanelInstance CreatePanelTemplateDetails(string sPanelTypeID)
        {
            // PanelInstance hands back the panel details wrapper for this type ID; only an
            // unlocked instance is prepared and returned.
            CPanelDetails instance = null;

            instance = PanelInstance(sPanelTypeID);
            // The lock is not released in this method, so a later call that gets the same instance
            // back finds IsLocked set and ends in the exception below.
            if (!instance.IsLocked)
            {
                // Lock this panel for exclusive access
                instance.Lock();

                // Update Properties Table
                instance.Details.Reset();
                // The culture is assigned after Reset, so the details always carry this workflow's
                // CultureCode whatever Reset leaves behind.
                instance.Details.CultureCode = CultureCode;
                if (CurrentOperator != null)
                {
                    // With no current operator this step is skipped and the details keep whatever
                    // property access Reset left them.
                    PanelValidation.LimitPropertyAccess(instance.Details, CurrentOperator.UserRights);
                }
            }
            else
            {
                // A locked instance is never reset or returned; the message names it by
                // Details.FullName.
                throw new ApplicationException(string.Format("PanelDetails {0} have not been released!",
                    instance.Details.FullName));
            }
            // The caller receives the Details object of the locked wrapper, not the wrapper
            // itself.
            return instance.Details;
        }

        #region Device Methods

        /// <summary>
        /// Gets device instance.
        /// </summary>
        /// <param name="sModTypeID">Module type ID</param>
        /// <returns></returns>
        public IDeviceInstance GetDevice(string sModTypeID)
        {
            // Builds a device from its definition and then overwrites its properties with the
            // stored default submodule rows.
            DataSet ds = null;
            IDeviceInstance oDevice = null;
            int instanceId = 0;

            // The device starts with the defaults of its definition, so it is returned populated
            // even when the query below finds nothing.
            oDevice = CreateDeviceDetails(sModTypeID);

            // The trailing 0 is passed as is; each returned table stands for one default submodule
            // of this module type.
            ds = ServerE3TransServer.GetDefaultSubMod(DBConnect, sModTypeID, 0);
            if (ds != null && ds.Tables.Count > 0)
            {
                //backward compatibility - suuportes multiple submodules for one devicedef
                for (int i = 0; i <= ds.Tables.Count - 1; i++)
                {
                    // Tables with no rows are skipped, and only the first row of each table
                    // supplies the instance ID.
                    if (ds.Tables[i].Rows.Count > 0)
                    {
                        // The first column of the first row is the instance ID; a stored 17 gives
                        // instanceId 17, which is passed as both ID arguments below.
                        instanceId = Convert.ToInt32(ds.Tables[i].Rows[0][0]);
                        ParseRetrievedSubModProperties(ds.Tables[i], oDevice, instanceId, instanceId);
                    }
                }
            }
            return oDevice;
        }

        /// <summary>
        /// Gets device instance from PDO
        /// </summary>
        /// <param name="sModTypeID">Module type ID</param>
        /// <returns></returns>
        public IDeviceInstance CreateDeviceDetails(string sModTypeID)
        {
            // DeviceDefinitions is indexed by the module type ID and both casts are unchecked, so
            // a definition of another type throws InvalidCastException, and a null lookup result
            // makes the CreateObject call throw.
            return (IDeviceInstance)((IDeviceDefinition)DeviceDefinitions[sModTypeID]).CreateObject();
        }

        #endregion

        #region Operators

        /// <summary>
        /// Add new operator
        /// </summary>
        /// <param name="oOperator">Input Parameter-Operator Details</param>
        /// <returns></returns>
        public int AddOperator(IOperator oOperator)
        {
            // Any exception in the insert or link steps is logged and the method falls through to
            // return 0.
            try
            {
                SetupOperation[] soSetups = null;

                // The link array is sized from the group count before the operator row exists, so
                // it holds exactly one slot per group.
                soSetups = new SetupOperation[oOperator.UserGroups.Count];

                int result = 0;
                // The six values go in the order name, user name, password, active flag,
                // change-password flag, description; a positive result is the new operator's ID.
                result = ServerTransServer.SetupAdd(DBConnect, SetupType.Operator, new object[] { 
					                                                                oOperator.OperatorName,
                                                                                    oOperator.UserName,
                                                                                    oOperator.Password,
                                                                                    oOperator.Active,
                                                                                    oOperator.ChangePassword,
                                                                                    oOperator.Description});
                // A zero or negative insert result is handed straight back and no group links are
                // written.
                if (result > 0)
                {
                    oOperator.ID = result;
                }
                else
                {
                    return result;
                }

                // Each link takes the group ID first and the operator ID second; ChangeOperator
                // uses a different three-value order for the same setup type.
                for (int i = 0; i <= oOperator.UserGroups.Count - 1; i++)
                {
                    soSetups[i] = new SetupOperation(SetupType.OpUserGroup);
                    soSetups[i].AddParameter(oOperator.UserGroups[i].ID);
                    soSetups[i].AddParameter(oOperator.ID);
                }

                //batch
                result = ServerTransServer.SetupAdd(DBConnect, soSetups);
                // All links go in one batch call, and only a positive batch result counts as
                // success.
                if (result > 0)
                {
                    LoadOperators();
                    // On success oOperator.ID keeps the operator insert's ID, and that ID is
                    // returned to the caller.
                    return oOperator.ID;
                }
                else
                {
                    // On a failed batch oOperator.ID still holds the ID set above, while the
                    // caller gets the batch result instead of that ID.
                    return result;
                }

            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
            }
            // Reached only after an exception has been logged, so 0 here means an error rather
            // than a server refusal.
            return 0;
        }

        /// <summary>
        /// Updates an existing operator's details.
        /// </summary>
        /// <param name="oOperator">Input Parameter-Operator Details</param>
        /// <returns></returns>
        public bool ChangeOperator(IOperator oOperator)
        {
            // Syncs group links in two passes: first delete links the operator no longer has, then
            // send one batch that updates the operator row and updates or inserts each remaining
            // link.
            try
            {
                DataSet ds = null;

                // Reads the links currently stored for this operator ID; the second filter value
                // is passed as 0.
                ds = ServerTransServer.SetupGet(DBConnect, SetupType.OpUserGroup, new object[] { oOperator.ID, 0 });

                bool bFound = false;

                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // Each stored link whose UserGroupID is absent from oOperator.UserGroups is
                    // deleted; with stored groups 2 and 5 and operator groups 2 and 7, only the
                    // link for group 5 goes.
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        bFound = false;
                        foreach (IUserGroup oCurrUserGroup in oOperator.UserGroups)
                        {
                            if (oCurrUserGroup.ID == Convert.ToInt32(ds.Tables[0].Rows[i]["UserGroupID"]))
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            // Deletes address the link by its PKID, padded with two zeros, and
                            // their results are not used.
                            ServerTransServer.SetupDelete(DBConnect, SetupType.OpUserGroup, new object[] { (Convert.ToInt32(ds.Tables[0].Rows[i]["PKID"])),0,0});
                        }
                    }
                }

                // Re-reading after the deletions leaves only the kept links, whose PKIDs are
                // reused below so those rows are updated rather than duplicated.
                ds = ServerTransServer.SetupGet(DBConnect, SetupType.OpUserGroup, new object[] { oOperator.ID, 0 });
                SetupOperation[] soSetups = null;
                // Slot 0 holds the operator update and slots 1 to n hold one link per group, so
                // the array is one longer than the group count.
                soSetups = new SetupOperation[oOperator.UserGroups.Count + 1];

                soSetups[0] = new SetupOperation(SetupType.Operator);
                // The operator update takes the ID first, then the same six values in the same
                // order AddOperator inserts them.
                soSetups[0].AddParameter(oOperator.ID);
                soSetups[0].AddParameter(oOperator.OperatorName);
                soSetups[0].AddParameter(oOperator.UserName);
                soSetups[0].AddParameter(oOperator.Password);
                soSetups[0].AddParameter(oOperator.Active);
                soSetups[0].AddParameter(oOperator.ChangePassword);
                soSetups[0].AddParameter(oOperator.Description);

                for (int i = 0; i <= oOperator.UserGroups.Count - 1; i++)
                {
                    bFound = false;
                    // When no usable link data came back, every group falls through to the insert
                    // branch below.
                    if (IsValidDataSet(ds))
                    {
                        for (int j = 0; j <= ds.Tables[0].Rows.Count - 1; j++)
                        {
                            // A group already linked is sent with its existing PKID, then operator
                            // ID and group ID; in the 2 and 7 example, group 2 gets its stored
                            // PKID.
                            if (oOperator.UserGroups[i].ID == Convert.ToInt32(ds.Tables[0].Rows[j]["UserGroupID"]))
                            {
                                soSetups[i + 1] = new SetupOperation(SetupType.OpUserGroup);
                                soSetups[i + 1].AddParameter(Convert.ToInt32(ds.Tables[0].Rows[j]["PKID"]));
                                soSetups[i + 1].AddParameter(oOperator.ID);
                                soSetups[i + 1].AddParameter(oOperator.UserGroups[i].ID);
                                bFound = true;
                                break;
                            }
                        }
                    }

                    // A group with no stored link is sent with PKID 0, which the batch receives as
                    // a new link; in the example that is group 7.
                    if (!bFound)
                    {
                        soSetups[i + 1] = new SetupOperation(SetupType.OpUserGroup);
                        soSetups[i + 1].AddParameter(0);
                        soSetups[i + 1].AddParameter(oOperator.ID);
                        soSetups[i + 1].AddParameter(oOperator.UserGroups[i].ID);
                    }
                }

                // The operator update and all link operations go in one SetupChange call; only a
                // positive result reloads the cache and returns true.
                if (ServerTransServer.SetupChange(DBConnect, soSetups) > 0)
                {
                    LoadOperators();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
            }

            // Reached only after an exception has been logged, leaving any deletions from the
            // first pass in place.
            return false;
        }

        /// <summary>
        /// Delete an operator from database.
        /// </summary>
        /// <param name="lOperatorPKID">the pkid of the operator to be deleted</param>
        /// <returns></returns>
        public bool DeleteOperator(int lOperatorPKID)
        {
            // Deletion takes just the operator PKID; there is no try block here, so exceptions
            // reach the caller instead of being logged.
            if (ServerTransServer.SetupDelete(DBConnect, SetupType.Operator, new object[] { lOperatorPKID }) > 0)
            {
                // The operator cache is rebuilt only when the server reports a positive result.
                LoadOperators();
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region UserGroups

        /// <summary>
        /// Add a new user group.
        /// </summary>
        /// <param name="oUserGroup">Input Parameter-User Group Details</param>
        /// <returns></returns>
        public int AddUserGroup(IUserGroup oUserGroup)
        {
            try
            {
                int returnValue = 0;
                // Inserts the group with name then description; a positive return is the new group
                // ID.
                returnValue = ServerTransServer.SetupAdd(DBConnect, SetupType.UserGroup, new object[] { oUserGroup.Name, oUserGroup.Description });
                if (returnValue > 0)
                {
                    oUserGroup.ID = returnValue;
                    // One insert per right, with right ID then group ID; returnValue is
                    // overwritten each time, and the method returns the group ID whatever these
                    // calls return.
                    foreach (IUserRight oUserRight in oUserGroup.Rights)
                    {
                        returnValue = ServerTransServer.SetupAdd(DBConnect, SetupType.UserGroupRight, new object[] { oUserRight.ID, oUserGroup.ID });
                    }

                    // The group cache is rebuilt after all right links are sent.
                    LoadUserGroups();
                    return oUserGroup.ID;
                }
                else
                {
                    // A zero or negative insert result is returned and no rights are written.
                    return returnValue;
                }

            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
            }
            // Reached only after an exception has been logged.
            return 0;
        }

        /// <summary>
        /// Updates an existing user group details.
        /// </summary>
        /// <param name="oUserGroup">Input Parameter-UserGroup Details</param>
        /// <returns></returns>
        public bool ChangeUserGroup(IUserGroup oUserGroup)
        {
            // Shared by both comparison loops below and reset before each search.
            bool bFound = false;
            try
            {
                // The group row is updated first; only a positive result lets the right links be
                // synced, otherwise no link is touched.
                if (ServerTransServer.SetupChange(DBConnect, SetupType.UserGroup, new object[] { oUserGroup.ID, oUserGroup.Name, oUserGroup.Description }) > 0)
                {
                    //delete for update
                    DataSet ds = null;
                    // Reads the right links currently stored for this group ID.
                    ds = ServerTransServer.SetupGet(DBConnect, SetupType.UserGroupRight, new object[] { oUserGroup.ID, 0 });

                    IUserRight oDelUserRight = null;
                    IUserRight oRetUserRight = null;

                    IUserRights DelUserRights = null;
                    // Despite its name, this collects every right currently stored for the group
                    // and is used by the insert pass to skip rights already linked.
                    DelUserRights = new CUserRights();

                    if (ds != null && ds.Tables.Count > 0 & ds.Tables[0].Rows.Count > 0)
                    {

                        // Each stored row is recorded, then deleted by PKID if the group's Rights
                        // no longer contain it; with stored rights 1 and 3 and wanted rights 3 and
                        // 4, the link for right 1 is deleted.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            oRetUserRight = new CUserRight();
                            oRetUserRight.ID = Convert.ToInt32(dr["UserRightID"]);
                            DelUserRights.Add(oRetUserRight);

                            bFound = false;
                            // Matching is by right ID only.
                            foreach (IUserRight _oDelUserRight in oUserGroup.Rights)
                            {
                                oDelUserRight = _oDelUserRight;
                                if (oDelUserRight.ID == oRetUserRight.ID)
                                {
                                    bFound = true;
                                    break;
                                }
                            }

                            if (!bFound)
                            {
                                ServerTransServer.SetupDelete(DBConnect, SetupType.UserGroupRight, new object[] { (Convert.ToInt32(dr["PKID"])), 0, 0 });
                            }
                        }
                    }

                    //insert rights which are not in our list
                    foreach (IUserRight _oDelUserRight in oUserGroup.Rights)
                    {
                        oDelUserRight = _oDelUserRight;
                        bFound = false;
                        foreach (IUserRight _oRetUserRight in DelUserRights)
                        {
                            oRetUserRight = _oRetUserRight;
                            if (oDelUserRight.ID == oRetUserRight.ID)
                            {
                                // The inner loop keeps scanning after a match, which does not
                                // change the outcome because bFound is only ever set to true
                                // inside it.
                                bFound = true;
                            }
                        }

                        if (!bFound)
                        {
                            ServerTransServer.SetupAdd(DBConnect, SetupType.UserGroupRight, new object[] { oDelUserRight.ID, oUserGroup.ID });
                        }
                    }

                    // Returns true once the header update succeeded, whatever the individual link
                    // deletes and inserts returned.
                    LoadUserGroups();
                    return true;
                }
                else
                {
                    // A failed header update returns false without reading or changing any right
                    // links.
                    return false;
                }

            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
            }
            // Reached only after an exception has been logged.
            return false;
        }

        /// <summary>
        /// Delete from database a user group.
        /// </summary>
        /// <param name="lUserGroupPKID">the pkid of the user group to be deleted.</param>
        /// <returns></returns>
        public bool DeleteUserGroup(int lUserGroupPKID)
        {
            // Deletes by the group's PKID alone and, like DeleteOperator, lets exceptions reach
            // the caller.
            if (ServerTransServer.SetupDelete(DBConnect, SetupType.UserGroup, new object[] { lUserGroupPKID }) > 0)
            {
                LoadUserGroups();
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

#region SetLoginOutTime

        /// <summary>
        /// Sets the login time during the constructor and calls logintime dispatchers
        /// </summary> 
        public int SetLoginTime(System.DateTime loginTime, string userName, string computerName, string description)
        {
            // Values are passed in the order time, user name, computer name, description, and the
            // server's integer result is returned unchanged.
            return ServerTransServer.SetLoginTime(DBConnect, new object[] { loginTime, userName, computerName, description });
        }

        /// <summary>
        /// Sets the login time during the constructor and calls logouttime dispatchers
        /// </summary>
        public bool SetLogoutTime(int pkid, System.DateTime logoutTime)
        {
            // The row is chosen by pkid; any positive server result maps to true.
            return ServerTransServer.SetLogoutTime(DBConnect, new object[] { pkid, logoutTime }) > 0;
        }
#endregion

        #region Panels

        /// <summary>
        /// Gets a list of PDO panels
        /// </summary>
        public IPanelTypes PanelTypes
        {
            get
            {
                // The list is built on first read and then kept; only LoadPanelTypes replaces it.
                if (m_PanelTypes == null)
                {
                    LoadPanelTypes();
                }
                return m_PanelTypes;
            }
        }

        /// <summary>
        /// Fills a new panel type collection from both definition sources in turn, the first
        /// source's entries first, with no check for repeated IDs.
        /// </summary>
        private void LoadPanelTypes()
        {
            IPanelType oPanelType = null;
       

            m_PanelTypes = null;
            m_PanelTypes = new CPanelTypes();

            foreach (PanelDefinition.IPanelDefinition oDef in PanelDefinitions)
            {
                oPanelType = new CPanelType();
                oPanelType.ID = oDef.BaseObjectID;
                oPanelType.Name = oDef.Name;

                // The revision alias is looked up with the new panel type itself, so ID and Name
                // have to be set before this call.
                IPropertyAlias oPropertyAlias = PropertyAliases[PROPERTY_ALIAS.REVISION, oPanelType];
                IObjectDefinition prop = oPropertyAlias != null ? oDef[oPropertyAlias.PropID] : null;
                if (prop != null && prop.Restrictions != null)
                {
                    // The revision is the restriction's default value as text; without an alias,
                    // property or restrictions the revision is left unset.
                    oPanelType.Revision = prop.Restrictions.Restriction.DefaultValue.ToString();
                }

                m_PanelTypes.Add(oPanelType);
            }

            // The foreach casts every element to CDeviceDefinition, so an element of another type
            // throws InvalidCastException.
            foreach (CDeviceDefinition oDef in PanelDefinitions2)
            {
                 oPanelType = new CPanelType();
                oPanelType.ID = oDef.BaseObjectID;
                oPanelType.Name = oDef.Name;

                IPropertyAlias oPropertyAlias = PropertyAliases[PROPERTY_ALIAS.REVISION, oPanelType];
                CObjectDefinition prop = oPropertyAlias != null ? oDef[oPropertyAlias.PropID] : null;
                // Here the alias and property are checked, and the revision again comes from the
                // restriction's default value.
                if (oPropertyAlias != null && prop != null)
                {
                    oPanelType.Revision = prop.Restriction.DefaultValue.ToString();
                }

                m_PanelTypes.Add(oPanelType);
            }


        }

        /// <summary>
        /// Gets a list of PDO panel statuses (i.e. Drafts, Completed)
        /// </summary>
        public ILookupStrings PanelStatuses
        {
            get
            {
                // Built on first read and kept afterwards.
                if (m_PanelStatuses == null)
                {
                    LoadPanelStatuses();
                }
                return m_PanelStatuses;
            }
        }

        private void LoadPanelStatuses()
        {
            ILookupString oPanelStatus = null;

            m_PanelStatuses = null;
            m_PanelStatuses = new CLookupStrings();

            // Produces exactly two statuses, IDs 0 and 1, whose names come from resource keys
            // "5000" and "5001".
            for (int i = 0; i <= 1; i++)
            {
                oPanelStatus = new CLookupString();
                oPanelStatus.ID = i;
                oPanelStatus.Name = EDUIRes.ResourceStrings.LoadString((5000 + i).ToString());
                m_PanelStatuses.Add(oPanelStatus);
            }
        }

        /// <summary>
        /// Gets a list of job types (i.e. PosID, Issue )
        /// </summary>
        public ILookupStrings JobToDoTypes
        {
            get
            {
                // Built on first read and kept afterwards.
                if (m_JobToDoTypes == null)
                {
                    LoadJobToDoTypes();
                }
                return m_JobToDoTypes;
            }
        }

        private void LoadJobToDoTypes()
        {
            ILookupString oJobToDoType = null;
            m_JobToDoTypes = null;
            m_JobToDoTypes = new CLookupStrings();

            // Produces ten job types, IDs 1 to 10, named from keys "JOBTODO_1" through
            // "JOBTODO_10".
            for (int i = 1; i <= 10; i++)
            {
                oJobToDoType = new CLookupString();
                oJobToDoType.ID = i;
                oJobToDoType.Name = LoadEDUIDBString("JOBTODO_" + i.ToString());
                m_JobToDoTypes.Add(oJobToDoType);
            }
        }

        #endregion

        #region Folders

        /// <summary>
        ///  Refreshes the IAccountFolders collection of parent folders to their original value (i.e., first three top levels).
        /// </summary>
        /// <returns></returns>
        public bool RefreshFolders()
        {
            // Only drops the cached folders, so whatever reads m_Folders next has to rebuild them;
            // the method always returns true.
            m_Folders = null;
            return true;
        }

        #endregion

        #region Account

        public int AddSubModule(IDeviceInstance oDevice, int ModPanelID)
        {
            // Eight slots are allocated but only slots 0 to 6 are filled; slot 7 stays null.
            string[] sInput = new string[1 + 7];
            string indx = null;

            try
            {
                sInput[0] = ModPanelID.ToString();
                sInput[1] = (oDevice.BaseObjectID).ToString();
                sInput[2] = oDevice.FullObjectID;
                // Slot 3 is sent as an empty string.
                sInput[3] = "";
                sInput[4] = oDevice.CultureCode;
                // The property index is taken from the device's full object ID; an empty result is
                // sent as "0".
                indx = StringHelper.ReturnModPropertyIndex(oDevice.FullObjectID);
                if (indx.Length <= 0)
                {
                    indx = "0";
                }
                sInput[5] = indx;
                // The last filled slot is always "false".
                sInput[6] = "false";

                int nSize = ServerE3TransServer.SetSubModule(DBConnect, sInput);

                // A positive result is returned as is, so callers can tell a server refusal (-1)
                // from an exception (0).
                if (nSize > 0)
                {
                    return nSize;
                }
                else
                {
                    // Any zero or negative server result is reported as -1.
                    return -1;
                }

            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
            }

            // Reached only after an exception has been logged.
            return 0;
        }

        #endregion

        #region SearchArchivedAccounts

        /// <summary>
        /// search archived panel accounts
        /// </summary>
        /// <param name="oArchivedAccounts"> a return value that would contain the created collection of archived panel accounts</param>
        /// <param name="srch">The search criteria</param>
        /// <returns></returns>
        public int SearchArchivedAccounts(out IArchivedPanelAccounts oArchivedAccounts, ISearchCriteria srch)
        {
            // The out value stays null if the search call throws, because the collection is
            // created only after it returns.
            oArchivedAccounts = null;

            IArchivedPanelAccount oArchivedPanelAccount = null; // create a new object for ArchivedPanelAccount

            DataSet ret;//data retieved from database

            int accountCount;
            try
            {
                // Searches archived panels with the criteria's IDs, search text and record limit.
                ret = ServerTransServer.SearchSummary(DBConnect, SearchType.PanelArchive, srch.SearchIDs, srch.LookFor, srch.MaxRecords);

                // An empty collection is returned, not null, when the search succeeds with no
                // rows.
                oArchivedAccounts = new CArchivedPanelAccounts();//create an empty archived accounts collections

                // Each row maps to one archived account; columns are read by name, so a missing
                // column throws and ends in the catch.
                if (ret != null && ret.Tables[0].Rows.Count > 0)
                {

                    //parsing the information into the oArchivedPanelAccounts datastructure we created

                    foreach (DataRow dr in ret.Tables[0].Rows)//for each row in the datatable
                    {
                        //Saving information in the oArchivedPanelAccount
                        oArchivedPanelAccount = new CArchivedPanelAccount();

                        // The account ID and, when PKID is stored as int, the panel ID both come
                        // from the PKID column.
                        oArchivedPanelAccount.ID = Convert.ToInt32(dr["PKID"]);

                        if (dr["PKID"] is int)
                        {
                            oArchivedPanelAccount.Panel.ID = Convert.ToInt32(dr["PKID"]);
                        }

                        // The type name is filled only when PanelTypeID is an int and that ID, as
                        // text, is found in PanelTypes, whose first read builds the list.
                        if (dr["PanelTypeID"] is int)
                        {
                            oArchivedPanelAccount.Panel.Type.ID = Convert.ToInt32(dr["PanelTypeID"]);
                            if (PanelTypes[oArchivedPanelAccount.Panel.Type.ID.ToString()] != null)
                                oArchivedPanelAccount.Panel.Type.Name = PanelTypes[oArchivedPanelAccount.Panel.Type.ID.ToString()].Name;
                        }

                        // ToString on a DBNull value gives an empty string, so null text columns
                        // become "".
                        oArchivedPanelAccount.Panel.Type.Revision = System.Convert.ToString(dr["Revision"].ToString());
                        oArchivedPanelAccount.Panel.Type.CultureCode = System.Convert.ToString(dr["CultureCode"].ToString());
                        oArchivedPanelAccount.Panel.AccountNumber = System.Convert.ToString(dr["AccountNumber"].ToString());
                        oArchivedPanelAccount.Panel.AccountExtension.Extension = System.Convert.ToString(dr["AccountExtension"].ToString());
                        oArchivedPanelAccount.Customer.FirstName = dr["CustomerFirstName"].ToString();
                        oArchivedPanelAccount.Customer.LastName = dr["CustomerLastName"].ToString();
                        oArchivedPanelAccount.Folder.Name = dr["FolderName"].ToString();

                        // Date fields are set only when the column holds a DateTime; a DBNull
                        // leaves the property at its default.
                        if (dr["CreatedDate"] is System.DateTime)
                        {
                            oArchivedPanelAccount.CreationDate = (System.DateTime)dr["CreatedDate"];
                        }

                        oArchivedPanelAccount.CreatedBy = System.Convert.ToString(dr["CreatedBy"].ToString());

                        if (dr["InstallationDate"] is System.DateTime)
                        {
                            oArchivedPanelAccount.InstallationDate = (System.DateTime)dr["InstallationDate"];
                        }

                        if (dr["LastModifiedDate"] is System.DateTime)
                        {
                            oArchivedPanelAccount.LastModifiedDate = (System.DateTime)dr["LastModifiedDate"];
                        }

                        oArchivedPanelAccount.LastModifiedBy = System.Convert.ToString(dr["LastModifiedBy"].ToString());
                        oArchivedPanelAccount.PanelPhone = System.Convert.ToString(dr["PanelPhone"].ToString());
                        oArchivedPanelAccount.Comment = System.Convert.ToString(dr["Comment"].ToString());

                        if (dr["LastFullUploadDate"] is System.DateTime)
                        {
                            oArchivedPanelAccount.LastFullUploadDate = (System.DateTime)dr["LastFullUploadDate"];
                        }

                        if (dr["LastPanelContact"] is System.DateTime)
                        {
                            oArchivedPanelAccount.LastPanelContactDate = (System.DateTime)dr["LastPanelContact"];
                        }

                        oArchivedPanelAccount.ArchivedBy = System.Convert.ToString(dr["ArchivedBy"].ToString());

                        if (dr["ArchivedDate"] is System.DateTime)
                        {
                            oArchivedPanelAccount.ArchivedDate = (System.DateTime)dr["ArchivedDate"];
                        }

                        // The serialized panel is cast straight to a byte array; a DBNull here
                        // throws, and the collection keeps the rows added before it.
                        oArchivedPanelAccount.PanelData = (byte[])dr["PanelDetails"];

                        oArchivedAccounts.Add(oArchivedPanelAccount);//adding the entries to the collection
                    }
                }

                // The count equals the number of rows added, which is at most srch.MaxRecords if
                // the server applies that limit.
                accountCount = oArchivedAccounts.Count; // assign it to accountCount

            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.None,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
                // After an exception the count is 0, even when some rows were already added to the
                // out collection.
                accountCount = 0;
            }

            // The return value is the number of accounts in the out collection, or 0 after an
            // error.
            return accountCount; // returns the count of the rows
        }

        /// <summary>
        /// Archive a panel account
        /// </summary>
        /// <param name="oAccount">input the panel to be deleted</param>
        /// <param name="sArchiveUser">User who is trying to archive</param>
        /// <param name="byteArrayPanelData">Panel in a serialized format</param>
        /// <param name="blnDeleteAccountAfterArchive">Should be true if you want to delete after archiving</param>
        /// <returns></returns>
        public int ArchiveAccount(IPanelAccount oAccount, string sArchiveUser, byte[] byteArrayPanelData, bool blnDeleteAccountAfterArchive)
        {
            try
            {

                // The archive copy is written before any deletion, so a failed archive never
                // removes the live account.
                int ret = AddArchivedAccount(oAccount, sArchiveUser, byteArrayPanelData); //call our dispatcher

                // Deletion needs both the flag and a non-negative archive result; a result of 0
                // counts as success.
                if (blnDeleteAccountAfterArchive && ret >= 0) //if deletion is turned on
                {
                    // The delete result is not checked, so the archive result is returned even if
                    // the account stays.
                    DeleteAccount(oAccount.Panel.ID); //then call our old dispatcher to delete the account if its successfull we don't
                }
                return ret; //we return successful value
            }
            catch (Exception exc)
            {
                // Log the error here
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",
                                                        exc.TargetSite.Name,
                                                        exc,
                                                        ErrorStatus.Continue,
                                                        ErrorSkip.Remaining,
                                                        DisplayButtons.OK,
                                                        MessageBoxType.Warning,
                                                        DefaultButton.Button1,
                                                        MessageAlignment.Left);
                // Unlike the other methods here, the exception is logged and then rethrown, so the
                // caller still receives it.
                throw exc;
            }
        }
        #endregion
    }
}
