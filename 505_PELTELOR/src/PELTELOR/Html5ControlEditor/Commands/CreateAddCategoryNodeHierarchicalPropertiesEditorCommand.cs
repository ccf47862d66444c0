/*
 * Wraps the Common-built add-category-node command, so the base class can list, enable and run it
 * in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{4D5FF687-3656-4977-9B0F-7859036B76C5}")]
    public class CreateAddCategoryNodeHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddCategoryNodeHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddCategoryNodeHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30103 sorts it after add-child-node (30102) and before add-category-as-child
                // (30104).
                return 30103;
            }
        }
    }
}
