using System;
using PanelDefinition;

namespace Validation
{
    /// <summary>
    /// Checks of one NX model, run after the common NX checks (NXCommonValidation). An NX model
    /// takes a value only when it fits the object's own restriction (range, list, pattern).
    /// </summary>
    public class NXModelValidation
    {
        protected NXModelValidation()
        {
        }

        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            if (obj == null || !obj.IsSimple)
                return true;
            return obj.Validate(obj.Value);
        }
    }

    /// <summary>NX-8E (panel type 103).</summary>
    public class NX8EValidation : NXModelValidation
    {
        protected NX8EValidation()
        {
        }
    }

    /// <summary>NX-8 V2 (panel types 110 and 140).</summary>
    public class NX8V2Validation : NXModelValidation
    {
        protected NX8V2Validation()
        {
        }
    }

    /// <summary>NX-6 V2 (panel type 115).</summary>
    public class NX6V2Validation : NXModelValidation
    {
        protected NX6V2Validation()
        {
        }
    }

    /// <summary>NX-4 V2 (panel type 120).</summary>
    public class NX4V2Validation : NXModelValidation
    {
        protected NX4V2Validation()
        {
        }
    }

    /// <summary>NX-8 (panel type 125).</summary>
    public class NX8Validation : NXModelValidation
    {
        protected NX8Validation()
        {
        }
    }

    /// <summary>NX-6 (panel type 130).</summary>
    public class NX6Validation : NXModelValidation
    {
        protected NX6Validation()
        {
        }
    }

    /// <summary>NX-4 (panel type 135).</summary>
    public class NX4Validation : NXModelValidation
    {
        protected NX4Validation()
        {
        }
    }
}
