/*
 * Expandable converter that always accepts string as a target and hands every conversion to
 * ExpandableObjectConverter unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace PanelDefinition2
{
    public class CExpandableObjectConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(
               ITypeDescriptorContext context, Type destinationType)
        {
            // Reports string support without looking at the value; the base ConvertTo produces the
            // text.
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
