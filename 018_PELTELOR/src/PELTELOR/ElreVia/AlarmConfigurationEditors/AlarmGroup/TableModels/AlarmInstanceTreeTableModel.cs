/*
 * Builds a flat, read-only tree table of alarm instances with three columns: variable path, alarm
 * group template name and number of alarms in that template. The model takes the alarm
 * configuration's project handle and guid from the meta object. It hands them to one
 * AlarmInstanceNode per instance, which uses them to look up the instance's template each time a
 * cell value is requested. Sorting by column toggles direction when the same column is chosen
 * again. The ordering itself comes from AlarmInstanceTableColumnComparer, which reads the same
 * cell values through GetValue. LabelOwnColumnSizeViewRenderer gives each column a fixed preferred
 * width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    /// <summary>
    /// Keeps the last sorted column and direction between calls, so repeated sorts on one column
    /// alternate between ascending and descending.
    /// </summary>
    public class AlarmInstanceTreeTableModel : AbstractTreeTableModel
    {

        readonly int _iAlarmConfigProjectHandle;
        readonly Guid _gdAlarmConfig;
        readonly List<IAlarmInstance> _alarmInstances;

        bool _bLastSortedAscending = false;
        /// <summary>
        /// -1 matches no valid column, so the first sort on any column index of 0 or more starts
        /// ascending.
        /// </summary>
        int _iLastSortedColumn = -1;

        #region Initialization
        internal AlarmInstanceTreeTableModel(List<IAlarmInstance> alarmInstances, IMetaObject metaObject)
        {
            // With a null meta object, the handle and guid keep their defaults and are still
            // passed to every node, so template lookups run against those defaults.
            if (metaObject != null)
            {
                _iAlarmConfigProjectHandle = metaObject.ProjectHandle;
                _gdAlarmConfig = metaObject.ObjectGuid;
            }
            // The list is stored by reference. It must not be null, because FillTreeTable
            // enumerates it.
            _alarmInstances = alarmInstances;
            // Columns are added before any row, in the order path, template, count. That is the
            // index order that GetValue and the comparer switch on.
            CreateTableColumn();
            FillTreeTable();
        }

        private void CreateTableColumn()
        {
            UnderlyingModel.AddColumn(Strings.AlarmGroupEditor_AlarmInstanceTbl_VariablePath, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false, 400), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.AlarmGroupEditor_AlarmInstanceTbl_AlarmGroupTemplate, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false, 400), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.AlarmGroupEditor_AlarmInstanceTbl_Count, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false, 100), TextBoxTreeTableViewEditor.TextBox, false);
        }
        
        private void FillTreeTable()
        {
            // Every instance becomes a root node and no child nodes are ever added, so the table
            // shows a flat list in the list's order until it is sorted.
            foreach (var instance in _alarmInstances)
            {
                var node = new AlarmInstanceNode(instance, _iAlarmConfigProjectHandle, _gdAlarmConfig);
                UnderlyingModel.AddRootNode(node);
            }
        }
        #endregion

        #region Sorting

            internal void SortByColumn(int iColumnIndex)
            {
                // Negative indices are ignored and leave the remembered column and direction
                // untouched.
                if (0 <= iColumnIndex)
                {
                    // Example: sorting column 2 twice gives ascending, then descending; switching
                    // to column 0 next gives ascending again.
                    if (_iLastSortedColumn == iColumnIndex)
                    {
                        _bLastSortedAscending = !_bLastSortedAscending;
                    }
                    else // new column selected-->ascending
                    {
                        _bLastSortedAscending = true;
                    }
                    UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new AlarmInstanceTableColumnComparer(iColumnIndex, _bLastSortedAscending));
                    // Recorded after sorting, so the next call compares against the column just
                    // used.
                    _iLastSortedColumn = iColumnIndex;
                }
            }
        #endregion
    }

    public class AlarmInstanceNode : ITreeTableNode
    {
        #region location fields
        readonly IAlarmInstance _alarmInstance;
        private readonly Guid _gdAlarmConfig;
        private readonly int _iAlarmConfigProjectHandle;
        private readonly AlarmInstanceNode _nodeParent;
        /// <summary>
        /// Nothing in this class adds to this list, so ChildCount stays 0 and HasChildren stays
        /// false; SwapChildren only reorders it.
        /// </summary>
        private readonly List<AlarmInstanceNode> _lstChildren = new List<AlarmInstanceNode>();
        #endregion

        #region ITreeTableNode Members
        internal AlarmInstanceNode(IAlarmInstance alarmInstance, int projectHandleAlarmConfig, Guid gdAlarmConfig)
        {
            _alarmInstance = alarmInstance;
            _gdAlarmConfig = gdAlarmConfig;
            _iAlarmConfigProjectHandle = projectHandleAlarmConfig;
        }
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }
        public int ChildCount
        {
            get { return _lstChildren.Count; }
        }
        public ITreeTableNode Parent
        {
            // _nodeParent is never assigned, so every node reports a null parent, consistent with
            // being added as a root.
            get { return (ITreeTableNode)_nodeParent; }
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return _lstChildren[nIndex];
        }
        public int GetIndex(ITreeTableNode node)
        {
            return _lstChildren.IndexOf(node as AlarmInstanceNode);
        }
        public Object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // A null instance or variable yields empty text. The comparer casts columns 0
                    // and 1 to string, so both columns must return strings.
                    return _alarmInstance?.VariableInstance ?? "";
                case 1:
                    return GetAlarmGroupTemplateName();
                case 2:
                    return GetCountAlarms();
                default:
                    // Only indices 0 to 2 exist, matching the three columns the model creates.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                case 1:
                case 2:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        public void SetValue(int nColumnIndex, Object value)
        {
            // Consistent with IsEditable returning false for every column; any attempt to store a
            // value throws.
            throw new InvalidOperationException("Nothing is editable inside the table");
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            AlarmInstanceNode tmp = _lstChildren[nIndex1];
            _lstChildren[nIndex1] = _lstChildren[nIndex2];
            _lstChildren[nIndex2] = tmp;
        }
        #endregion

        protected string GetAlarmGroupTemplateName()
        {
            if (_alarmInstance != null)
            {
                // The template is looked up again on each call, so the shown name follows the
                // current project state instead of a cached value.
                var alarmGroup = _alarmInstance.GetAlarmGroupTemplate(_iAlarmConfigProjectHandle, _gdAlarmConfig);
                if (alarmGroup != null &&  alarmGroup.MetaObject != null)
                {
                    // The namespace is resolved for the application that owns the alarm
                    // configuration. Example: namespace "Lib" with template "Grp" gives "Lib.Grp";
                    // a blank namespace gives just "Grp".
                    string stName = alarmGroup.GetLibraryNameSpace(_iAlarmConfigProjectHandle, AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(_iAlarmConfigProjectHandle, _gdAlarmConfig));
                    // Library name spaces can't be white space chars only
                    if (string.IsNullOrWhiteSpace(stName)) // alarmGroup defined locally
                    {
                        return alarmGroup.MetaObject.Name;
                    }
                    return stName + "." + alarmGroup.MetaObject.Name;
                }
                // If the template is not found, or is found without a meta object, the stored
                // template name is shown with the localized NotExisting text appended in
                // parentheses.
                return _alarmInstance.AlarmGroupTemplateName + string.Format(" ({0})",Strings.NotExisting);
            }
            // A node without an instance shows an empty template cell.
            return string.Empty;            
        }

        protected int GetCountAlarms()
        {
            if (_alarmInstance != null)
            {
                // The direct cast throws if a found template does not implement
                // IAlarmGroupObject4, while a null result passes through. A missing template or
                // alarm list yields 0.
                var alarmGroup = (IAlarmGroupObject4)_alarmInstance.GetAlarmGroupTemplate(_iAlarmConfigProjectHandle, _gdAlarmConfig);
                return alarmGroup?.AlarmsFast?.Count() ?? 0;
            }
            return 0;
        }

        public IMetaObjectStub GetAlarmGroupTemplateMOS()
        {
            // Unlike the cell getters, this does not check _alarmInstance for null, so the node
            // must hold an instance. The stub is fetched with the template's own project handle
            // and guid, not those of the configuration.
            var alarmGroupTemplateMO = _alarmInstance.GetAlarmGroupTemplate(_iAlarmConfigProjectHandle, _gdAlarmConfig)?.MetaObject;
            if (alarmGroupTemplateMO != null)
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(alarmGroupTemplateMO.ProjectHandle, alarmGroupTemplateMO.ObjectGuid);
            }
            return null;
        }

        public IAlarmInstance AlarmInstance
        {
            get { return _alarmInstance; }
        }
    }

    public class LabelOwnColumnSizeViewRenderer : LabelTreeTableViewRenderer
    {
        readonly int _nPreferredWidth;

        /// <summary>
        /// The preferred width is fixed per column and defaults to 150; the model passes 400 for
        /// the two text columns and 100 for the count.
        /// </summary>
        public LabelOwnColumnSizeViewRenderer(bool bPathEllipses, int iPreferredWidth = 150)
            : base(bPathEllipses)
        {
            _nPreferredWidth = iPreferredWidth;
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Node content and graphics are ignored, so the column width never follows the cell
            // text.
            return _nPreferredWidth;
        }
    }

    /// <summary>
    /// Compares its two inputs.
    /// </summary>
    internal sealed class AlarmInstanceTableColumnComparer : IComparer
    {
        readonly int _iColumn;
        readonly bool _bAscending;

        internal AlarmInstanceTableColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(Object x, Object y)
        {
            // Both arguments must be AlarmInstanceNode instances, otherwise these casts throw.
            AlarmInstanceNode ndX = (AlarmInstanceNode)x;
            AlarmInstanceNode ndY = (AlarmInstanceNode)y;
            int iCompare = 0;


            // A column outside 0 to 2 leaves iCompare at 0, so every pair compares as equal.
            switch (_iColumn)
            {
                case 0:
                case 1:
                    String stX = (String)ndX.GetValue(_iColumn);
                    String stY = (String)ndY.GetValue(_iColumn);
                    // String.CompareTo uses culture-sensitive comparison rules.
                    iCompare = stX.CompareTo(stY);
                    break;
                case 2:
                    int iCount1 = (int)ndX.GetValue(_iColumn);
                    int iCount2 = (int)ndY.GetValue(_iColumn);
                    iCompare = iCount1.CompareTo(iCount2);
                    break;
            }

            // change sort direction
            if (!_bAscending)
            {
                // Example: counts 3 and 5 give -1 when ascending; negated to 1 when descending, so
                // 5 sorts before 3.
                iCompare *= -1;
            }
            return iCompare;
        }
    }
}
