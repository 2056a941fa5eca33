/*
 * Lists the two panel families, marked serializable so that their values can be stored.
 */
using System;
using System.Reflection;
using System.Resources;

namespace CommonObjects
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public enum PanelFamilyTypes { BRIVIREN, NX }
}
