/*
 * Builds the tree-table model for the alarm instances editor with four columns: a variable label,
 * an alarm group template combobox, an alarm group combobox and a create checkbox. It adds one
 * root node per alarm instance read from the controller. The constructor copies the project
 * handle, object guid and application guid from the controller and initializes a template mapping
 * helper for that project and application. It then creates columns and fills rows, so the helper
 * is ready before any template options are requested. Edits are reported through the
 * InstanceAlarmChanged event, and sorting flips direction when the same column is requested twice.
 * Two small renderers at the end always report a fixed preferred width.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Table;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Editor;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
    public class InstanceAlarmModel : AbstractTreeTableModel
    {
        #region [Fields]
        /// <summary>
        /// Set once in the constructor. It is true only if an instance manager exists and holds at
        /// least one instance, and it is not updated when rows change later.
        /// </summary>
        protected bool _containElement;
        /// <summary>
        /// Tracks whether an alarm group array was supplied. A null array disables the alarm group
        /// column renderer, while an empty array still counts as existing.
        /// </summary>
        protected bool _bExistAlarmGroupes;
        private AlarmGroupComboboxTreeTableViewEditor _alarmGroupEditor;
        private AlarmGroupTreeTableViewRenderer _alarmGroupTreeTableViewRenderer;

        protected int _projectHandle;

        protected Guid _guid;
        /// <summary>
        /// Left at its default when the controller has no application meta object. The template
        /// helper is initialized with whatever value it holds.
        /// </summary>
        protected Guid _appGuid;

        /// <summary>
        /// A value of -1 means no column has been sorted yet, so the first sort on any column is
        /// ascending.
        /// </summary>
        private int _iLastSortedColumn = -1;
        private bool _bLastSortedAscending = false;

        private readonly IAlarmManagerInstancesTemplateMappingHelper _alarmManagerInstancesTemplateLookup;

        // The column indices the editor's change events name (the order CreateColumns adds them in).
        internal const int COL_IDX_TEMPLATE_NAME = (int)ColumnIndices.AlarmgroupTemplate;
        internal const int COL_IDX_ALARM_GROUP_NAME = (int)ColumnIndices.AlarmgroupInstance;
        internal const int COL_IDX_CREATE = (int)ColumnIndices.Create;
        #endregion

        #region [Constructor]
        public InstanceAlarmModel(AlarmManagerInstancesEditorController controller, IAlarmGroupObject[] alarmGroupes)
        {
            this._projectHandle = controller.ProjectHandle;
            this._guid = controller.ObjectGuid;
            if (null != controller.ApplicationMetaObject)
            {
                this._appGuid = controller.ApplicationMetaObject.ObjectGuid;
            }
            IAlarmInstanceManager iaim = controller.GetAlarmInstanceManagerToRead;
            _containElement = ((null != iaim) && iaim.AlarmInstances.Any());
            _alarmManagerInstancesTemplateLookup = APEnvironment.CreateAlarmManagerInstancesTemplateMappingHelper();
            // Must run before CreateColumns and Refill, because GetOptionalAlarmGroupTemplates
            // depends on the helper being initialized.
            _alarmManagerInstancesTemplateLookup.Initialize(ProjectHandle, ApplicationObjectGuid);
            CreateColumns(alarmGroupes);
            
            if (null != iaim)
            {
                this.Refill(iaim.AlarmInstances);
            }
        }
        #endregion

        #region [methods]

        private void CreateColumns(IAlarmGroupObject[] alarmGroupes)
        {
            // Variable column
            UnderlyingModel.AddColumn(Strings.AlarmInstanceModel_Variable, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false, 250), TextBoxTreeTableViewEditor.TextBox, false);

            // AlarmGroupTemplate combobox column
            AlarmGroupTreeTableViewRenderer alarmGroupTemplateTreeTableViewRenderer = new AlarmGroupTreeTableViewRenderer(150, false, DetermineComboboxBitmap());
            AlarmGroupTemplateComboboxTreeTableViewEditor alarmGroupTemplateEditor = new AlarmGroupTemplateComboboxTreeTableViewEditor();
            UnderlyingModel.AddColumn(Strings.AlarmInstanceModel_AlarmGroupTemplate, HorizontalAlignment.Left, alarmGroupTemplateTreeTableViewRenderer, alarmGroupTemplateEditor, true);
            _bExistAlarmGroupes = alarmGroupes != null;

            // The alarm group editor receives an empty item list here. Groups reach it only
            // through SetAlarmGroups.
            List<IconComboBoxItem> iconComboBoxItems = new List<IconComboBoxItem>();

            // The renderer starts disabled when no alarm group array was given.
            _alarmGroupTreeTableViewRenderer = new AlarmGroupTreeTableViewRenderer(150, !_bExistAlarmGroupes);
            _alarmGroupEditor = new AlarmGroupComboboxTreeTableViewEditor(iconComboBoxItems);
            if (_bExistAlarmGroupes) // Must set this here in order so that event for late initializing is not fired before event handler is registered (by the AlarmInstancesEditorController)
            {
                this.SetAlarmGroups(alarmGroupes);
            }
            UnderlyingModel.AddColumn(Strings.AlarmInstanceModel_AlarmGroup, HorizontalAlignment.Left, _alarmGroupTreeTableViewRenderer, _alarmGroupEditor, true);

            // Create column
            UnderlyingModel.AddColumn(Strings.AlarmInstanceModel_Create, HorizontalAlignment.Left, new CheckBoxViewRenderer(100), CheckBoxTreeTableViewEditor.CheckBox, true);
        }

        /// <summary>
        /// May also be called after construction. It updates the editor, the existence flag and the
        /// renderer's disabled state together, and passing null disables the alarm group column.
        /// </summary>
        internal void SetAlarmGroups(IAlarmGroupObject[] alarmGroupes)
        {
            _alarmGroupEditor.SetAlarmGroupes(alarmGroupes);
            _bExistAlarmGroupes = alarmGroupes != null;
            if (_alarmGroupTreeTableViewRenderer != null)
                _alarmGroupTreeTableViewRenderer.Disabled = !_bExistAlarmGroupes;
        }

        internal delegate void InstanceAlarmEventHandler(InstanceAlarmNodeBase node, int iRow, int iCol, object value);

        internal event InstanceAlarmEventHandler InstanceAlarmChanged;

        internal void RaiseInstanceAlarmChanged(InstanceAlarmNodeBase node, int iRow, int iCol, object value)
        {
            // With no subscribers the call does nothing. Subscribers receive the node, row, column
            // index and new value.
            if (null != InstanceAlarmChanged)
                InstanceAlarmChanged(node, iRow, iCol, value);
        }
        #endregion
        #region [properties]

        public bool ExistAlarmGroupes { get { return _bExistAlarmGroupes; } }
        /// <summary>
        /// Each instance becomes a root node, giving a flat list in the order the instance manager
        /// enumerates them.
        /// </summary>
        private void Refill(IEnumerable<IAlarmInstance> lstAlarmInstance)
        {
            foreach (var alarmInstance in lstAlarmInstance)
            {
                InstanceAlarmNodeBase newInstanceAlarmNode = new InstanceAlarmNodeBase(this, alarmInstance);
                UnderlyingModel.AddRootNode(newInstanceAlarmNode);
            }
        }

        public bool ContainElement
        {
            get
            {
                return _containElement;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _guid;
            }
        }

        public Guid ApplicationObjectGuid
        {
            get
            {
                return _appGuid;
            }
        }
        #endregion

        #region [Methods]

        internal static Icon DetermineIcon()
        {
            return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall");
        }

        internal static Icon DetermineAGTIcon()
        {
            return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall");
        }

        internal static Bitmap DetermineComboboxBitmap()
        {
            // If the icon lookup returns null, the null-conditional yields a null bitmap, which is
            // passed to the template renderer.
            return AlarmConfigurationEditors.Common.Utils.GetIcon("DownSmall")?.ToBitmap();
        }

        /// <summary>
        /// For example, sorting column 2 gives ascending order, sorting column 2 again gives
        /// descending, and sorting column 1 next gives ascending. A negative index changes neither
        /// the order nor the remembered state.
        /// </summary>
        internal void SortByColumn(int iColumnIndex)
        {
            if (0 <= iColumnIndex)
            {
                if (this._iLastSortedColumn == iColumnIndex)
                {
                    this._bLastSortedAscending = !this._bLastSortedAscending;
                }
                else
                {
                    this._bLastSortedAscending = true;
                }

                // Sorting starts at the model's sentinel, which holds the root nodes, using a
                // comparer built for this column and direction.
                UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new AlarmInstanceColumnComparer(iColumnIndex, this._bLastSortedAscending));
                // Recorded only after the sort so that the next call can detect a repeat of the
                // same column.
                this._iLastSortedColumn = iColumnIndex;
            }
        }

        internal IEnumerable<IMetaObjectStub> GetOptionalAlarmGroupTemplates(InstanceAlarmNodeBase alarmInstanceNode)
        {
            // The node instance's current template is looked up for this project and object. The
            // helper then returns the templates offered for that selection.
            IAlarmGroupTemplateObject selectedAGT = alarmInstanceNode.AlarmInstance.GetAlarmGroupTemplate(ProjectHandle, ObjectGuid);

            return _alarmManagerInstancesTemplateLookup.GetOptionalAlarmGroupTemplates(selectedAGT);
        }

        /// <summary>
        /// Reinitializes the alarm group template lookup for the current project and application.
        /// </summary>
        internal void CollectAllAlarmGroupTemplates()
        {
            // Outside this method the helper is initialized only in the constructor, so callers
            // use this to refresh template options after templates change.
            _alarmManagerInstancesTemplateLookup.Initialize(ProjectHandle, ApplicationObjectGuid);
        }

        #endregion
    }

    #region [CheckBoxViewRenderer]

    /// <summary>
    /// Reports the width given at construction for every node and column. The create column uses
    /// 100.
    /// </summary>
    public class CheckBoxViewRenderer : CheckBoxTreeTableViewRenderer
    {
        private readonly int _nPreferredWidth;
        public CheckBoxViewRenderer(int iPreferredWidth)
        {
            _nPreferredWidth = iPreferredWidth;
        }

        #region [Methods]
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return _nPreferredWidth;
        }
        #endregion
    }
    #endregion

    #region [LabelOwnColumnSizeViewRenderer]

    public class LabelOwnColumnSizeViewRenderer : LabelTreeTableViewRenderer
    {
        private readonly int _nPreferredWidth;
        /// <summary>
        /// The width defaults to 150 when omitted. The variable column passes 250.
        /// </summary>
        public LabelOwnColumnSizeViewRenderer(bool bPathEllipses, int iPreferredWidth = 150) : base(bPathEllipses)
        {
            _nPreferredWidth = iPreferredWidth;
        }

        #region [Methods]
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return _nPreferredWidth;
        }
        #endregion
    }
    #endregion
}
