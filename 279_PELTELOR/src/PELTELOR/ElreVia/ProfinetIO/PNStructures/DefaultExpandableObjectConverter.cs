/*
 * Makes a property expandable in a property grid while showing empty text beside it.
 */
using PELTELOR.ElreVia.Controls;
using System;
using System.ComponentModel;
using System.Security.Policy;
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class DefaultExpandableObjectConverter :ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports every destination type as supported, and ConvertTo answers each one with an
            // empty string whatever the value.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }
    }
}
