/*
 * Wraps the Common-built add-standard-property-node command, so the base class can list, enable
 * and run it in the hierarchical properties editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{A2553123-9297-484F-9F1B-487A8966838F}")]
    public class CreateAddStandardPropertyNodeHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddStandardPropertyNodeHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddStandardPropertyNodeHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30105 sorts it after the two category commands and before add-all (30106).
                return 30105;
            }
        }
    }
}
