/*
 * Wraps the Common-built add-child-node command, so the base class can list, enable and run it in
 * the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{FC5FED8C-A347-4BDF-8DB6-EA2E0F501A09}")]
    public class CreateAddChildNodeHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddChildNodeHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddChildNodeHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30102 sorts it directly after the plain add-node command (30101).
                return 30102;
            }
        }
    }
}
