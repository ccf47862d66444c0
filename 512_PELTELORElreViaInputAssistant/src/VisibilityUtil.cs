using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{   // used parameter GUIHidingFlags.Intellisense
    internal static class VisibilityUtil
    {
        /// <summary>
        /// Checks if a POU Interface is hidden
        /// </summary>
        /// <param name="signature">The POU signature</param>
        /// <param name="flags">The GUIHidingFlag for which the signature hiding should be checked.</param>
        /// <returns>false if the signature should not be hidden.</returns>
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsHiddenSignature((ISignature6)signature, flags);
        }

        /// <summary>
        /// Checks if a Variable is hidden
        /// </summary>
        /// <param name="signature">The PouSignature which could have hidden Variables</param>
        /// <param name="var">The variable</param>
        /// <param name="flags">The GUIHidingFlag for which the variable hiding should be checked.</param>
        /// <returns>false if the variable should not be hidden.</returns>
        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
        {
            // With a signature, the attributes declared on that POU are checked. Without one, only
            // constant-ness decides.
            if (signature != null)
            {   // checks hidden attributes, e.g. for FB_init
                return APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)signature, var, flags);
            }
            else
            {   // checks only for CONSTANT and CONST
                return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsHiddenVariable(var, flags);
            }
        }

        /// <summary>
        /// Checks if a Variable is hidden
        /// </summary>
        /// <param name="signature">The PouSignature which could have hidden Variables</param>
        /// <param name="var">The variable</param>
        /// <param name="flags">The GUIHidingFlag for which the variable hiding should be checked.</param>
        /// <returns>false if the variable should not be hidden.</returns>
        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags, ISignature signCurrent)
        {
            if (signature != null)
            {
                // checks hidden attributes, e.g. for FB_init
                ILanguageModelManager24 lmMgr24 = APEnvironment.LanguageModelMgr as ILanguageModelManager24;
                // The as-cast gives null if the manager lacks ILanguageModelManager24, and this
                // call then throws NullReferenceException. signCurrent is passed on for the
                // visibility decision.
                return lmMgr24.IsHiddenVariable((ISignature6)signature, var, flags, signCurrent);
            }
            else
            {   // checks only for CONSTANT and CONST
                return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsHiddenVariable(var, flags);
            }
        }

    }
}
