namespace EDUI
{
    partial class frmPrintAccount2
    {
        #region Word Print Procedures

        /// <summary>
        /// Prints each top-level group of the object as one category.
        /// </summary>
        private void WordPrintObject(PrintObject obj)
        {
            for (int i = 0; i <= obj.SubGroups.Count - 1; i++)
            {
                WordPrintCategories(obj.SubGroups[i]);
            }
        }

        /// <summary>
        /// Prints a group's header, its items one level deeper, then its nested groups (as one
        /// table when the group is an array). Groups with neither items nor children print
        /// nothing; unused regular user codes are skipped.
        /// </summary>
        private void WordPrintSubGroup(PrintItemGroup subGrp, int iHeaderLevel)
        {
            if (subGrp.PrintItems.Count > 0 | subGrp.SubGroups.Count > 0)
            {
                if (subGrp.TopLevelParent.Header == "User Codes" && subGrp.Parent.Header.StartsWith("Regular Codes"))
                {
                    for (int i = 0; i <= subGrp.PrintItems.Count - 1; i++)
                    {
                        if (subGrp.PrintItems[i].Name == "Code" && subGrp.PrintItems[i].Value == null)
                        {
                            m_frmStatus.PerformStep();
                            return;
                        }
                    }
                }
                WordAppendHeaderText(subGrp.Header, iHeaderLevel);
                WordPrintItems(subGrp.PrintItems, iHeaderLevel + 1);
                if (subGrp.IsArray)
                {
                    WordPrintSubGroupArray(subGrp.SubGroups, iHeaderLevel + 1);
                }
                else
                {
                    for (int i = 0; i <= subGrp.SubGroups.Count - 1; i++)
                    {
                        WordPrintSubGroup(subGrp.SubGroups[i], iHeaderLevel + 1);
                    }
                }
            }
        }
        #endregion
    }
}
