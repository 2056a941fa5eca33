/*
 * Keyed collection of operators, each looked up by its integer ID turned into a string.
 */
using CommonTools;
using CommonTools.Collections;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class COperators : DictionaryList<string, IOperator>, IOperators
    {
        protected override string GetKeyForItem(IOperator item)
        {
            return item.ID.ToString();
        }
    }
}
