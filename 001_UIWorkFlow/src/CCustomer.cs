/*
 * Defines a customer record of twenty properties (identity, name, address, phone numbers, branch
 * office and password) and event arguments that carry one customer. A new customer has ID -1 and
 * every string null. The copy constructor starts from that state and, given a non-null source,
 * copies all twenty properties. Equals compares the same twenty properties, so a new copy equals
 * its source, and the archived panel account uses this copy constructor when a customer is
 * assigned to it.
 */
using System;

namespace __UIWorkFlow
{
  public class CCustomer : EDUIWorkflowInterfaces.ICustomer
  {
    #region Constructors
    public CCustomer()
    {
      Init();
    }

    /// <summary>
    /// A null source is allowed and gives the same blank customer as the parameterless constructor,
    /// because Init runs first and the copy is skipped.
    /// </summary>
    public CCustomer(EDUIWorkflowInterfaces.ICustomer customer)
    {
      Init();
      if (customer != null)
      {
        this.ID = customer.ID;
        this.City = customer.City;
        this.Country = customer.Country;
        this.CustomerAccount = customer.CustomerAccount;
        this.CustomerClass = customer.CustomerClass;
        this.Fax = customer.Fax;
        this.FirstName = customer.FirstName;
        this.LastName = customer.LastName;
        this.MiddleInitial = customer.MiddleInitial;
        this.Phone = customer.Phone;
        this.State = customer.State;
        this.Street = customer.Street;
        this.UserDefined = customer.UserDefined;
        this.ZipCode = customer.ZipCode;
        this.ContactPhone2 = customer.ContactPhone2;
        this.ContactPhone3 = customer.ContactPhone3;
        this.ContactPhone4 = customer.ContactPhone4;
        this.ContactPhone5 = customer.ContactPhone5;
        this.BranchOffice = customer.BranchOffice;
        this.Password = customer.Password;
        
      }
        
    }


    /// <summary>
    /// Assigns through the properties, so each setter runs; -1 is the ID that every new or
    /// null-copied customer starts with.
    /// </summary>
    protected void Init()
    {
      this.ID = -1;
      this.City = null;
      this.Country = null;
      this.CustomerAccount = null;
      this.CustomerClass = null;
      this.Fax = null;
      this.FirstName = null;
      this.LastName = null;
      this.MiddleInitial = null;
      this.Phone = null;
      this.State = null;
      this.Street = null;
      this.UserDefined = null;
      this.ZipCode = null;
      this.ContactPhone2 = null;
      this.ContactPhone3 = null;
      this.ContactPhone4 = null;
      this.ContactPhone5 = null;
      this.BranchOffice = null;
      this.Password = null;
    }
    #endregion

    #region members
    /// <summary>
    /// Backing field for ID; as with MiddleInitial and the ContactPhone properties, the property
    /// name differs from the field name.
    /// </summary>
    private int m_CustomerID;
    private string m_CustomerAccount;
    private string m_CustomerClass;
    private string m_LastName;
    private string m_FirstName;
    private string m_MiddleInit;
    private string m_Street;
    private string m_City;
    private string m_State;
    private string m_ZipCode;
    private string m_Country;
    private string m_Phone;
    private string m_Fax;
    private string m_UserDefined;
    private string m_PhoneContact2 = null;
    private string m_PhoneContact3 = null;
    private string m_PhoneContact4 = null;
    private string m_PhoneContact5 = null;
	/// <summary>
	/// Password is stored and returned as plain text and is included in both copying and equality.
	/// </summary>
	private string m_Password = null;
    private string m_BranchOffice;
    #endregion

    #region ICustomer Members

    public string City
    {
      get { return m_City; }
      set { m_City = value; }
    }

    public string Country
    {
      get { return m_Country; }
      set { m_Country = value; }
    }

    public string CustomerAccount
    {
      get { return m_CustomerAccount; }
      set { m_CustomerAccount = value; }
    }

    public string CustomerClass
    {
      get { return m_CustomerClass; }
      set { m_CustomerClass = value; }
    }

    public string Fax
    {
      get { return m_Fax; }
      set { m_Fax = value; }
    }

