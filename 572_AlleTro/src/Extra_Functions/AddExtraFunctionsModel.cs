/*
 * Sets up a tree-table model for choosing extra functions for each machine module. It has one name
 * column with a text-box editor, followed by three check-box columns for reading inputs, writing
 * outputs and multi-task calls. The constructor fixes the column layout, and Init then fills the
 * tree with one root node per module.
 */
using PELTELOR.ElreVia.Controls.Controls;

using AlleTro.Import_Export_MM;
using AlleTro.Properties;

using System.Collections.Generic;
using System.Windows.Forms;

namespace AlleTro.Extra_Functions
{
    class AddExtraFunctionsModel : AbstractTreeTableModel
    {
        private List<ExtraFunctionsTreeTableNode> _extraFunctionsList = new List<ExtraFunctionsTreeTableNode>();
        /// <summary>
        /// Columns are added in display order: the name comes first, then read inputs, write
        /// outputs and multi-task calls.
        /// </summary>
        public AddExtraFunctionsModel()
        {
            UnderlyingModel.AddColumn(Resources.ColumnName
                                         , HorizontalAlignment.Left
                                         , LabelTreeTableViewRenderer.NormalString
                                         , TextBoxTreeTableViewEditor.TextBox
                                         , true);
            UnderlyingModel.AddColumn(Resources.ReadInputs
                                         , HorizontalAlignment.Left
                                         , CheckBoxTreeTableViewRenderer.CheckBox
                                         , CheckBoxTreeTableViewEditor.CheckBox
                                         , true);
            UnderlyingModel.AddColumn(Resources.WriteOutputs
                                         , HorizontalAlignment.Left
                                         , CheckBoxTreeTableViewRenderer.CheckBox
                                         , CheckBoxTreeTableViewEditor.CheckBox
                                         , true);
            UnderlyingModel.AddColumn(Resources.MultiTaskCalls
                                         , HorizontalAlignment.Left
                                         , CheckBoxTreeTableViewRenderer.CheckBox
                                         , CheckBoxTreeTableViewEditor.CheckBox
                                         , true);
        }

        /// <summary>
        /// Adds one root node per module in list order without clearing existing roots, so calling
        /// it twice lists each module twice. An empty list leaves the tree empty, and a null list
        /// throws in the foreach.
        /// </summary>
        internal void Init(List<MachineModule> machineModules)
        {
            foreach (MachineModule mm in machineModules)
            {
                UnderlyingModel.AddRootNode(new ExtraFunctionsTreeTableNode(this, mm));
            }
        }
    }
}
