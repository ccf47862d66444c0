/*
 * Supplies a modeless cam editor for objects whose type is exactly TrackGroup, opening a
 * CamEditorView in CamGroup mode. Its Create sets the static CamEditorDefinitions flags, shared
 * across the factories, before constructing the view.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

    [TypeGuid("{9141B54C-1CAB-4F60-805B-60D8A03AC3C6}")]
    public class TrackGroupEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory members

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Exact match only: a subclass of TrackGroup is not accepted, and embeddedObjectTypes
            // is ignored.
            return objectType == typeof(TrackGroup);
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
            get { return Resources.TrackGroup_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.TrackGroup_16x16; }
        }

        public IEditorView Create()
        {
            CamEditorDefinitions.IsWorksheetManagementExternal = true;
            CamEditorDefinitions.IsStandardCommandButtonVisible = false;
            CamEditorDefinitions.IsDebugModeActive = false;
            // The group object is edited through the CamGroup motion object type; the other
            // factories pass CamRef, TappetRef or a dynamic-sized type instead.
            return new CamEditorView(MotionObjectType.CamGroup);
        }

        #endregion
    }
}
