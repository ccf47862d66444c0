/*
 * Provides the table model and row objects for a flat list of system events, shown as rows under a
 * single sentinel with six columns while offline and eight while monitoring. EventModel owns the
 * rows, the column layout, the sort state and the column widths, which it persists under an option
 * key. EventNode turns one ISysEvent into cell values, splitting its description into description,
 * context and debugging parts, and passes edits of the function name and active flag to a
 * listener. StartMonitoring and StopMonitoring on the model add or remove the two online columns
 * and make every node create or release its online watches; each watch change refreshes its own
 * row through the model. SysEventColumnComparer orders rows by the text form of one column.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
    #region Column sorter

    /// <summary>
    /// The SysEventColumnComparer class compares the columns of two EventNodes 
    /// </summary>
    internal class SysEventColumnComparer : IComparer
    {

        /// <summary>
        /// Both fields are set by the constructor and stay fixed for the lifetime of the comparer;
        /// a new comparer is created for each sort.
        /// </summary>
        private int _iColumn = -1;
        private bool _bAscending = true;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iColumnIndex">The index of the column to sort by.</param>
        /// <param name="bAscending">A boolean.</param>
        public SysEventColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        #endregion

        #region IComparer Members

        /// <summary>
        /// Reference-equal arguments return 0 at once; any other argument must be an EventNode or
        /// the cast throws. All values are compared as strings, so the count column sorts
        /// lexically: "10" comes before "9", and "???" sorts among the numbers.
        /// </summary>
        public int Compare(object o1, object o2)
        {
            if (o1 == o2)
            {
                return 0;
            }
            EventNode node1 = (EventNode)o1;
            EventNode node2 = (EventNode)o2;
            string string1 = string.Empty;
            string string2 = string.Empty;
            switch (_iColumn)
            {
                case 0:
                    // Column 0 holds icon-plus-label cell data; only the label is compared and the
                    // icon is ignored.
                    string1 = (string)((IconLabelTreeTableViewCellData)node1.GetValue(_iColumn)).Label;
                    string2 = (string)((IconLabelTreeTableViewCellData)node2.GetValue(_iColumn)).Label;
                    break;

                case 2: // context
                case 3: // debugging
                    string1 = (string)node1.GetValue(_iColumn);
                    string2 = (string)node2.GetValue(_iColumn);
                    // Tie-breaker: rows with equal context or debugging text are ordered by their
                    // description (column 1) instead, in the same direction.
                    if (string1.CompareTo(string2) == 0)
                    {   // set pseudo column description for equal pseudo columns context or debugging
                        string1 = (string)node1.GetValue(1);
                        string2 = (string)node2.GetValue(1);
                    }
                    break;

                case 1: // Description
                case 4: // Called function
                case 6: // Status
                case 7: // Count
                    string1 = (string)node1.GetValue(_iColumn);
                    string2 = (string)node2.GetValue(_iColumn);
                    break;

                case 5: // Active
                    // The bool is compared as "False"/"True", so an ascending sort puts inactive
                    // events first.
                    string1 = ((bool)node1.GetValue(_iColumn)).ToString();
                    string2 = ((bool)node2.GetValue(_iColumn)).ToString();
                    break;

                default:
                    // Any column outside 0..7 throws, although the exception names the parameter
                    // "nColumnIndex".
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            // Descending order swaps the operands rather than negating the result.
            if (true == _bAscending)
                return string1.CompareTo(string2);

            return string2.CompareTo(string1);
        }

        #endregion
    }
    #endregion
    #region SystemEvents
    public class EventModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Sub key, below the library-context-sensitive option root, that holds this view's
        /// settings.
        /// </summary>
        private static readonly string OPTION_KEY_SYSEVENTS = "{7FD86E85-E8F6-41AF-9413-41B6011D79C4}";
        /// <summary>
        /// Option key of the column widths in the event list.
        /// </summary>
        private static readonly string COLUMN_WIDTHS = "ColumnWidths";

        /// <summary>
        /// Assigned through SetTreeTableView; the width, save, node lookup and monitoring methods
        /// all dereference it, so it must be set first.
        /// </summary>
        private TreeTableView _ttv;
        /// <summary>
        /// Re-entrancy guard: while true, UpdateColumnWidths returns at once and SaveColumnWidths
        /// stores nothing, so widths are not persisted while columns are being added, removed or
        /// resized by code.
        /// </summary>
        private bool _bInUpdate;
        private Guid _guidApplication = Guid.Empty;
        /// <summary>
        /// One sort state per possible column, indexed like the columns, including the two
        /// monitoring columns.
        /// </summary>
        private SortState[] _arrSortStatus = new SortState[8];


        /// <summary>
        /// Watch on the handler's Reset variable, created by the first OnlineReset and reused
        /// afterwards; it is suspended again after each change.
        /// </summary>
        private IOnlineVarRef _onlVarRefResetProperty;

        #region Constructor
        /// <summary>
        /// Only columns 0 to 5 exist offline; StartMonitoring appends 6 and 7. The order here must
        /// match the COLIDX constants in EventNode and the case labels in the comparer.
        /// </summary>
        public EventModel()
        {
            // column 0
            base.UnderlyingModel.AddColumn(Helper.I18N("Name"), HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString,
                                    IconTextBoxTreeTableViewEditor.TextBox, true);

            // column 1
            base.UnderlyingModel.AddColumn(Helper.I18N("Description"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                    TextBoxTreeTableViewEditor.TextBox, false);

            //column 2
            base.UnderlyingModel.AddColumn(Helper.I18N("Context"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                    TextBoxTreeTableViewEditor.TextBox, false);

            // column 3
            base.UnderlyingModel.AddColumn(Helper.I18N("Debugging"), HorizontalAlignment.Center, EnabledDisabledTreeTableViewRenderer.Renderer,
                                    IconTextBoxTreeTableViewEditor.TextBox, false);

            // column 4
            base.UnderlyingModel.AddColumn(Helper.I18N("FunctionToCall"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                    TextBoxTreeTableViewEditor.TextBox, true);

            // column 5
            base.UnderlyingModel.AddColumn(Helper.I18N("uActive"), HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox,
                                    CheckBoxTreeTableViewEditor.CheckBox, true);
        }

        #endregion

        #region Members
        internal void SetTreeTableView(TreeTableView owningTreeTableView)
        {
            _ttv = owningTreeTableView;
        }

        /// <summary>
        /// Linear scan over the root rows using IsEqualEvent; the first match wins, and children
        /// that are not EventNodes or have no event are skipped.
        /// </summary>
        internal EventNode FindEventNode(ISysEvent systemEvent)
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                if (eventNode != null)
                {
                    if (eventNode.SystemEvent != null)
                    {
                        if (eventNode.SystemEvent.IsEqualEvent(systemEvent))
                            return eventNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With bInitial the widths are computed from the view width; otherwise the stored widths
        /// are applied, falling back to the computed ones when none are stored. Nothing happens
        /// before the view's window handle exists.
        /// </summary>
        public void UpdateColumnWidths(bool bInitial)
        {
            if (_bInUpdate || !_ttv.IsHandleCreated)
            {
                return;
            }
            _bInUpdate = true;
            try
            {
                if (bInitial)
                {
                    // Example: a 1005-pixel view gives 1000; with six columns that is 200, 250,
                    // 100, 50, 250, 100, and the minimum below then raises Debugging from 50 to
                    // 100.
                    int iCalculatedWidth = _ttv.Width - 5;
                    // Six columns is the offline layout; any other count is treated as the
                    // eight-column monitoring layout and indexes columns 6 and 7.
                    if( this._ttv.Columns.Count == 6)
                    {
                        _ttv.Columns[0].Width = (int)(iCalculatedWidth * 0.2);  // Name
                        _ttv.Columns[1].Width = (int)(iCalculatedWidth * 0.25); // Description
                        _ttv.Columns[2].Width = (int)(iCalculatedWidth * 0.10); // Context
                        _ttv.Columns[3].Width = (int)(iCalculatedWidth * 0.05); // Debugging
                        _ttv.Columns[4].Width = (int)(iCalculatedWidth * 0.25); // Function to call
                        _ttv.Columns[5].Width = (int)(iCalculatedWidth * 0.1); // Active
                    }
                    else
                    {
                        _ttv.Columns[0].Width = (int)(iCalculatedWidth * 0.2);  // Name
                        _ttv.Columns[1].Width = (int)(iCalculatedWidth * 0.20); // Description
                        _ttv.Columns[2].Width = (int)(iCalculatedWidth * 0.10); // Context
                        _ttv.Columns[3].Width = (int)(iCalculatedWidth * 0.05); // Debugging
                        _ttv.Columns[4].Width = (int)(iCalculatedWidth * 0.15); // Function to call
                        _ttv.Columns[5].Width = (int)(iCalculatedWidth * 0.1); // Active
                        _ttv.Columns[6].Width = (int)(iCalculatedWidth * 0.1); // Status
                        _ttv.Columns[7].Width = (int)(iCalculatedWidth * 0.1); // Count

                    }
                    //
                    // Not all columns are shown for the screen. With scrolling turned on
                    // set a minimum width to remain comparable across different views.
                    //
                    for (int iColIndex = 0; iColIndex < _ttv.Columns.Count; iColIndex++)
                    {
                        // The six fractions sum to 0.95 and the eight to 1.0. Debugging gets 5
                        // percent, so it falls below 100 for any computed width under 2000 and is
                        // lifted here, which can make the total wider than the view.
                        if( this._ttv.Columns[iColIndex].Width < 100)
                        {
                            this._ttv.Columns[iColIndex].Width = 100;
                        }
                    }
                }
                else
                {
                    int[] arrWidths = LoadColumnWidths();
                    // A stored table shorter than the current columns, as after saving offline and
                    // then monitoring, also falls back to the computed layout.
                    if (null == arrWidths || arrWidths.Length < _ttv.Columns.Count)
                    {
                        // The guard must be cleared before the recursive call, or that call would
                        // return at once without setting any width.
                        _bInUpdate = false;
                        UpdateColumnWidths(true);
                        return;
                    }
                    // A stored table longer than the current column count is allowed; only its
                    // first entries are applied.
                    for (int iIndex = 0; iIndex < _ttv.Columns.Count; iIndex++)
                    {
                        _ttv.Columns[iIndex].Width = arrWidths[iIndex];
                    }
                }
            }
            finally
            {
                _bInUpdate = false;
            }
        }

        /// <summary>
        /// Each access asks the option storage for the sub key again; LoadColumnWidths does this
        /// twice.
        /// </summary>
        private IOptionKey OptionKey
        {
            get
            {
                IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.LIBRARY_CONTEXT_SENSITIVE);
                return rootKey.CreateSubKey(OPTION_KEY_SYSEVENTS);
            }
        }

        internal int[] LoadColumnWidths()
        {
            // Only a stored value of type int[] counts; anything else under the key makes this
            // return null.
            if (OptionKey.HasValue(COLUMN_WIDTHS, typeof(int[])))
            {
                return (int[])OptionKey[COLUMN_WIDTHS];
            }
            return null;
        }

        /// <summary>
        /// The stored table is reused when it is large enough, so entries beyond the visible
        /// columns keep their old values. Example: eight stored widths and six visible columns
        /// overwrite entries 0 to 5 and keep the status and count widths.
        /// </summary>
        internal void SaveColumnWidths()
        {
            if (_bInUpdate)
            {
                return;
            }
            int[] arrWidths = LoadColumnWidths();
            if ((null == arrWidths) || (_ttv.Columns.Count > arrWidths.Length))
            {   // width table in option file not yet exists or is smaller then actual columns 
                arrWidths = new int[_ttv.Columns.Count];   // create width table with actual size
            }

            // fill width table with actual column width values, stay at default for not visible columns 
            for (int iIndex = 0; iIndex < _ttv.Columns.Count; iIndex++)
            {
                arrWidths[iIndex] = _ttv.Columns[iIndex].Width;
            }
            OptionKey[COLUMN_WIDTHS] = arrWidths;    // fill table into options file
        }

        public void DeleteColumnWidths()
        {
            OptionKey[COLUMN_WIDTHS] = null;    // remove table with column witdhs from options file
        }

        public void Clear()
        {
            base.UnderlyingModel.ClearRootNodes();
        }
        
        /// <summary>
        /// Matches by reference; returns -1 when the node is not a root row.
        /// </summary>
        internal int IndexOf(EventNode eventNodeParam)
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                if (eventNodeParam == (base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode))
                {
                    return iIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Out-of-range indexes return null instead of throwing.
        /// </summary>
        public EventNode GetNode(int iIndex)
        {
            if (iIndex < 0 || iIndex >= base.UnderlyingModel.Sentinel.ChildCount)
            {
                return null;
            }
            return base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
        }

        /// <summary>
        /// Maps a view node to its model node; null when the model node is not an EventNode.
        /// </summary>
        internal EventNode GetModelNode(TreeTableViewNode viewNode)
        {
            return _ttv.GetModelNode(viewNode) as EventNode;
        }

        /// <summary>
        /// These root-row wrappers do not renumber the events; the stored positions stay as they
        /// were until SetNewPositions runs.
        /// </summary>
        internal void AddNode(EventNode eventNode)
        {
            base.UnderlyingModel.AddRootNode(eventNode);
        }
        
        internal void InsertNode(int iIndex, EventNode eventNode)
        {
            base.UnderlyingModel.InsertRootNode(iIndex, eventNode);
        }
        
        internal void RemoveNode(int iIndex)
        {
            base.UnderlyingModel.RemoveRootNode(iIndex);
        }
        
        /// <summary>
        /// Refresh callback method.
        /// </summary>
        /// <param name="e">Signature Changed</param>
        internal void OnSignatureChanged(SignatureChangedEventArgs e)
        {
            RaiseChanged();
        }
        
        /// <summary>
        /// Compares the event's stored Position, not the row index, so results differ after sorting
        /// or inserting until SetNewPositions runs. Unlike FindEventNode, every child is assumed to
        /// be an EventNode with an event.
        /// </summary>
        internal EventNode GetNodeByPosition(short sPosition)
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                if (eventNode.SystemEvent.Position == sPosition)
                {
                    return eventNode;
                }
            }
            return null;
        }
        
        /// <summary>
        /// One change notification per row with its row index and no parent, because every row is a
        /// root.
        /// </summary>
        internal void RaiseChanged()
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                base.RaiseChanged(new TreeTableModelEventArgs(null, iIndex, eventNode));
            }
        }

        /// <summary>
        /// Notifies only the first matching row; a node that is no longer in the model raises
        /// nothing.
        /// </summary>
        internal void RaiseChanged(EventNode eventNodeParam)
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                if (eventNode == eventNodeParam)
                {
                    base.RaiseChanged(new TreeTableModelEventArgs(null, iIndex, eventNode));
                    break;
                }
            }
        }

        /// <summary>
        /// The list follows the current row order, including any order left by sorting.
        /// </summary>
        internal List<ISysEvent> GetEventList()
        {
            List<ISysEvent> eventList = new List<ISysEvent>();
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                eventList.Add(eventNode.SystemEvent);
            }
            return eventList;
        }

        /// <summary>
        /// Renumbers every event's Position to its row index, 0 to n-1, so positions follow the
        /// displayed order.
        /// </summary>
        internal void SetNewPositions()
        {
            for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                eventNode.SystemEvent.Position = (short)iIndex;
            }
        }

        /// <summary>
        /// Order matters: columns are added under the guard, then widths are restored (falling back
        /// to computed ones if fewer than eight are stored) and saved, then all columns are locked,
        /// then every node creates its watches, and finally all rows are refreshed.
        /// </summary>
        internal void StartMonitoring(Guid guidApplication)
        {
            _guidApplication = guidApplication;

            // Add columns used in monitor mode
            try
            {
                _bInUpdate = true;
                    // column 6
                base.UnderlyingModel.AddColumn(Helper.I18N("EventStatus"), HorizontalAlignment.Right, new ColoredLabelTreeTableViewRenderer(this),
                                        TextBoxTreeTableViewEditor.TextBox, false);

                    // columnn 7
                base.UnderlyingModel.AddColumn(Helper.I18N("NumberOfCalls"), HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString,
                                        TextBoxTreeTableViewEditor.TextBox, false);

            }
            finally
            {
                _bInUpdate = false;
            }
            UpdateColumnWidths(false);
            SaveColumnWidths();

            // columns 0 to 7 not editable when monitoring
            for (int iColIndex = 0; iColIndex < base.UnderlyingModel.ColumnCount; iColIndex++)
            {
                // Every column, the two new ones included, is made read-only in the view for the
                // duration of monitoring.
                _ttv.SetColumnEditable(iColIndex, false);
            }

            for (int iNodeIndex = 0; iNodeIndex < base.UnderlyingModel.Sentinel.ChildCount; iNodeIndex++)
            {
                EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iNodeIndex) as EventNode;
                eventNode.StartMonitoring(guidApplication, iNodeIndex);
            }
            RaiseChanged();
        }
        #endregion Members

        #region Methods

        /// <summary>
        /// Nodes release their watches first; column 7 is removed before 6 so that index 6 still
        /// names the status column when it is removed.
        /// </summary>
        internal void StopMonitoring()
        {
            try
            {
                _bInUpdate = true;
                for (int iIndex = 0; iIndex < base.UnderlyingModel.Sentinel.ChildCount; iIndex++)
                {
                    EventNode eventNode = base.UnderlyingModel.Sentinel.GetChild(iIndex) as EventNode;
                    eventNode.StopMonitoring();
                }

                // Remove monitor columns
                base.UnderlyingModel.RemoveColumn(7);
                base.UnderlyingModel.RemoveColumn(6);
            }
            finally
            {
                _bInUpdate = false;
            }

            // Allow editing of certain cells
            for (int iIndex = 0; iIndex < base.UnderlyingModel.ColumnCount; iIndex++)
            {
                // Only Function to call and Active are made editable again; the other columns keep
                // the read-only state set by StartMonitoring.
                if (4  == iIndex || 5 == iIndex )    // function to call and active allow TreeTable editors
                {
                    _ttv.SetColumnEditable(iIndex, true);
                }
            }
            UpdateColumnWidths(false);
            SaveColumnWidths();
            RaiseChanged();
            // Cleared last, which makes OnlineReset return at once until monitoring starts again.
            _guidApplication = Guid.Empty;
        }

        /// <summary>
        /// Writes TRUE to the handler's __bReset variable in the monitored application, then
        /// watches its Reset variable so the status refresh becomes visible. Outside monitoring
        /// nothing happens, and any exception is swallowed, so a failed reset produces no message.
        /// </summary>
        internal void OnlineReset()
        {
            if (_guidApplication == Guid.Empty)
            {
                return;
            }

            try
            {
                // Set the reset property to true:
                //          CallEventHandler[i].__bReset := true
                string strInstanceRef = Helper.GetDeviceAppPath(_guidApplication);
                // Unlike the node watches, this reference is resolved from the full application
                // path prefixed to the instance path, not relative to an application id.
                string strVarRef = strInstanceRef + EventNode.SYSEVENT_INSTANCEPATH + ".__bReset";
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(strVarRef);
                // An unresolvable variable, or one without a typed watch expression, ends the
                // reset silently.
                if (null == varRef || null == varRef.WatchExpression || null == varRef.WatchExpression.Type)
                {
                    return;
                }
                IOnlineVarRef[] watchReferences = new IOnlineVarRef[1];
                watchReferences[0] = APEnvironment.OnlineMgr.CreateWatch(varRef);
                if (null == watchReferences[0])
                {
                    return;
                }
                IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(_guidApplication);
                if (null == onlineApplication)
                {
                    return;
                }
                watchReferences[0].PreparedValue = "TRUE";
                onlineApplication.WriteVariables(watchReferences);
                // This watch exists only for the single write and is released right after it.
                watchReferences[0].Release();

                // Watch reset property also to see the update in the status
                if (null == _onlVarRefResetProperty)
                {
                    strVarRef = strInstanceRef + EventNode.SYSEVENT_INSTANCEPATH + ".Reset";
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(strVarRef);
                    if (null == varRef || null == varRef.WatchExpression || null == varRef.WatchExpression.Type)
                    {
                        return;
                    }
                    _onlVarRefResetProperty = APEnvironment.OnlineMgr.CreateWatch(varRef);
                    _onlVarRefResetProperty.Changed += OnResetPropertyVarRefChanged;
                }
                else
                {
                    _onlVarRefResetProperty.ResumeMonitoring();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Suspends the Reset watch on its first change after a reset; the argument is ignored.
        /// </summary>
        internal void OnResetPropertyVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            if (null == _onlVarRefResetProperty)
            {
                return;
            }

            _onlVarRefResetProperty.SuspendMonitoring();
        }

        /// <summary>
        /// Toggles the clicked column: Unknown or Descending becomes Ascending, Ascending becomes
        /// Descending, and every other column returns to Unknown. Example: clicking column 2 twice
        /// sorts ascending then descending; clicking column 1 in between resets column 2, so its
        /// next click sorts ascending again. Indexes outside 0..7 are ignored.
        /// </summary>
        internal void SortByColumn(int iColumnIndex)
        {
            if (iColumnIndex < 0 || iColumnIndex >= _arrSortStatus.Length)
            {
                return;
            }
            SortState sortState = _arrSortStatus[iColumnIndex];
            bool bIsSortOrder = false;
            if (SortState.Unknown == sortState || SortState.Descending == sortState)
            {   // set sort order ascending
                bIsSortOrder = true;
            }
            // delete sorter arrow from other colums  (set status unknown)
            for (int iIndex = 0; iIndex < _arrSortStatus.Length; iIndex++)
            {   
                _arrSortStatus[iIndex] = SortState.Unknown;
            }
            _arrSortStatus[iColumnIndex] = bIsSortOrder ? SortState.Ascending : SortState.Descending;
            base.UnderlyingModel.Sort(base.UnderlyingModel.Sentinel, false, new SysEventColumnComparer(iColumnIndex, bIsSortOrder));
        }

        #endregion Methods
    }
    #endregion

    #region SystemEventNode
    /// <summary>
    /// Leaf row for one system event; it has no children or parent and derives every cell from the
    /// wrapped event, the listener and the online watches.
    /// </summary>
    public class EventNode : ITreeTableNode2
    {
        /// <summary>
        /// These indexes must match the column order created in EventModel.
        /// </summary>
        internal const int COLIDX_NAME = 0;
        internal const int COLIDX_DESCRIPTION = 1;
        internal const int COLIDX_CONTEXT = 2;
        internal const int COLIDX_DEBUGGING = 3;
        internal const int COLIDX_FUNCTIONTOCALL = 4;
        internal const int COLIDX_ACITVE = 5;
        internal const int COLIDX_ONLINESTATUS = 6;
        internal const int COLIDX_CALLCOUNT = 7;

        #region Private Fields
        /// <summary>
        /// Loaded once by the static constructor and shared by all nodes.
        /// </summary>
        private static Bitmap IMAGE_OK_ACTIVE;
        private static Bitmap IMAGE_OK_INACTIVE;
        private static Bitmap IMAGE_ERROR;

        /// <summary>
        /// Instance path of the event handler inside the application; variable names from the event
        /// are appended to it with a dot.
        /// </summary>
        public static readonly string SYSEVENT_INSTANCEPATH = "__SystemEventGVL.__SystemEventHandlerInst";

        /// <summary>
        /// One shared converter turning online values into decimal text.
        /// </summary>
        private static IConverterToIEC s_converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

        private ISysEvent _sysevent;
        private IOnlineVarRef _onlVarRefStatus;
        private IOnlineVarRef _onlVarRefCallCount;
        private bool _bMonitoring;
        /// <summary>
        /// Updated as a side effect of GetValue for the status column, so the name icon and the
        /// tooltip reflect the status as it was last rendered.
        /// </summary>
        private bool _bOnlineStatusOK = true;

        private ISysEventsConfigViewListener _sysEventsConfigViewListener;

        private EventModel _owningModel;

        #endregion Private Fields

        #region ctor
        static EventNode()
        {
            IMAGE_OK_ACTIVE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventActive.ico").Handle);
            IMAGE_OK_INACTIVE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventInactive.ico").Handle);
            IMAGE_ERROR = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TaskConfigEditor), "PELTELOR.ElreVia.TaskConfigEditor.Resources.SystemEventError.ico").Handle);
        }

        internal EventNode(ISysEvent sysevent, EventModel owningModel, ISysEventsConfigViewListener sysEventsConfigViewListener)
        {
            _sysevent = sysevent;
            _owningModel = owningModel;
            _sysEventsConfigViewListener = sysEventsConfigViewListener;
        }
        #endregion ctor

        /// <summary>
        /// Row index of this node in the owning model's sentinel.
        /// </summary>
        internal int GetIndex()
        {
            return _owningModel.Sentinel.GetIndex(this);
        }

        #region ITreeTableNode2 members
        public bool HasChildren 
        {
            get { return false; }
        }
        
        public int ChildCount
        {
            get { return 0;  }
        }

        /// <summary>
        ///  Gets the <see cref="T:System.Object"/> stored in a specific column.
        /// </summary>
        /// <param name="nColumnIndex">
        /// The index of the column from which the <see cref="T:System.Object"/> is retrieved.
        /// </param>
        public object GetValue(int nColumnIndex)
        {
            // Icon precedence: an inactive event always gets the inactive icon; an active one gets
            // the error icon if it is unsupported, its function is missing, its function interface
            // changed or its online status failed while monitoring, and the active icon otherwise.
            switch (nColumnIndex)
            {
                case COLIDX_NAME:   // EventName
                    Bitmap image = IMAGE_OK_ACTIVE;
                    if (_sysevent.Active == false)
                    {
                        image = IMAGE_OK_INACTIVE;
                    }
                    else if (_sysEventsConfigViewListener.IsSupportedEvent(_sysevent) == false)
                    {
                        image = IMAGE_ERROR;
                    }
                    else if (_sysEventsConfigViewListener.EventFunctionExits(_sysevent) == false)
                    {
                        image = IMAGE_ERROR;
                    }
                    else if ( _sysEventsConfigViewListener.EventFunctionInterfaceChanged(_sysevent))
                    {
                        image = IMAGE_ERROR;
                    }
                    else if (_bMonitoring && !_bOnlineStatusOK)
                    {
                        image = IMAGE_ERROR;
                    }
                    return new IconLabelTreeTableViewCellData(image, _sysevent.Eventname);

                case COLIDX_DESCRIPTION:
                case COLIDX_CONTEXT:
                case COLIDX_DEBUGGING:
                    return GetDescriptionPart(_sysevent.Description, nColumnIndex);

                case COLIDX_FUNCTIONTOCALL:   // Event FB name
                    return _sysevent.FunctionToCallName;

                case COLIDX_ACITVE:   // Active
                    return _sysevent.Active;    // Configured Event activate state

                case COLIDX_ONLINESTATUS:   // Status of Online Event, e.g. '0'
                    // Inactive events get no watches in StartMonitoring, so both online cells stay
                    // empty for them.
                    if (_sysevent.Active == false)
                    { 
                        return string.Empty; 
                    }
                    string strState = "???";
                    // A value is shown only while the watch is valid and has raw data; otherwise
                    // the cell shows "???".
                    if (_onlVarRefStatus != null && _onlVarRefStatus.State != VarRefState.Error && _onlVarRefStatus.State == VarRefState.Valid && _onlVarRefStatus.RawValue.Length > 0)
                    {
                        strState = s_converter.GetInteger(_onlVarRefStatus.Value, TypeClass.DWord);
                    }
                    // Example: status 0 gives "0" and marks the event OK; status 3 gives "3" and
                    // "???" marks it failed, which then turns the name icon into the error icon.
                    _bOnlineStatusOK = true;
                    if (strState != "0")
                    { // Status of online event is not ok
                        _bOnlineStatusOK = false;
                    }
                    return strState;

                case COLIDX_CALLCOUNT:
                    if (_sysevent.Active == false)
                    {
                        return string.Empty;
                    }
                    if (_onlVarRefCallCount != null && _onlVarRefCallCount.State != VarRefState.Error && _onlVarRefCallCount.State == VarRefState.Valid && _onlVarRefCallCount.RawValue.Length > 0)
                    {
                        return s_converter.GetInteger(_onlVarRefCallCount.Value, TypeClass.DWord);    // Online counter of event calls
                    }
                    return "???";
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public void SetValue(int nColumnIndex, object value)
        {
            int iPosition = GetIndex();
            
            switch(nColumnIndex)
            {
                case COLIDX_FUNCTIONTOCALL:
                    // Only Function to call (trimmed) and Active are accepted; the listener
                    // applies the change, the node does not modify its event itself.
                    string newFunctionName = ((string)value).Trim();
                    _sysEventsConfigViewListener.EventFunctionChanged(this, newFunctionName);
                    break;

                case COLIDX_ACITVE:
                    bool bActive = (bool)value;
                    _sysEventsConfigViewListener.EventActiveChanged(this, bActive);
                    break;

                default:
                    // Every other column is read-only and throws.
                    throw new InvalidOperationException("This cell is read-only.");
            }
        }

        /// <summary>
        /// A leaf has no children, so lookups return -1, swapping does nothing and GetChild always
        /// throws.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {            
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        #endregion ITreeTableNode2 members
        #region ITreeTableNode members

        /// <summary>
        /// Function to call and Active are editable only while the node holds no watch. Inactive
        /// events never get watches, so they keep reporting these cells as editable during
        /// monitoring.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (   null == _onlVarRefStatus && null == _onlVarRefCallCount )
            {   // no online monitor in progress
                if (COLIDX_FUNCTIONTOCALL == nColumnIndex || COLIDX_ACITVE == nColumnIndex )
                {
                    return true;
                }
            }
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null;  }
        }

        /// <summary>
        /// The same text is returned for every column, checked in order: unsupported event, missing
        /// function, failed online status. A changed function interface has no tooltip, and null is
        /// returned when nothing applies.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            if (_sysevent.Active == true && _sysEventsConfigViewListener.IsSupportedEvent(_sysevent) == false )
            {
                return Helper.I18N("EventNotDefined", _sysevent.Eventname);
            }
            else if (_sysevent.Active == true && _sysEventsConfigViewListener.EventFunctionExits(_sysevent) == false)
            {
                return Helper.I18N("EventFunctionNotDefined", _sysevent.Eventname);
            }
            else if (_sysevent.Active == true && _bMonitoring && _bOnlineStatusOK == false )
            {
                return Helper.I18N("EventStateNotZero", _sysevent.Eventname);
            }
            return null;
        }
        #endregion ITreeTableNode members

        #region Properties

        internal ISysEvent SystemEvent
        {
            get { return this._sysevent;  }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// State is reset first, so an inactive event leaves monitoring off with no watches. Each
        /// created watch refreshes this row on change, and the handler is called once right away to
        /// show the first value. The status flag stays false until the status cell is next
        /// rendered.
        /// </summary>
        internal void StartMonitoring(Guid guidApplication, int iIndex)
        {
            _bOnlineStatusOK = false;
            _onlVarRefStatus = null;
            _onlVarRefCallCount = null;

            if (_sysevent.Active == false)
            {
                return;
            }

            // get state of sysevent status
            string strVarRef = SYSEVENT_INSTANCEPATH + "." + _sysevent.GetEventResultVariable();
            // The event's result variable is resolved relative to the monitored application; an
            // unresolvable or untyped variable simply leaves that watch null.
            IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, strVarRef);
            if (null != varRef && null != varRef.WatchExpression && null != varRef.WatchExpression.Type)
            {
                _onlVarRefStatus = APEnvironment.OnlineMgr.CreateWatch(varRef);
                if (_onlVarRefStatus != null)
                {
                    _onlVarRefStatus.Changed += this.OnOnlineVarRefChanged;
                    OnOnlineVarRefChanged(null);
                }
            }

            // event call count
            strVarRef = SYSEVENT_INSTANCEPATH + "." + _sysevent.GetCallCounterVariable();
            varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, strVarRef);
            if (null != varRef && null != varRef.WatchExpression && null != varRef.WatchExpression.Type)
            {
                _onlVarRefCallCount = APEnvironment.OnlineMgr.CreateWatch(varRef);
                if (_onlVarRefCallCount != null)
                {
                    _onlVarRefCallCount.Changed += this.OnOnlineVarRefChanged;
                    OnOnlineVarRefChanged(null);
                }
            }
            // Set even when neither watch could be created.
            _bMonitoring = true;
        }

        /// <summary>
        /// Releases and unsubscribes both watches and sets the status flag back to OK, so online
        /// errors no longer show in the icon or tooltip.
        /// </summary>
        internal void StopMonitoring()
        {
            if (null != _onlVarRefStatus)
            {
                _onlVarRefStatus.Release();
                _onlVarRefStatus.Changed -= this.OnOnlineVarRefChanged;
                _onlVarRefStatus = null;
            }
            if (null != _onlVarRefCallCount)
            {
                _onlVarRefCallCount.Release();
                _onlVarRefCallCount.Changed -= this.OnOnlineVarRefChanged;
                _onlVarRefCallCount = null;
            }
            _bOnlineStatusOK = true;
            _bMonitoring = false;
        }

        #endregion Methods

        #region online support

        /// <summary>
        /// The argument is ignored; only this node's row is refreshed.
        /// </summary>
        internal void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            _owningModel.RaiseChanged(this);
        }

        internal bool Onlinestatus
        {
            get { return _bOnlineStatusOK; }
        }
        #endregion online support

        /// <summary>
        /// Example: "Start. Context=Task1. Debugging=1" splits into "Start", "Task1" and "1". Any
        /// other number of parts, such as a text without these markers, gives the whole text as
        /// description and empty context and debugging; other indexes return an empty string.
        /// </summary>
        private string GetDescriptionPart(string stDescription, int iWhichPart)
        {
            string retPart = string.Empty;
            // Description. Context=xyz. Debugging=n
            string[] dummy = stDescription.Split(new string[] { ". Context=", ". Debugging=" }, StringSplitOptions.None);
            switch( iWhichPart)
            {   // COLIDX_DESCRIPTION 1,  COLIDX_CONTEXT 2, COLIDX_DEBUGGING 3 ; dummy 0 based 
                case 1:
                    retPart = dummy.Length == 3 ? dummy[0] : stDescription;
                    break;
                case 2:
                    retPart = dummy.Length == 3 ? dummy[1] : string.Empty;
                    break;
                case 3:
                    retPart = dummy.Length == 3 ? dummy[2] : string.Empty;
                    break;
            }
            return retPart;
        }
    }
    #endregion
}
