// Written from its callers (the table's data variable evaluator, 663, and the native element type generator, 666): the
// type text of a variable, qualified in the context that reads it.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace VisuUtilities
{
    internal static class QualifiedTypeTextCreator
    {
        /// <summary>
        /// The text of the variable's type. A user type that the variable's library declares (libPCC) is named with
        /// that library's namespace, or else with the namespace the variable was reached through (stNamespace), so
        /// that the application (appPCC) finds it; an elementary or already qualified type stays as it is, and so does
        /// a user type of the application itself.
        /// </summary>
        public static string GetQualifiedTypeText(IType type, ISignature sign, IPreCompileContext libPCC, IPreCompileContext appPCC, IScanner scanner, string stNamespace)
        {
            if (type == null)
                return string.Empty;
            string stType = type.ToString();
            if (!(type is IUserdefType) || stType.IndexOf('.') >= 0 || libPCC == null || ReferenceEquals(libPCC, appPCC))
                return stType;
            if (libPCC.GetSignature(stType) == null)
                return stType;
            string stPrefix = !string.IsNullOrEmpty(libPCC.Namespace) ? libPCC.Namespace : stNamespace;
            return string.IsNullOrEmpty(stPrefix) ? stType : stPrefix + "." + stType;
        }
    }
}
