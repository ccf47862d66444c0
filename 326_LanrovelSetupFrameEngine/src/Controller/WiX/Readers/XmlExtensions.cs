/*
 * Lenient attribute readers for XElement that return a default instead of throwing on a null
 * element or a missing attribute. A bit is true only for "yes" in any casing. Numbers that are
 * missing or fail to parse become 0.
 */
using System;
using System.Xml.Linq;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    public static class XmlExtensions
    {
        private const string YesValue = "yes";

        public static bool GetAttributeAsBit(this XElement e, string attributeName)
        {
            var attributeValue = e?.Attribute(attributeName)?.Value ?? "";
            return attributeValue.Equals(YesValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public static int GetAttributeAsInt(this XElement e, string attributeName)
        {
            int result;
            // TryParse uses integer number styles, so values such as "1,000" or "2.5" fail and
            // give 0.
            return int.TryParse(e?.Attribute(attributeName)?.Value, out result)
                       ? result
                       : 0;
        }

        public static long GetAttributeAsLong(this XElement e, string attributeName)
        {
            long result;
            return long.TryParse(e?.Attribute(attributeName)?.Value, out result)
                       ? result
                       : 0;
        }
    } // class
}
