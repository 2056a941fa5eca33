/*
 * Holds an account folder's ID, name and description, can be copied from another folder, and
 * displays the name or, when the name is blank, the description.
 */
using System;

namespace __UIWorkFlow
{
  public class CAccountFolder : EDUIWorkflowInterfaces.IAccountFolder
    {
   
      #region helper methods
      protected void Init()
      {
        m_ID = -1;
        m_Name = null;
        m_Description = null;
      }
      #endregion

      #region Constructors
      public CAccountFolder()
      {
        Init();
      }

      /// <summary>
      /// Copying from null sets ID 0 rather than the default -1, so a folder assigned from null can
      /// be told apart from one never assigned; the name and description stay null either way.
      /// </summary>
      public CAccountFolder(EDUIWorkflowInterfaces.IAccountFolder folder)
      {
        Init();
        if (folder == null)
          m_ID = 0;
        else
        {
          m_ID = folder.ID;
          m_Name = folder.Name;
          m_Description = folder.Description;
        }
      }

      #endregion

      #region IAccountFolder Members

      public int ID
      {
        get { return m_ID; }
        set { m_ID = value; }
      }

      public string Name
      {
        get { return m_Name; }
        set { m_Name = value; }
      }

      public string Description
      {
        get { return m_Description; }
        set { m_Description = value; }
      }

      #endregion

      protected int m_ID;
      protected string m_Name;
      protected string m_Description;

      #region Overrides
      /// <summary>
      /// A name that is null, empty or whitespace falls back to Description, which may itself be
      /// null.
      /// </summary>
      public override string ToString()
      {
        if (Name == null || Name.Trim().Length == 0)
          return Description;
        else
          return Name;
      }
      #endregion
    }

}
