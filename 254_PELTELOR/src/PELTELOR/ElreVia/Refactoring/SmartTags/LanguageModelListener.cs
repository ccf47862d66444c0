using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring.SmartTags
{
    public partial class LanguageModelListener
    {
        /// <summary>
        /// Stays null until Create has run, so Singleton returns null before that.
        /// </summary>
        private static LanguageModelListener s_singleton;

        public static LanguageModelListener Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>
        /// Only the first call builds the instance; later calls return at once, so the event
        /// handlers are not subscribed a second time.
        /// </summary>
        public static void Create()
        {
            if (s_singleton != null) return;
            s_singleton = new LanguageModelListener();
        }

        private LanguageModelListener()
        {
            (APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileCheckerService).AfterPrecompileChecksDone += LanguageModelListener_AfterPrecompileCheckCode;
            // Active view changes are only followed when the frame is an IFrame18; otherwise only
            // precompile results trigger the check.
            var frame = APEnvironment.Engine.Frame as IFrame18;
            if (frame != null)
                frame.ActiveViewChanged += LanguageModelListener_ActiveViewChanged;
        }
        
        /// <summary>
        /// after code precompile was performed, backup this data, if this precompile was 
        /// the compile procedure sequence for the objects currently being edited, we may use the saved datas to improve the quality of our smart tag
        /// </summary>
        public CompileInfo LastSavedActiveCompiledPOU { get; set; } = null;

        /// <summary>
        /// Any failure clears LastSavedActiveCompiledPOU. The smart tag provider then offers no
        /// tags instead of working from stale compile data.
        /// </summary>
        private void LanguageModelListener_ActiveViewChanged(object sender, EventArgs e)
        {
            try
            {
                var ev = GetActiveEditorView();
                if (ev == null) return;
                if (ev.Editor == null) return;
                if (ev.Editor.ObjectGuid == Guid.Empty) return;

                var owningObj = APEnvironment.ObjectMgrUtilities.FindOwningObject(ev.Editor.ProjectHandle,
                    ev.Editor.ObjectGuid, typeof(ApplicationObject.IApplicationObject));
                var currentApp = owningObj == null
                    ? Guid.Empty
                    : owningObj.ObjectGuid;

                CheckForGoodIdentifiersInFocusedEditor(sender, e);
            }
            catch
            {
                LastSavedActiveCompiledPOU = null;
            }
        }

        /// <summary>
        /// Same failure rule as for view changes: an exception leaves no saved compile info.
        /// </summary>
        private void LanguageModelListener_AfterPrecompileCheckCode(object sender, CompileEventArgs e)
        {
            try
            {
                var lmm = (ILanguageModelManager21) APEnvironment.LanguageModelMgr;

                var prgs = lmm.GetPrecompileContext(e.ApplicationGuid);
                CheckForGoodIdentifiersInFocusedEditor(sender, e);
            }
            catch
            {
                LastSavedActiveCompiledPOU = null;
            }
        }

        /// <summary>
        /// Gets the active editor view
        /// </summary>
        /// <returns>active editor view, null if there is no active editor view</returns>
        public static IEditorView GetActiveEditorView()
        {
            // Frame may be null, in which case this returns null.
            var activeView = APEnvironment.Engine.Frame?.ActiveView;
            // A focused property view is mapped back to the editor that owns it, so hints follow
            // the code editor behind the property view.
            var propView = activeView as PropertyView.IPropertyViewEx4;
            if (propView != null && propView.ParentEditor != null)
                // go from the property view to its delegate
                activeView = propView.ParentEditor;

            return activeView as IEditorView;
        }
    }
}
