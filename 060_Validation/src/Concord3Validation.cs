/*
 * Validates edits to a panel's configuration objects and sets their view, edit, upload and persist
 * permissions. Validate is the entry point: it matches the object's full name or ID against fixed
 * patterns and hands it to one private check. Each check searches the panel for a conflicting
 * value, mostly through CommonValidation, optionally shows a modal error box, and returns false on
 * conflict. ValidateAccount and LimitPropertyAccess instead rewrite Security and Restrictions of
 * objects looked up by name or ID. These depend on the account's OEM result and contact state, a
 * snap card setting and the user's rights. The methods are static and keep no state between calls;
 * each one reads and writes only the panel or account passed in.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using EDUIWorkflowInterfaces;

using EDUIRes;

using PanelDefinition;

namespace Validation
{
	/// <summary>
	/// Holds only static members; the private constructor keeps callers from creating instances.
	/// </summary>
	class Concord3Validation
	{
    private Concord3Validation()
    {

    }

    /// <summary>
    /// The returned "6" matches the leading segment of the numeric object IDs used throughout this
    /// class, such as "6.20209(".
    /// </summary>
    public static string PanelTypeID
    {
      get { return "6"; }
    }

    /// <summary>
    /// Validates the value of a panel object. 
    /// </summary>
    /// <param name="obj">The panel object instance to Validate.</param>
    /// <param name="panel">The panel that contains the object instances.</param>
    /// <param name="showErrors">True if an error message shall be displayed.</param>
    /// <returns>True if the value is valid otherwise false.</returns>
    public static bool Validate (IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      // Entry code validations
      switch (obj.FullObjectName)
      {
        // Entry codes are matched by exact full name before any other rule, so these objects never
        // reach the later prefix checks.
        case "Concord3.GlobalSecurity.DealerCode":
        case "Concord3.GlobalSecurity.InstallerCode":
        case "Concord3.PartitionSecurity(0).DuressCode":
        case "Concord3.PartitionSecurity(1).DuressCode":
        case "Concord3.SystemMasterCode.SecurityCodeMaster":
        case "Concord3.PartitionMasterCodes(0).SecurityCodeCode":
        case "Concord3.PartitionMasterCodes(1).SecurityCodeCode":
          return IsCodeValid (obj, panel, showErrors);
      }

      // Dealer code validations
      if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith ("6.20209("))
      {
        // Inside the "6.20209(" parent branch, an object whose ID ends in ").20003" is validated
        // itself. If neither inner case matches, control falls through to the bus device, sensor
        // and schedule checks below.
        if (obj.FullObjectID.StartsWith ("6.20209(") && obj.FullObjectID.EndsWith (").20003"))
        {
          return IsRegularUserCodeValid (obj, panel, showErrors);
        }
        else if (obj.FullObjectName.StartsWith ("Concord3.RegularCodes(") && obj.FullObjectName.IndexOf ("UserCodePartition") > 0)
        {
          // A partition change revalidates the sibling code instead:
          // "Concord3.RegularCodes(3).UserCodePartition" becomes
          // "Concord3.RegularCodes(3).UserCodeCode", which is looked up in the panel.
          int index = obj.FullObjectName.IndexOf ("UserCodePartition");
          string fullObjectName = obj.FullObjectName.Substring (0, index) + "UserCodeCode";
          return IsRegularUserCodeValid (panel[fullObjectName], panel, showErrors);
        }
      }

      // Bus device IDs are checked only when the parent's ID starts with "6.20158(" and the name
      // has the BusDevices(...).BusDevID form.
      if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith ("6.20158(") && obj.FullObjectName.StartsWith ("Concord3.BusDevices(") && obj.FullObjectName.EndsWith (").BusDevID"))
      {
        return IsBusDeviceValid (obj, panel, showErrors);
      }

      if (obj != null && obj.FullObjectName.StartsWith ("Concord3.Sensors(") && obj.FullObjectName.EndsWith (").SensorID"))
      {
        return IsSensorValid (obj, panel, showErrors);
      }

      if (obj != null && obj.FullObjectName.StartsWith ("Concord3.PartitionScheduleAssignments(") && obj.FullObjectName.IndexOf (").SchedAssignUsesSchedule(") >= 0)
      {
        return IsScheduleAssignmentValid (obj, panel, showErrors);
      }

      // Objects matching no rule are accepted without any check.
      return true;
    }

    /// <summary>
    /// Validate the account dependent items
    /// </summary>
    /// <param name="panelAccount"></param>
    public static void ValidateAccount(IPanelAccount panelAccount)
    {
      // Reused for every lookup below; each step overwrites it.
      IObjectInstance objectInstance = null;

      // Never upload the panel version
      objectInstance = panelAccount.Panel.PanelDetails["Concord3.PanelVersion"];
      // Set unconditionally, before any OEM or contact check, so it applies to every account.
      objectInstance.Security.Uploadable = COMPONENT_SCOPE.NONE;

      // Hide items fetched from OEM collection that isn't available in the OEM
      if (panelAccount.OemResult != EDUIProviderResult.OK &&
          panelAccount.OemResult != EDUIProviderResult.OEM_RESULT_OFFLINE)
      {
        // Used only when the OEM result is neither OK nor OFFLINE; IDs that resolve to null in
        // PanelDetails are skipped.
        string[] offlinePropertyIdNames = new string[] {
         "6.20066", //Panel Mode
         "6.20200.20035", //Installer Code
         "6.20200.20037", //Dealer Code
         "6.20039(0).20040",  //Duress
         "6.",		//System Master
         "6.20039(1).20040",  //Duress2
         "6.",		//System Master2
         "6.20048(0).20049",  //No Activity Timer (min).1
         "6.20048(0).20050",
         "6.20048(0).20051",
         "6.20048(0).20052",
         "6.20048(0).20053",
         "6.20048(0).20054",
         "6.20048(0).20055",
         "6.20048(0).20056",
         "6.20048(1).20049",  //No Activity Timer (min).1
         "6.20048(1).20050",
         "6.20048(1).20051",
         "6.20048(1).20052",
         "6.20048(1).20053",
         "6.20048(1).20054",
         "6.20048(1).20055",
         "6.20048(1).20056",
         "6.20048(2).20049",  //No Activity Timer (min).1
         "6.20048(2).20050",
         "6.20048(2).20051",
         "6.20048(2).20052",
         "6.20048(2).20053",
         "6.20048(2).20054",
         "6.20048(2).20055",
         "6.20048(2).20056"
        };

        for (int propertyIndex = 0; propertyIndex < offlinePropertyIdNames.Length; propertyIndex++)
        {
          objectInstance = panelAccount.Panel.PanelDetails[offlinePropertyIdNames[propertyIndex]];
          if (objectInstance != null)
          {
            // Both view and edit are removed, so the item is hidden rather than just made
            // read-only.
            objectInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
            objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
          }
        }
      }
      else if (panelAccount.PanelContacted)
      {
        // Block code editing when the panel is contacted
        string[] panelReadOnlyPropertyIdNames = new string[] {
        "6.20200.20035", //Installer Code
        "6.20200.20037", //Dealer Code
        "6.20039(0).20040"};  //Duress

        // Only reached when the OEM result is OK or OFFLINE and the panel was contacted; these
        // items stay visible but lose edit rights.
        for (int propertyIndex = 0; propertyIndex < panelReadOnlyPropertyIdNames.Length; propertyIndex++)
        {
          objectInstance = panelAccount.Panel.PanelDetails[panelReadOnlyPropertyIdNames[propertyIndex]];
          if (objectInstance != null)
          {
            objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
          }
        }
      }

      // Allow an empty duress2 code
      objectInstance = panelAccount.Panel.PanelDetails["6.20039(1).20040"];
      if (objectInstance != null)
      {
        // Restrictions is replaced with its own Clone result before being changed. Only then is
        // the null check made, and the string pattern's nillable flag set so an empty value can
        // pass.
        objectInstance.Restrictions = (IValueRestrictions)((ICloneable)objectInstance.Restrictions).Clone();

        if (objectInstance.Restrictions != null)
        {   
          ((IStringPattern)objectInstance.Restrictions.Restriction).nillable = true;
        }
      }
    }


    /// <summary>
    /// Limits the property access based on the user's roles
    /// </summary>
    /// <param name="panelDetails"></param>
    /// <param name="oUserRights"></param>
    public static void LimitPropertyAccess (IPanelInstance panelDetails, IUserRights oUserRights)
    {
      IObjectInstance oInstance = null;

      // With no panel there is nothing to restrict, so the user rights are not examined.
      if (panelDetails == null)
      {
        return;
      }

      System.Collections.ArrayList propertiesList = new ArrayList();
      // This phone option is always hidden, whatever the snap card or user rights.
      propertiesList.Add("Concord3.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay");

      oInstance = panelDetails["Concord3.SnapCard.SnapCardType"];
      if (oInstance != null)
      {
        // Only a snap card type value of 8 adds output options 2 and 3 to the hidden list.
        if ((byte)oInstance.Value == 8)
        {
          propertiesList.Add("Concord3.SnapCard.SnapcardOutputOptions(2)");
          propertiesList.Add("Concord3.SnapCard.SnapcardOutputOptions(3)");
        }
      }

      foreach (string name in propertiesList)
      {
        oInstance = panelDetails[name];
        if (oInstance != null)
        {
          oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
          oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
          // Unlike the other restrictions, these items also lose persistence, not just view and
          // edit.
          oInstance.Security.Persistable = COMPONENT_SCOPE.NONE;
        }
      }

      foreach (IUserRight oUserRight in oUserRights)
      {
        // Right ID 71 hides and locks the three global security codes. The list is cleared first
        // so the items hidden above are not processed again; repeated matching rights just redo
        // the same work.
        if (oUserRight.ID == 71)
        {
          propertiesList.Clear();

          propertiesList.Add("Concord3.GlobalSecurity.DownloaderCode");
          propertiesList.Add("Concord3.GlobalSecurity.InstallerCode");
          propertiesList.Add("Concord3.GlobalSecurity.DealerCode");

          for (int i = 0; i < propertiesList.Count; i++)
          {
            oInstance = panelDetails[(string)propertiesList[i]];
            if (oInstance != null)
            {
              oInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
              oInstance.Security.Editable = COMPONENT_SCOPE.NONE;
            }
          }
        }
      }
    }

    #region Private

    /// <summary>
    /// Displays an error message
    /// </summary>
    private static void ShowErrorMessage(string text)
    {
      // Modal box with a localized caption and a single OK button; the caller decides whether to
      // call it through its showErrors flag.
      MessageBox.Show (
        text, 
        ResourceStrings.LoadString ("VALIDATION_INVALIDVALUE"),
        MessageBoxButtons.OK,
        MessageBoxIcon.Error);
    }

    /// <summary>
    /// Validate if the PIN code is unique with respect to user codes.
    /// </summary>
    /// <param name="obj">The instance to be checked.</param>
    /// <param name="panel">Reference to the panel with the instances.</param>
    /// <returns>True if the value is valid otherwise false.</returns>
    private static bool IsUniqueFromUserCodes (IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      // Check all user codes
      IObjectInstance oEqual = CommonValidation.FindEqualObjectInstance (obj, "Concord3.RegularCodes()", "Concord3.RegularCodes().UserCodeCode", panel);

      if (oEqual != null)
      {
        string message = string.Format (ResourceStrings.LoadString ("CANNOT_SAME"), obj.Name, oEqual.Parent.Name);
        if (obj.Name == "Code")  // For user code, show account name instead of code name.
        {
          message = string.Format (ResourceStrings.LoadString ("CANNOT_SAME"), obj.Parent.Name, oEqual.Parent.Name);
        }

        // Check if equal with user codes.	
        if (showErrors)
        {
          ShowErrorMessage (message);
        }

        // False on any match, whether or not an error box was shown.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Validate entry codes (i.e. installer, dealer, duress, master).
    /// </summary>
    /// <param name="obj">The instance to be checked.</param>
    /// <param name="panel">Reference to the panel with the instances.</param>
    /// <returns>True if the value is valid otherwise false.</returns>
    private static bool IsCodeValid (IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      // Installer, dealer, duress and master code must be unique.
      string[] propertyIdNames = new string[] {
        "Concord3.GlobalSecurity.InstallerCode",
        "Concord3.GlobalSecurity.DealerCode",
        "Concord3.PartitionSecurity(0).DuressCode",
        "Concord3.PartitionSecurity(1).DuressCode",
        "Concord3.SystemMasterCode.SecurityCodeMaster",
        "Concord3.PartitionMasterCodes(0).SecurityCodeCode",
        "Concord3.PartitionMasterCodes(1).SecurityCodeCode"};
      
      // A non-null result is a candidate conflict; the branches below still exempt some pairs.
      IObjectInstance oEqual = CommonValidation.FindEqualObjectInstance (obj, propertyIdNames, panel);

      if (oEqual != null)
      {
        string equalityCheck = string.Empty;
        
        string baseName = obj.Name;
        if (obj.Name == "Code")  // For user code, show account name instead of code name.
        {
          baseName = obj.Parent.Name;
        }

        string targetName = oEqual.Name;
        if (oEqual.Name == "Code")  // For user code, show account name instead of code name.
        {
          targetName = oEqual.Parent.Name;
        }

        equalityCheck = string.Format (ResourceStrings.LoadString ("CANNOT_SAME_AS"), baseName, targetName);

        // Two partition master codes may share a value, and so may two partition duress codes, so
        // such a pair is not reported.
        if (obj.FullObjectName.IndexOf ("PartitionMasterCodes") >= 0 && oEqual.FullObjectName.IndexOf ("PartitionMasterCodes") >= 0)
        {
          // Allow master codes equal each other
        }
        else if (obj.FullObjectName.IndexOf ("PartitionSecurity(") >= 0 && oEqual.FullObjectName.IndexOf ("PartitionSecurity(") >= 0)
        {
          // Allow duress codes equal each other
        }
        else if (obj.FullObjectID == oEqual.FullObjectID)
        {
          // Objects are the same
        }
        else
        {
          // Compare
          if (CommonValidation.StringValuesEqual (obj, oEqual))
          {
            if (showErrors)
            {
              ShowErrorMessage (equalityCheck);
            }

            return false;
          }
        }
      }

      // Passing the entry code list does not finish validation: the code must also differ from
      // every regular user code.
      return IsUniqueFromUserCodes (obj, panel, showErrors);
    }

    /// <summary>
    /// Validates a regular user code in two stages: against the fixed entry code IDs below, then
    /// against other user codes with the same partition setting.
    /// </summary>
    private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      // Check installer, dealer, duress and master codes
      string[] aPropertyIDs = new string[] {
        "6.20200.20036", //Installer Code
        "6.20200.20037", //Dealer Code
        "6.20039(0).20047",  //Duress
        "6.20039(1).20047",  //Duress2
        "6.20206.20251", //System Master.Code
        "6.20207(0).20251", //Partition Master
        "6.20207(1).20251"}; //Partition Master2

      IObjectInstance oEqual = CommonValidation.FindEqualObjectInstance (obj, aPropertyIDs, panel);

      // Codes must be unique 
      if (oEqual != null)
      {
        // The error starts from the user entry's parent name; the matched side uses its parent
        // name when it is a "Code" object, otherwise its own name.
        string strError = obj.Parent.Name;
        if (oEqual.Name == "Code")  // For user code, show account name instead of code name.
        {
          strError = string.Format (ResourceStrings.LoadString ("CANNOT_SAME_AS"), strError, oEqual.Parent.Name);
        }
        else
        {
          strError = string.Format (ResourceStrings.LoadString ("CANNOT_SAME_AS"), strError, oEqual.Name);
        }

        if (showErrors)
        {
          ShowErrorMessage (strError);
        }

        return false;
      }

      // Check the partition
      IObjectInstance junorPartitionInstance = panel[obj.FullObjectName.Replace(").UserCodeCode", ").UserCodePartition")];

      // Check all codes within the same partition
      oEqual = CommonValidation.FindEqualObjectInstance (obj, junorPartitionInstance, "Concord3.RegularCodes()", "Concord3.RegularCodes().UserCodeCode", "Concord3.RegularCodes().UserCodePartition", panel);

      if (oEqual != null)
      {
        if (showErrors)
        {
          ShowErrorMessage (string.Format (ResourceStrings.LoadString ("SAME_PARTITION"), obj.Parent.Name, oEqual.Parent.Name));
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Rejects a bus device ID equal to another device's ID in the BusDevices collection, reporting
    /// both parents' names.
    /// </summary>
    private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      // Check all bus device IDs
      IObjectInstance oEqual = CommonValidation.FindEqualObjectInstance (obj, "Concord3.BusDevices()", "Concord3.BusDevices().BusDevID", panel, true);

      // Device IDs must be unique
      if (oEqual != null)
      {
        if (showErrors)
        {
          ShowErrorMessage (string.Format (ResourceStrings.LoadString ("CANNOT_SAME_AS"), obj.Parent.Name, oEqual.Parent.Name));
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Scans every sensor: rejects a duplicate ID, and updates the child keyed "20196" on each
    /// sensor's parent according to ID length, counting the long ones.
    /// </summary>
    private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
    {
      int nCount = 0;
      int nEncrypted = 0;

      // A missing or non-array collection leaves nCount at 0, so the loop is skipped and the
      // sensor is accepted.
      IObjectInstance oCollection = panel["Concord3.Sensors()"];
      if (oCollection != null && oCollection.IsArray)
      {
        nCount = oCollection.ObjectCount;
      }

      for (int nIndex = 0; nIndex < nCount; nIndex++)
      {
        string strPropertyID = "Concord3.Sensors().SensorID";
        // Builds each sensor's ID path by filling the empty index, e.g. index 2 gives
        // "Concord3.Sensors(2).SensorID".
        IObjectInstance junorCodeInstance = panel[strPropertyID.Replace("()", "(" + nIndex.ToString() + ")")];

        // Never compare itself
        if (obj.FullObjectID != junorCodeInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, junorCodeInstance, true))
        {
          if (showErrors)
          {
            string strError = string.Format (ResourceStrings.LoadString ("CANNOT_SAME_AS"), obj.Parent.Name, junorCodeInstance.Parent.Name);
            ShowErrorMessage (strError);
          }

          return false;
        }
        else if (junorCodeInstance.Value != null && Convert.ToString (junorCodeInstance.Value).Length > 11)
        {
          // Mark as encrypted
          junorCodeInstance.Parent.Children["20196"].Value = true;

          nEncrypted++;

          // Max 16 encrypted sensors allowed
          if (nEncrypted > 16)
          {
            if (showErrors)
            {
              ShowErrorMessage(ResourceStrings.LoadString("ENCRYPTED_SENSORS"));
            }

            return false;
          }

        }
        else
        {
          junorCodeInstance.Parent.Children["20196"].Value = false;
        }
      }

      return true;
    }

    /// <summary>
    /// Rejects a schedule slot that is true when the same slot is also true in another partition's
    /// assignment.
    /// </summary>
    private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool bShowErrors)
    {
      // Assignment instance
      IObjectInstance oCollection = null;

      string strName = obj.FullObjectName;
      int nPartitionStart = obj.FullObjectName.IndexOf("(");
      // Strips the partition index to get the collection path, e.g.
      // "Concord3.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(4)" gives
      // "Concord3.PartitionScheduleAssignments()".
      strName = obj.FullObjectName.Substring(0, nPartitionStart) + "()";

      int nCount = 0;
      oCollection = panel [strName];
      if (oCollection != null && oCollection.IsArray)
      {
        nCount = oCollection.ObjectCount;
      }

      int nPartitionEnd = obj.FullObjectName.IndexOf(")");
      // The number between the first "(" and ")" is this object's partition index, 1 in the
      // example above.
      int nPartitionIndex = Convert.ToInt32(obj.FullObjectName.Substring(nPartitionStart + 1, nPartitionEnd - nPartitionStart - 1));

      for (int nIndex = 0; nIndex < nCount; nIndex++)
      {
        if (nIndex != nPartitionIndex)
        {
          int nAssignmentEnd = obj.FullObjectName.Substring(nPartitionEnd + 1).IndexOf("(");
          int nScheduleEnd = obj.FullObjectName.Substring(nPartitionEnd + 1).IndexOf(")");
          // Parses the schedule index from the second parenthesis pair; the example yields 4. Both
          // offsets are relative to the text after the first ")".
          int nScheduleIndexBeingChecked = Convert.ToInt32(obj.FullObjectName.Substring(nPartitionEnd + 1 + nAssignmentEnd + 1, nScheduleEnd - nAssignmentEnd - 1));

          // Names the other partition's schedule collection, e.g. partition 0 gives
          // "Concord3.PartitionScheduleAssignments(0).SchedAssignUsesSchedule()".
          strName = obj.FullObjectName.Substring(0, nPartitionStart + 1) + nIndex + obj.FullObjectName.Substring(nPartitionEnd, nAssignmentEnd + 1 + 1) + ")";

          int nScheduleCount = 0;
          oCollection = panel [strName];
          if (oCollection != null && oCollection.IsArray)
          {
            nScheduleCount = oCollection.ObjectCount;
          }

          for (int nScheduleIndex = 0; nScheduleIndex < nScheduleCount; nScheduleIndex++)
          {
            strName = obj.FullObjectName.Substring(0, nPartitionStart + 1) + nIndex;
            strName = strName + obj.FullObjectName.Substring(nPartitionEnd, nAssignmentEnd + 1 + 1);
            // Builds the slot path for partition nIndex, e.g. "…(0).SchedAssignUsesSchedule(4)";
            // only the slot with the same index as the checked one is compared.
            strName = strName + nScheduleIndex + obj.FullObjectName.Substring(nPartitionEnd + 1 + nScheduleEnd);

            IObjectInstance junorObjectInstance = panel [strName];
            if (junorObjectInstance != null && nScheduleIndex == nScheduleIndexBeingChecked)
            {
              // Never compare it self
              if (obj.FullObjectID != junorObjectInstance.FullObjectID && CommonValidation.BoolValuesTrue(obj, junorObjectInstance))
              {
                if (bShowErrors)
                {
                  // The error names the checked object and the grandparent of the conflicting
                  // slot.
                  string strError = string.Format (ResourceStrings.LoadString ("PARTITION_ASSIGNMENT"), obj.Name.Trim(), junorObjectInstance.Parent.Parent.Name);
                  ShowErrorMessage (strError);
                }

                return false;
              }
            }
          }
        }
      }

      // No other partition has the same slot set, so the assignment is accepted.
      return true;
    }
    #endregion
	}
}
