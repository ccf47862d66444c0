/*
 * Supplies a modeless cam editor for objects whose type is exactly TappetRef, used by the platform
 * through AcceptsObjectType, the display properties and Create. Create first sets the three static
 * CamEditorDefinitions flags shared with the other factories, then returns a CamEditorView in
 * TappetRef mode.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

    [TypeGuid("{3C17E6DE-6492-4FA0-8641-AF00E5F70617}")]
    public class TappetRefEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory members

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Exact type match only; a subclass of TappetRef is rejected and embeddedObjectTypes
            // is not examined.
            return objectType == typeof(TappetRef);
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
            // The same 16x16 icon serves as both the small and the large icon.
            get { return Resources.TappetRef_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.TappetRef_16x16; }
        }

        public IEditorView Create()
        {
            CamEditorDefinitions.IsWorksheetManagementExternal = true;
            CamEditorDefinitions.IsStandardCommandButtonVisible = false;
            CamEditorDefinitions.IsDebugModeActive = false;
            return new CamEditorView(MotionObjectType.TappetRef);
        }

        #endregion
    }
}
