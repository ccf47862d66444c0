/*
 * Wraps the Common-built move-selected-node-up command, so the base class can list, enable and run
 * it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{679113DB-C727-49E1-B64B-D57A3A859084}")]
    public class CreateMoveSelectedNodeUpHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateMoveSelectedNodeUpHierarchicalPropertiesEditorCommand()
            : base(Common.CreateMoveSelectedNodeUpHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {
            get
            {
                // 30107 makes move-up precede move-down (30108).
                return 30107;
            }
        }
    }
}
