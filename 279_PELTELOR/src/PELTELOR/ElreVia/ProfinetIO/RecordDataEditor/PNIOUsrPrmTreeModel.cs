/*
 * Builds and maintains a tree-table model of submodule record-data parameters for an editor view.
 * DisplayRecordData pairs description submodules with configured ones by subslot, and their
 * records by index. It asks CreateRecordDataNode for one group node per shown record. That node
 * either follows the record's menu structure recursively or lists its visible parameter references
 * flat. The summed record length is published through DataLength. Two lists, rebuilt on every
 * display, hold the created group and parameter nodes; GetUsrPrm lookups, SetDefaults and
 * UpdateValues work on them afterwards. LoadData and SaveData forward to Controller, which must be
 * assigned before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.DeviceEditor.Views.General;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Import;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject.UnitConversion;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class PNIOUsrPrmTreeModel : AbstractTreeTableModel, IParameterDataModel, INotifyPropertyChanged
    {
        private UserParameterController controller;

        internal UserParameterController Controller
        {
            get { return controller; }
            set { controller = value; }
        }
        private uint _dataLength;
        private bool _symbolic = true;


        private readonly List<UsrPrmNode> userPrmNodes = new List<UsrPrmNode>();
        private readonly List<UsrPrmGroupNode> userPrmGroupNodes = new List<UsrPrmGroupNode>();

        /// <summary>
        /// Profile configuration IDs that CheckReload treats as reload triggers, next to the slave,
        /// module and record-data parameter IDs.
        /// </summary>
        readonly Int32 paramID_IOLinkDownload = ParamIDFactory.CreateProfileConfigID(1, 1);
        readonly Int32 paramID_IOLinkAdjust = ParamIDFactory.CreateProfileConfigID(1, 2);

        public PNIOUsrPrmTreeModel()
        {
            CreateColumns();
        }

        /// <summary>
        /// Rebuilds the column set from the current ColumnConfig. Columns are added in a fixed
        /// order, and each one only when its key is enabled, so column positions shift when earlier
        /// columns are disabled. Only the value column uses DataRefCellEditor and passes true as
        /// the last argument.
        /// </summary>
        internal void CreateColumns()
        {
            int columns = base.UnderlyingModel.ColumnCount;
            // Removal runs from the highest index down so that removing one column does not shift
            // the indices still to be removed.
            for (int i = columns - 1; i >= 0; --i)
            {
                base.UnderlyingModel.RemoveColumn(i);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.NAME))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ParameterColumn, HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.VALUE))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ValueColumn, HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), new DataRefCellEditor(), true);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.DATATYPE))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DataTypeColumn, HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.INDEX))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_IndexColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.BYTEOFFSET))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ByteOffsetColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.BITOFFSET))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_BitOffsetColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.BITLENGTH))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_BitLengthColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.DEFAULT))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DefaultValueColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.ALLOWEDVALUE))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ValueRangeColumn, HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.DESCRIPTION))
            {
                base.UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DescriptionColumn, HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        #region IParameterDataModel Members

        /// <summary>
        /// The flag is only stored here; this class does not read it.
        /// </summary>
        public bool Symbolic
        {
            get
            {
                return _symbolic;
            }
            set
            {
                _symbolic = value;
            }
        }

        public uint DataLength
        {
            get { return _dataLength; }
            // Assigning raises a "DataLength" change, which NotifyPropertyChanged suppresses while
            // EnableEvents is false.
            private set 
            { 
                _dataLength = value;
                this.NotifyPropertyChanged("DataLength");
            }
        }

        /// <summary>
        /// Raises a structure change for the first root node only, and does nothing when the model
        /// has no root nodes.
        /// </summary>
        public void Invalidate()
        {            
            if (base.UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode child = base.UnderlyingModel.Sentinel.GetChild(0);
                // A root node may report the sentinel as its parent or none at all, so the index
                // is taken from whichever of the two is available.
                int index = child.Parent != null ? child.Parent.GetIndex(child) : base.UnderlyingModel.Sentinel.GetIndex(child);
                base.RaiseStructureChanged(new TreeTableModelEventArgs(null, index, child));
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the tree for several submodules. Clearing both node lists and the root nodes
        /// first keeps the lookups and bulk operations in step with what is displayed.
        /// </summary>
        internal void DisplayRecordData(ISO15745Profile gsd, List<Submodule> submodules, List<GsdSubmodule> gsdSubmodules)
        {
            userPrmNodes.Clear();
            userPrmGroupNodes.Clear();
            base.UnderlyingModel.ClearRootNodes();


            UInt32 recordDataLength = 0;
            // Add root records
            foreach (GsdSubmodule gsdSubmodule in gsdSubmodules)
            {
                // Find returns the first configured submodule with the same subslot; description
                // submodules with no configured counterpart add nothing to the tree or to the
                // length.
                Submodule submodule = submodules.Find(delegate(Submodule match)
                {
                    return match.subslotNumber == gsdSubmodule.subslotNumber;
                });

                if (submodule != null)
                {
                    //Add used record data
                    foreach (GsdRecordData gsdRecordData in gsdSubmodule.recordData)
                    {
                        RecordData recordData = submodule.recordData.Find(delegate(RecordData match)
                        {
                            return match.index == gsdRecordData.index;
                        });

                        if (recordData != null)
                        {
                            // The length is counted for every matched record, even one that is
                            // mapped logically or yields no node. For example, matched records of
                            // 10 and 6 bytes, one of them mapped logically, give DataLength 16 but
                            // only one group node.
                            recordDataLength += gsdRecordData.length;
                            if (!recordData.isMappedLogical)
                            {
                                UsrPrmGroupNode parent = CreateRecordDataNode(gsd, submodule, recordData, gsdRecordData);
                                if (parent != null)
                                {
                                    base.UnderlyingModel.AddRootNode(parent);
                                    userPrmGroupNodes.Add(parent);
                                }
                            }
                        }
                    }
                }
            }
            DataLength = recordDataLength;
        }

        /// <summary>
        /// Single-submodule variant: the same steps, but the two submodules are paired by the
        /// caller instead of by subslot.
        /// </summary>
        internal void DisplayRecordData(ISO15745Profile gsd, Submodule submodule, GsdSubmodule gsdSubmodule)
        {
            userPrmNodes.Clear();
            userPrmGroupNodes.Clear();
            base.UnderlyingModel.ClearRootNodes();
            UInt32 recordDataLength = 0;

            foreach (GsdRecordData gsdRecordData in gsdSubmodule.recordData)
            {
                RecordData recordData = submodule.recordData.Find(delegate(RecordData match)
                {
                    return match.index == gsdRecordData.index;
                });
                if (recordData != null)
                {
                    recordDataLength += gsdRecordData.length;
                    if (!recordData.isMappedLogical)
                    {
                        UsrPrmGroupNode parent = CreateRecordDataNode(gsd, submodule, recordData, gsdRecordData);
                        if (parent != null)
                        {
                            userPrmGroupNodes.Add(parent);
                            base.UnderlyingModel.AddRootNode(parent);
                        }
                    }
                }
            }

            DataLength = recordDataLength;
        }        

        /// <summary>
        /// Returns null when the record has no reference items, and callers then add nothing. With
        /// a menu list, the tree starts from the first menu item only, so parameters unreachable
        /// from it are not shown. Without one, every visible reference becomes a direct child in
        /// the order of the items.
        /// </summary>
        private UsrPrmGroupNode CreateRecordDataNode(ISO15745Profile gsd, Submodule submodule, RecordData recordData, GsdRecordData recordDataXml)
        {
            List<RecordDataRefT> refs = RecordDataFactory.GetRefItems(recordDataXml.Items);

            if (refs != null)
            {
                if (recordDataXml.MenuList != null && recordDataXml.MenuList.Length > 0)
                {
                    UsrPrmGroupNode node = new UsrPrmGroupNode(this, base.Sentinel, gsd, submodule, recordData, recordDataXml);

                    // These two lists are shared by the whole recursion. Each parameter and each
                    // menu is therefore placed at most once, and menus that refer back to one
                    // another do not recurse without end.
                    List<string> processedRecordDataRefs = new List<string>();
                    List<string> processesMenuItems = new List<string>();

                    MenuItemT menuItem = recordDataXml.MenuList[0];
                    CreateSubMenuNodes(gsd, submodule, recordData, recordDataXml, node, menuItem, processedRecordDataRefs, processesMenuItems);
                    return node;
                }
                else
                {
                    UsrPrmGroupNode node = new UsrPrmGroupNode(this, base.Sentinel, gsd, submodule, recordData, recordDataXml);

                    foreach (RecordDataRefT item in refs)
                    {
                        if (item.Visible)
                        {
                            UsrPrmNode usrPrmNode = new UsrPrmNode(this, node, gsd, submodule, recordData, item);
                            node.AddChild(usrPrmNode);
                            userPrmNodes.Add(usrPrmNode);
                        }
                    }
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks one menu item's entries in order: parameter references become UsrPrmNode children,
        /// and menu references become MenuNode children that are filled recursively with the same
        /// processed-ID lists.
        /// </summary>
        private void CreateSubMenuNodes(ISO15745Profile gsd, Submodule submodule, RecordData recordData, GsdRecordData recordDataXml, RecordDataNode parentNode, MenuItemT menuItem, List<string> processedRecordDataRefs, List<string> processesMenuItems)
        {
            foreach (object o in menuItem.Items)
            {
                if (o is ParameterRefT)
                {
                    ParameterRefT paramRef = o as ParameterRefT;
                    if (!processedRecordDataRefs.Contains(paramRef.ParameterTarget))
                    {
                        // The reference list is fetched again and searched linearly for each
                        // parameter reference, matching on ID.
                        List<RecordDataRefT> refs = RecordDataFactory.GetRefItems(recordDataXml.Items);
                        foreach (RecordDataRefT item in refs)
                        {
                            if (item.ID == paramRef.ParameterTarget)
                            {
                                // The ID is marked as processed even when the item is invisible,
                                // so later references to it are skipped. The break happens only
                                // after a visible match, so an invisible match lets the scan
                                // continue.
                                processedRecordDataRefs.Add(item.ID);
                                if (item.Visible)
                                {
                                    UsrPrmNode usrPrmNode = new UsrPrmNode(this, parentNode, gsd, submodule, recordData, item);
                                    parentNode.AddChild(usrPrmNode);
                                    userPrmNodes.Add(usrPrmNode);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (o is MenuRefT)
                {
                    MenuRefT menuRef = o as MenuRefT;
                    // Only the first reference to a menu target is expanded; a second reference to
                    // the same menu is ignored.
                    if (!processesMenuItems.Contains(menuRef.MenuTarget))
                    {
                        //Find menu item
                        foreach (MenuItemT item in recordDataXml.MenuList)
                        {
                            if (item.ID == menuRef.MenuTarget)
                            {
                                processesMenuItems.Add(menuRef.MenuTarget);

                                // The menu node is filled with its children before it is attached
                                // to the parent.
                                MenuNode menuNode = new MenuNode(this, parentNode, gsd, submodule, recordData, item);

                                CreateSubMenuNodes(gsd, submodule, recordData, recordDataXml, menuNode, item, processedRecordDataRefs, processesMenuItems);

                                parentNode.AddChild(menuNode);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches only on byte and bit offset, not on record index, and returns the first hit in
        /// creation order. When several records are displayed, equal offsets in different records
        /// resolve to the node created earliest. Returns null when nothing matches.
        /// </summary>
        internal UsrPrmNode GetUsrPrmNode(RecordDataRefT selectedRecord)
        {
            foreach (UsrPrmNode node in userPrmNodes)
            {
                if (node.RecordDataRef != null && node.RecordDataRef.ByteOffset == selectedRecord.ByteOffset
                    && node.RecordDataRef.BitOffset == selectedRecord.BitOffset)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first group node whose record has the same index, or null.
        /// </summary>
        internal UsrPrmGroupNode GetUsrPrmGroupNode(RecordData recordData)
        {
            foreach (UsrPrmGroupNode node in userPrmGroupNodes)
            {
                if (node.RecordData != null && node.RecordData.index == recordData.index)
                {
                    return node;
                }
            }
            return null;
        }
        public void LoadData(IConnector con)
        {
            this.Controller.LoadData(con);
        }

        public void SaveData(IConnector con)
        {
            this.Controller.SaveData(con);
        }

        /// <summary>
        /// Returns true for changes to slave parameters, module parameters, any record-data ID, or
        /// the two IO-Link profile IDs. For any other ID it returns false. The event arguments are
        /// cast to ParameterEventArgs to read the ID.
        /// </summary>
        public bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            Int64 paramID = ((ParameterEventArgs)e).Parameter.Id;
            if (paramID == Parameters.SlaveParameters.Id)
            { return true; }
            else if (paramID == Parameters.ModuleParameters.Id)
            { return true; }
            else if (ParamIDFactory.CheckIsRecordDataID(paramID))
            { return true; }
            else if (paramID == paramID_IOLinkDownload || paramID == paramID_IOLinkAdjust)
            { return true; }
            else
            { return false; }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// No event is raised while EnableEvents is false, and nothing is queued, so changes made
        /// in that period send no notification later.
        /// </summary>
        internal void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null && EnableEvents)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        private bool _bEnableEvents = true;
        public bool EnableEvents
        {
            get
            {
                return _bEnableEvents;
            }
            set
            {
                _bEnableEvents = value;
            }
        }

        /// <summary>
        /// Resets every group node to its defaults and then raises a single "RecordData"
        /// notification instead of one per node.
        /// </summary>
        internal void SetDefaults()
        {
            foreach (UsrPrmGroupNode node in userPrmGroupNodes)
            {
                node.SetDefaultValue();
            }
            this.NotifyValuesChanged();
        }

        internal void NotifyValuesChanged()
        {
            this.NotifyPropertyChanged("RecordData");
        }

        /// <summary>
        /// Refreshes each parameter node's value without raising any notification.
        /// </summary>
        internal void UpdateValues()
        {
            foreach (UsrPrmNode node in userPrmNodes)
            {
                node.UpdateValue();
            }
        }
    }
}
