/*
 * Hosts the table-based declaration editor for safety variable blocks, where each row is one
 * declaration entry with scope, name, type, initial value and comment, and where online mode swaps
 * the initial value column for live monitored values and prepared values. Edits take one of two
 * routes: undoable actions pushed onto the editor's own undo manager, or direct index-based calls
 * that run a consistency check, change the modifiable declaration object and hand the object to
 * the owning POU, GVL or NVL sender editor to commit. Every object read or write goes through the
 * owning editor set in Initialize, and Reload must run before the table has a model. Going online
 * registers watches in three lookup maps, and each monitoring cycle refreshes the online column
 * from them. Keyboard, mouse, clipboard and find-replace handlers turn user actions into those
 * same entry operations.
 */
using PELTELOR.ElreVia.Safety.LogicalIO;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Controls.Common;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.SafetyEditor.MonUtil;
using PELTELOR.ElreVia.LogicalIO;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.Safety.GVL;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.NetVar;


namespace PELTELOR.ElreVia.Safety.VarDecl
{
    /// <summary>
    /// Declaration editor for old styled safety POUs.
	/// </summary>
	public class SafetyVarDeclEditor : PELTELOR.ElreVia.Safety.AbstractSafetyOnlineEditor,
        ISafetyDeclarationEditor
	{	
        #region class VisibleColumns
        // Column indices are zero-based
        // Initial value column only visible in offline mode
        // Online and prepared value columns only visible in online mode
        private class VisibleColumns
        {
            /// <summary>
            /// Visible column indices in the order they are added; Next and Previous compare them
            /// with less-than, so they treat this insertion order as ascending index order.
            /// </summary>
            private List<int> _visibleCols = new List<int>();

            public VisibleColumns(bool bIsOnline)
            {
                // Line, Scope, Name, Type and Comment are always present; offline the list holds
                // six columns (plus InitialValue), online seven (plus OnlineValue and
                // PreparedValue).
                _visibleCols.Add((int)TableColumn.Line);
                _visibleCols.Add((int)TableColumn.Scope);
                _visibleCols.Add((int)TableColumn.Name);
                _visibleCols.Add((int)TableColumn.Type);
                if (!bIsOnline)
                    _visibleCols.Add((int)TableColumn.InitialValue);
                _visibleCols.Add((int)TableColumn.Comment);
                if (bIsOnline)
                {
                    _visibleCols.Add((int)TableColumn.OnlineValue);
                    _visibleCols.Add((int)TableColumn.PreparedValue);
                }
            }
            /// <summary>
            /// Would be very nice to have this functionality via the API object,
            /// but currently it does not expose all required methods
            /// </summary>
            [SuppressMessage("AP.Naming", "AvoidReservedWords")]
            public int Next(int nCurrentColumn)
            {
                // Next returns the visible column after the current one. For a visible column the
                // loop stores its position and S + 1 is its successor; for a hidden column the
                // loop stops at the first larger visible index and sets S one below it, so S + 1
                // lands on that larger column. Example: offline Next(Type) gives InitialValue,
                // while online it gives Comment because InitialValue is not listed.
                int S;

                // At or beyond the last visible column the result stays on Last, so S + 1 never
                // runs past the end of the list.
                if (nCurrentColumn >= Last)
                    return Last;

                // A negative current column matches nothing and never breaks, so S stays zero and
                // the result is the second visible column.
                S = 0;
                for (int i = 0; i < _visibleCols.Count; ++i)
                {
                    if (nCurrentColumn == _visibleCols[i])
                    {
                        S = i;
                        break;
                    }
                    if (nCurrentColumn < _visibleCols[i]
                        && nCurrentColumn >= 0)
                    {
                        S = i - 1;
                        break;
                    }
                }

                return _visibleCols[S + 1];
            }
            public int Previous(int nCurrentColumn)
            {
                // Previous finds the first visible index at or above the current column and
                // returns the entry before it: for a visible column that is its predecessor, for a
                // hidden one the nearest visible column below. Example: offline Previous(Comment)
                // gives InitialValue, online it gives Type.
                int S;

                // At or below First the result is First; this guard also keeps the found position
                // above zero, so S - 1 is a valid index.
                if (nCurrentColumn <= First)
                    return First;

                // S starts at the last position for a current column that lies above every visible
                // index.
                S = (_visibleCols.Count - 1);
                for (int i = 0; i < _visibleCols.Count; ++i)
                {
                    if (nCurrentColumn <= _visibleCols[i])
                    {
                        S = i;
                        break;
                    }
                }
                return _visibleCols[S - 1];
            }
            public int First { get { return _visibleCols[0]; } }
            public int Last { get { return _visibleCols[_visibleCols.Count - 1]; } }

            /// <summary>
            /// Linear membership test; KeyUp uses it to leave focus alone when an arrow key already
            /// landed on a shown column.
            /// </summary>
            public bool IsVisibleColumn(int nColumnIndex)
            {
                for (int i = 0; i < _visibleCols.Count; ++i)
                    if (nColumnIndex == _visibleCols[i])
                        return true;
                return false;
            }
        }
        #endregion class VisibleColumns

        #region input assistant

        /// <summary>
        /// Input assistant category that lists the types the edited object allows;
        /// InvokeInputAssistantForType offers it next to the structured types category.
        /// </summary>
        internal class SafetyTypeInputAssistantCategory : IInputAssistantCategory
        {
            public SafetyTypeInputAssistantCategory() {}
            public string Name
            {
                get { return StringsSafety.SafetyTypeInputAssistantCategory; }
                // The setter discards assignments; the name always comes from the localized
                // string.
                set { }
            }

            public bool EnableStructuredView
            {
                get { return false; }
            }

            public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
            {
                List<string> listTypes = new List<string>();
                // The owner object is read by project handle and GUID; an object that is not a
                // user code object yields an empty item array.
                IObject iobjOwner = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;

                if (iobjOwner is AbstractSafetyUserCodeObject)
                    listTypes = (iobjOwner as AbstractSafetyUserCodeObject).AllowedTypes;

                IInputAssistantItem[] items = new IInputAssistantItem[listTypes.Count];

                for (int i = 0; i < listTypes.Count; ++i)
                {
                    // Each allowed type string becomes one flat, selectable item with no icon,
                    // type text, documentation or child items.
                    items[i] = new SafetyTypeInputAssistantItem(listTypes[i]);
                }
                return items;
            }
        }


        /// <summary>
        /// Leaf item whose name and qualified name are both the type string; the null returns below
        /// mean no icon, type, documentation or sub-items.
        /// </summary>
        private class SafetyTypeInputAssistantItem : IInputAssistantItem
        {
            private string _stType;

            public SafetyTypeInputAssistantItem(string stType)
            {
                this._stType = stType;
            }
            public Icon Icon
            {
                get { return null; }
            }

            public string Name
            {
                get { return _stType; }
            }

            public string QualifiedName
            {
                get { return _stType; }
            }

            public string Type
            {
                get { return null; }
            }

            public string HtmlDocumentation
            {
                get { return null; }
            }

            public bool Selectable
            {
                get { return true; }
            }

            public IInputAssistantItem[] GetItems()
            {
                return null;
            }
        }
        #endregion input assistant

		#region properties
        /// <summary>
        /// Undo stack private to this editor; PerformAction pushes onto it, and compound actions
        /// group multi-row cut, delete, paste and comment toggling into one undo step.
        /// </summary>
        private IUndoManager _undoMgr = APEnvironment.CreateUndoMgrObject();
        /// <summary>
        /// Owning editor that serves every GetObjectToRead and GetObjectToModify call; it is set by
        /// Initialize or by the OwnerEditor property and must be present before Reload.
        /// </summary>
        private IEditor _ownerEditor = null;
        /// <summary>
        /// Table model created once by CreateTableModelOnDemand and handed to the tree table view.
        /// </summary>
        private VarDeclModel _model = null;

        /// <summary>
        /// Maps the owner's object to its declaration interface object; used by Reload and by both
        /// GetVarDecl methods.
        /// </summary>
        private ISafetyVarDeclObjectProvider _interfaceObjectProvider = null;
        /// <summary>
        /// Declaration object captured at Reload; OnHandleCreated casts it to the concrete class to
        /// read the saved selection and focus.
        /// </summary>
        private ISafetyVarDeclObject _varDeclObject = null;

        /// <summary>
        /// Set in MouseDown when the pressed row was already selected and consumed in MouseUp, so a
        /// context menu opens only on a click into a row that was selected beforehand.
        /// </summary>
        private bool _bLookingForwardForScopeContextMenu;
        private bool _bLookingForwardForTypeContextMenu;
        private bool _bLookingForwardForInitContextMenu;

        private TreeTableView _declarationTableView;

        /// <summary>
        /// Watch to entry id. Its keys are the watches that get released, and the forcing, writing
        /// and force-status handlers walk this map.
        /// </summary>
        private Dictionary<IOnlineVarRef6, long> _onlineVarRefToEntryId = new Dictionary<IOnlineVarRef6, long>();
        /// <summary>
        /// Reverse map that each monitoring cycle uses to find a row's watch by entry id without
        /// scanning.
        /// </summary>
        private Dictionary<long, IOnlineVarRef6> _onlineVarRefToEntryIdReverseLookup = new Dictionary<long, IOnlineVarRef6>();
        /// <summary>
        /// Watch to the UI id returned by the monitoring manager registration, passed back when
        /// fetching a cycle's value.
        /// </summary>
        private Dictionary<IOnlineVarRef6, long> _onlineVarRefToUiId = new Dictionary<IOnlineVarRef6, long>();
        /// <summary>
        /// Monitoring manager of the parent safety application while online, null otherwise; while
        /// it is null every row shows internal error 1.
        /// </summary>
        private SafetyMonitoringManager _monitoringMgr = null;

        /// <summary>
        /// While true, the index-based Insert, Replace and RemoveEntry skip the consistency check
        /// and defer the commit; _bChangeInTransaction records that at least one change is waiting
        /// for EndTransaction.
        /// </summary>
        private bool _bInTransaction = false;
        private bool _bChangeInTransaction = false;

        /// <summary>
        /// Position and length last found by Select's fallback path; -1 means none. GetSelection
        /// and UndoableReplace read them back.
        /// </summary>
        private long _nFindPos = -1;
        private int _nFindLength = 0;

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public ISafetyDeclarationTableEntry[] Entries
        {
            get 
            {
                // Only model nodes that are declaration nodes are returned, in table row order.
                List<ISafetyDeclarationTableEntry> entries = new List<ISafetyDeclarationTableEntry>();
                foreach (TreeTableViewNode node in _declarationTableView.Nodes)
                {
                    ISafetyDeclarationTableNode dtNode = _declarationTableView.GetModelNode(node) as ISafetyDeclarationTableNode;
                    if (dtNode != null)
                    {
                        entries.Add((ISafetyDeclarationTableEntry)dtNode.Entry);
                    }
                }
                return entries.ToArray();
            }
        }
        /// <summary>
        /// nAtIndex: Position to insert. The first index is zero. 
        /// If nAtIndex = -1 the declaration line is inserted behind.
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void InsertEntry(int nAtIndex, ISafetyDeclarationTableEntry entry, bool bIsFirst, bool bIsLast)
        {
            // An index of -1 becomes the focused row, or int.MaxValue when nothing is focused, and
            // that value goes to the action as the requested position. An entry with any null
            // field is dropped without notice.
            int tmp = nAtIndex;
            if (-1 == tmp)
            {
                tmp = _declarationTableView.FocusedNode == null ? int.MaxValue : _declarationTableView.FocusedNode.Index;
            }
            if (entry != null && entry.Scope != null && entry.Name != null && entry.Type != null && entry.InitialValue != null && entry.Comment != null)
            {
                // The action is applied at once and recorded, so the insertion can be undone;
                // bIsFirst and bIsLast pass through to the action unchanged.
                PerformAction(new InsertEntryAction(this, tmp, entry.Scope, entry.Name, entry.Type, entry.InitialValue, entry.Comment, bIsFirst, bIsLast));
            }
        }
        /// <summary>
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void InsertEntry(int nAtIndex, ISafetyDeclarationTableEntry entry)
        {
            // Outside a transaction each call pays for the full consistency check, which throws
            // SafetyException on corrupt data before anything changes.
            if (!_bInTransaction)
                DoConsistencyCheck();

            // Null when the object cannot be opened for writing; in that case the call does
            // nothing.
            ISafetyVarDeclObject decl = GetVarDeclToModify();
            if (decl != null)
            {
                decl.InsertEntry(nAtIndex, entry);

                // Inside a transaction only a flag is set, and EndTransaction commits once for all
                // changes.
                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    CommitChange();
            }
        }

        /// <summary>
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void ReplaceEntry(int nAtIndex, ISafetyDeclarationTableEntry entry, bool bIsFirst, bool bIsLast)
        {
            // All text fields must be non-null. The out-commented flag is carried over, so
            // replacing a row keeps its comment state unless the caller's entry changes it.
            if (entry != null && entry.Scope != null && entry.Name != null && 
                entry.Type != null && entry.InitialValue != null && 
                entry.Comment != null)
            {
                PerformAction(new ReplaceEntryAction(this, 
                                                    nAtIndex, 
                                                    entry.Scope, 
                                                    entry.Name, 
                                                    entry.Type, 
                                                    entry.InitialValue, 
                                                    entry.Comment, 
                                                    entry.OutCommented, 
                                                    bIsFirst, bIsLast));
            }
        }

        /// <summary>
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void ReplaceEntry(int nAtIndex, ISafetyDeclarationTableEntry entry)
        {
            if (!_bInTransaction)
                DoConsistencyCheck();

            ISafetyVarDeclObject decl = GetVarDeclToModify();
            if (decl != null)
            {
                decl.ReplaceEntry(nAtIndex, entry);

                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    CommitChange();
            }
        }

        /// <summary>
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void RemoveEntry(int nAtIndex, bool bIsFirst, bool bIsLast)
        {
            // The index is the row index at the time of the call; callers that remove several rows
            // go from the end so earlier indices stay valid.
            PerformAction(new RemoveEntryAction(this, nAtIndex, bIsFirst, bIsLast));
        }

        /// <summary>
        /// Deprecated, can't rely on indices in complex scenarios.
        /// </summary>
        public void RemoveEntry(int nAtIndex)
        {
            if (!_bInTransaction)
                DoConsistencyCheck();
            
            ISafetyVarDeclObject decl = GetVarDeclToModify();
            if (decl != null)
            {
                decl.RemoveEntry(nAtIndex);

                if (_bInTransaction)
                    _bChangeInTransaction = true;
                else
                    CommitChange();
            }
        }

        /// <summary>
        /// Check if VarDecl section is consistent
        /// </summary>
        private void DoConsistencyCheck()
        {
            // Reading goes through the owner editor. A non-code object is treated as an internal
            // error, and an inconsistent presentation base throws with the object name in the
            // message.
            ISafetyCodeObject codeObject = GetObjectToRead().Object as ISafetyCodeObject;
            if (codeObject == null)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            if (!codeObject.CheckPresentationBaseConsistency())
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, codeObject.ObjectName));
        }

        /// <summary>
        /// Enter all data to modify at once, excluding (slow) consistency checks which are done only once
        /// upon StartTransaction(). During a transaction, changes can only be made via Insert/Replace/RemoveEntry,
        /// not directly via varDecl.AddEntry():
        /// </summary>
        public void StartTransaction()
        {
            // Nested transactions are rejected. The check runs once here and is skipped for the
            // index-based changes made until EndTransaction.
            if (_bInTransaction)
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            DoConsistencyCheck();
            _bInTransaction = true;
            _bChangeInTransaction = false;
        }

        /// <summary>
        /// Update varDecl after transaction.
        /// </summary>
        public void EndTransaction()
        {
            // Nothing is committed without a change. Both flags reset either way, so a transaction
            // whose modify requests all returned null ends cleanly.
            if (_bChangeInTransaction)
                CommitChange();

            _bInTransaction = false;
            _bChangeInTransaction = false;
        }

        private void CommitChange()
        {
            // The owner's object is fetched fresh and handed to the static commit of the matching
            // owner editor type; an object of any other type is not committed here.
            IObject iObject = GetObjectToRead().Object; // to refresh the IVarDeclEditor
            ISafetyVarDeclObject newInterfaceObject = GetVarDeclToRead();

            // refresh (from) POU
            if (iObject is ISafetyPOUObject)
            {
                // POU objects commit with the declaration object type as an extra argument, GVL
                // objects with none, and NVL sender objects with null.
                SafetyPOUEditor.DoCommitObjectChange(iObject as ISafetyPOUObject, typeof(ISafetyVarDeclObject));
            }
            else if (iObject is ISafetyGVLObject)
            {
                SafetyGVLEditor.DoCommitObjectChange(iObject as ISafetyGVLObject);
            }
            else if (iObject is ISafetyNVLSenderObject)
            {
                SafetyNVLSenderEditor.DoCommitObjectChange(iObject as ISafetyNVLSenderObject,null);
            }

        }

        /// <summary>
        /// Every model node is cast to a declaration node, so the table must hold only such nodes
        /// here; Entries filters instead.
        /// </summary>
        private List<ISafetyDeclarationTableNode> GetTableNodes()
        {
            List<ISafetyDeclarationTableNode> declNodes = new List<ISafetyDeclarationTableNode>();
            
            foreach (TreeTableViewNode viewNode in _declarationTableView.Nodes)
            {
                declNodes.Add((ISafetyDeclarationTableNode)_declarationTableView.GetModelNode(viewNode));
            }
            return declNodes;
        }
        /// <summary>
        /// Linear scan by entry id; returns null when no row carries that id.
        /// </summary>
        private ISafetyDeclarationTableNode GetTableNode(long lId)
        {
            // what a shame... No lookup in the TreeTableView
            ISafetyDeclarationTableNode node;
            foreach (TreeTableViewNode viewNode in _declarationTableView.Nodes)
            {
                node = (ISafetyDeclarationTableNode)_declarationTableView.GetModelNode(viewNode);
                if (((ISafetyTableNode)node).Entry.Id == lId)
                    return node;
            }
            return null;
        }

        public bool Compare(IEmbeddedObject oldVarDeclObject)
        {
            // An object that is not a declaration object never compares equal.
            if (!(oldVarDeclObject is ISafetyVarDeclObject))
                return false;

            // Get list of old entries
            List<ISafetyTableEntry> oldEntries = new List<ISafetyTableEntry>();
            foreach (ISafetyDeclarationTableEntry entry in (oldVarDeclObject as ISafetyVarDeclObject).TableEntries)
            {
                oldEntries.Add(entry as ISafetyTableEntry);
            }

            // get nodes of tableview
            List<ISafetyTableNode> nodes = new List<ISafetyTableNode>();
            foreach (ISafetyDeclarationTableNode node in GetTableNodes())
            {
                nodes.Add(node as ISafetyTableNode);
            }

            // compare
            SafetyTreeTableComparer comparer = new SafetyTreeTableComparer(oldEntries, nodes);
            // The comparison is left entirely to SafetyTreeTableComparer, fed with the old entries
            // and the current rows.
            return comparer.Compare();
        }
        
        public override void MarkEverythingAsChanged()
        {
            // Applies the same SetFlags(true, false) call to every row.
            foreach (ISafetyDeclarationTableNode node in GetTableNodes())
            {
                node.SetFlags(true, false);
            }
        }

        public IList SelectedNodes
        {
            get { return _declarationTableView.SelectedNodes; }
        }

        /// <summary>
        /// Invokes an input assist for Basetypes, Enums and FBs
        /// </summary>
        public string InvokeInputAssistantForType()
        {
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            Debug.Assert(service != null);

            // Two categories are offered: structured types restricted to library POUs, with the
            // single-selection and lazy-operation flags cleared, and the safety type list of the
            // edited object.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
            
            IStructuredTypesInputAssistantCategory category = APEnvironment.CreateStructuredTypesInputAssistantCategory();
            (category as IInputAssistantCategory2).SetFlag(CategoryFlags.SingleSelection, false);
            (category as IInputAssistantCategory2).SetFlag(CategoryFlags.DoLazyOperation, false);
            category.POUTypes = new Operator[] { Operator.Library };

            categories[0] = category;
            categories[1] = new SafetyTypeInputAssistantCategory();

            IMetaObject editedObject = GetObjectToRead();
            // The result is the chosen type text; OnTypeMenuItemClick treats null as a cancelled
            // dialog.
            string res = service.Invoke(categories, null, null, null, null, null, 
                editedObject.ProjectHandle, editedObject.ObjectGuid, this); 
             

            return res;
        }

        public CodeClass CodeClass
        {
            get
            {
                // CodeClass.Empty stands for any object that is not a user code object.
                IObject obj = GetObjectToRead().Object;
                if (obj is AbstractSafetyUserCodeObject)
                {
                    return (obj as AbstractSafetyUserCodeObject).CodeClass;
                }
                else
                {
                    return CodeClass.Empty;
                }
            }
        }

        public IUndoManager UndoManager
        {
            get { return _undoMgr; }
        }

        public TreeTableView TableView
        {
            get { return _declarationTableView; }
        }

        public int GetPreferredHeight()
        {
            // fixed size header, footer stuff
            // + number of entries + one vertical line (=width of control) + some margin/border/padding
            TreeTableViewNodeCollection allLines = _declarationTableView.Nodes;
            // An empty table asks for no height at all.
            if (allLines.Count == 0)
                return 0;

            // The row height is taken from the first row's editor bounds plus three pixels.
            // Example: 5 rows of 17 pixels give lines = 7, lineHeight = 20 and 30 + 7 * 20 = 170.
            int lines = allLines.Count + 2;
            TreeTableViewNode lineForSizeInfo = allLines[0];
            int lineHeight = lineForSizeInfo.GetBounds(0, CellBoundsPortion.EditorBounds).Height + 3;
            return 30 + lines * lineHeight;
        }
        #region ISafetyDeclarationEditor Members

        public IEditor OwnerEditor
        {
            get { return _ownerEditor; }
            set { _ownerEditor = value; }
        }

        public VarDeclModel Model
        {
            get
            {
                return _model;
            }
        }

        #endregion
		#endregion properties

		#region methods

        /// <summary>
        /// Constructor, calls base constructor and initializes all UI elements
        /// </summary>
        public SafetyVarDeclEditor()
		{
            // InitializeComponent builds the table and wires its key, mouse and drag handlers; the
            // designer back color is then replaced by the safety light color.
            InitializeComponent();
            _declarationTableView.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;            
		}
        public void Initialize(IEditor owner, ISafetyVarDeclObjectProvider interfaceObjectProvider)
        {
            // Must be called before Reload, which uses both the owner and the provider.
            _ownerEditor = owner;
            _interfaceObjectProvider = interfaceObjectProvider;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Any exception thrown during this setup is caught and dropped, so handle creation
            // itself still completes.
            try
            {
                // Watches that already exist when the handle is created have their current,
                // prepared and forced values copied into the matching rows; watches not in the
                // Normal state are skipped.
                base.OnHandleCreated(e);

                // restore any prepared values that might have been set when xml archive opens
                foreach (KeyValuePair<IOnlineVarRef6, long> kv in _onlineVarRefToEntryId)
                {
                    if (kv.Key.State == VarRefState.Normal)
                    {
                        // Null values show as empty text.
                        string stValue = kv.Key.Value == null ? string.Empty : kv.Key.Value.ToString();
                        string stPrepValue = kv.Key.PreparedValue == null ? string.Empty : kv.Key.PreparedValue.ToString();

                        ISafetyDeclarationTableNode node = GetTableNode(kv.Value);
                        if (node != null)
                        {
                            node.PreparedValue = stPrepValue;
                            node.OnlineValue = stValue;
                            node.Forced = kv.Key.Forced;
                        }
                    }
                }

                // Both subscriptions are removed again in OnHandleDestroyed, so each handle
                // creation adds exactly one of each.
                SizeChanged += OnSizeChanged;
                _declarationTableView.MouseUp += OnControlMouseUp;

                // adjust column widths
                AdjustColumns();

                // select lines selected during last use
                foreach (int i in (_varDeclObject as SafetyVarDeclObject).SelectedLines)
                {
                    // Saved line indices beyond the current row count are ignored because the
                    // table may have shrunk; the saved focus column applies only when the saved
                    // focused line is also among the selected ones.
                    if (i < _declarationTableView.Nodes.Count)
                    {
                        _declarationTableView.Nodes[i].Selected = true;
                        if (i == (_varDeclObject as SafetyVarDeclObject).FocusedLine)
                            _declarationTableView.Nodes[i].Focus((_varDeclObject as SafetyVarDeclObject).FocusedColumn);
                    }
                }

                // A POU owner editor is asked to readjust its splitter after columns and selection
                // are set.
                if (_ownerEditor is SafetyPOUEditor)
                {
                    ((SafetyPOUEditor)_ownerEditor).ReadjustSplitter();
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Handlers are detached and monitoring stopped before the selection is saved, so the
            // cycle handler is already unsubscribed while the table is torn down.
            base.OnHandleDestroyed(e);

            SizeChanged -= OnSizeChanged;
            _declarationTableView.MouseUp -= OnControlMouseUp;
            
            // stop monitoring of online variables
            StopMonitoring();

            // store actual variable declarations as well as selected lines
            ISafetyVarDeclObject varDecl = GetVarDeclToRead();
            if (varDecl != null)
            {
                // Selected row indices and the focused row and column are written into the
                // declaration object, where OnHandleCreated reads them back at the next handle
                // creation.
                int[] selectedLines = new int[_declarationTableView.SelectedNodes.Count];
                for (int i = 0; i < selectedLines.Length; ++i)
                {
                    selectedLines[i] = _declarationTableView.SelectedNodes[i].Index;
                }
                (varDecl as SafetyVarDeclObject).SelectedLines = selectedLines;

                int nCol = 0;
                TreeTableViewNode focusedLine = _declarationTableView.GetFocusedNode(out nCol);
                if (focusedLine != null)
                {
                    (varDecl as SafetyVarDeclObject).FocusedLine = focusedLine.Index;
                    (varDecl as SafetyVarDeclObject).FocusedColumn = nCol;
                }

            }
        } 
        protected override void OnLoad(EventArgs e)
        {
        }
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _declarationTableView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing starts an edit in the focused cell and passes the typed character along. This
            // happens only offline, only for letters, digits and underscore, and only in the Type,
            // Name, Comment or InitialValue column, the last one not for boolean types, which use
            // the TRUE/FALSE context menu. Example: typing x on a Name cell opens the editor
            // holding x.
            int nCol;
            TreeTableViewNode node = _declarationTableView.GetFocusedNode(out nCol);

            ISafetyDeclarationTableNode declNode = _declarationTableView.GetModelNode(node) as ISafetyDeclarationTableNode;
            if (declNode == null || ShowOnlineView)
                return;

            if ((nCol == (int)TableColumn.Type) ||
                (nCol == (int)TableColumn.InitialValue) ||
                nCol == (int)TableColumn.Name ||
                (nCol == (int)TableColumn.Comment))
            {
                // The first operand is true for every column except InitialValue, so the boolean
                // check matters only there.
                if ((nCol != (int)TableColumn.InitialValue) ||
                    (nCol == (int)TableColumn.InitialValue) && (!SafetyTypes.IsBoolean(declNode.GetValue((int)TableColumn.Type).ToString())))
                {
                    if ('_' == e.KeyChar || Char.IsLetterOrDigit(e.KeyChar))
                    {
                        node.BeginEdit(nCol, e.KeyChar);
                    }
                }
            }
        }
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _declarationTableView_KeyUp(object sender, KeyEventArgs e)
        {
            // The table moves focus on arrow keys itself; this handler only corrects focus that
            // ended on a hidden column, such as InitialValue while online.
            if (e.KeyCode != Keys.Left && e.KeyCode != Keys.Right)
                return;

            if (e.KeyCode == Keys.Right)
            {
                int nCurrentCol;
                TreeTableViewNode node = _declarationTableView.GetFocusedNode(out nCurrentCol);

                VisibleColumns cols = new VisibleColumns(ShowOnlineView);
                if (cols.IsVisibleColumn(nCurrentCol))
                    return;

                // Without a focused row, Right picks the first row and first visible column and
                // Left the last row and last visible column, provided the table has rows.
                if (null == node)
                {
                    if (_declarationTableView.Nodes.Count > 0)
                        FocusSelectAndMakeVisible(_declarationTableView.Nodes[0], cols.First);
                }
                else
                    FocusSelectAndMakeVisible(node, cols.Next(nCurrentCol));
            }
            else if (e.KeyCode == Keys.Left)
            {
                int nCurrentCol;
                TreeTableViewNode node = _declarationTableView.GetFocusedNode(out nCurrentCol);
                VisibleColumns cols = new VisibleColumns(ShowOnlineView);
                if (cols.IsVisibleColumn(nCurrentCol))
                    return;

                if (null == node)
                {
                    if (_declarationTableView.Nodes.Count > 0)
                        FocusSelectAndMakeVisible(_declarationTableView.Nodes[_declarationTableView.Nodes.Count - 1], cols.Last);
                }
                else
                    FocusSelectAndMakeVisible(node, cols.Previous(nCurrentCol));
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space, Tab and Shift+Tab are handled here; any other key returns false without
            // calling the base implementation.
            switch (keyData)
            {
                case Keys.Space:
                    int nCol;
                    TreeTableViewNode node = _declarationTableView.GetFocusedNode(out nCol);

                    // Column indices 0 and 6 leave Space unhandled.
                    if ((nCol == 0) || (nCol == 6))
                        return false;

                    // Offline, Space opens the Scope, Type or boolean InitialValue context menu of
                    // the focused cell; Name, Comment, non-boolean initial values and
                    // non-declaration rows go to the base handling.
                    if (!ShowOnlineView) 
                    {
                        ISafetyDeclarationTableNode declNode = _declarationTableView.GetModelNode(node) as ISafetyDeclarationTableNode;
                        if (declNode == null ||
                            nCol == (int)TableColumn.Name ||
                            nCol == (int)TableColumn.Comment || 
                            (nCol == (int)TableColumn.InitialValue &&
                            !SafetyTypes.IsBoolean(declNode.GetValue((int)TableColumn.Type).ToString())))
                        {
                            return base.ProcessDialogKey(keyData);
                        }
                        DisplayContextMenu(node, nCol);
                        return true;
                    }
                    else
                    {
                        // Online, Space acts only on column index 7, where it runs the same
                        // prepared-value handling as a mouse click.
                        if (nCol != 7)
                            return false;
                        PreparedValueColumnClicked(node);
                        return true;
                    }
                case Keys.Tab:
                    {

                        // Tab moves to the next visible column, wraps to the first visible column
                        // of the next row after the last column, and wraps from the last row back
                        // to the first; the key is always consumed.
                        int nCurrentCol;
                        TreeTableViewNode theNode = _declarationTableView.GetFocusedNode(out nCurrentCol);

                        VisibleColumns cols = new VisibleColumns(ShowOnlineView);
                        if (null == theNode)
                        {
                            if (_declarationTableView.Nodes.Count > 0)
                                FocusSelectAndMakeVisible(_declarationTableView.Nodes[0], cols.First);
                        }
                        else
                        {
                            // Example offline: on Comment, the last visible column, Tab jumps to
                            // Line of the next row.
                            if (nCurrentCol < cols.Last)
                                FocusSelectAndMakeVisible(theNode, cols.Next(nCurrentCol));
                            else
                            {
                                if (theNode.NextNode != null)
                                    FocusSelectAndMakeVisible(theNode.NextNode, cols.First);
                                else
                                {
                                    if (_declarationTableView.Nodes.Count > 0)
                                        FocusSelectAndMakeVisible(_declarationTableView.Nodes[0], cols.First);
                                }
                            }

                        }
                        return true;
                    }

                case Keys.Shift | Keys.Tab:
                    { 
                        // Shift+Tab mirrors Tab: the previous visible column, then the last
                        // visible column of the previous row, wrapping from the first row to the
                        // last.
                        int nCurrentCol;
                        TreeTableViewNode theNode = _declarationTableView.GetFocusedNode(out nCurrentCol);

                        VisibleColumns cols = new VisibleColumns(ShowOnlineView);
                        if (null == theNode)
                        {
                            if (_declarationTableView.Nodes.Count > 0)
                                FocusSelectAndMakeVisible(_declarationTableView.Nodes[_declarationTableView.Nodes.Count - 1], cols.Last);
                        }
                        else
                        {
                            if (nCurrentCol > cols.First)
                                FocusSelectAndMakeVisible(theNode, cols.Previous(nCurrentCol));
                            else
                            {
                                if (theNode.PrevNode != null)
                                    FocusSelectAndMakeVisible(theNode.PrevNode, cols.Last);
                                else
                                {
                                    if (_declarationTableView.Nodes.Count > 0)
                                        FocusSelectAndMakeVisible(_declarationTableView.Nodes[_declarationTableView.Nodes.Count - 1], cols.Last);
                                }
                            }
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        public void FocusSelectAndMakeVisible(TreeTableViewNode node, int nColumnIndex)
        {
            // to make the new focused element the only selected element
            _declarationTableView.DeselectAll(); 
            // Clearing every other selection first leaves the target as the only selected row
            // before it gets focus and is scrolled into view.
            node.Selected = true;
            node.Focus(nColumnIndex);
            node.EnsureVisible(nColumnIndex);
        }
        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            // This handler is attached in OnHandleCreated alongside the designer-wired
            // _declarationTable_MouseUp; it reacts only to the right button, showing the frame's
            // context menu at the click point.
            switch (e.Button)
            {
                case MouseButtons.Right:
                    // Ideally, we should bring on the frame's context menu.
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _declarationTableView, new Point(e.X, e.Y));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Deprecated.
        /// </summary>
        public int GetFirstSelectedRow()
        {
            // Returns 0 when nothing is selected, the same value as when the first row is
            // selected.
            for (int i = 0; i < _declarationTableView.Nodes.Count; i++)
            {
                if (_declarationTableView.Nodes[i].Selected)
                    return i;
            }
            return 0;
        }
        /// <summary>
        /// Deprecated, used only in CDT code doc... better to refactor that away than to update the SafetyEditor.
        /// </summary>
        public void SelectAndMakeVisible(int nLineNumber)
        {
            _declarationTableView.DeselectAll();
            TreeTableViewNode node = null;
            // Indices outside the row range, negatives included, select the last row instead, and
            // an empty table selects nothing. Only selection and scrolling change, not focus.
            if (nLineNumber > -1 && nLineNumber < _declarationTableView.GetNodeCount(false))
            {
                node = _declarationTableView.GetNodeAtRow(nLineNumber);
            }
            else if (_declarationTableView.Nodes.Count > 0)
            {
                node = _declarationTableView.GetNodeAtRow(_declarationTableView.GetNodeCount(false) - 1);
            }
            if (node != null)
            {
                node.Selected = true;
                node.EnsureVisible((int)TableColumn.Name);
            }
        }

        internal void ToggleTableEntriesCommentState()
        {
            bool bIsFirst = false;
            bool bIsLast = false;
            int nIndex = 0;

            try
            {
                // All replacements form one compound undo step, closed in finally even when a
                // replacement throws.
                _undoMgr.BeginCompoundAction(string.Empty);

                foreach (TreeTableViewNode viewNode in _declarationTableView.SelectedNodes)
                {
                    // First and last refer to the position within the selection, not to the row
                    // index.
                    bIsFirst = nIndex == 0;
                    bIsLast = (_declarationTableView.SelectedNodes.Count - 1) == nIndex;

                    ISafetyDeclarationTableNode dtNode = (ISafetyDeclarationTableNode)(_declarationTableView.GetModelNode(viewNode));
                    ISafetyDeclarationTableEntry dptEntry = dtNode.DeclarationEntry;

                    // The new entry copies every field and inverts only the out-commented flag.
                    ISafetyDeclarationTableEntry newEntry = new SafetyDeclarationTableEntry(
                        dptEntry.Scope, dptEntry.Name, dptEntry.Type, dptEntry.InitialValue, dptEntry.Comment,
                        !dptEntry.OutCommented
                    );

                    // LineNumber is one-based, hence the minus one for the zero-based replace
                    // index.
                    ReplaceEntry(dtNode.LineNumber - 1, newEntry, bIsFirst, bIsLast);

                    ++nIndex;
                }
            }
            finally
            {
                _undoMgr.EndCompoundAction();
            }
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        internal bool bHasSelectedTableNodes()
        {
            return _declarationTableView.SelectedNodes.Count != 0;
        }

        /// <summary>
        /// perform the action and add it to the undo stack
        /// </summary>
        private void PerformAction(IUndoableAction action)
        {
            // Redo applies the action before it is recorded, so an action whose Redo throws never
            // reaches the undo stack.
            action.Redo();
            _undoMgr.AddAction(action);
        }

        #region MISCELLANEOUS STUFF

		#region properties
		#region overridden base class properties
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override Control[] Panes
        {
            get
            {
                // The declaration table is the only pane.
                return new Control[] { _declarationTableView };
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                // Icons come from the owning safety editor. Without one both icons are null, and
                // the large icon is always the small one.
                if (OwnerEditor != null && OwnerEditor is AbstractSafetyEditor)
                    return (OwnerEditor as AbstractSafetyEditor).SmallIcon;
                else return null;
            }
        }

        public override Icon LargeIcon
        {
            get
            {
                Icon icon = SmallIcon;
                return icon;
            }
        }

        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // cut/paste/copy etc. doesn't really work in online view, thus we'll simply disable all
            // of the following commands:
            if (ShowOnlineView &&
                commandGuid != EditorsCommon.GUID_EDITCOPY
                && commandGuid != EditorsCommon.GUID_EDITSELECTALL
                )
                return false;

            // Online, only Copy and Select All get past the check above, which also disables Undo
            // and Redo. Delete, Cut and Copy further need this editor to be the focused
            // declaration editor and a focused row; Paste and Select All need only that editor
            // focus. Any other command, or these when the conditions fail, falls through to false
            // unless it is Undo or Redo.
            if (commandGuid == EditorsCommon.GUID_EDITDELETE ||
                commandGuid == EditorsCommon.GUID_EDITCUT ||
                commandGuid == EditorsCommon.GUID_EDITCOPY
                )
            {
                // only enabled if there's at least one selected node, see below:
                if (this == CommonVarDecl.FocusedVarDeclEditor
                    && _declarationTableView.FocusedNode != null)
                    return true; ;
            }
            if (commandGuid == EditorsCommon.GUID_EDITPASTE)
            {
                if (this == CommonVarDecl.FocusedVarDeclEditor)
                    return true;
            }
            if (commandGuid == EditorsCommon.GUID_EDITSELECTALL)
            {
                if (this == CommonVarDecl.FocusedVarDeclEditor)
                    return true;
            }

            // Undo and Redo follow this editor's own undo manager, not the owner's.
            if (commandGuid == EditorsCommon.GUID_EDITUNDO)
            {
                return _undoMgr.CanUndo;
            }
            else if (commandGuid == EditorsCommon.GUID_EDITREDO)
            {
                return _undoMgr.CanRedo;
            }

            return false;
        }
        /// <summary>
        /// Method invoked when installed or custom command is to be executed
        /// </summary>
        /// <param name="commandGuid">Unique command Guid</param>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            // Cut runs Copy and then Delete, so the clipboard is filled before the rows are
            // removed.
            if (commandGuid == EditorsCommon.GUID_EDITCUT)
            {
                ExecuteStandardCommand(EditorsCommon.GUID_EDITCOPY);
                ExecuteStandardCommand(EditorsCommon.GUID_EDITDELETE);
            }
            else if (commandGuid == EditorsCommon.GUID_EDITCOPY)
            {
                // Copy puts the selected entries on the clipboard twice: as an archived
                // declaration object under the SafetyVarDeclObject format and as tab-separated
                // text. A selected row that is not a declaration node aborts with SafetyException.
                List<ISafetyDeclarationTableEntry> listOfSelectedEntries = new List<ISafetyDeclarationTableEntry>();
                for (int i = 0; i < _declarationTableView.SelectedNodes.Count; ++i)
                {
                    ITreeTableNode dtNode = _declarationTableView.GetModelNode(_declarationTableView.SelectedNodes[i]);
                    if (!(dtNode is ISafetyDeclarationTableNode))
                        throw new SafetyException(StringsSafety.InternalErrorOccured);

                    ISafetyDeclarationTableEntry dptEntry = ((ISafetyDeclarationTableNode)dtNode).DeclarationEntry;
                    listOfSelectedEntries.Add(dptEntry);
                }

                // The clipboard object is built around the owner's object but holds only the
                // selected entries.
                SafetyVarDeclObject varDeclToBePutIntoClipObject = new SafetyVarDeclObject(_ownerEditor.GetObjectToRead().Object);
                varDeclToBePutIntoClipObject.TableEntries = listOfSelectedEntries;
                PutObjectAndTextToClipboard(varDeclToBePutIntoClipObject, "SafetyVarDeclObject", ConvertDeclarationsIntoTextFormat(listOfSelectedEntries));
            }
            else if (commandGuid == EditorsCommon.GUID_EDITDELETE)
            {
                SelectedTreeTableViewNodeCollection selectedLines = _declarationTableView.SelectedNodes;
                try
                {
                    // Deletion runs from the end of the selection as one compound undo step; with
                    // the selection in row order, later rows go first so earlier indices stay
                    // valid. Example: with rows 2 and 5 selected, 5 is removed first, then 2; the
                    // other way round, row 5 would already have moved to 4.
                    _undoMgr.BeginCompoundAction(string.Empty);

                    for (int i = selectedLines.Count - 1; i >= 0; --i)
                    {
                        bool bIsLast = (i == selectedLines.Count - 1);
                        bool bIsFirst = (i == 0);
                        // The index is read just before each removal, so every action gets the
                        // row's current position.
                        int indexAtViewToBeRemoved = selectedLines[i].Index;

                        ITreeTableNode dtNode = _declarationTableView.GetModelNode(selectedLines[i]);
                        if (!(dtNode is ISafetyDeclarationTableNode))
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        RemoveEntry(indexAtViewToBeRemoved, bIsFirst, bIsLast);
                    }
                }
                finally
                {
                    _undoMgr.EndCompoundAction();
                }

            }
            else if (commandGuid == EditorsCommon.GUID_EDITPASTE)
            {
                ISafetyDeclarationTableEntry[] declsToBePasted;
                // Pasted rows go in at the focused row, or after the last row when nothing is
                // focused.
                int actualIndex = _declarationTableView.FocusedNode != null ? _declarationTableView.FocusedNode.Index : _declarationTableView.Nodes.Count;

                // The editor's own format takes priority over plain text.
                if (Clipboard.ContainsData("SafetyVarDeclObject"))
                {
                    //Clipboard content == copy? -> Paste variable declarations object from clipboard
                    ISafetyVarDeclObject declObject = (ISafetyVarDeclObject)EditorsCommon.GetObjectFromClipboard("SafetyVarDeclObject");
                    declsToBePasted = declObject.TableEntries.ToArray();
                   
                }
                else if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    //No special content format given? -> try to paste data from an editing environment like excel
                    
                    string stClipboardContent = Clipboard.GetText(TextDataFormat.UnicodeText);

                    // ignore anything that doesn't end with <crlf>
                    if (!stClipboardContent.EndsWith("\r\n"))
                        return;
                    // Plain text without a trailing CRLF is ignored. The text written by Copy has
                    // no trailing line break, so rows copied from this editor paste through the
                    // custom format only.
                    declsToBePasted = ConvertTextIntoDeclarations(stClipboardContent);
                }
                else
                {
                    return; //Clipboard content is invalid and can't be pasted into safety variable declaration list
                }
                
                try
                {
                    _undoMgr.BeginCompoundAction(string.Empty);
                    
                    // in SafetyNVLSenderEnditor: never ever insert two entries with the same name
                    if ((OwnerEditor.GetType()) == typeof(SafetyNVLSenderEditor))
                    {
                        // For an NVL sender owner, every pasted name is checked against the
                        // existing names, held in upper case, and SafetyMappingNameCreator derives
                        // the name actually used; each new name joins the list so later pasted
                        // entries avoid it too.
                        List<string> declsIdentifier = new List<string>();
                        // put all identifier (in upper case) into list
                        ISafetyDeclarationTableEntry[] entries = Entries;
                        foreach (ISafetyDeclarationTableEntry entry in entries)
                        {
                            declsIdentifier.Add(entry.Name.ToUpperInvariant());
                        }

                        // insert declarations
                        for (int i = declsToBePasted.GetLength(0) - 1; i >= 0; --i)
                        {
                            // Entries are inserted backwards at one fixed index, so each insertion
                            // pushes the earlier one down and the final order matches the
                            // clipboard. Example: A, B, C at index 2: C lands at 2, B at 2 moves C
                            // to 3, then A yields A, B, C.
                            bool bIsLast = (i == declsToBePasted.GetLength(0) - 1);
                            bool bIsFirst = (i == 0);

                            // create user name translation
                            SafetyMappingNameCreator nameCreator =
                                new SafetyMappingNameCreator(declsToBePasted[i].Name, declsIdentifier);
                            string newName = nameCreator.CreateName();
                            declsIdentifier.Add(newName);
                            InsertEntry(actualIndex, new SafetyDeclarationTableEntry(
                                                         declsToBePasted[i].Scope,
                                                         newName,
                                                         declsToBePasted[i].Type,
                                                         declsToBePasted[i].InitialValue,
                                                         declsToBePasted[i].Comment,
                                                          declsToBePasted[i].OutCommented),
                                                         bIsFirst, bIsLast);
                        }
                    }
                    else
                    {
                        // insert declaration
                        for (int i = declsToBePasted.GetLength(0) - 1; i >= 0; --i)
                        {
                            // Same reverse insertion at one index, with names pasted unchanged.
                            bool bIsLast = (i == declsToBePasted.GetLength(0) - 1);
                            bool bIsFirst = (i == 0);
                            InsertEntry(actualIndex, new SafetyDeclarationTableEntry(
                                                         declsToBePasted[i].Scope,
                                                         declsToBePasted[i].Name,
                                                         declsToBePasted[i].Type,
                                                         declsToBePasted[i].InitialValue,
                                                         declsToBePasted[i].Comment,
                                                         declsToBePasted[i].OutCommented),
                                                         bIsFirst, bIsLast);
                        }
                    }
                }
                finally
                {
                    _undoMgr.EndCompoundAction();
                }
            }
            else if (commandGuid == EditorsCommon.GUID_EDITSELECTALL)
            {
                // Select All marks every row and focuses the last row in the last visible column:
                // Comment offline, PreparedValue online.
                foreach (TreeTableViewNode node in _declarationTableView.Nodes)
                {
                    node.Selected = true;
                }
                int nColumnIndex = !ShowOnlineView ? (int)TableColumn.Comment : (int)TableColumn.PreparedValue;
                TreeTableViewNode focusedNode = _declarationTableView.GetNodeAtRow(_declarationTableView.Nodes.Count - 1);
                if (focusedNode != null)
                    focusedNode.Focus(nColumnIndex);
            }
            else if (commandGuid == EditorsCommon.GUID_EDITUNDO)
            {
                // Undo and Redo do nothing when the stack has no step to offer.
                if (_undoMgr.CanUndo)
                    _undoMgr.Undo();
            }
            else if (commandGuid == EditorsCommon.GUID_EDITREDO)
            {
                if (_undoMgr.CanRedo)
                    _undoMgr.Redo();
            }
        }

        /// <summary>
        /// Puts an object and it's textual contents (if available) onto the clipboard.
        /// </summary>
        /// <example> stText format:
        /// Scope | Name | Type | Initial Value | Comment
        /// new | NewIsNotNew | INT | 42 | goes well with life
        /// new | INTERNAL | INT | 0 | das ist mir meinungsfrei
        /// </example>
        /// <param name="obj">The object to put to clipboard</param>
        /// <param name="stFormat">The format of the object which is associated with the input object</param>
        /// <param name="stText">Contents of the object in textual form which is suitable for copy & paste (in excel)</param>
        private static void PutObjectAndTextToClipboard(object obj, string stFormat, string stText)
        {
            // create archive writer
            IArchiveWriter xmlWriter = APEnvironment.CreateArchiveWriterObject();
            // The object is serialized by the archive writer as Unicode XML into a memory stream.
            Debug.Assert(xmlWriter != null);

            // initialize data writer using a memory stream
            MemoryStream xmlWriteStream = new MemoryStream();
            xmlWriter.Initialize(xmlWriteStream, Encoding.Unicode);

            // store object data in XML
            IArchivable archivable = obj as IArchivable;
            Debug.Assert(archivable != null);
            xmlWriter.Save(archivable);
            xmlWriteStream.Close();

            // store XML as raw data within the clipboard
            byte[] xmlContentsRaw = xmlWriteStream.GetBuffer();
            // The XML bytes go under the custom format name and the text under the plain text
            // format of the same data object, so this editor reads back the object while other
            // programs see the text.
            DataObject clip = new DataObject();
            clip.SetData(stFormat, xmlContentsRaw);
            clip.SetData(stText);
            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(clip, true);
        }

        /// <summary>
        /// Expects a list of declaration entries and converts them to tab- and crlf-seperated
        /// string format. Format explanation:
        /// - one cell contents is tab-seperated
        /// - one whole line (row) is crlf-seperated
        /// </summary>
        /// <param name="decl">List of declarations which are supposed to be converted.</param>
        /// <returns>A string complying to the before mentioned format.</returns>
        private static string ConvertDeclarationsIntoTextFormat(List<ISafetyDeclarationTableEntry> decl)
        {
            // Every cell, the comment included, ends with a tab, and rows are joined by CRLF with
            // no trailing break; the out-commented flag is not written. Example: scope VAR, name
            // x, type INT, initial value 0 and an empty comment give VAR, tab, x, tab, INT, tab,
            // 0, tab, tab.
            string stDataToBeWritten = string.Empty;

            for (int i = 0; i < decl.Count; ++i)
            {
                stDataToBeWritten += FormatStringForExcel(decl[i].Scope);
                stDataToBeWritten += FormatStringForExcel(decl[i].Name);
                stDataToBeWritten += FormatStringForExcel(decl[i].Type);
                stDataToBeWritten += FormatStringForExcel(decl[i].InitialValue);
                stDataToBeWritten += FormatStringForExcel(decl[i].Comment);
                //don't add a new line after the last one
                if(i != (decl.Count-1))
                {
                    stDataToBeWritten += "\r\n";
                }
            }
            return stDataToBeWritten;
        }

        /// <summary>
        /// Converts text in stText-format into safety variable declaration entries.
        /// </summary>
        /// <param name="stText">The text which is in tab/return seperated format to be converted and added into variable declarations.</param>
        private ISafetyDeclarationTableEntry[] ConvertTextIntoDeclarations(string stText)
        {

            List<ISafetyDeclarationTableEntry> listOfDeclarations = new List<ISafetyDeclarationTableEntry>();
            
            //seperate into lines
            stText = stText.Trim();
            // The whole text is trimmed first, which drops the trailing CRLF so no empty last row
            // appears, then split into rows on CRLF and into cells on tabs.
            string[] lines = stText.Split(new string[] { "\r\n" }, StringSplitOptions.None );
            foreach (string line in lines)
            {
                //seperate into cells
                string[] cells = line.Split(new string[] { "\t" }, StringSplitOptions.None );
                // Rows with fewer than three cells are skipped.
                if (cells.Length < 3)
                {
                    //at least 3 cells are required: Scope, Name and Type
                    continue;
                }
                //trim cell content strings, if needed
                for (int index = 0; index < cells.Length; ++index)
                {
                    // A cell containing a line feed loses one leading and one trailing double
                    // quote, undoing the quoting added by FormatStringForExcel.
                    if (cells[index].Contains("\n"))
                    {
                        if (cells[index].StartsWith("\"") && cells[index].Length > 1)
                        {
                            cells[index] = cells[index].Substring(1);
                        }
                        if (cells[index].EndsWith("\""))
                        {
                            cells[index] = cells[index].Substring(0, cells[index].Length - 1);
                        }
                    }
                }
                //insert into declaration list
                ISafetyDeclarationTableEntry generatedEntry = new SafetyDeclarationTableEntry(cells[0], cells[1],cells[2],string.Empty, string.Empty, false);
                
                // Missing initial value or comment cells stay empty, cells after the fifth are
                // ignored, and pasted rows are never out-commented. Example: VAR, x, INT, 5
                // separated by tabs yields scope VAR, name x, type INT, initial value 5 and an
                // empty comment.
                if (cells.Length > 3)
                {
                    generatedEntry.InitialValue = cells[3];
                }
                if (cells.Length > 4)
                {
                    generatedEntry.Comment = cells[4];
                }
                listOfDeclarations.Add(generatedEntry);
            }

            return listOfDeclarations.ToArray();
        }

        /// <summary>
        /// Formats a string input so that it is suitable to paste into excel.
        /// <example>In:
        /// This string
        /// should become: "This string" 
        /// out:
        /// means: "should become:" contains <cr> therefore has to be marked in such a way that excel doesn't interpret it as their return seperated format.
        /// </example>
        /// </summary>
        /// <param name="stText">Input string to do the formatting with.</param>
        /// <returns>A formatted (input) string which is adjusted to fit into excel docs for copying.</returns>
        private static string FormatStringForExcel(string stText)
        {
            // Only text containing a line feed is wrapped in double quotes, and every result ends
            // with a tab. Example: a, line feed, b becomes that text in quotes plus a tab, while
            // abc becomes abc plus a tab.
            string stNewText = string.Empty;
            if(stText.Contains("\n"))
            {
                stNewText += "\"";
            }
            stNewText += stText;
            if(stText.Contains("\n"))
            {
                stNewText += "\"";
            }
            stNewText += "\t";
            return stNewText;   
        }

        /// <summary>
        /// Gets possible docking positions for editors
        /// Can be overridden by derived classes.
        /// </summary>
        public override DockingPosition PossibleDockingPositions
        {
            // Docking is allowed at the bottom, left and right, floating and inside MDI; top is
            // not in the set.
            get { return DockingPosition.Bottom | DockingPosition.DockingPermitted | DockingPosition.Floating |
                    DockingPosition.Left | DockingPosition.MdiDockingPermitted | DockingPosition.Right; }
        }
        #endregion overridden base class properties

        #endregion properties

        #region methods
        #region overrides

        private void CreateTableModelOnDemand()
        {
            // The model is created only once per editor; later Reload calls reuse it.
            if (_model == null)
            {
                _model = new VarDeclModel(this);
                _declarationTableView.Model = _model;
                // Refill(null) fills the rows right after the model is attached to the view.
                _model.Refill(null);
            }
        }
        public override void Reload()
        {
            CreateTableModelOnDemand();

            // store internal declaration object
            IObject obj = _ownerEditor.GetObjectToRead().Object;
            // The declaration object is fetched again on every Reload so OnHandleCreated sees the
            // current one.
            _varDeclObject = _interfaceObjectProvider.GetInterfaceObject(obj);

            // adapt editor container
            _declarationTableView.Dock = DockStyle.Fill;

            // adapt columns
            SetColumnsEditable();

            _declarationTableView.ShowRootLines = false;

			// Check for valid object and display consistency
			string stObjName;
			// CheckObjNamePreOpenEditor returns its message through the out parameter, and a
			// failed check throws that message as SafetyException; the object must be an
			// AbstractSafetyCodeObject for the cast to succeed.
			if (!AbstractSafetyCodeObject.CheckObjNamePreOpenEditor((AbstractSafetyCodeObject)obj,out stObjName))
				throw new SafetyException(stObjName);

            // Prepare online mode
            AdaptOnlineMode();
        }
        #endregion


        #region UI
        /// <summary>
        /// Attached and detached together with the handle; it has no body.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
        }
        public VarDeclColumns DeclColumnWidth
        {
            get
            {
                // Captures the width of all eight columns, hidden ones at width zero included, so
                // the setter can restore the layout exactly.
                VarDeclColumns cols = new VarDeclColumns();

                cols.CellWidthLine = _declarationTableView.Columns[(int)TableColumn.Line].Width;
                cols.CellWidthScope = _declarationTableView.Columns[(int)TableColumn.Scope].Width;
                cols.CellWidthType = _declarationTableView.Columns[(int)TableColumn.Type].Width;
                cols.CellWidthInitialValue = _declarationTableView.Columns[(int)TableColumn.InitialValue].Width;
                cols.CellWidthOnlineValue = _declarationTableView.Columns[(int)TableColumn.OnlineValue].Width;
                cols.CellWidthPreparedValue = _declarationTableView.Columns[(int)TableColumn.PreparedValue].Width;
                cols.CellWidthName = _declarationTableView.Columns[(int)TableColumn.Name].Width;
                cols.CellWidthComment = _declarationTableView.Columns[(int)TableColumn.Comment].Width;
                return cols;
            }
            set
            {
                _declarationTableView.Columns[(int)TableColumn.Line].Width = value.CellWidthLine;
                _declarationTableView.Columns[(int)TableColumn.Scope].Width = value.CellWidthScope;
                _declarationTableView.Columns[(int)TableColumn.Type].Width = value.CellWidthType;
                _declarationTableView.Columns[(int)TableColumn.InitialValue].Width = value.CellWidthInitialValue;
                _declarationTableView.Columns[(int)TableColumn.OnlineValue].Width = value.CellWidthOnlineValue;
                _declarationTableView.Columns[(int)TableColumn.PreparedValue].Width = value.CellWidthPreparedValue;
                _declarationTableView.Columns[(int)TableColumn.Name].Width = value.CellWidthName;
                _declarationTableView.Columns[(int)TableColumn.Comment].Width = value.CellWidthComment;
            }
        }

        internal void AdjustColumns()
        {
            // Line, Scope, Name, Type and Comment always fit their content. Hiding means width
            // zero and matches VisibleColumns: InitialValue is hidden online, OnlineValue and
            // PreparedValue offline.
            _declarationTableView.AdjustColumnWidth((int)TableColumn.Line, true);
            _declarationTableView.AdjustColumnWidth((int)TableColumn.Scope, true);
            _declarationTableView.AdjustColumnWidth((int)TableColumn.Name, true);
            _declarationTableView.AdjustColumnWidth((int)TableColumn.Type, true);
            _declarationTableView.AdjustColumnWidth((int)TableColumn.Comment, true);

            if (ShowOnlineView)
            {
                _declarationTableView.Columns[(int)TableColumn.InitialValue].Width = 0;
                _declarationTableView.AdjustColumnWidth((int)TableColumn.OnlineValue, true);
                _declarationTableView.AdjustColumnWidth((int)TableColumn.PreparedValue, true);
            }
            else
            {
                _declarationTableView.AdjustColumnWidth((int)TableColumn.InitialValue, true);
                _declarationTableView.Columns[(int)TableColumn.OnlineValue].Width = 0;
                _declarationTableView.Columns[(int)TableColumn.PreparedValue].Width = 0;

            }
        }
        private void SetColumnsEditable()
        {
            // Columns 0 through PreparedValue are visited: PreparedValue is always read-only, Line
            // and Scope are not touched, and every other column is editable only offline. Nothing
            // happens before the model exists.
            bool enable = !ShowOnlineView;

            if (_model != null)
            {    // column PreparedValue is readonly by design
                for (int i = 0; i <= (int)TableColumn.PreparedValue; ++i)
                {
                    if ((int)TableColumn.PreparedValue == i)
                        _declarationTableView.SetColumnEditable(i, false);
                    else
                        if (i != (int)TableColumn.Line && i != (int)TableColumn.Scope)
                            _declarationTableView.SetColumnEditable(i, enable);
                }
            }
        }


        /// <summary>
        /// Method to retrieve object from the object manager in read-only mode
        /// </summary>
        /// <returns>Reference to the object</returns>
        public override IMetaObject GetObjectToRead()
        {
            // Each read or write request caches the meta object in _metaObjectCache;
            // UndoableReplace checks that cache to learn whether write access was granted.
            _metaObjectCache = _ownerEditor.GetObjectToRead();
            return _metaObjectCache;
        }

        /// <summary>
        /// Method to retrieve object from the object manager in read/write mode
        /// </summary>
        /// <returns>Reference to the object</returns>
        public override IMetaObject GetObjectToModify()
        {
            _metaObjectCache = _ownerEditor.GetObjectToModify();
            return _metaObjectCache;
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override void Select(long nPosition, int nLength)
        {
            // The position maps to an entry id: -1 means the position lies outside this block and
            // leads to the fallback below, -2 points to code, anything lower is invalid, and any
            // other value selects the row carrying that id.
            int nEntryId = (int)GetVarDeclToRead().GetEntryIdFromPositionId(nPosition);
            if (-1 != nEntryId) // nothing to do if position does not point to this variable block
            {
                if (nEntryId < -2) // invalid position
                    APEnvironment.Engine.MessageService.Error(StringsSafety.InternalErrorOccured);
                else if (-2 == nEntryId) // points to code - shouldn't happen with the ST mapping
                    APEnvironment.Engine.MessageService.Error(StringsSafety.PointsToImplicitCode);
                else
                {
                    List<ISafetyDeclarationTableNode> nodes = GetTableNodes();
                    for (int i = 0; i < nodes.Count; ++i)
                        if (nodes[i].Entry.Id == nEntryId)
                        {
                            _declarationTableView.DeselectAll();
							_declarationTableView.Nodes[i].Selected = true;
							_declarationTableView.Focus();
                            // SelectAndMakeVisible repeats the deselect and select, then scrolls
                            // the row into view.
                            SelectAndMakeVisible(i);
                            break;
                        }
                }
            }
            else // monitoring editor and the package compare do this with the Navigator -> Search in files method (bug 733#8):
            {
                // no position info for declaration -> must convert from ID to (X,Y)-position
                // (entry ID is based on position, so this ID is still useable)
                long id;
                short tmp;
                // The fallback splits the position into a unique id and a short index and maps the
                // id to a zero-based line; if that fails, the id is mapped to a line and column
                // and that cell gets the focus.
                PositionHelper.SplitPosition(nPosition, out id, out tmp);
                nEntryId = ((SafetyVarDeclObject)GetVarDeclToRead()).UniqueIdToLineNumber(id); // returns a zero-based line number, or -1 (+ should never return -2)
				if (nEntryId > -1 && _declarationTableView.Nodes.Count - 1 >= nEntryId)
				{
					_declarationTableView.DeselectAll();
					_declarationTableView.Nodes[nEntryId].Selected = true;
					_declarationTableView.Focus();
					SelectAndMakeVisible(nEntryId);
				}
				else
				{
					int nLine, nColumn;
					((SafetyVarDeclObject)GetVarDeclToRead()).UniqueIdToLineAndColumn(id, out nLine, out nColumn);
	                
					// The column must not lie beyond PreparedValue's index before the cell is
					// focused.
					if (nLine > -1 && nColumn > -1 && _declarationTableView.Nodes.Count - 1 >= nLine && nColumn <= (int)TableColumn.PreparedValue)
                    {
                        _declarationTableView.DeselectAll();
                        _declarationTableView.Nodes[nLine].Selected = true;
                        _declarationTableView.Nodes[nLine].Focus(nColumn);
                        _declarationTableView.Nodes[nLine].EnsureVisible(nColumn);

                        // Only this path stores the position and length, which GetSelection
                        // reports and UndoableReplace uses to correct its index.
                        _nFindPos = nPosition;
                        _nFindLength = nLength;
                    }
				}
            }
        }

        public override void GetSelection(out long nPosition, out int nLength)
        {
            // Reports -1 and 0 until Select's fallback path has recorded a hit.
            nPosition = _nFindPos;
            nLength = _nFindLength;
        }

        public ISafetyVarDeclObject GetVarDeclToModify()
        {
            IMetaObject obj = GetObjectToModify();
            // Returns null when the object manager did not hand out the object for writing, which
            // the index-based edit methods treat as nothing to do.
            if (obj != null && APEnvironment.ObjectMgr.IsObjectToModify(obj))
            {
                return _interfaceObjectProvider.GetInterfaceObject(obj.Object);
            }
            else
                return null;
        }
        public ISafetyVarDeclObject GetVarDeclToRead()
        {
            IMetaObject obj = GetObjectToRead();
            // Null only when the owner returns no meta object.
            if (obj != null)
            {
                return _interfaceObjectProvider.GetInterfaceObject(obj.Object);
            }
            else
                return null;
        }
        public override OnlineState OnlineState
        {
            get
            {
                return base.OnlineState;
            }
            set
            {
                // do stuff to monitor variables here
                base.OnlineState = value;
                // The caption is refreshed on every state change.
                APEnvironment.Engine.Frame.UpdateCaption(this);

                // establish monitoring of local variables in attached editors
                // this is complicated because the object to handle monitoring
                // sometimes doesn't exist at handle creation (deserialization)
                if (IsHandleCreated)
                {
                    // With a handle, watches, column widths and editability are adapted at once;
                    // before that only the base state and caption change, and Reload calls
                    // AdaptOnlineMode itself.
                    AdaptOnlineMode();
                    AdjustColumns();
                    SetColumnsEditable();
                }
            }
        }

        private void AdaptOnlineMode()
        {
            ISafetyVarDeclObject varDecl = GetVarDeclToRead();
            Debug.Assert(varDecl != null);
            List<ISafetyDeclarationTableNode> declNodes = GetTableNodes();
            Debug.Assert(declNodes != null);


            // Offline, monitoring stops and every prepared value text is cleared.
            if (ShowOnlineView == false) // go to offline mode
            {
                StopMonitoring();
                for (int i = 0; i < declNodes.Count; ++i)
                {
                    declNodes[i].PreparedValue = string.Empty;
                }
            }
            else
            {
                // start monitoring of online variables (entries)
                IObject obj = GetObjectToRead().Object;
                // Watches need a parent safety application with a monitoring manager; without one
                // none are created, but the forcing and writing events below are still subscribed
                // when the online application is found.
                SafetyApplicationObject app = ObjectsCommon.FindParentSafetyAppObject(obj);
                if (app != null
                    && app.MonitoringManager != null)
                {
                    // Watches from an earlier online session are suspended, released and forgotten
                    // before new ones are made.
                    if (_onlineVarRefToEntryId.Count > 0 || _onlineVarRefToEntryIdReverseLookup.Count > 0 || _onlineVarRefToUiId.Count > 0)
                    {
                        ClearOldMonitoringVariables();
                        ClearOldMonitoringDicts();
                    }

                    _monitoringMgr = app.MonitoringManager;

                    // The handler is removed before it may be added, so repeated calls never
                    // subscribe twice; with no rows it stays unsubscribed.
                    app.CycleCompleted -= OnMonitoringCycleCompleted;
                    if (declNodes.Count > 0)
                        app.CycleCompleted += OnMonitoringCycleCompleted;

                    for (int i = 0; i < declNodes.Count; i++)
                    {
                        // Only non-commented rows of a base type get a watch, and only when an
                        // instance path is known.
                        if (SafetyTypes.IsBaseType(declNodes[i].DeclarationEntry.Type)
                            && _onlineState.InstancePath != null && declNodes[i].DeclarationEntry.OutCommented == false)
                        {
                            // special handling for SafetyNVLSenderEditor because then we're not in the GVL, but in the programm
                            string instancePath = _onlineState.InstancePath + "." + declNodes[i].DeclarationEntry.Name;
                            // The path is normally the instance path, a dot and the variable name.
                            // For an NVL sender owner the object's name is cut off the end of the
                            // instance path and the variable name appended directly. Example:
                            // instance path App.Prog.GVL and object name GVL give App.Prog. plus
                            // x, so App.Prog.x.
                            if ((OwnerEditor.GetType()) == typeof(SafetyNVLSenderEditor))
                            {
                                IMetaObject objMeta = OwnerEditor.GetObjectToRead();
                                // strip GVL name
                                instancePath = _onlineState.InstancePath.Substring(0, _onlineState.InstancePath.Length - (objMeta.Name).Length) + declNodes[i].DeclarationEntry.Name;
                            }
                            IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(instancePath);
                            if (varRef != null)
                            {
                                long lUiId = -1;
                                // Registration yields the UI id used to fetch values each cycle. A
                                // watch is kept only if it was created as IOnlineVarRef6 and
                                // registration returned an id other than -1; it is then resumed
                                // and entered into all three maps.
                                _monitoringMgr.RegisterVarRef(varRef.AddressInfo, out lUiId);

                                IOnlineVarRef6 onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef) as IOnlineVarRef6;
                                if (onlineVarRef != null && lUiId != -1)
                                {
                                    onlineVarRef.ResumeMonitoring();
                                    _onlineVarRefToEntryId[onlineVarRef] = declNodes[i].Entry.Id;
                                    _onlineVarRefToEntryIdReverseLookup[declNodes[i].Entry.Id] = onlineVarRef;
                                    _onlineVarRefToUiId[onlineVarRef] = lUiId;
                                }
                            }
                        }
                    }
                }


                // monitor forcing events: as soon as a variable is forced, the prepared value will be swamped:

                IOnlineApplication6 onlineApp = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication6;
                if (onlineApp != null)
                {
                    // Removing before adding keeps exactly one subscription of each handler
                    // however often the online state changes.
                    onlineApp.OnForcingVariables -= OnForcingClearPreparedValue;
                    onlineApp.OnForcingVariables += OnForcingClearPreparedValue;
                    onlineApp.OnWritingVariables -= OnWritingClearPreparedValue;
                    onlineApp.OnWritingVariables += OnWritingClearPreparedValue;
                }
            }
        }

        private void StopMonitoring()
        {
            // Watches are suspended and released, the cycle handler is detached from the parent
            // application if one is found, then the maps are emptied and the manager dropped.
            ClearOldMonitoringVariables();

            IMetaObject meta = GetObjectToRead();
            if (meta != null)
            {
                SafetyApplicationObject safetyApp = ObjectsCommon.FindParentSafetyAppObject(meta.Object);
                if (safetyApp != null)
                    safetyApp.CycleCompleted -= OnMonitoringCycleCompleted;
            }

            ClearOldMonitoringDicts();
            _monitoringMgr = null;
        }
        private void ClearOldMonitoringVariables()
        {
            // Each watch is suspended once per map it appears in, so the same watch may be
            // suspended several times; only the keys of the entry id map are released.
            foreach (IOnlineVarRef6 varRef in _onlineVarRefToUiId.Keys)
            {
                varRef.SuspendMonitoring();
            }
            foreach (IOnlineVarRef6 varRef in _onlineVarRefToEntryIdReverseLookup.Values)
            {
                varRef.SuspendMonitoring();
            }
            foreach (IOnlineVarRef6 varRef in _onlineVarRefToEntryId.Keys)
            {
                varRef.SuspendMonitoring();
                varRef.Release();
            }
        }
        private void ClearOldMonitoringDicts()
        {
            _onlineVarRefToEntryId.Clear();
            _onlineVarRefToEntryIdReverseLookup.Clear();
            _onlineVarRefToUiId.Clear();
        }


        private void OnMonitoringCycleCompleted(object sender, MonitoringCycleCompletedEventArgs e)
        {
            #region BREAK FOR
            // A test hook can switch manipulation on, and then every row shows ##### instead of a
            // value.
            bool manipulate = false;
            if (TestHelper.DataManipulationManager != null)
            {
                object manipulationValue = false;
                manipulationValue = TestHelper.DataManipulationManager.ManipulateIncomingObject(manipulationValue, "VarDeclMonValue");
                bool manipulationIsEnabled = (bool)manipulationValue;
                if (manipulationIsEnabled)
                {
                    manipulate = true; // break for var decl forcing
                }
            }
            #endregion

            // Each row gets a text every cycle. Error code 0 is set first and survives only if an
            // exception stops the row early; code 1 means no monitoring manager, code 2 a
            // non-commented base-type row without a watch. Commented or non-base rows show empty
            // text.
            List<ISafetyDeclarationTableNode> nodes = GetTableNodes();
            string stOnlineValue = null;
            for (int i = 0; i < nodes.Count; ++i)
            {
                ISafetyDeclarationTableNode node = nodes[i];
                try
                {
                    stOnlineValue = string.Format(_internalMonitoringError, 0); // will not appear
                    if (!manipulate)
                    {
                        if (_monitoringMgr != null)
                        {
                            ISafetyDeclarationTableEntry entry = node.DeclarationEntry;
                            IOnlineVarRef6 onlineVarRef = null;
                            if (_onlineVarRefToEntryIdReverseLookup.ContainsKey(entry.Id)) // calling this property with a non-existing key creates blank value
                                onlineVarRef = _onlineVarRefToEntryIdReverseLookup[entry.Id];

                            if (onlineVarRef != null)
                            {
                                // A missing safety monitoring tag shows the placeholder; otherwise
                                // the manager's value for this cycle is shown as the placeholder
                                // itself or converted to an IEC literal for the expression's type
                                // class.
                                IMonitoringExpression3 expr = onlineVarRef.GetMonitoringExpression();
                                ISafetyMonitoringTag safetyMonitoringTag = expr.GetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG) as ISafetyMonitoringTag;
                                if (safetyMonitoringTag != null)
                                {
                                    long lUiId = _onlineVarRefToUiId[onlineVarRef];
                                    object objMonitoringValue = _monitoringMgr.GetMonitoringValue(lUiId, e.CurrentCycle, safetyMonitoringTag, expr.VarRef.AddressInfo);

                                    if (MonitoringUtil.PlaceHolder == objMonitoringValue.ToString())
                                        stOnlineValue = MonitoringUtil.PlaceHolder;
                                    else
                                        stOnlineValue = s_converter.GetLiteralText(objMonitoringValue, onlineVarRef.Expression.Type.Class);
                                }
                                else
                                {
                                    stOnlineValue = MonitoringUtil.PlaceHolder;
                                }
                            }
                            else
                            {
                                // this can happen for every code whose instance couldn't be found
                                // so don't panic
                                if (entry.OutCommented || !SafetyTypes.IsBaseType(entry.Type))
                                {
                                    stOnlineValue = string.Empty;
                                }
                                else
                                {
                                    stOnlineValue = string.Format(_internalMonitoringError, 2);
                                }
                            }
                        }
                        else
                        {
                            stOnlineValue = string.Format(_internalMonitoringError, 1);
                        }
                    }
                    else
                        stOnlineValue = "#####";
                }
                catch (Exception)
                {
                }
                // The row is written even after an exception, with whatever text was last
                // assigned.
                node.SetValue((int)TableColumn.OnlineValue, stOnlineValue);
            }

            // Forced flags and unforce markers are refreshed after all online values.
            CheckForceStatus();
        }

        #region helpers

        /// <summary>
        /// Format for internal error codes 0, 1 and 2 written by OnMonitoringCycleCompleted.
        /// </summary>
        const string _internalMonitoringError = "Internal error {0}";

        /// <summary>
        /// Same linear id lookup as GetTableNode, by row index; null when no row matches.
        /// </summary>
        private ISafetyDeclarationTableNode DeclNodeFromEntryId(long nEntryId)
        {
            // what a shame... No lookup in the TreeTableView
            for (int i = 0; i < _declarationTableView.Nodes.Count; ++i)
            {
                ISafetyDeclarationTableNode node = (ISafetyDeclarationTableNode)_declarationTableView.GetModelNode(_declarationTableView.Nodes[i]);
                if (node.Entry.Id == nEntryId)
                    return node;
            }
            return null;
        }

        private void OnForcingClearPreparedValue(object sender, OnlineEventArgs e)
        {
            // After a forcing operation the prepared column is cleared for every forced watch and
            // for every watch whose prepared value is now null; other prepared texts stay.
            foreach (KeyValuePair<IOnlineVarRef6, long> onlineVarRefToEntryId in _onlineVarRefToEntryId)
            {
                if (onlineVarRefToEntryId.Key.Forced)
                {
                    ISafetyDeclarationTableNode node = DeclNodeFromEntryId(onlineVarRefToEntryId.Value);
                    if (node != null)
                        node.SetValue((int)TableColumn.PreparedValue, string.Empty);
                }
                else if (null == onlineVarRefToEntryId.Key.PreparedValue)
                {
                    ISafetyDeclarationTableNode node = DeclNodeFromEntryId(onlineVarRefToEntryId.Value);
                    if (node != null)
                        node.SetValue((int)TableColumn.PreparedValue, string.Empty);
                }
            }
        }

        private void OnWritingClearPreparedValue(object sender, OnlineEventArgs e)
        {
            // After a write, only rows whose watch no longer has a prepared value lose their
            // prepared text.
            foreach (KeyValuePair<IOnlineVarRef6, long> onlineVarRefToEntryId in _onlineVarRefToEntryId)
            {
                if (null == onlineVarRefToEntryId.Key.PreparedValue)
                {
                    ISafetyDeclarationTableNode node = DeclNodeFromEntryId(onlineVarRefToEntryId.Value);
                    if (node != null)
                        node.SetValue((int)TableColumn.PreparedValue, string.Empty);
                }
            }
        }

        private void CheckForceStatus()
        {
            // Each watch's forced state is copied to its row, and a prepared value equal to
            // Unforce or UnforceAndRestore is shown as its localized name in angle brackets,
            // overwriting the prepared column.
            foreach (KeyValuePair<IOnlineVarRef6, long> kv in _onlineVarRefToEntryId)
            {
                ISafetyDeclarationTableNode node = GetTableNode(kv.Value);
                if (node != null)
                    node.Forced = kv.Key.Forced;

                string stForceMode = string.Empty;
                if (kv.Key.PreparedValue == PreparedValues.Unforce)
                {
                    stForceMode = "<" + StringsSafety.Unforce + ">";
                }
                else if (kv.Key.PreparedValue == PreparedValues.UnforceAndRestore)
                {
                    stForceMode = "<" + StringsSafety.UnforceAndRestore + ">";
                }

                if (string.Empty != stForceMode)
                {
                    long varId = _onlineVarRefToEntryId[kv.Key];
                    node = DeclNodeFromEntryId(varId);
                    if (node != null)
                        node.SetValue((int)TableColumn.PreparedValue, stForceMode);
                }
            }
        }
        private void PreparedValueColumnClicked(TreeTableViewNode viewNode)
        {
            // Works only online. The watch is found by scanning the entry id map, and a row
            // without a watch does nothing.
            if (!ShowOnlineView)
                return;

            ISafetyDeclarationTableNode declNode = (ISafetyDeclarationTableNode)(_declarationTableView.GetModelNode(viewNode));

            // determine the varRef of the selected line
            IOnlineVarRef6 varRef = null;
            // If several watches map to the same id, the last one visited wins.
            foreach (KeyValuePair<IOnlineVarRef6, long> kv in _onlineVarRefToEntryId)
            {
                if (kv.Value == declNode.DeclarationEntry.Id)
                {
                    varRef = kv.Key;
                }
            }

            // now that we know which varRef has been clicked upon, check the varRef state
            if (varRef == null)
                return;
            else if (varRef.State != VarRefState.Normal)
            {
                // A watch not in the Normal state cannot be prepared; the user gets an information
                // message.
                APEnvironment.Engine.MessageService.Information(StringsSafety.NWLErrCouldNotForceInvalid);
                return;
            }
            
            // check entry type and corresponding UI behaviour and actions
            string stType = declNode.DeclarationEntry.Type;
            // Unless forced, BOOL and SAFEBOOL rows cycle their prepared value on each click: null
            // to TRUE, TRUE to FALSE, anything else back to null with an empty column. A forced
            // variable opens the force dialog, as every other type does.
            if (SafetyTypes.stBOOL == stType ||
                SafetyTypes.stSAFEBOOL == stType)
            {
            	if (varRef.Forced)    // use forcing dialog if variable is forced
            	{                                 
            		InvokeForceDialog(varRef, stType, declNode);
            	}
            	else if (null == varRef.PreparedValue)
            	{
            		varRef.PreparedValue = true;
                    declNode.SetValue((int)TableColumn.PreparedValue, "TRUE");
                }
                else if (varRef.PreparedValue is bool && (bool)varRef.PreparedValue == true)
                {
                    varRef.PreparedValue = false;
                    declNode.SetValue((int)TableColumn.PreparedValue, "FALSE");
                }
                else
                {
                    varRef.PreparedValue = null;
                    declNode.SetValue((int)TableColumn.PreparedValue, string.Empty);
                }
            }
            else // all other types run the force dialog
            {
            	InvokeForceDialog(varRef, stType, declNode);
            }
        }

        private void InvokeForceDialog(IOnlineVarRef varRef, string stType, ISafetyDeclarationTableNode declNode)
        {
	        IChangeForceValueService service = APEnvironment.CreateChangeForceValueService();
            Debug.Assert(service != null);
            
			            // try to show the dialog
            object value = varRef.PreparedValue;
            // The dialog receives the expression text, the type, the current online text, the
            // prepared value by reference and the forced state; on OK the returned value becomes
            // the prepared value.
            bool bOk = service.Invoke(varRef.Expression.ToString(), stType, declNode.GetValue((int)TableColumn.OnlineValue).ToString(), ref value, varRef.Forced);
            if (bOk)
            {
                // dialog returns the translated string value, therefore we should use the value
                // that was passed by reference from the CFE
                varRef.PreparedValue = value;
                string stPreparedValue = string.Empty;
                Int32 tmp;
                // Only values whose text parses as Int32 are displayed. Any other value, such as
                // TRUE, leaves the column empty although the prepared value is set.
                if (value != null && Int32.TryParse(value.ToString(), out tmp))
                {
                    stPreparedValue = value.ToString();
                    declNode.SetValue((int)TableColumn.PreparedValue, stPreparedValue);
                }
                else
                    declNode.SetValue((int)TableColumn.PreparedValue, string.Empty);
                
            }
        }

        /// <summary>
        /// Shared by all instances and created at type initialization; turns monitored values into
        /// IEC literal text.
        /// </summary>
        private static IConverterToIEC s_converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.QualifiedName /* for datetime */);

        #endregion
        #endregion overrides
        #region events
        [SuppressMessage("AP.Naming", "MethodName")]
        private void _declarationTable_MouseDown(object sender, MouseEventArgs e)
        {
            // tricky part #1:
            // we're goind to reset these variables because we want sure 
            // that the edit actions are not done at the wrong time
            // in particular: MouseDown then MouseUp doesn't mean you can edit the table entries - that would be too simple

            _bLookingForwardForScopeContextMenu = false;
            _bLookingForwardForTypeContextMenu = false;
            _bLookingForwardForInitContextMenu = false;

            // Only the left button arms the flags, and only when the row under the cursor was
            // already selected before this press, so the first click on a row just selects it.
            if (e.Button != MouseButtons.Left)
                return;

            TreeTableViewNode node = _declarationTableView.GetNodeAt(e.X, e.Y, out int nCol);
            if (node == null)
                return;

            _bLookingForwardForScopeContextMenu = node.Selected;
            _bLookingForwardForTypeContextMenu = node.Selected;

            _bLookingForwardForInitContextMenu = node.Selected;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private void _declarationTable_MouseUp(object sender, MouseEventArgs e)
        {
            // tricky part #2:
            // we have already set _bLookingForwardForScopeContextMenu && _bLookingForwardForTypeContextMenu in MouseDown
            // and we are going to 
            //      1.) check if these MouseUp / MouseDown combination leads to the correct result
            //      2.) set the flags to false again (see: tricky part #1)

            // ATTENTION: Just selecting an entry doesn't mean that you can start editing. A combo is required where a MouseUp follows a MouseDown within an item region.

            if (e.Button != MouseButtons.Left)
                return;

            // Without an armed MouseDown nothing happens; the flags are cleared at once so one
            // press opens at most one menu.
            if (!_bLookingForwardForScopeContextMenu && !_bLookingForwardForTypeContextMenu &&
                !_bLookingForwardForInitContextMenu)
                return;

            _bLookingForwardForScopeContextMenu = false;
            _bLookingForwardForTypeContextMenu = false;
            _bLookingForwardForInitContextMenu = false;

            TreeTableViewNode node = _declarationTableView.GetNodeAt(e.X, e.Y, out int nCol);
            // The release must also land on a selected row.
            if (node == null || !node.Selected)
                return;


            // Prepared value clicks are passed on in both modes; PreparedValueColumnClicked itself
            // returns when offline.
            if (nCol == (int)TableColumn.PreparedValue)
            {
                PreparedValueColumnClicked(node);
            }

            // Context menus exist only for Scope, Type and InitialValue, and only offline.
            if (nCol != (int)TableColumn.Scope && nCol != (int)TableColumn.Type && nCol != (int)TableColumn.InitialValue)
                return;

            if (!ShowOnlineView)
            {
                DisplayContextMenu(node, nCol);
            }
        }

        void DeclarationTableDoNodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            SafetyDeclarationTableNode declNode = null;

            // Dragging starts only with exactly one selected declaration row and carries its name
            // as text, allowing move or copy.
            if (_declarationTableView.SelectedNodes.Count == 1)
                declNode = _declarationTableView.GetModelNode(_declarationTableView.SelectedNodes[0]) as SafetyDeclarationTableNode;

            if (declNode != null)
            {
                _declarationTableView.DoDragDrop(
                        declNode.DeclarationEntry.Name, DragDropEffects.Move | DragDropEffects.Copy
                    );
            }
        }

        private void DisplayContextMenu(TreeTableViewNode viewNode, int nColumnIndex)
        {
            ISafetyDeclarationTableNode declNode = _declarationTableView.GetModelNode(viewNode) as ISafetyDeclarationTableNode;
            if (declNode == null)
                return;

            // The menu is built fresh on each call for the clicked cell and shown just below it.
            IObject obj = GetObjectToRead().Object;
            try
            {
                // Items get clones of the bold font because the original is disposed when the
                // using block ends.
                using (Font boldFont = new Font(this.Font, FontStyle.Bold | FontStyle.Underline))
                {
                    ContextMenuStrip menu = new ContextMenuStrip();
                    #region context menu stuff

                    switch ((TableColumn)nColumnIndex)
                    {
                        case TableColumn.Scope:
                            {
                                // A disabled bold header titles the scope list; if the object is
                                // not a user code object the method returns and the menu is never
                                // shown.
                                ToolStripMenuItem item = new ToolStripMenuItem();
                                item.Text = StringsSafety.ScopeColon;
                                item.Enabled = false;
                                item.Font = (Font)boldFont.Clone();
                                menu.Items.Add(item);

                                if (!(obj is AbstractSafetyUserCodeObject))
                                    return;

                                List<string> allowedScopes = (obj as AbstractSafetyUserCodeObject).AllowedScopes;

                                for (int i = 0; i < allowedScopes.Count; ++i)
                                {
                                    ToolStripMenuItem item2 = new ToolStripMenuItem();
                                    // The row travels in the item's Tag, so the click handlers
                                    // need no other state.
                                    item2.Tag = declNode;
                                    item2.Text = allowedScopes[i];
                                    item2.Click += OnScopeMenuItemClick;
                                    menu.Items.Add(item2);
                                }
                            }
                            break;
                        case TableColumn.Type:
                            {

                                ToolStripMenuItem item = new ToolStripMenuItem();
                                item.Text = StringsSafety.TypeColon;
                                item.Enabled = false;
                                item.Font = (Font)boldFont.Clone();
                                menu.Items.Add(item);

                                if (!(obj is AbstractSafetyUserCodeObject))
                                    return;

                                List<string> allowedTypes = (obj as AbstractSafetyUserCodeObject).AllowedTypes;
                                for (int i = 0; i < allowedTypes.Count; ++i)
                                {
                                    ToolStripMenuItem item2 = new ToolStripMenuItem();
                                    item2.Tag = declNode;
                                    item2.Text = allowedTypes[i];
                                    item2.Click += OnTypeMenuItemClick;
                                    menu.Items.Add(item2);
                                }

                                // Every owner except an NVL sender also gets a ... item that opens
                                // the input assistant.
                                if ((OwnerEditor.GetType()) != typeof(SafetyNVLSenderEditor))
                                {
                                    ToolStripMenuItem item2 = new ToolStripMenuItem();
                                    item2.Tag = declNode;
                                    item2.Text = "...";
                                    item2.Click += OnTypeMenuItemClick;
                                    menu.Items.Add(item2);
                                }
                            }
                            break;
                        case TableColumn.InitialValue:
                            {
                                // The boolean menu appears only when the checker allows an initial
                                // value for this scope and type and the type is boolean; it holds
                                // TRUE and FALSE and has no header.
                                if (!SafetyInstances.CheckerService.DeclarationAllowsInitialValue(declNode.DeclarationEntry.Scope, declNode.DeclarationEntry.Type))
                                    return;

                                if (!SafetyTypes.IsBoolean(declNode.DeclarationEntry.Type))
                                    return;

                                ToolStripMenuItem item = new ToolStripMenuItem();
                                item.Tag = declNode;
                                item.Text = "TRUE";
                                item.Click += OnInitMenuItemClick;
                                menu.Items.Add(item);

                                ToolStripMenuItem item2 = new ToolStripMenuItem();
                                item2.Tag = declNode;
                                item2.Text = "FALSE";
                                item2.Click += OnInitMenuItemClick;
                                menu.Items.Add(item2);
                            }
                            break;
                        default:
                            // Any other column shows no menu.
                            return;

                    }

                    Rectangle displayBounds = viewNode.GetBounds(nColumnIndex, CellBoundsPortion.EditorBounds);
                    #endregion context menu stuff

                    // The menu is styled with a professional renderer on the sandbar color table
                    // and the safety light back color.
                    menu.Renderer = new ToolStripProfessionalRenderer(new SandBarColorTable());
                    menu.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                    menu.Show(_declarationTableView, new Point(displayBounds.Left, displayBounds.Bottom + 1));
                }

            }
            finally
            {

            }
        }

        private void OnScopeMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            ISafetyDeclarationTableNode declNode = item.Tag as ISafetyDeclarationTableNode;
            if (declNode == null)
                return;

            // The chosen scope is written straight into the node.
            declNode.SetValue((int)TableColumn.Scope, item.Text);
        }

        private void OnTypeMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            ISafetyDeclarationTableNode declNode = item.Tag as ISafetyDeclarationTableNode;
            if (declNode == null)
                return;

            TreeTableViewNode viewNode = _declarationTableView.GetViewNode(declNode);
            // A pending edit of the Type cell is ended before the new value is set.
            viewNode.EndEdit((int)TableColumn.Type, true);

            // The ... item asks the input assistant, and a null answer leaves the type unchanged.
            if ("..." == item.Text)
            {
                string tmp = InvokeInputAssistantForType();
                if (tmp == null)
                    return;
                declNode.SetValue((int)TableColumn.Type, tmp);
            }
            else
            {
                declNode.SetValue((int)TableColumn.Type, item.Text);
            }
        }

        private void OnInitMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            ISafetyDeclarationTableNode declNode = item.Tag as ISafetyDeclarationTableNode;
            if (declNode == null)
                return;

            // The menu text, TRUE or FALSE, becomes the initial value.
            declNode.SetValue((int)TableColumn.InitialValue, item.Text);
        }
        #endregion events
        #region overridden from interfaces
        #region overrides of IEditorBasedFindReplace

        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            long nId;
            short nIndex;
            // The position holds an entry's unique id and a character index into the cell text.
            PositionHelper.SplitPosition(nPosition, out nId, out nIndex);

            // the object can change its id for unknown reasons when a declaration element is changed
            // therefore, we're forced to use our own system for selection - see _nFindPos, _nFindLength and Select
            // Confusing, yet the only sane solution - blame it on the Safety Editor if you like ;)

            if (-1 != _nFindPos && nPosition != _nFindPos)
            {
                // When a find position is stored, differs from the requested one and names the
                // same id, its index is subtracted. Example: stored index 3 and requested index 5
                // give 2.
                long selId;
                short selIndex;
                PositionHelper.SplitPosition(_nFindPos, out selId, out selIndex);
                if (nId == selId)
                    nIndex -= selIndex; // correct index shift due to element rename (_nFindPos begins at '#'?)
            }

            // Re-selects the stored find position so the row in view matches the stored hit.
            Select(_nFindPos, nLength);

            SafetyVarDeclObject varDecl = (SafetyVarDeclObject)GetVarDeclToRead();
            // Line and column come from the readable object; the modifiable one is requested next,
            // which refreshes _metaObjectCache for the write check.
            varDecl.UniqueIdToLineAndColumn(nId, out int nLine, out int nColumn);
            varDecl = (SafetyVarDeclObject)GetVarDeclToModify();

            // Without write access nothing changes and false is returned.
            if (!_metaObjectCache.IsToModify)
                // rename failed due to lack of write permission
                return false;

            if (nLine > -1 && nColumn > -1 && varDecl.TableEntries.Count - 1 >= nLine)
            {
                // A clone is edited so the stored entry stays untouched until ReplaceEntry records
                // an undoable action.
                ISafetyDeclarationTableEntry entry = (ISafetyDeclarationTableEntry)((SafetyDeclarationTableEntry)varDecl.TableEntries[nLine]).Clone();
                switch ((TableColumn)nColumn)
                {
                    case TableColumn.Name:
                        {
                            string tmpName = entry.Name;
                            // Example: name motorSpeed, index 5, length 5, replacement Rate:
                            // Remove gives motor and Insert gives motorRate.
                            tmpName = tmpName.Remove((int)nIndex, nLength);
                            tmpName = tmpName.Insert((int)nIndex, stReplacement);
                            entry.Name = tmpName;
                        }
                        break;
                    case TableColumn.Type: 
                        {
                            string tmpType = entry.Type;
                            tmpType = tmpType.Remove((int)nIndex, nLength);
                            tmpType = tmpType.Insert((int)nIndex, stReplacement);
                            entry.Type = tmpType;
                        }
                        break;
                    case TableColumn.InitialValue:
                        {
                            string tmpInitialValue = entry.InitialValue;
                            tmpInitialValue = tmpInitialValue.Remove((int)nIndex, nLength);
                            tmpInitialValue = tmpInitialValue.Insert((int)nIndex, stReplacement);
                            entry.InitialValue = tmpInitialValue;
                        }
                        break;
                    case TableColumn.Comment:
                        {
                            string tmpComment = entry.Comment;
                            tmpComment = tmpComment.Remove((int)nIndex, nLength);
                            tmpComment = tmpComment.Insert((int)nIndex, stReplacement);
                            entry.Comment = tmpComment;
                        }
                        break;
                    // Scope, Line and the online columns cannot be replaced.
                    default: return false;
                }
                // The change goes through the undoable ReplaceEntry, so the replacement can be
                // undone.
                ReplaceEntry(nLine, entry, false, false);
                return true;
            }
            else return false;
        }
        #endregion overrides of IEditorBasedFindReplace

        #region implementation of IPrintableEx
        /// <summary>
        /// Pin and POU info texts for printing are set from outside and passed unchanged to the
        /// print painter.
        /// </summary>
        private string _pinInfoPrint = null;
        public string PinInfoPrint
        {
            get { return _pinInfoPrint; }
            set { _pinInfoPrint = value; }
        }
        public string PouInfoPrint
        {
            get { return _pouInfoPrint; }
            set { _pouInfoPrint = value; }
        }
        private string _pouInfoPrint = null;
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The painter prints the code object's printing properties and the declaration list in
            // this control's font; position and length are not used.
            ISafetyVarDeclObject decl = GetVarDeclToRead();
            ISafetyCodeObject so = (ISafetyCodeObject)GetObjectToRead().Object;
            IPrintPainterEx painter = new DeclarationPrintPainter(so.PropertiesForPrinting, decl.DeclarationsForPrinting, null,
                PinInfoPrint, PouInfoPrint, this.Font);
            return painter;
        }
        #endregion implementation of IPrintableEx

        #region implementation of IHasAssociatedOnlineHelpTopic
        public string GetOnlineHelpKeyword()
        {
            // No keyword is supplied; help is found through the fixed declaration editor topic
            // returned below.
            string keyword = null;
            return keyword;
        }

        public string GetOnlineHelpUrl()
        {
            string help = OnlineHelpTopics.CTRL_DECL_EDITOR;
            return help;
        }
        #endregion implementation of IHasAssociatedOnlineHelpTopic

        #endregion overridden from interfaces
		#endregion methods
		#endregion MISCELLANEOUS STUFF

        #region component designer

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here before the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup of the multi-select tree table: double-click opens an editor, columns are
        /// not shrunk automatically, and key, mouse and drag events are wired to the handlers
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SafetyVarDeclEditor));
            this._declarationTableView = new TreeTableView();
            this.SuspendLayout();
            // 
            // _declarationTableView
            // 
            this._declarationTableView.BackColor = SystemColors.Window;
            this._declarationTableView.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._declarationTableView, "_declarationTableView");
            this._declarationTableView.DoNotShrinkColumnsAutomatically = false;
            this._declarationTableView.GridLines = true;
            this._declarationTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._declarationTableView.HideSelection = false;
            this._declarationTableView.ImmediateEdit = false;
            this._declarationTableView.Indent = 20;
            this._declarationTableView.KeepColumnWidthsAdjusted = false;
            this._declarationTableView.Model = null;
            this._declarationTableView.MultiSelect = true;
            this._declarationTableView.Name = "_declarationTableView";
            this._declarationTableView.OpenEditOnDblClk = true;
            this._declarationTableView.ReadOnly = false;
            this._declarationTableView.Scrollable = true;
            this._declarationTableView.ShowLines = false;
            this._declarationTableView.ShowPlusMinus = false;
            this._declarationTableView.ShowRootLines = false;
            this._declarationTableView.SmallImageList = null;
            this._declarationTableView.KeyPress += new KeyPressEventHandler(this._declarationTableView_KeyPress);
            this._declarationTableView.KeyUp += new KeyEventHandler(this._declarationTableView_KeyUp);
            this._declarationTableView.MouseDown += new MouseEventHandler(this._declarationTable_MouseDown);
            this._declarationTableView.MouseUp += new MouseEventHandler(this._declarationTable_MouseUp);
            this._declarationTableView.NodeDrag += new TreeTableViewDragEventHandler(this.DeclarationTableDoNodeDrag);
            // 
            // SafetyVarDeclEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._declarationTableView);
            this.Name = "SafetyVarDeclEditor";
            this.ResumeLayout(false);
        }

        #endregion component designer

		#endregion methods
    }
}
