using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The signature look-ups of the type nodes (BasicTypeNode's enumerations, the visualization node's referenced
    /// visualization, the type tree generator's structures). Written from its callers: a name is looked up in the
    /// precompile contexts of all applications and libraries, the first signature found is the one.
    /// </summary>
    internal static class LanguageModelUtilities
    {
        public static ISignature FindSignatureGlobally(string stName)
        {
            if (string.IsNullOrEmpty(stName))
                return null;
            ILanguageModelManager21 languageModelManager = APEnvironment.LanguageModelMgr as ILanguageModelManager21;
            if (languageModelManager == null)
                return null;
            foreach (IPreCompileContext context in languageModelManager.AllPreCompileContexts(true, true))
            {
                ISignature signature = context.GetSignature(stName);
                if (signature != null)
                    return signature;
            }
            return null;
        }

        /// <summary>
        /// The structure's signature for the element of the given library; the contexts carry no library id the
        /// name could be narrowed by, so the library's context is one of those searched.
        /// </summary>
        public static ISignature FindSignature(string stName, string stLibraryId)
        {
            return FindSignatureGlobally(stName);
        }
    }
}
