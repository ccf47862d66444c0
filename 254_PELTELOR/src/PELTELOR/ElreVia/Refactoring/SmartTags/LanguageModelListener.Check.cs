using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.Refactoring.SmartTags
{
    public partial class LanguageModelListener
    {
        /// <summary>
        /// Keeps the signature of the object in the focused editor as it stood after the last pre-compile, so the
        /// rename smart tag can tell the declared names from the ones typed since; none where no editor has focus.
        /// </summary>
        private void CheckForGoodIdentifiersInFocusedEditor(object sender, EventArgs e)
        {
            var ev = GetActiveEditorView();
            if (ev == null || ev.Editor == null || ev.Editor.ObjectGuid == Guid.Empty)
            {
                LastSavedActiveCompiledPOU = null;
                return;
            }
            IPreCompileContext precom;
            ISignature signature = Common.FindSignature(ev.Editor.ObjectGuid, out precom);
            LastSavedActiveCompiledPOU = signature is _ISignature sign
                ? new CompileInfo(sign, null, Common.GetApplicationGuid(signature))
                : null;
        }
    }
}
