/*
 * Supplies a modeless cam editor for objects whose type is exactly CamTrack, opening a
 * CamEditorView in the DynamicSizedCam mode. Before building the view, Create writes the three
 * static CamEditorDefinitions flags, which every factory in this namespace sets to the same
 * values.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

    [TypeGuid("{0C3EFFCF-E08F-4C45-9083-40A657E7159A}")]
    public class CamTrackEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Loaded once when the type is initialised and returned for both the small and the large
        /// icon.
        /// </summary>
        private static readonly Icon image = Resources.CamTrack_16x16;

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Only an exact CamTrack type matches; subclasses and the embedded types are ignored.
            return objectType == typeof(CamTrack);
        }

        public string Name
        {
            get { return CamEditorDefinitions.CamEditorName; }
        }

        public string Description
        {
            get { return "Lanrovel " + CamEditorDefinitions.CamEditorName + " Factory."; }
        }

        public Icon SmallIcon
        {
            get { return CamTrackEditorFactory.image; }
        }

        public Icon LargeIcon
        {
            get { return CamTrackEditorFactory.image; }
        }

        public IEditorView Create()
        {
            CamEditorDefinitions.IsWorksheetManagementExternal = true;
            CamEditorDefinitions.IsStandardCommandButtonVisible = false;
            CamEditorDefinitions.IsDebugModeActive = false;
            return new CamEditorView(MotionObjectType.DynamicSizedCam);
        }
    }
}
