/*
 * Wraps the Common-built command that adds a category node as a child, so the base class can show,
 * enable and run it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{C611A160-F966-4461-B238-8735CFFCAE77}")]
    public class CreateAddCategoryNodeAsChildHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddCategoryNodeAsChildHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddCategoryNodeAsChildHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {
            get
            {
                // 30104 places it directly after the sibling add-category command (30103).
                return 30104;
            }
        }
    }
}
