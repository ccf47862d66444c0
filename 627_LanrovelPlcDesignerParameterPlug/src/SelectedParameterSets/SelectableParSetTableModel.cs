/*
 * This model backs a tree table for editing a device's list of selectable parameter sets. Init
 * must run first: it loads the stored configuration through the control, falls back to a single
 * default set, adds three columns and one root node per set, and each node holds its list index.
 * Adding and deleting keep the list and the root nodes aligned by index. Every change is
 * serialized to a string and written back through the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets
{
    internal class SelectableParSetTableModel : AbstractTreeTableModel
    {
        private SelectableParSetCtrl selectableParSetCtrl;

        /// <summary>
        /// Root node i shows SelectableParSets[i], so the order of the list and the order of the
        /// root nodes must stay identical.
        /// </summary>
        public List<SelectableParSetData> SelectableParSets;

        /// <summary>
        /// The limit is checked only in AddNewParSet; Init loads however many sets are stored.
        /// </summary>
        private int maxCountParSets = 5;

        public void Init(SelectableParSetCtrl selParSetCtrl)
        {
            selectableParSetCtrl = selParSetCtrl;
            SelectableParSets = SelectedParSetsHelper.LoadSelParSetData(selParSetCtrl.GetSelParSetConfigurationParameterValue());
            // When the loader returns null, one default entry with index 0 and number 0 is used.
            if (SelectableParSets == null)
            {
                // Configure the existing entry named PS 0
                SelectableParSets = new List<SelectableParSetData>() { new SelectableParSetData(0, 0, Properties.Resources.SelPmsDefaultNamePs0) };
            }
            
            UnderlyingModel.AddColumn("", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Properties.Resources.SelPmsColumn1, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Properties.Resources.SelPmsColumn2, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, true);

            for (int rowIndex = 0; rowIndex < SelectableParSets.Count; rowIndex++)
            {
                UnderlyingModel.AddRootNode(new SelectableParSetTableNode(this, rowIndex));
            }
        }

        public bool AddNewParSet()
        {
            if (SelectableParSets.Count >= maxCountParSets)
            {
                APEnvironment.Engine.MessageService.Error(
                    string.Format(Properties.Resources.SelPmsMaxPsCountReached, maxCountParSets));
                return false;
            }

            // The next number is the highest used number plus 1. The appended 0 makes an empty
            // list yield 1. Example: numbers 0 and 3 give 4.
            int max = SelectableParSets.Select(selParSet => { return selParSet.Number; }).Concat(new[] { 0 }).Max() + 1;
            // Past 255, the smallest unused number from 0 to 255 is taken instead. Example:
            // numbers 0 and 255 give 256, so 1 is chosen. With at most 5 sets, a free number
            // always exists.
            if (max > 255)
            {
                max = 255;
                // Try to get a free number
                HashSet<int> usedNumbers = new HashSet<int>(SelectableParSets.Count);
                foreach (SelectableParSetData selParSet in SelectableParSets)
                {
                    usedNumbers.Add(selParSet.Number);
                }

                for (int candidate = 0; candidate <= 255; candidate++)
                {
                    if (!usedNumbers.Contains(candidate))
                    {
                        max = candidate;
                        break;
                    }
                }
            }

            // The first argument is the new entry's position, which is the count before it is
            // added.
            SelectableParSets.Add(new SelectableParSetData(SelectableParSets.Count, max,
                string.Format(Properties.Resources.SelPmsNewDefaultName, max)));
            UnderlyingModel.AddRootNode(new SelectableParSetTableNode(this, SelectableParSets.Count - 1));
            Save();
            return true;
        }

        public void DeleteParSet(int index)
        {
            // An index at or past the end is ignored.
            if (index >= SelectableParSets.Count)
            {
                return;
            }

            SelectableParSets.RemoveAt(index);
            UnderlyingModel.RemoveRootNode(index);

            // Update indexes of remaining nodes, so that the nodes can still be updated
            for (int nodeIndex = index; nodeIndex < SelectableParSets.Count; nodeIndex++)
            {
                // Nodes after the removed one shift down a place, so each Index is decreased to
                // keep node i pointing at list entry i. Example: deleting 1 of 4 turns the nodes
                // at 2 and 3 into 1 and 2.
                SelectableParSetTableNode node = UnderlyingModel.Sentinel.GetChild(nodeIndex) as SelectableParSetTableNode;
                if (node != null)
                {
                    node.Index--;
                }
            }

            // The event is raised on the sentinel with -1 so the whole tree is refreshed.
            RaiseStructureChanged(new TreeTableModelEventArgs(UnderlyingModel.Sentinel, -1, null));
            Save();
        }

        public void RaiseValueChanged(TreeTableModelEventArgs e)
        {
            RaiseChanged(e);
        }

        public void Save()
        {
            selectableParSetCtrl.SaveSelParSetConfigurationParameterValue(CreateParameterValue());
        }

        public void SendModifyToLesTabpages(int parSetNumber, string displayText)
        {
            selectableParSetCtrl.SendModifyToLesTabpages(parSetNumber, displayText);
        }

        public Guid GuidDeviceObject
        {
            get { return selectableParSetCtrl.GuidDeviceObject; }
        }

        private string CreateParameterValue()
        {
            List<string> list = new List<string>();
            for (int i = 0; i < SelectableParSets.Count; i++)
            {
                if (i > 0)
                {
                    // Separates the individual pairs of values
                    list.Add("#@#");
                }

                SelectableParSetData selParSet = SelectableParSets[i];
                // The output is Number#@#Name pairs joined by #@#, and only Number and Name are
                // written. Example: sets (0, "A") and (4, "B") give "0#@#A#@#4#@#B".
                list.Add(selParSet.Number + "#@#" + selParSet.Name);
            }
            return string.Concat(list);
        }
    }
}
