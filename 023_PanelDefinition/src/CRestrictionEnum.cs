namespace PanelDefinition {
    /// <summary>This actually implements the "Enumerated" value restriction type</summary>
    internal class CRestrictionEnum:CEnumeratedPairs {
        /// <summary>
        /// Adds nothing to CEnumeratedPairs beyond forwarding the type name and data type.
        /// </summary>
        public CRestrictionEnum( string typeName, string dataType ):base( typeName, dataType ){}
    }
}
