/*
 * Wraps the Common-built add-description-node command, so the base class can list, enable and run
 * it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{7A623A03-98D2-4EF7-B5FB-9EEFF957FFDF}")]
    public class CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30109 is the highest ordinal among these editor commands, so it sorts last of
                // them.
                return 30109;
            }
        }
    }
}
