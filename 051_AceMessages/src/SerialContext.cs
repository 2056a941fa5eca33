using System.Collections.Generic;
using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// The values of a factory's contexts, keyed by context name identifier. An instance never
    /// changes; <see cref="Modify"/> returns a new one, so a factory can swap it without a lock.
    /// </summary>
    internal sealed class SerialContext
    {
        private readonly IDictionary<int, ulong> values;

        internal SerialContext(IDictionary<int, ulong> values)
        {
            this.values = values;
        }

        internal ulong this[int nameIdentifier]
        {
            get { return values[nameIdentifier]; }
        }

        internal SerialContext Modify(int nameIdentifier, ulong value)
        {
            var result = new Dictionary<int, ulong>(values);
            result[nameIdentifier] = value;
            return new SerialContext(result);
        }

        /// <summary>
        /// A when condition holds when its expression gives a nonzero result.
        /// </summary>
        internal bool Check(SerialReader condition)
        {
            return Calculate(condition, null) != 0;
        }

        /// <summary>
        /// Evaluates a postfix expression ended by <see cref="SerialDataFunction.None"/>, which must
        /// leave exactly one value. Comparisons and logic give 1 or 0; the data functions are
        /// answered by <paramref name="data"/>, which reads its own operands from the expression.
        /// </summary>
        internal decimal Calculate(SerialReader expression, SerialData data)
        {
            var stack = new Stack<decimal>();
            for (;;)
            {
                var function = (SerialDataFunction)expression.ReadPositive();
                switch (function)
                {
                    case SerialDataFunction.None:
                        if (stack.Count != 1)
                            throw new InternalErrorException();
                        return stack.Pop();
                    case SerialDataFunction.Not:
                        stack.Push(stack.Pop() == 0 ? 1 : 0);
                        break;
                    case SerialDataFunction.And:
                    case SerialDataFunction.Or:
                    case SerialDataFunction.Equal:
                    case SerialDataFunction.NotEqual:
                    case SerialDataFunction.Greater:
                    case SerialDataFunction.GreaterOrEqual:
                    case SerialDataFunction.Less:
                    case SerialDataFunction.LessOrEqual:
                        {
                            decimal right = stack.Pop();
                            decimal left = stack.Pop();
                            stack.Push(Compare(function, left, right) ? 1 : 0);
                            break;
                        }
                    case SerialDataFunction.Context:
                        stack.Push(this[expression.ReadOffset(false)]);
                        break;
                    case SerialDataFunction.Const0:
                        stack.Push(0);
                        break;
                    case SerialDataFunction.Const1:
                        stack.Push(1);
                        break;
                    case SerialDataFunction.ConstInline:
                        stack.Push(expression.ReadDecimal(decimal.MinValue, decimal.MaxValue));
                        break;
                    case SerialDataFunction.ConstReference:
                        stack.Push(expression.ReadReader().ReadDecimal(decimal.MinValue, decimal.MaxValue));
                        break;
                    default:
                        // Value, Test, Regex and the other data functions need a value to look at;
                        // a when condition has none.
                        if (data == null)
                            throw new InternalErrorException();
                        stack.Push(data.Calculate(function, expression));
                        break;
                }
            }
        }

        private static bool Compare(SerialDataFunction function, decimal left, decimal right)
        {
            switch (function)
            {
                case SerialDataFunction.And:
                    return left != 0 && right != 0;
                case SerialDataFunction.Or:
                    return left != 0 || right != 0;
                case SerialDataFunction.Equal:
                    return left == right;
                case SerialDataFunction.NotEqual:
                    return left != right;
                case SerialDataFunction.Greater:
                    return left > right;
                case SerialDataFunction.GreaterOrEqual:
                    return left >= right;
                case SerialDataFunction.Less:
                    return left < right;
                default:
                    return left <= right;
            }
        }
    }
}
