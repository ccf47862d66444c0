/*
 * Wraps the Common-built move-selected-node-down command, so the base class can list, enable and
 * run it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{C134F926-0E71-4A02-ABDF-B4F52A6AEBFB}")]
    public class CreateMoveSelectedNodeDownHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateMoveSelectedNodeDownHierarchicalPropertiesEditorCommand()
            : base(Common.CreateMoveSelectedNodeDownHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30108 puts move-down directly after move-up (30107) and before add-description
                // (30109).
                return 30108;
            }
        }
    }
}
