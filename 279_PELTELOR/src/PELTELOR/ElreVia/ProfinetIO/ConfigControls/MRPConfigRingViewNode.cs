/*
 * Represents one MRP domain row in the ring view, reading from and writing to an MRPDomainItem and
 * reporting each edit to the controller. Column 0 shows the index, column 1 the enabled flag and
 * column 2 the decoded domain name, and only columns 1 and 2 are editable. InstanceNodes holds the
 * domain's member rows built by MRPConfigControl.DisplayData, which move into the node view when
 * this row is selected.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// corresponds to MRP-Group
    /// </summary>
    class MRPConfigRingViewNode : AbstractTreeNode
    {
        internal MRPDomainItem DomainItem;

        internal List<MRPConfigInstanceViewNode> InstanceNodes { get; set; } = new List<MRPConfigInstanceViewNode>();
        private readonly MRPConfigController configController;

        public MRPConfigRingViewNode(
            MRPConfigController configController,
            MRPDomainItem domainItem,
            ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.configController = configController;
            DomainItem = domainItem;
        }

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // The format "{0,3}" right-aligns to width three, so index 7 shows as "  7".
                    return string.Format("{0,3}", DomainItem.index.ToString());
                case 1:
                    return DomainItem.enabled;
                case 2:
                    // A null or empty name shows a placeholder instead of decoding.
                    if (string.IsNullOrEmpty(DomainItem.name))
                    {
                        return "<MRP domain name>";
                    }
                    return FormatUtil.DecodeStationname(DomainItem.name);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Column 1 casts the value to bool, updates the item and the controller, redraws the row,
        /// then signals a change. Column 2 ignores values that are not strings or are empty, so the
        /// name cannot be cleared here; the name is stored encoded and decoded again by GetValue.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 1:
                    DomainItem.enabled = (bool)value;
                    configController.UpdateDomainEnabled(DomainItem);
                    // Passing the parent and this row's index redraws only this row.
                    this._model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    configController.ChangeIndication();
                    break;
                case 2:
                    if (value is string)
                    {
                        var newTextName = (string)value;
                        if (!string.IsNullOrEmpty(newTextName))
                        {
                            string plcOpenName = FormatUtil.EncodeStationname(newTextName);
                            DomainItem.name = plcOpenName;
                            this._model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                            configController.UpdateDomainName(DomainItem);
                            configController.ChangeIndication();
                        }
                    }
                    break;
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 1:
                    return true;
                case 2:
                    return true;
                default:
                    return false;
            }
        }
    }
}
