namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized condition.
    /// </summary>
    internal struct SerialMetaBool : ISerialAttributesLoader
    {
        /// <summary>
        /// This holds the context condition read as an offset. Bool is a scalar with multiplicity
        /// 0, like enum and int.
        /// </summary>
        private readonly int when;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaBool"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaBool(SerialReader reader)
        {
            this.when = reader.ReadOffset(true);
        }

        /// <summary>
        /// Gets the identifier of the context on which this condition is based.
        /// </summary>
        internal int WhenIdentifier
        {
            get { return this.when; }
        }

        public void LoadAttributes(SerialDriver driver, Attributes attributes)
        {}

        public string GetType(SerialDriver driver)
        {
            return "bool";
        }

        public int GetMultiplicity(SerialDriver driver)
        {
            return 0;
        }
    }
}
