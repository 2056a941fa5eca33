using System;
using System.Text;
using System.Threading;

namespace Ace.Communication
{
    /// <summary>
    /// Creates names for synchronization objects. This class is used in the infrastructure for
    /// communication channels between .NET clients and native code.
    /// </summary>
    internal sealed class NameGenerator
    {
        /// <summary>
        /// The prefix for the name.
        /// </summary>
        private readonly string prefix;

        /// <summary>
        /// This string makes sure the names generated in this instance differ from those of other instances and processes.
        /// </summary>
        private readonly string unique = "_" + Guid.NewGuid().ToString("N") + "_";

        /// <summary>
        /// My instance count. This count is increased for each name generated.
        /// </summary>
        private int instanceCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameGenerator"/> class.
        /// </summary>
        /// <param name="prefix">The prefix to use for the generated names.</param>
        internal NameGenerator(string prefix)
        {
            this.prefix = prefix;
        }

        /// <summary>
        /// Creates a unique name made of the prefix, a random GUID and a counter,
        /// e.g. 'prefix_xxxx..._nr'.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        internal string GenerateName()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.prefix);
            stringBuilder.Append(this.unique);
            // The counter is incremented atomically, so concurrent callers get distinct numbers
            // starting at 1. For example, the name is the prefix, then "_", 32 hex digits, "_" and
            // "1".
            stringBuilder.Append(Interlocked.Increment(ref this.instanceCount));

            return stringBuilder.ToString();
        }
    }
}
