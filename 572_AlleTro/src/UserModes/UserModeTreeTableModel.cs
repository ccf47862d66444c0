/*
 * Backs a flat table of user modes, where each number/name pair becomes a root row that can be
 * read back in row order after editing. Nodes call back into this model to raise change events and
 * to check names against their siblings through GetNodes.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.UserModes
{
    internal class UserModeTreeTableModel : AbstractTreeTableModel
    {
        public TreeTableView _tbv;
        /// <summary>
        /// Column 0 holds the mode number and column 1 the name, matching the indices the nodes use
        /// in GetValue, SetValue and IsEditable.
        /// </summary>
        internal UserModeTreeTableModel()
        {
            //Attach Columns
            UnderlyingModel.AddColumn("ModeNumber", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("ModeName", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Each call appends rows rather than replacing existing ones.
        /// </summary>
        internal void Init(List<KeyValuePair<int, string>> userModes, TreeTableView tbv)
        {
            foreach(KeyValuePair<int, string> pair in userModes)
            {
                base.UnderlyingModel.AddRootNode(new UserModeTreeTableNode(pair.Key, pair.Value, this));
            }
            _tbv = tbv;
        }

        internal List<KeyValuePair<int, string>> GetNodes()
        {
            List<KeyValuePair<int, string>> retValue = new List<KeyValuePair<int, string>>();
            // Reads each node's current name, so accepted edits are included.
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                UserModeTreeTableNode node = UnderlyingModel.Sentinel.GetChild(i) as UserModeTreeTableNode;
                retValue.Add(new KeyValuePair<int, string>(node.ModeNumber, node.ModeName));
            }

            return retValue;
        }

    }
}
