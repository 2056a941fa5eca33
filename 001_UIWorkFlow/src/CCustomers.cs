/*
 * Collection of customers keyed by each customer's ID as a decimal string, e.g. ID 15 gives "15".
 */
namespace __UIWorkFlow
{
  public  class CCustomers : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.ICustomer>, EDUIWorkflowInterfaces.ICustomers
    {
      #region Overrides
      protected override string GetKeyForItem(EDUIWorkflowInterfaces.ICustomer item)
      {
        return item.ID.ToString();
      }
      #endregion
    }
}
