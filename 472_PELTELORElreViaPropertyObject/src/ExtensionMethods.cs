/*
 * Recognises signatures of property get and set accessor methods.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// Represents new extension functions that can be used on your object instances
    /// </summary>
    public static class ExtensionMethods
    {
        public static bool IsPropertyAccessorMethod(this ISignature subsign)
        {
            // True only for a non-null fbaction signature that has the property attribute, lacks
            // the transition attribute and has a name starting with __set or __get in any case,
            // such as __GETValue; a null signature gives false without touching its members.
            bool isPropertyAccessor = (subsign != null)
                                &&
                                (subsign.POUType == Operator.fbaction)
                                && (subsign.HasAttribute("property")
                                && !subsign.HasAttribute("transition")
                                && (subsign.Name.StartsWith("__set", StringComparison.OrdinalIgnoreCase)
                                    || subsign.Name.StartsWith("__get", StringComparison.OrdinalIgnoreCase)));

            return isPropertyAccessor;
        }
    }
}
