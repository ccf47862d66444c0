/*
 * Fixed XML namespaces, each built once from a string, for forming qualified names with the +
 * operator.
 */
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    [SuppressMessage("Automation Platform", "AP0017:AvoidImplementationsInInterfaceComponents", Justification = "Helper class for every user of the the interface")]
    [ReleasedClass]
    public static class IecXchangeNamespaces
    {
        /// <summary>
        /// XNamespace compares the exact text, so any change here stops existing names from
        /// matching.
        /// </summary>
        public static readonly XNamespace NS_DEFAULT = "www.iec.ch/public/TC65SC65BWG7TF10";
        /// <summary>
        /// The standard schema-instance namespace, used for xsi attributes such as type.
        /// </summary>
        public static readonly XNamespace NS_XSI = "http://www.w3.org/2001/XMLSchema-instance";
        public static readonly XNamespace NS_ELREVIA_IECXCHANGE = "www.elrevia.com/iecxchange";
    }
}
