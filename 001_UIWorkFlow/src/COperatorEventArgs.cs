/*
 * Event data that carries one operator to handlers. The constructor sets it, and the Operator
 * property can replace it.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class COperatorEventArgs : EventArgs
    {
        protected IOperator m_Operator;

        public COperatorEventArgs(IOperator @operator)
        {
            m_Operator = @operator;
        }

        public IOperator Operator { get { return m_Operator; } set { m_Operator = value; } }
    }
}