    public string FirstName
    {
      get { return m_FirstName; }
      set { m_FirstName = value; }
    }

    public int ID
    {
      get { return m_CustomerID; }
      set { m_CustomerID = value; }
    }

    public string LastName
    {
      get { return m_LastName; }
      set { m_LastName = value; }
    }

    public string MiddleInitial
    {
      get { return m_MiddleInit; }
      set { m_MiddleInit = value; }
    }

    public string Phone
    {
      get { return m_Phone; }
      set { m_Phone = value; }
    }

    public string State
    {
      get { return m_State; }
      set { m_State = value; }
    }

    public string Street
    {
      get { return m_Street; }
      set { m_Street = value; }
    }

    public string UserDefined
    {
      get { return m_UserDefined; }
      set { m_UserDefined = value; }
    }

    public string ZipCode
    {
      get { return m_ZipCode; }
      set { m_ZipCode = value; }
    }

    #endregion

    #region  ICustomer2 Members

    /// <summary>
    /// BranchOffice, the ContactPhone properties and Password sit in a separate region, but they
    /// are copied and compared in the same way as the others.
    /// </summary>
    public string BranchOffice
    {
        get
        {
            return m_BranchOffice;
        }
        set
        {
            m_BranchOffice = value;
        }
    }

    public string ContactPhone2
    {
      get
      {
        return m_PhoneContact2;
      }
      set
      {
        m_PhoneContact2 = value;
      }
    }

    public string ContactPhone3
    {
      get
      {
        return m_PhoneContact3;
      }
      set
      {
        m_PhoneContact3 = value;
      }
    }

    public string ContactPhone4
    {
      get
      {
        return m_PhoneContact4;
      }
      set
      {
        m_PhoneContact4 = value;
      }
    }

    public string ContactPhone5
    {
      get
      {
        return m_PhoneContact5;
      }
      set
      {
        m_PhoneContact5 = value;
      }
    }

    public string Password
    {
      get
      {
        return m_Password;
      }
      set
      {
        m_Password = value;
      }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Accepts any ICustomer, not only CCustomer, and returns false for null or any other type
    /// because the is test fails. Each property is compared with the string or int == operator, so
    /// strings must match ordinally: "Smith" and "smith" differ, and null equals only null. Any
    /// change to this property list should be mirrored in the copy constructor so that copies still
    /// compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is EDUIWorkflowInterfaces.ICustomer))
        return false;
      EDUIWorkflowInterfaces.ICustomer cust = (EDUIWorkflowInterfaces.ICustomer) obj;
      // All twenty comparisons must hold; one differing field, such as ContactPhone5, makes the
      // objects unequal.
      if (this.BranchOffice == cust.BranchOffice
        && this.City == cust.City
        && this.ContactPhone2 == cust.ContactPhone2
        && this.ContactPhone3 == cust.ContactPhone3
        && this.ContactPhone4 == cust.ContactPhone4
        && this.ContactPhone5 == cust.ContactPhone5
        && this.Country == cust.Country
        && this.CustomerAccount == cust.CustomerAccount
        && this.CustomerClass == cust.CustomerClass
        && this.Fax == cust.Fax
        && this.FirstName == cust.FirstName
        && this.ID == cust.ID
        && this.LastName == cust.LastName
        && this.MiddleInitial == cust.MiddleInitial
        && this.Password == cust.Password
        && this.Phone == cust.Phone
        && this.State == cust.State
        && this.Street == cust.Street
        && this.UserDefined == cust.UserDefined
        && this.ZipCode == cust.ZipCode)
        return true;
      else
        return false;
    }
    #endregion
  }

  /// <summary>
  /// Carries one customer reference stored as given, without a copy, unlike the archived account's
  /// Customer setter.
  /// </summary>
  public class CCustomerEventArgs : EventArgs
  {
    //members
    protected EDUIWorkflowInterfaces.ICustomer m_Customer;
    //constructor
    public CCustomerEventArgs(EDUIWorkflowInterfaces.ICustomer customer)
    {

      m_Customer = customer;
    }

    //properties
    public EDUIWorkflowInterfaces.ICustomer Customer
    {
      get { return m_Customer; }
      set { m_Customer = value; }
    }
  }
}
