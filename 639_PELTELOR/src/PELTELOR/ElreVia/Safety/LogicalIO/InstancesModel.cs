/*
 * Flat two-column model (name, type) that lists the mapping object's stack first and then each of
 * its instances as separate root rows.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class InstancesModel : AbstractTreeTableModel
    {
        SafetyMappingPage _editor;

        public InstancesModel(SafetyMappingPage editor)
        {
            _editor = editor;

            UnderlyingModel.AddColumn(StringsSafety.InstancesHeaderName, System.Windows.Forms.HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor());
            UnderlyingModel.AddColumn(StringsSafety.InstancesHeaderType, System.Windows.Forms.HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor());
        }


        /// <summary>
        /// Rebuilds from scratch on every call. The stack row is always row 0, and instances follow
        /// in list order.
        /// </summary>
        internal void Refill()
        {
            UnderlyingModel.ClearRootNodes();

            ISafetyMappingObject safMap = _editor.Object;

            InstancesNode rootNode = new InstancesNode(safMap.StackName, safMap.StackType);
            UnderlyingModel.AddRootNode(rootNode);

            // Instance names and types are paired by index, so both lists must have the same
            // length.
            System.Diagnostics.Debug.Assert(safMap.InstanceTypes.Count == safMap.InstanceNames.Count);

            for (int i = 0; i < safMap.InstanceTypes.Count; i++)
            {
                rootNode = new InstancesNode(safMap.InstanceNames[i], safMap.InstanceTypes[i]);
                UnderlyingModel.AddRootNode(rootNode);
            }
        }
    }
}
