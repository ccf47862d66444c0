using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    /// <summary>
    /// Reason to implement PlugInFacade file again in CamEditor. Actually, these will be same, but some editors are using this singleton object and when we set the name spaces to the ones from contracts package, this map will not contain the views and the editors will not be displayed.
    /// Although the type list contains the types from the editor contracts projects but not these implementation packages. This is the reason, we havey to overwrite the package here such that the editor will display correctly.
    /// </summary>
    public class CamPlugInFacade : PlugInFacade
    {
        private static CamPlugInFacade instance;

        /// <summary>
        /// Created on first access and reused afterwards, so every caller of Instance shares the
        /// same facade and its editor and view map.
        /// </summary>
        public static CamPlugInFacade Instance => instance ?? (instance = new CamPlugInFacade());

        public override void ResetReloadedEditorsList()
        {
            // The reset is handed on to Common rather than done by this facade.
            Common.ResetReloadedEditorsList();
        }
    }
}
