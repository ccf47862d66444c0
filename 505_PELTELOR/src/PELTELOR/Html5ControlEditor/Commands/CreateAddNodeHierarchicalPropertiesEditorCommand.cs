/*
 * Wraps the Common-built add-node command for the hierarchical properties editor; the base class
 * forwards name, enablement and execution to it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{63EBA148-76B1-4BF5-8F66-31B6D4221B67}")]
    public class CreateAddNodeHierarchicalPropertiesEditorCommand : HirarchicalPropertiesCommandsBase
    {
        public CreateAddNodeHierarchicalPropertiesEditorCommand()
            : base(Common.CreateAddNodeHierarchicalPropertiesEditorCommand())
        {
        }

        public override int Ordinal
        {   
            get
            {
                // 30101 is one above the base default of 30100 and the lowest here, so it sorts
                // first.
                return 30101;
            }
        }
    }
}
