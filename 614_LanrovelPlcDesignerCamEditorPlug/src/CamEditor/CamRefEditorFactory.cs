/*
 * Supplies the platform with a modeless cam editor for objects whose type is exactly CamRef. The
 * platform matches an object with AcceptsObjectType and reads the name, description and icons for
 * display. It then calls Create, which sets the shared static CamEditorDefinitions flags and opens
 * a CamEditorView in CamRef mode.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

    [TypeGuid("{ADCAA44D-F376-411A-A45F-4C7BC7909F62}")]
    public class CamRefEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory members

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Exact type comparison: a subclass of CamRef is not accepted, and the embedded types
            // are not consulted.
            return objectType == typeof(CamRef);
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
            get { return Resources.CamRef_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.CamRef_16x16; }
        }

        public IEditorView Create()
        {
            CamEditorDefinitions.IsWorksheetManagementExternal = true;
            CamEditorDefinitions.IsStandardCommandButtonVisible = false;
            CamEditorDefinitions.IsDebugModeActive = false;
            return new CamEditorView(MotionObjectType.CamRef);
        }

        #endregion
    }
}
