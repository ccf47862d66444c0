/*
 * Supplies a modeless cam editor for objects whose type is exactly TappetTrack, returning a
 * CamEditorView in the DynamicSizedTappet mode. Create writes the shared static
 * CamEditorDefinitions flags to the same values as the other factories before constructing the
 * view.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

    [TypeGuid("{C910D3B6-A77E-463D-94C5-60928E28E7F3}")]
    public class TappetTrackEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Loaded once at type initialisation and returned for both icon sizes.
        /// </summary>
        private static Icon image = Resources.TappetTrack_16x16;

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Exact type comparison; subclasses and the embedded types play no part.
            return objectType == typeof(TappetTrack);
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
            get { return TappetTrackEditorFactory.image; }
        }

        public Icon LargeIcon
        {
            get { return TappetTrackEditorFactory.image; }
        }

        public IEditorView Create()
        {
            // These statics are process-wide, so whichever factory last ran Create sets their
            // values; all factories here write the same three.
            CamEditorDefinitions.IsWorksheetManagementExternal = true;
            CamEditorDefinitions.IsStandardCommandButtonVisible = false;
            CamEditorDefinitions.IsDebugModeActive = false;
            return new CamEditorView(MotionObjectType.DynamicSizedTappet);
        }
    }
}
