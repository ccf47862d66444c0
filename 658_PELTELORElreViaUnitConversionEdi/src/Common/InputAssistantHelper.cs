/*
 * Builds the input-assistant and IntelliSense category arrays that the condition text boxes are
 * set up with. Each getter creates new category objects through APEnvironment on every access, so
 * callers never share instances. The numeric-limit input assistant registers a callback that hides
 * some variables. Its IntelliSense counterpart builds the same kind of category without that
 * callback. The languages array joins the languages found in the project with those found in
 * libraries.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.UnitConversionEditor.Common
{
    static class InputAssistantHelper
    {
        internal static IInputAssistantCategory[] NumericLimitExpressionInputAssistant
        {
            get
            {
                IInputAssistantCategory[] set = new IInputAssistantCategory[1];

                IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
                // The callback is called for each candidate variable, and returning false keeps
                // that variable out of the assistant list.
                category.CallbackVariable = new AcceptVariableEventHandler(OnNumericVariableInputAssistantCallback);
                set[0] = category;

                return set;
            }
        }

        internal static IInputAssistantCategory[] NumericLimitExpressionIntelliSense
        {
            get
            {
                IInputAssistantCategory[] set = new IInputAssistantCategory[1];

                // No callback is set here, so IntelliSense offers variables without the
                // hidden-variable filter used by the input assistant above.
                IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
                set[0] = category;

                return set;
            }
        }


        internal static IInputAssistantCategory[] LanguagesExpressionIntelliSense
        {
            get
            {
                IInputAssistantCategory[] set = new IInputAssistantCategory[2];
                set[0] = APEnvironment.CreateAvailableLanguagesInProjectInputAssistantCategory();
                set[1] = APEnvironment.CreateAvailableLanguagesInLibrariesInputAssistantCategory();
    
                return set;
            }
        }




        private static bool OnNumericVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // The variable's own signature is resolved first, because the hidden check needs the
            // signature that declares it; the cast to ISignature6 throws if that signature does
            // not implement it.
            ISignature sigVar = Utilities.GetSignatureForVariable(signature, variable);
            if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)sigVar, variable, GUIHidingFlags.lmDontShowAsAssistant))
                return false;
            return true;
        }
    }
}
