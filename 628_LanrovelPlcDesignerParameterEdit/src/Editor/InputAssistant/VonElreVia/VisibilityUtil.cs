/*
 * Asks the host's pre-compile service whether a signature or a variable is hidden in the GUI under
 * the given flags, and returns its answer unchanged; the two variable overloads give the same
 * result.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    #region VisibilityUtil

    static class VisibilityUtil
    {
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return APEnvironment.LMServiceProvider.PreCompileService.IsHiddenSignature(signature, flags);
        }
        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
        {
            if (signature != null)
            {
                // A non-null signature must implement ISignature6, or this cast throws
                // InvalidCastException.
                return APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable((ISignature6)signature, var, flags);
            }
            // A variable without a signature is still checked, with null in place of the
            // signature.
            return APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable(null, var, flags);
        }
        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags, ISignature signCurrent)
        {
            if (signature != null)
            {
                // The host's service decides without the current signature.
                return APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable((ISignature6)signature, var, flags);
            }
            return APEnvironment.LMServiceProvider.PreCompileService.IsHiddenVariable(null, var, flags);
        }
    }
    #endregion
}
