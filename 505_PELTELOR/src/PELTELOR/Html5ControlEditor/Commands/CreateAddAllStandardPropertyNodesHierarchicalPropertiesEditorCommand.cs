/*
 * Wraps the add-all-standard-property-nodes command built by Common, so the shared base class can
 * show, enable and run it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{E82E57D2-AE8F-44F9-966A-2EFEA964041D}")]
    public class CreateAddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30106 sorts it after add-standard-property-node (30105) and before move-up
                // (30107).
                return 30106;
            }
        }
    }
}
