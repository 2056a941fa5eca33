/*
 * Declares a contract for reading attributes, a type name and a multiplicity from a serial driver.
 */
using System;

namespace Ace.Messages
{
    internal interface ISerialAttributesLoader
    {
        void LoadAttributes(SerialDriver driver, Attributes attributes);
        String GetType(SerialDriver driver);
        int GetMultiplicity(SerialDriver driver);
    }
}
