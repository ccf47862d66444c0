/*
 * Hosts a ladder-diagram editing view as a WinForms user control that wraps a LadderControl and
 * connects it to a host editor, an implementation object provider and services reached through
 * APEnvironment. Edits follow one pattern: build an EditorState from the current selection and a
 * target path, ask the modification service for a ModificationPromise (null means not allowed),
 * and when not only checking, hand the promise to UpdateEditorState, which records an undoable
 * EditAction and reselects the affected paths. Initialize must run before most members, since they
 * reach _editor and _implObjectProvider. UpdateEditorContent rebuilds the layout on reload,
 * visibility, option and online-state changes, and drag-moves depend on a delete result cached
 * beforehand by UpdateDnDCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox;
using PELTELOR.ELREVIA.LadderEditor.Editing;
using PELTELOR.ELREVIA.LadderEditor.Printing;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;

using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.Parameter;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Layout.Options;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderEditor.Util;
using Constants = PELTELOR.ELREVIA.LadderEditor.Util.Constants;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ELREVIA.LadderEditor
{
    [TypeGuid("{19C56ACD-13BE-4739-830A-F38189818524}")]
    public class LadderEditor : UserControl, ILadderEditor, IEditorView, IView, IEditor, IHasToolBoxItems, ISupportThemes, INotifyOnVisibilityChanged, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode, ISupportsMultiSelection, IEditorBasedFindReplace, IHasAssociatedOnlineHelpTopic, IPrintableEx, IHasBookmarks, ISupportOnlineInstancePreselection
    {
	       #region fields

        private readonly ThemeHelper _themeHelper = new ThemeHelper();
        internal ThemeHelper EditorThemeHelper
        {
           get { return _themeHelper; }
        }

        /// <summary>
        /// Display options filled from OptionsHelper by UpdateOptions and passed to every layout
        /// request in UpdateEditorContent; they are refreshed only when OptionChanged fires for the
        /// editor's own option key.
        /// </summary>
        private readonly LayoutOptions _options = new LayoutOptions();
        
        /// <summary>
        /// Bound in the constructor to this editor, the inner control and the toolbox handler;
        /// ShowPositionMarkers asks it whether a drag is running and whether a drop is valid at a
        /// path.
        /// </summary>
        private readonly DragDropHandler _DnD_Handler = new DragDropHandler();
        private readonly ToolboxHandler _toolboxHandler = new ToolboxHandler();

        /// <summary>
        /// Undo manager owned by this editor: UpdateEditorState adds one EditAction per applied
        /// edit, the standard undo and redo commands replay them, and MoveSelection_Process wraps a
        /// delete and an insert into one compound action.
        /// </summary>
        private readonly IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();

        /// <summary>
        /// Set only by Initialize; ProjectHandle, ObjectGuid and the object accessors dereference
        /// it, so they throw if used before Initialize.
        /// </summary>
        private IEditor _editor; // editor of whole ElreVia build in language service

        /// <summary>
        /// Inner control that draws the layout and owns the selection; created in the constructor
        /// and docked to fill this control.
        /// </summary>
        private readonly LadderControl _control;

        /// <summary>
        /// Turns the host's meta-object content into the ladder implementation object; set together
        /// with _editor in Initialize.
        /// </summary>
        private ILadderImplementationObjectProvider _implObjectProvider;
      
        /// <summary>
        /// When true, ShowPositionMarkers reports markers for every path regardless of drag state;
        /// flipped by ToggleDragDropView.
        /// </summary>
        private bool _showAllPositionMarkers = false;

        /// <summary>
        /// Online state of the view; an empty OnlineApplication Guid means offline (see IsOnline).
        /// Setting it through the property forces a full layout rebuild.
        /// </summary>
        private OnlineState _onlineState;
        private bool _bFlowControlEnabled = false;

        public State State { get; private set; }

        /// <summary>
        /// Created in the constructor, initialised and uninitialised with the window handle; undo,
        /// redo and every applied edit flag through it that the language model needs an update.
        /// </summary>
        public Indication.MessageIndicationController MessageIndicationController { get; private set; }

        /// <summary>
        /// Short id generated once in the constructor and passed with each layout request in
        /// UpdateEditorContent.
        /// </summary>
        internal readonly string _editorId;

        /// <summary>
        /// Drag-move cache filled by UpdateDnDCache: the delete promise for the current selection,
        /// its evaluated result and the state captured before deletion. MoveSelection reads these
        /// instead of recomputing, so UpdateDnDCache must run before a move for the cache to match
        /// the selection; a null promise makes every move attempt return false.
        /// </summary>
        private ModificationPromise _cachedDeleteOperation;
        private ModificationResult _cachedDeleteResult;
		      private EditorState _cachedEditorStateBeforeDelete;

        /// <summary>
        /// Base name handed to GetAutoname when a link-via-variable name is preselected; starts at
        /// the options default.
        /// </summary>
        internal string LastConnectionVariableName { get; set; } = OptionsHelper.FeatureLinkViaVariableDefaultName;
 

        /// <summary>
        /// Set during the delete half of a drag move so that Reload skips rebuilding the layout
        /// between the delete and the insert.
        /// </summary>
        private bool _suppressUpdateEditor = false;

        /// <summary>
        /// Tooltip shown over the inner control; together with _lasttoolTipText it lets ShowTooltip
        /// skip re-showing identical text, and HideTooltip resets the text to empty so the next
        /// show goes through.
        /// </summary>
        private ToolTip _toolTip;
        private string _lasttoolTipText = string.Empty;

        /// <summary>
        /// Designer container released in Dispose; InitializeComponent never creates it, so it
        /// stays null here.
        /// </summary>
        private IContainer components;
      
	       #endregion

		
		#region Editor functionality

        /// <summary>
        /// Order matters: options are loaded before any layout can be requested, and toolbox items
        /// are initialised before the drag-drop handler receives the toolbox handler. No layout is
        /// built here because _editor is still null until Initialize; content appears later through
        /// Reload, visibility or online-state changes.
        /// </summary>
        public LadderEditor()
        {
            InitializeComponent();

            State = new State();

            UpdateOptions();
        
            this.MessageIndicationController = new Indication.MessageIndicationController(this);

            // init core
            this._control = new LadderControl(this);
            this._control.Dock = DockStyle.Fill;
            this.Controls.Add(_control);

            this._toolboxHandler.InitToolboxItems();

            _DnD_Handler.Initialize(this, this._control, _toolboxHandler);

            _editorId = ShortId.Generate();

            _toolTip = new ToolTip();
        }

        /// <summary>
        /// Copies the operand, network and block display settings from the stored options into
        /// _options. Callers rebuild the layout afterwards, as OnOptionChanged does with a full
        /// layout init, because existing layouts keep the old values.
        /// </summary>
        private void UpdateOptions()
        {
            _options.Operands.ShowAddresses = OptionsHelper.ShowOperandAddresses;
            _options.Operands.ShowComments = OptionsHelper.ShowOperandComments;
            _options.Operands.ShowSymbolComments = OptionsHelper.ShowOperandSymbolComments;
            _options.Operands.MaxAvgCharsPerLine = OptionsHelper.OperandMaxAvgCharsPerLine;
            _options.Operands.MaxLineCount = OptionsHelper.OperandMaxLineCount;
            _options.Network.ShowNetworkTitle = OptionsHelper.ShowNetworkTitle;
            _options.Network.ShowNetworkComment = OptionsHelper.ShowNetworkComment;
            _options.Network.ShowNetworkSeparators = OptionsHelper.ShowNetworkSeparators;
            _options.BlockOption.ShowIcon = OptionsHelper.ShowIcon;
        }
	       #endregion
		
		#region IEditorView functionality
		public IEditor Editor { get { return this; /* is weird, but neccessary for interface*/ } }
		public Control Control { get { return this; /* is weird, but neccessary for interface*/ } }
		public Control[] Panes
		{
			get	{ 	return new Control[] { _control }; }
		}
		/// <summary>
		/// Name of the readable object, or an empty string when GetObjectToRead returns null, which
		/// includes the case of an empty object Guid; Description reuses it.
		/// </summary>
		public string Caption
		{
			get
			{
                IMetaObject obj1 = this.GetObjectToRead();
                if (obj1 == null)
                    return String.Empty;
                return obj1.Name;
            }
		}
        public string Description
        { get { return Caption; } }

		public Icon SmallIcon
		{
			get	{ return Resource.LD2Small; }
		}
		public Icon LargeIcon
		{
			get	{ return SmallIcon; }
		}
		public DockingPosition DefaultDockingPosition
		{
			get	{ return DockingPosition.Document; }
		}
		public DockingPosition PossibleDockingPositions
		{
			get	{ return DockingPosition.All; }
		}

        /// <summary>
        /// Both forward to the host editor and throw a NullReferenceException if Initialize has not
        /// run.
        /// </summary>
        public int ProjectHandle { get { return _editor.ProjectHandle; } }
        public Guid ObjectGuid { get { return _editor.ObjectGuid; } }


        internal IUndoManager EditorUndoMgr
        {
            get { return _undoMgr; }
        }

        /// <summary>
        /// Each edit command is answered by the same method that executes it, called with checkonly
        /// true, so the enabled state and the execution share one set of rules. Undo and redo ask
        /// the undo manager; any other command Guid returns false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // check if the command can be executed
            // this means:
            // check against the selected item in the editor
            // check if there is nothing selected and also save the type
            // check against status (online or offline)
            // check against clipboard etc.
            if (commandGuid == Constants.GUID_EDITUNDO)
            {
                return EditorUndoMgr.CanUndo;
            }
            else if (commandGuid == Constants.GUID_EDITREDO)
            {
                return EditorUndoMgr.CanRedo;
            }
            else if (commandGuid == Constants.GUID_EDITDELETE)
            {
                return DeleteSelection(true);
            }
            else if (commandGuid == Constants.GUID_EDITCOPY)
            {
                return CopySelectionToClipboard(true);
            }
            else if (commandGuid == Constants.GUID_EDITPASTE)
            {
                return PasteFromClipBoard(true);
            }
            else if (commandGuid == Constants.GUID_EDITCUT)
            {
                return CutSelection(true);
            }

            return false;
        }
        /// <summary>
        /// Orders two positions as they appear in the diagram: by network index in the data model,
        /// then element path, then part, then the short offset that Convert returns. If either
        /// position does not resolve to a path, the unresolved one sorts after: (lp1 ==
        /// null).CompareTo(lp2 == null) gives 1 when only the first is null, -1 when only the
        /// second is, and 0 when both are.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            ILadderImplementationObject implObj = GetImplementationObject(false);

            // Index of each network in DataModel.Networks; an unknown id gives -1 and therefore
            // sorts before every known network.
            int CompareNetworks(string networkId1, string networkId2)
            {
                int index1 = Array.FindIndex(implObj.DataModel.Networks, network => network.Id == networkId1);
                int index2 = Array.FindIndex(implObj.DataModel.Networks, network => network.Id == networkId2);

                return index1.CompareTo(index2);
            }

            var ido = implObj.IdentificationModel;

            short it1;
            var lp1 = ido.Convert(nPosition1, out it1);
            short it2;
            var lp2 = ido.Convert(nPosition2, out it2);

            if (lp1 == null || lp2 == null)
            {
                return (lp1 == null).CompareTo(lp2 == null);
            }

            var c = CompareNetworks(lp1.NetworkId, lp2.NetworkId);
            if (c != 0)
            {
                return c;
            }

            c = CompareElementPaths(lp1.ElementPath, lp2.ElementPath);
            if (c != 0)
            {
                return c;
            }

            c = lp1.Part.CompareTo(lp2.Part);
            if (c != 0)
            {
                return c;
            }

            return it1.CompareTo(it2);
        }

        /// <summary>
        /// Compares entry by entry up to the longer length, treating missing trailing entries as 0.
        /// For example [1,2] and [1,2,0] compare equal, while [1] against [1,3] returns -1 at index
        /// 1 because 0 &lt; 3.
        /// </summary>
        private int CompareElementPaths(ushort[] elementPath1, ushort[] elementPath2)
        {
            for (int i = 0; i < Math.Max(elementPath1.Length, elementPath2.Length); i++)
            {
                ushort item1 = i < elementPath1.Length ? elementPath1[i] : (ushort)0;
                ushort item2 = i < elementPath2.Length ? elementPath2[i] : (ushort)0;

                int cmp = item1.CompareTo(item2);
                if (cmp != 0)
                {
                    return cmp;
                }
            }

            return 0;
          }
        /// <summary>
        /// Mirrors CanExecuteStandardCommand. Undo and redo flag the language model update
        /// themselves because they do not pass through UpdateEditorState; the edit commands run
        /// with checkonly false and their results are ignored.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // execute the command
            if (commandGuid == Constants.GUID_EDITUNDO)
            {
                EditorUndoMgr.Undo();
                MessageIndicationController.SetUpdateLanguageModelRequired();
            }
            else if (commandGuid == Constants.GUID_EDITREDO)
            {
                EditorUndoMgr.Redo();
                MessageIndicationController.SetUpdateLanguageModelRequired();
            }
            else if (commandGuid == Constants.GUID_EDITDELETE)
            {
                DeleteSelection(false);
            }
            else if (commandGuid == Constants.GUID_EDITCOPY)
            {
                CopySelectionToClipboard(false);
            }
            else if (commandGuid == Constants.GUID_EDITPASTE)
            {
                PasteFromClipBoard(false);
            }
            else if (commandGuid == Constants.GUID_EDITCUT)
            {
                CutSelection(false);
            }
        }
        /// <summary>
        /// Returns null for a modify request while online, or when the host returns no object; read
        /// requests ignore the online state. Modify requests call _editor.GetObjectToModify
        /// directly, without the empty-Guid check that GetObjectToRead applies.
        /// </summary>
        public ILadderImplementationObject GetImplementationObject(bool bToModify)
        {
            IMetaObject obj1 = null;
            if (bToModify)
            {
                if (IsOnline)
                    return null;

                obj1 = _editor.GetObjectToModify();
            }
            else
            {
                obj1 = _editor.GetObjectToRead();
            }

            if (obj1 == null)
                return null;

            return _implObjectProvider.GetLadderImplementationObject(obj1.Object);
        }
        object ILadderEditor.GetImplementationObject(bool bToModify) { return this.GetImplementationObject(bToModify); }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        /// <summary>
        /// Returns null without asking the host when the host's object Guid is empty; Caption
        /// relies on this to show an empty name.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
	            // Bug #21487
            if (_editor.ObjectGuid == System.Guid.Empty)
                return null;

            return _editor.GetObjectToRead();
        }
        /// <summary>
        /// Reports the first selected element as a position and length, or -1 and 0 when nothing is
        /// selected or its path is null. When the inline editor has a text selection, its offset is
        /// folded into the position with CombinePosition and its length is used. Otherwise the
        /// embedded object's GetContentString is called on a copy of the position, so nPosition
        /// stays unchanged while nLength may be filled in.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // position handling
            nPosition = -1;
            nLength = 0;
            ILayoutElementBase[] allItems = _control.SelectedElements();
            if (allItems.Length > 0)
            {
                ILayoutElementBase item = allItems.First();
                
                ILadderImplementationObject impl = GetImplementationObject(false);
                ILadderPath lp = item.Path;
                if (lp == null)
                    return;

                // Part 0 with an empty element path addresses the network itself; such a selection
                // yields a position only when a bookmark exists there, otherwise the result stays
                // -1.
                if ((lp.Part == 0) && (lp.ElementPath.Length == 0))
                {
                    long nBookmarkPosition = impl.IdentificationModel.Convert(lp, 0);
                    if (APEnvironment.BookmarkMgr.GetBookmark(ProjectHandle, ObjectGuid, nBookmarkPosition) == null)
                        return;
                }

                nPosition = impl.IdentificationModel.Convert(lp, 0);

                if (_control.InlineEditor.GetCurrentSelection(out int inlineSelPosition, out nLength))
                {
                    nPosition = PositionHelper.CombinePosition(nPosition, (short)inlineSelPosition);
                }
                else
                {
                    long position2 = nPosition;
                    ((IEmbeddedObject)impl).GetContentString(ref position2, ref nLength, true);
                }
            }
        }

        /// <summary>
        /// Must run before the editor is used; both arguments are required and null throws
        /// ArgumentNullException.
        /// </summary>
        public void Initialize(IEditor pouEditor, ILadderImplementationObjectProvider implObjectProvider)
        {
            this._editor = pouEditor ?? throw new ArgumentNullException("pouEditor");
            this._implObjectProvider = implObjectProvider ?? throw new ArgumentNullException("implObjectProvider");
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        /// <summary>
        /// Skips the rebuild while _suppressUpdateEditor is set, which happens only during the
        /// delete step of a drag move.
        /// </summary>
        public void Reload()
        {
            if (!_suppressUpdateEditor)
                UpdateEditorContent();
        }
        public void Save(bool bCommit)
        {
        }
        /// <summary>
        /// Converts the position to a ladder path and selects just that path; the length is
        /// ignored. A position that resolves to no path clears the selection and rebuilds the
        /// layout.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            ILadderPath lp = GetImplementationObject(false).IdentificationModel.Convert(nPosition, out _);

            if (lp == null)
            {
                // default selection
                _control.ClearSelectedItems();
                UpdateEditorContent();
            }
            else
            {
                _control.SetSelectedPaths(new[] { lp });
            }
        }
        
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }
        public void UnmarkAll(object tag)
        {
        }



	    /// <summary>
	    /// Rebuilds the layout for the current data model, measuring text with a Graphics created
	    /// from the control. A full init happens on request or when no layout exists yet; otherwise
	    /// the layout service gets the previous data model and layout, and the online locus is
	    /// passed only on the full-init path. Layouts built while offline are kept in
	    /// _offlineLayout for printing, so printing while online uses the last offline layout.
	    /// </summary>
	    internal void UpdateEditorContent(bool needFullLayoutInit = false)
	    {
	        using (Graphics g = _control.CreateGraphics())
	        {
                var implObj = GetImplementationObject(false);

                var textMeasurementService = new TextMeasurementService(g, _control.Font);


                _control.ReInitializeKeyboardSelectionHandler();
	            
                // Online locus only when an application is online; null when offline.
                ILocus lc = OnlineState.OnlineApplication != Guid.Empty ? new Locus(ProjectHandle, OnlineState.OnlineApplication) : null;
                var rootLayout = needFullLayoutInit || _control.CurrentLayout == null
                    ? APEnvironment.LayoutService.GetLayout(implObj.DataModel, implObj.IdentificationModel, textMeasurementService, null, _options, new Locus(ProjectHandle, ObjectGuid), _editorId, lc)
                    : APEnvironment.LayoutService.GetLayout(implObj.DataModel, implObj.IdentificationModel, textMeasurementService, _options, _control.CurrentDM, _control.CurrentLayout, new Locus(ProjectHandle, ObjectGuid), _editorId);

                if (!IsOnline)
                {
                    _offlineLayout = rootLayout;
                }
                _control.SetDataModelAndLayout(implObj.DataModel, rootLayout);
                _control.UpdateTextMeasurementService(textMeasurementService);
            }
        }


        /// <summary>
        /// Online exactly when the online state names a non-empty application Guid.
        /// </summary>
        public bool IsOnline
        {
            get { return !(this.OnlineState.OnlineApplication == Guid.Empty); }
        }

        /// <summary>
        /// Target path for keyboard, toolbox and paste actions: the first selected element's path;
        /// with no selection but a focused control, EndPath; otherwise null, which makes
        /// InsertItemByCommand and PasteFromClipBoard refuse.
        /// </summary>
        internal ILadderPath GetFocusedElementPath()
        {
            if (_control.SelectedElements().Any())
            {
                return _control.SelectedElements().First()?.Path;
            }
            else if (_control.Focused)
            {
                return EndPath;
            }
            return null;
        }

        internal void ToggleDragDropView()
        {
            _showAllPositionMarkers = !_showAllPositionMarkers;
        }

        /// <summary>
        /// Markers show when toggled on for all paths, or during a drag at paths where the drop
        /// handler finds a valid operation.
        /// </summary>
        internal bool ShowPositionMarkers(ILadderPath path)
        {
            if (_showAllPositionMarkers) return true;

            return _DnD_Handler.IsWithinDragDrop && _DnD_Handler.CheckForValidOperationAtPath(path);
        }

       #endregion

        #region ISupportThemes

        private bool _enableThemes = true;

	    /// <summary>
	    /// Setting the flag immediately reapplies colours through UpdateColorsToTheme.
	    /// </summary>
	    public bool EnableThemes
	    {
	        get
	        {
	            return _enableThemes;
	        }
	        set
	        {
	            _enableThemes = value;
	            UpdateColorsToTheme();

	        }
	    }

        #endregion

        #region IHasToolBoxItems

        public IToolBoxItem[] ToolBoxItems
        {
            get
            {
                return _toolboxHandler.ToolBoxItems;
            }
        }

        #endregion

        /// <summary>
        /// Just to change all (non system) colors in the editor to the active theme
        /// </summary>
        internal void UpdateColorsToTheme()
        {
        }

        /// <summary>
        /// Commit an insert or not ?
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="atPath"> Path to target network or item</param>
        /// <param name="checkOnly"> Commit or not? (yes = no)</param>
        /// <param name="fromToolbox"> Inserting via Toolbox or Keyboard?</param>
        /// <returns></returns>
        public bool InsertItemByCommand(ItemType itemType, ILadderPath atPath, bool checkOnly, bool fromToolbox = false)
        {
            // Offline only. A null target falls back to the focused path; if that is null too, a
            // check returns false while an execute throws ArgumentException. The selection is
            // taken without parts, and networks, block inputs and other items use different
            // modification calls.
            if (IsOnline)
                return false;
            
            if (atPath == null)
            {
                atPath = GetFocusedElementPath();
            }

            if (atPath == null)
            {
                if (checkOnly)
                {
                    return false;
                }
                else
                {
                    throw new System.ArgumentException("atPath");

                }
            }   

            // The kind of edit recorded in the state distinguishes toolbox drops from keyboard
            // inserts.
            var ki = fromToolbox ? KindOfEdit.Toolbox : KindOfEdit.Keyboard;            
            var editorState = GetCurrentEditorState(atPath, true, ki);

            ModificationPromise succPR;
            if (itemType == ItemType.Network)
            {
                succPR  = APEnvironment.Modification.Insert(DefaultToolboxElements.GetNewNetworkElementFromToolbox(), editorState);
            }
            else if ( itemType == ItemType.Blockinput)
            {
                succPR = AddOrAppendBlockInputPins(atPath, ki, editorState);
            }
            else
            {
                succPR = APEnvironment.Modification.Insert(DefaultToolboxElements.GetNewLadderElementForTBItem(itemType), editorState);
            }
            
            var succ = succPR != null;
            if (!checkOnly && succ)
            {
                UpdateEditorState(succPR, editorState);
                // Focus returns to the editor after a successful insert so keyboard input
                // continues here.
                this.Focus();
            }

            return succ;
        }

        /// <summary>
        /// Adds a pin to the block under the one selected path; any other selection count returns
        /// null. It first tries AddBlockPin at the selection when the block is not encapsulated and
        /// the symbol service accepts the pin index, which is the last element-path entry minus one
        /// (a path ending in 3 gives index 2). If that yields nothing and the drop path part is
        /// OverlayButton or Base, it retries through AppendInputOperation with a selection that
        /// keeps its parts.
        /// </summary>
        private ModificationPromise AddOrAppendBlockInputPins(ILadderPath atPath, KindOfEdit currentKindOfEdit, EditorState editorState)
        {
            ModificationPromise succPR = null;

            if (editorState.Selection.Length != 1)
            {
                return null;
            }

            // flat if from overlay
            var onlyelementofnetwork = editorState.Selection[0];

            var selectedBlock = Common.GetBlockAtPath(onlyelementofnetwork, editorState.IdentificationModel, out var isEncapsulated);
            var parameterindex = onlyelementofnetwork.ElementPath.Last() - 1;
            // other position would be given if clicking at the layout element!! (all slots of blocks are in 1 layout element) see above

            if (!isEncapsulated && APEnvironment.SymbolInformationService.CanAddPinForBlock(selectedBlock, parameterindex)) 
            {
                // we have to go one level lower in the is model if clicking on the outer level plus button of the block
                succPR = APEnvironment.Modification.AddBlockPin(string.Empty, null, editorState);
            }

            if (succPR == null && (editorState.DropPath?.Part == LadderPathPart.OverlayButton
                                    || editorState.DropPath?.Part == LadderPathPart.Base ))
            {
                var firstorlastselected = GetCurrentEditorState(atPath, false, currentKindOfEdit);

                // flat if from overlay
                succPR = AppendInputOperation(selectedBlock, firstorlastselected);
            }

            return succPR;
        }

        /// <summary>
        /// Returns null unless there is a block and exactly one selected path whose part is
        /// OverlayButton or Base. If the symbol service allows a pin at index -1, the selection is
        /// moved to the HeaderOverlayButton part of the same element, the other state values are
        /// carried over, and AddBlockPin runs against that state.
        /// </summary>
        private ModificationPromise AppendInputOperation(Block block, EditorState editorStateWithParts)
        {
            if (block == null 
                || editorStateWithParts.Selection.Length != 1 
                || (editorStateWithParts.Selection[0].Part != LadderPathPart.OverlayButton
                && editorStateWithParts.Selection[0].Part != LadderPathPart.Base))
            {
                return null;
            }

            if (APEnvironment.SymbolInformationService.CanAddPinForBlock(block, -1))
            {
                var oldPath = editorStateWithParts.Selection[0];
                var newPath = APEnvironment.IdentificationService.CreatePath(oldPath.NetworkId, oldPath.ElementPath).WithPart(LadderPathPart.HeaderOverlayButton);

                var editorstateWithParameterSelected = new EditorState(editorStateWithParts.DataModel, editorStateWithParts.IdentificationModel, editorStateWithParts.Locus, new[] { newPath }, editorStateWithParts.DropPath, editorStateWithParts.KindOfEdit);

                return APEnvironment.Modification.AddBlockPin(string.Empty, null, editorstateWithParameterSelected);
            }
            return null;
        }

        /// <summary>
        /// Inserts the given elements at atPath as a Copy edit, using the part-less selection. A
        /// drop onto the single selected path is refused, and any exception yields false.
        /// </summary>
        public bool CopySelection(ILadderElement[] itemsToDrop, ILadderPath atPath, bool checkonly)
        {
            bool succ;

            try
            {
                var editorState = GetCurrentEditorState(atPath, true, KindOfEdit.Copy);

                if (editorState.Selection.Length == 1 && editorState.Selection.FirstOrDefault() == atPath)
                {
                    // remove this ugly edge case (hover over selected element and hit strg+c, it copys the selected element under handling)
                    return false;
                }

                var succPR = APEnvironment.Modification.Insert(itemsToDrop, editorState);
                succ = (succPR != null);
                if ((!checkonly) && succ)
                {
                    UpdateEditorState(succPR, editorState);
                }
            }
            catch
            {
                succ = false;
            }

            return succ;
        }
        /// <summary>
        /// Network variant of the copy; its editor state is tagged KindOfEdit.Move rather than
        /// Copy.
        /// </summary>
        public bool CopySelection(Network[] networksToDrop, ILadderPath atPath, bool checkOnly)
        {
            bool succ;

            try
            {
                var editorState = GetCurrentEditorState(atPath, true, KindOfEdit.Move);

                if (editorState.Selection.Length == 1 && editorState.Selection.FirstOrDefault() == atPath)
                {
                    // remove this ugly edge case (hover over selected element and hit strg+c while having selected network, it copys the selected element under handling)
                    return false;
                }

                var succPR = APEnvironment.Modification.Insert(networksToDrop, editorState);
                succ = (succPR != null);
                if ((!checkOnly) && succ)
                {
                    UpdateEditorState(succPR, editorState);
                }
            }
            catch
            {
                succ = false;
            }

            return succ;
        }   

        /// <summary>
        /// Offline only. Uses the cached pre-delete state (computed now if absent) and the cached
        /// delete promise and result from UpdateDnDCache; the insert is computed against the state
        /// after deletion, so the target is resolved in the model as it will be once the selection
        /// is removed. When executing, MoveSelection_Process applies delete then insert as one undo
        /// step, and any exception gives false.
        /// </summary>
        public bool MoveSelection(ILadderElement[] itemsToDrop, ILadderPath atPath, bool checkonly)
        {
            if (IsOnline)
                return false;

            bool succ = false;
            try
            {
                if (this._cachedEditorStateBeforeDelete == null)
                {
                    this._cachedEditorStateBeforeDelete = GetCurrentEditorState(null, true, KindOfEdit.Move);
                } 

                if (!MoveSelection_CheckPreconditions(_cachedEditorStateBeforeDelete, atPath, out ModificationPromise deleteOperation, out EditorState editorStateAfterDeletion))
                {
                    return false;
                }

                var succPR = APEnvironment.Modification.Insert(itemsToDrop, editorStateAfterDeletion);
                succ = (succPR != null);
                if ((!checkonly) && succ)
                {
                    MoveSelection_Process(_cachedEditorStateBeforeDelete, succPR, deleteOperation, editorStateAfterDeletion);
                }
            }
            catch
            {
                succ = false;
            }

            return succ;
        }
        /// <summary>
        /// Network variant of the move, with the same cache use, preconditions and two-step apply
        /// as the element variant.
        /// </summary>
        public bool MoveSelection(Network[] networksToDrop, ILadderPath atPath, bool checkOnly)
        {
            if (IsOnline)
                return false;

            bool succ = false;
            try
            {
                if (this._cachedEditorStateBeforeDelete == null)
                {
                    this._cachedEditorStateBeforeDelete = GetCurrentEditorState(null, true, KindOfEdit.Move);
                }

                if (!MoveSelection_CheckPreconditions(_cachedEditorStateBeforeDelete, atPath, out ModificationPromise deleteOperation, out EditorState editorStateAfterDeletion))
                {
                    return false;
                }

                var succPR = APEnvironment.Modification.Insert(networksToDrop, editorStateAfterDeletion);
                succ = (succPR != null);
                if ((!checkOnly) && succ)
                {
                    MoveSelection_Process(_cachedEditorStateBeforeDelete, succPR, deleteOperation, editorStateAfterDeletion);
                }
            }
            catch
            {
                succ = false;
            }

            return succ;
        }

        /// <summary>
        /// Refuses a drop onto the single selected path, a target whose part-less path resolves to
        /// no object, and the case with no cached delete promise. The target object's position id
        /// is taken from the pre-delete model so GetEditorStateFromResult can still find the target
        /// in the post-delete model if its path moved.
        /// </summary>
        private bool MoveSelection_CheckPreconditions(EditorState editorState, ILadderPath atPath, out ModificationPromise deleteOperation, out EditorState stateAfterDelete)
        {
            deleteOperation = null;
            stateAfterDelete = null;

            if (editorState.Selection.Length == 1 && editorState.Selection.FirstOrDefault() == atPath)
            {
                // dont move if drop position equals selection position
                return false;
            }

            var idm = GetImplementationObject(false).IdentificationModel;
            var deleteSelection = atPath.WithoutPart();
            var objectAtSelection = idm.GetObject(deleteSelection);
            if (objectAtSelection == null)
            {
                return false;
            }
            var createPathForId = idm.GetPositionId(objectAtSelection);
           
            deleteOperation = _cachedDeleteOperation;

            if (_cachedDeleteOperation == null)
            {
                // end of model or empty network. can't be deleted, therefore do not proceed moving
                return false;
            }

            // Translates the drop target into the model as it is after the cached delete.
            stateAfterDelete = GetEditorStateFromResult(_cachedDeleteResult, objectAtSelection, atPath, createPathForId);
            if (stateAfterDelete == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both edits run inside one compound action named "DragMove". Reload is suppressed during
        /// the delete and re-enabled before the insert; the finally block closes the compound
        /// action and clears the flag even on failure. If the delete was applied but the insert
        /// threw, the compound action is undone, rolling the delete back, and the exception still
        /// reaches MoveSelection's catch, which returns false.
        /// </summary>
        private void MoveSelection_Process(EditorState editorState, ModificationPromise insertOperation, ModificationPromise deleteOperation, EditorState stateAfterDelete)
        {
            var success1 = false;
            var success2 = false;

            try
            {
                EditorUndoMgr.BeginCompoundAction("DragMove");

                _suppressUpdateEditor = true;
                UpdateEditorState(deleteOperation, editorState);
                success1 = true;
                _suppressUpdateEditor = false;
                UpdateEditorState(insertOperation, stateAfterDelete);
                success2 = true;
            }
            finally
            {
                EditorUndoMgr.EndCompoundAction();
                _suppressUpdateEditor = false;
                if (success1 && !success2)
                {
                    EditorUndoMgr.Undo();
                }
            }
        }

        /// <summary>
        /// Offline only. First tries a plain delete of the part-less selection. If that is refused,
        /// the selection with parts decides: IconCell or HeaderOverlayButton parts remove block
        /// pins when CheckPreconditionOfRemovePins agrees, passing the part-less state to
        /// RemoveBlockPin, while a single OverlayHeader selection goes through DeleteLast.
        /// </summary>
        public bool DeleteSelection(bool checkonly)
        {
            if (IsOnline)
                return false;

            var editorState = GetCurrentEditorState(EditorState.NoDropPath, true);
            var succPR = APEnvironment.Modification.Delete(editorState);

            if (succPR == null)
            {
                //Selection  of Parameters Special situation
                var currentEditorState = GetCurrentEditorState(EditorState.NoDropPath, false);
                if (currentEditorState.Selection.Any(t => t.Part == LadderPathPart.IconCell || t.Part == LadderPathPart.HeaderOverlayButton))
                {
                    if (CheckPreconditionOfRemovePins(currentEditorState))
                        succPR = APEnvironment.Modification.RemoveBlockPin(editorState);
                }
                else if (currentEditorState.Selection.Length == 1)
                {
                    if (currentEditorState.Selection.Any(t => t.Part == LadderPathPart.OverlayHeader))
                    {
                        succPR = DeleteLast(currentEditorState);
                    }
                }
            }

            var succ = (succPR != null);
            if (!checkonly && succ)
            {
                // Bookmarks are cleared before the edit is applied, while the editor state still
                // describes the model containing the networks, since their position ids are looked
                // up there.
                UpdateBookmarksOnDelete(editorState);
                UpdateEditorState(succPR, editorState);
            }
            return succ;
        }

        /// <summary>
        /// Handles an OverlayHeader selection. If the selected element sits in a closed parallel
        /// with more than one branch and resolves to one of its Sequences, the edit becomes
        /// InsertInputOperation with the drop path at the OverlayHeader of the first other branch.
        /// Otherwise the element itself is deleted by selecting its path without the part. Returns
        /// null for an empty selection or when no other branch is found.
        /// </summary>
        private ModificationPromise DeleteLast(EditorState editorState)
        {
            var selectedPath = editorState.Selection.FirstOrDefault();
            if (selectedPath == null)
            {
                return null;
            }

            var implObj = this.GetImplementationObject(false);
            if (CommonLayoutSelectionHelper.TryToGetParallelLadderElement(selectedPath, implObj) is ParallelClosed parallelClosed && parallelClosed.Branches.Length > 1)
            {
                if (editorState.IdentificationModel.GetObject(selectedPath.WithoutPart()) is Sequence selectedBranch)
                {
                    var notSelectedSibling = Array.Find(parallelClosed.Branches, s => !ReferenceEquals(s, selectedBranch));
                    if (notSelectedSibling == null)
                    {
                        return null;
                    }

                    var path = editorState.IdentificationModel.GetPath(notSelectedSibling).WithPart(LadderPathPart.OverlayHeader);
                    var editorStateLastOfOtherBranch = new EditorState(editorState.DataModel, editorState.IdentificationModel, editorState.Locus, editorState.Selection, path);
                    return APEnvironment.Modification.ExecuteCommand(ModificationCommand.InsertInputOperation, editorStateLastOfOtherBranch, new string[0]);
                }
            }

            var editorStateWithElementSelected = new EditorState(editorState.DataModel, editorState.IdentificationModel, editorState.Locus, new[] { selectedPath.WithoutPart() }, editorState.DropPath);
            return APEnvironment.Modification.Delete(editorStateWithElementSelected);
        }

        //Precondition for deleting a pin (in-/output)
        private bool CheckPreconditionOfRemovePins(EditorState editorState)
        {
            var selected = editorState.Selection;
            if (selected.Length < 1)
                return false;
            var parentPath = selected[0].WithoutPart();
            var containerPath = parentPath.GetParent();

            //The precondition of block:
            var selectedblock = Common.GetBlockAtPath(parentPath, editorState.IdentificationModel, out _);
            if (selectedblock == null)
                return false;

            var indizes = new int[selected.Length];
            for(int i=0; i < selected.Length; i++ )
            {
                if (!selected[i].WithoutPart().GetParent().Equals(containerPath))
                {
                    return false;
                }

                //precondition: selected element is in/out
                object obj = editorState.IdentificationModel.GetObject(selected[i].WithoutPart());
                if (!(obj is Input) && !(obj is Output))
                    return false;
                indizes[i]= selected[i].ElementPath.Last() -1;
            }

            return APEnvironment.SymbolInformationService.CanRemovePinsForBlock(selectedblock, indizes);
        }
        /// <summary>
        /// Offline only; runs the SetOutputConnection command against the part-less selection with
        /// no drop path.
        /// </summary>
        public bool SetOutputConnection(bool checkonly)
        {
            if (IsOnline)
                return false;

            var editorState = GetCurrentEditorState(EditorState.NoDropPath, true);
            var succPR = APEnvironment.Modification.ExecuteCommand(ModificationCommand.SetOutputConnection, editorState);

            var succ = (succPR != null);
            if (!checkonly && succ)
            {
                UpdateEditorState(succPR, editorState);
            }

            return succ;
        }
        /// <summary>
        /// Returns false for an empty selection and true in check mode without touching the
        /// clipboard. When the helper reports networks to copy, only those go to the clipboard
        /// under the network format; otherwise the elements go under the element format, both
        /// tagged with the object Guid. Passing true to SetDataObject keeps the data on the
        /// clipboard after the application exits.
        /// </summary>
        public bool CopySelectionToClipboard(bool checkonly)
        {
            var selection = _control.SelectedElements();
            if (selection.Length < 1)
                return false;

            //do the copy
            if (!checkonly)
            {
                var data = CommonLayoutSelectionHelper.GetLadderElementsForLayoutElements(selection, this.GetImplementationObject(false), _control.PrimarySelectedElement(out _), out var nwsToCopy);

                IDataObject ido;
                if (nwsToCopy.Length > 0)
                    ido = CommonDataObjectHelper.CreateDataObject(nwsToCopy, "LD_ClipBoardData_NW", _editor.ObjectGuid);
                else
                    ido = CommonDataObjectHelper.CreateDataObject(data, "LD_ClipBoardData", _editor.ObjectGuid);
                Clipboard.SetDataObject(ido, true);
            }
            return true;
        }
        /// <summary>
        /// Copy then delete with the same checkonly flag, so a check changes nothing. In execute
        /// mode the copy runs first, so a refused delete leaves the data on the clipboard while the
        /// method returns false.
        /// </summary>
        public bool CutSelection(bool checkonly)
        {
            if (IsOnline)
                return false;

            if (!CopySelectionToClipboard(checkonly))
                return false;

            if (!DeleteSelection(checkonly))
                return false;

            return true;
        }
        /// <summary>
        /// Offline only and requires one of the two clipboard formats. Extraction reads the element
        /// format and hands back networks through the out parameter; networks take precedence when
        /// present. The target is the focused path, and without one the paste returns false.
        /// </summary>
        public bool PasteFromClipBoard(bool checkonly)
        {
            if (IsOnline)
                return false;

            if (!Clipboard.ContainsData("LD_ClipBoardData") &&
                !Clipboard.ContainsData("LD_ClipBoardData_NW"))
                return false;

            var success = false;
            
            //retrieve network or ladderelements
            var ladderElements = CommonDataObjectHelper.ExtractFromDataObject(Clipboard.GetDataObject(), "LD_ClipBoardData", out var networks);

            var atPath = GetFocusedElementPath();
            if (atPath == null)
                return false;

            var editorState = GetCurrentEditorState(atPath, true, KindOfEdit.Copy);
            var succPR = networks.Length > 0 ? APEnvironment.Modification.Insert(networks, editorState) : APEnvironment.Modification.Insert(ladderElements, editorState);

            success = (succPR != null);
            if (!checkonly && success)
            {
                UpdateEditorState(succPR, editorState);
            }

            return success;
        }

        /// <summary>
        /// Offline only; the selection keeps its parts. A drop onto the single selected path or an
        /// empty item list is refused. Without openBranch the target part must be OverlayHeader or
        /// ParallelHeader and InsertByLink runs; with openBranch only OverlayHeader is accepted and
        /// InsertInputOperation runs. The dropped items are checked only for emptiness, since the
        /// commands act on the editor state.
        /// </summary>
        public bool LinkSelection(ILadderElement[] itemsToDrop, ILadderPath atPath, bool checkOnly, bool openBranch)
        {
            if (IsOnline)
                return false;

            bool succ;

            try
            {
                var editorState = GetCurrentEditorState(atPath, false);

                this.GetLinkPreconditions(itemsToDrop, editorState, atPath,
                    out var targetPartEqualsSelection,
                    out var containsNoItemsToDrop);

                ModificationPromise succPR;
                if (!openBranch)
                {
                    if (targetPartEqualsSelection || (atPath.Part != LadderPathPart.OverlayHeader && atPath.Part != LadderPathPart.ParallelHeader) || containsNoItemsToDrop)
                    {
                        return false;
                    }

                    succPR = APEnvironment.Modification.ExecuteCommand(ModificationCommand.InsertByLink, editorState);
                }
                else
                {
                    if (targetPartEqualsSelection || (atPath.Part != LadderPathPart.OverlayHeader) || containsNoItemsToDrop)
                    {
                        return false;
                    }

                    succPR = APEnvironment.Modification.ExecuteCommand(ModificationCommand.InsertInputOperation, editorState);
                }

                succ = (succPR != null);
                if (!checkOnly && succ)
                {
                    UpdateEditorState(succPR, editorState);
                }
            }
            catch
            {
                succ = false;
            }

            return succ;
        }

        private void GetLinkPreconditions(ILadderElement[] itemsToDrop, EditorState editorState, ILadderPath targetPath, out bool targetPartEqualsSelection, out bool containsNoItemsToDrop)
        {
            targetPartEqualsSelection = editorState.Selection.Length == 1 && editorState.Selection.FirstOrDefault() == targetPath;
            containsNoItemsToDrop = itemsToDrop == null || itemsToDrop.Length == 0;
        }

        /// <summary>
        /// General command entry: offline only, runs the command against the part-less selection
        /// with atPath as drop path (null allowed) and forwards args unchanged.
        /// </summary>
        public bool ModifyItemByCommand(ModificationCommand command, ILadderPath atPath = null, bool checkonly = false, string[] args = null)
        {
            if (IsOnline)
                return false;

            bool succ;
            var editorState = GetCurrentEditorState(atPath, true);
            
            var succPR = APEnvironment.Modification.ExecuteCommand(command, editorState, args);

            succ = (succPR != null);
            if (!checkonly && succ)
            {
                UpdateEditorState(succPR, editorState);
            }

            return succ;
        }

        /// <summary>
        /// Builds the branch state from the selection with parts: two selected paths mean the first
        /// is the selection and the second the target; one selected path is both only for
        /// InsertInputOperation; any other case returns false.
        /// </summary>
        public bool ModifyItemByBranchCommand(ModificationCommand command, bool checkonly)
        {
            if (IsOnline)
                return false;

            bool succ;
            var editorState = GetCurrentEditorState(null, false);

            EditorState newEditorState;
            if (editorState.Selection.Length == 2)
            {
                ILadderPath[] selection = { editorState.Selection[0] };
                ILadderPath targetpath = editorState.Selection[1];
                newEditorState = new EditorState(editorState.DataModel, editorState.IdentificationModel, new Locus(ProjectHandle, ObjectGuid), selection, targetpath);
            }
            else if (editorState.Selection.Length == 1 && command == ModificationCommand.InsertInputOperation)
            {
                ILadderPath selection = editorState.Selection[0];
                newEditorState = new EditorState(editorState.DataModel, editorState.IdentificationModel, new Locus(ProjectHandle, ObjectGuid), editorState.Selection, selection);
            }
            else
            {
                return false;
            }
            
            var succPR = APEnvironment.Modification.ExecuteCommand(command, newEditorState);

            succ = (succPR != null);
            if (!checkonly && succ)
            {
                UpdateEditorState(succPR, newEditorState);
            }

            return succ;
        }
        /// <summary>
        /// Offline only; changes the text of the element at pathOfElement, passed as the drop path,
        /// with the selection keeping its parts. It returns nothing, so callers cannot tell whether
        /// the change applied.
        /// </summary>
        public void ChangeTextOfItem(string newText, ILadderPath pathOfElement, bool checkonly)
        {
            if (IsOnline)
                return;

            bool succ;

            var editorState = GetCurrentEditorState(pathOfElement, false);
            var succPR = APEnvironment.Modification.ChangeText(newText, editorState);

            succ = (succPR != null);
            if (!checkonly && succ)
            {
                UpdateEditorState(succPR, editorState);
            }
        }

        /// <summary>
        /// Captures the current edit context. selectionWithoutParts decides whether the control
        /// strips parts from the selected paths; any path whose part-less form resolves to no
        /// object in the current identification model is dropped. The locus is built from this
        /// editor's project handle and object Guid.
        /// </summary>
        internal EditorState GetCurrentEditorState(ILadderPath atPath, bool selectionWithoutParts, KindOfEdit kindOfEdit)
        {
            var impl = this.GetImplementationObject(false);
            var ido = impl.IdentificationModel;
            var selection = _control.GetSelectedElementPaths(selectionWithoutParts);

            var validSelection = new List<ILadderPath>();
            foreach (var p in selection)
            {
                var mt = ido.GetObject(p?.WithoutPart());
                if (mt!= null)
                {
                    validSelection.Add(p);
                }
            }

            var editorState = new EditorState(impl.DataModel, ido, new Locus(ProjectHandle, ObjectGuid), validSelection.ToArray(), atPath, kindOfEdit);
           
            return editorState;
        }

        /// <summary>
        /// Convenience overload recording KindOfEdit.Other.
        /// </summary>
        internal EditorState GetCurrentEditorState(ILadderPath atPath, bool selectionWithoutParts)
        {
            return GetCurrentEditorState(atPath, selectionWithoutParts, KindOfEdit.Other);
        }

        /// <summary>
        /// This methods takes a ModificationResult and creates a EditorState out of it.
        /// It can be used for specific layout element, which is usually not matching with the addressed datamodel element.
        /// E.g. output connection lead to a connection element which does not matching to the datamodel block.
        /// The EditorState can be used for e.g. the deletion of a selected element.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="objectToInsertAt"></param>
        /// <param name="oldPath"></param>
        /// <param name="positionId"></param>
        /// <returns></returns>
        internal EditorState GetEditorStateFromResult(ModificationResult result, object objectToInsertAt, ILadderPath oldPath, long positionId )
        {
            if (result == null || objectToInsertAt == null)
            {
                return null;
            }

            // The target object is looked up by reference in the post-modification model; if it
            // has no path there, the position id captured before the modification is converted
            // with offset 0 instead.
            var pathAfterModifyOperation = result.IdentificationModel.GetPath(objectToInsertAt);
            
            if (pathAfterModifyOperation == null)
            {
                pathAfterModifyOperation = result.IdentificationModel.Convert(PositionHelper.CombinePosition(positionId, 0), out _);
            }

            bool doesOldPathContainsEndPath = true;

            // An EndPath target stays EndPath without a part; any other target gets the old part
            // reapplied on its new path, so an OverlayHeader drop stays an OverlayHeader drop on
            // the moved element.
            if (EndPath.Equals(oldPath))
            {
                doesOldPathContainsEndPath = false;
                pathAfterModifyOperation = EndPath;
            }

            if (pathAfterModifyOperation == null)
            {
                return null;
            }

            return new EditorState(result.DataModel, result.IdentificationModel, new Locus(ProjectHandle, ObjectGuid),
                result.AffectedPaths, 
                (doesOldPathContainsEndPath) 
                    ? pathAfterModifyOperation.WithPart(oldPath.Part) 
                    : pathAfterModifyOperation);
        }
        /// <summary>
        /// Evaluates the promise once to get the result, wraps it with the old state in an
        /// EditAction, adds it to the undo manager and then applies it through Redo. If anything
        /// throws after the action was added, that action is undone and an error message is shown;
        /// exceptions from evaluating the promise itself are outside the try and reach the caller.
        /// A null promise returns null with no effect.
        /// </summary>
        internal ModificationResult UpdateEditorState(ModificationPromise newState, EditorState oldEditorstate)
        {
            if (newState != null)
            {
                ModificationResult dm = newState();

                bool edited = false;
                try
                {
                    IUndoableAction action = new EditAction(this, oldEditorstate, dm);
                    EditorUndoMgr.AddAction(action);
                    edited = true;
                    action.Redo();
                    
                    MessageIndicationController.SetUpdateLanguageModelRequired();
                }

                catch (Exception ex)
                {
                    string strErr = "Error during edit.";
                    if (edited)
                    {
                        strErr += " Last operation was reverted.";
                        EditorUndoMgr.Undo();
                    }

                    strErr += Environment.NewLine + ex.Message;
                    APEnvironment.Engine.MessageService.Error(strErr);
                }

                // The selection moves to the affected paths even when the apply reported an error.
                _control.SetSelectedPaths(dm.AffectedPaths);

                return dm;
            }
            return null;
        }


        /// <summary>
        /// Becoming visible rebuilds the layout and reapplies online mode to the control; hiding
        /// only records the flag.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            this.State.Visible = bVisible;

            if (bVisible) // don't do it while rendering
            {
                UpdateEditorContent();
                this._control.AdaptOnlineMode(GetImplementationObject(false).IdentificationModel);
            }
        }

        public void EnableVisibilityChangeNotification()
        {
        }


        #region IHasOnlineMode3 Members

        public bool FlowControlEnabled
        {
            get
            {
                return _bFlowControlEnabled;
            }
            set
            {
                _bFlowControlEnabled = value;
            }
        }

        /// <summary>
        /// Setting rebuilds the layout with a full init, since the online locus is passed only
        /// there, then adapts the control to online mode and raises OnlineStateChanged, in that
        /// order.
        /// </summary>
        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }

            set
            {
                _onlineState = value;
                this.UpdateEditorContent(true);
                this._control.AdaptOnlineMode(GetImplementationObject(false).IdentificationModel);
                OnOnlineStateChanged(EventArgs.Empty);
            }
        }

        public bool NotifyOnly()
        {
            return false;
        }

        /// <summary>
        /// Null services throw ArgumentNullException; otherwise the choice is delegated with this
        /// editor's project and object.
        /// </summary>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
                throw new System.ArgumentNullException("uiServices");

            return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
        }

        public event EventHandler<EventArgs> OnlineStateChanged;

        protected virtual void OnOnlineStateChanged(EventArgs e)
        {
            OnlineStateChanged?.Invoke(this, e);
        }

        #endregion

        #region ISupportsMultiSelection Members

        /// <summary>
        /// Lazy iterator: each selected element yields its converted position with length 0, and an
        /// empty selection yields nothing. The selection is read when enumeration starts, not when
        /// the method is called.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
        {
            ILayoutElementBase[] allItems = _control.SelectedElements();
            if (allItems.Length > 0)
            {
                ILadderImplementationObject impl = GetImplementationObject(false);
                for (int i = 0; i < allItems.Length; i++)
                {
                    ILayoutElementBase oneItem = allItems[i];
                    long pos = impl.IdentificationModel.Convert(oneItem.Path, 0);
                    yield return new SourceRange(pos, 0);
                }
            }
        }

        /// <summary>
        /// Only the first range is used; an empty sequence makes First throw.
        /// </summary>
        public void Select(IEnumerable<SourceRange> selection)
        {
            SourceRange sourceRange = selection.First();
            this.Select(sourceRange.Position, sourceRange.Length);
        }

        #endregion

        #region IEditorBasedFindReplace Members

        /// <summary>
        /// Needs a modifiable object, so when online or without an object it returns false. The
        /// position is split into a path and a short offset, and the replacement applies from that
        /// offset over nLength characters of the element's text.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // Keyboard & Authentic replacement handling
            var impl = GetImplementationObject(true);
            if (impl == null)
                return false;
            var path = impl.IdentificationModel.Convert(nPosition, out short offset);

            var editorstate = new EditorState(impl.DataModel, impl.IdentificationModel, new Locus(ProjectHandle, ObjectGuid),
                new[] { path }, null);

            var pr = APEnvironment.Modification.ChangeText(offset, nLength, stReplacement, editorstate);

            if (pr != null)
            {
                var dm = UpdateEditorState(pr, editorstate);
                return true;
            }

            return false;
        }
        #endregion

     
        #region Control events

        /// <summary>
        /// Handle creation and destruction bracket the controller's lifetime and the global event
        /// subscriptions, so both follow the window handle rather than the object.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            MessageIndicationController?.Initialize();
            AttachToEvents();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            MessageIndicationController?.Uninitialize();
            DetachFromEvents();
            this._toolTip.Hide(this._control);
            this._toolTip.RemoveAll(); // Needed to refresh the ID indication
            this._toolTip.Active = false;
            this._toolTip.Dispose();
        }

        /// <summary>
        /// These are events of long-lived managers that hold references to this editor until
        /// DetachFromEvents removes every one of them.
        /// </summary>
        private void AttachToEvents()
        {
            APEnvironment.BPMgr.BreakpointSet += this.OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared += this.OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged += this.OnBreakpointChanged;
            APEnvironment.OptionStorage.OptionChanged += this.OnOptionChanged;
            APEnvironment.BookmarkMgr.BookmarkSet += this.OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared += this.OnBookmarkCleared;
            this._control.KeyDown += this.OnKeyDown;
        }

        public void DetachFromEvents()
        {
            APEnvironment.BPMgr.BreakpointSet -= this.OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared -= this.OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged -= this.OnBreakpointChanged;
            APEnvironment.OptionStorage.OptionChanged -= this.OnOptionChanged;
            APEnvironment.BookmarkMgr.BookmarkSet -= this.OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared -= this.OnBookmarkCleared;
            this._control.KeyDown -= this.OnKeyDown;
        }

        /// <summary>
        /// Reacts only to this editor's option key and not after the control is disposed; options
        /// are reloaded first and then the layout is rebuilt with a full init.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey.Name != OptionsHelper.OptionKey.Name)
                return;

            if (this.Control.IsDisposed)
                return;

            this.UpdateOptions();
            this.UpdateEditorContent(true);
        }

        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            this.ChangeBreakPoint(e.Breakpoint);
        }

        private void OnBreakpointCleared(object sender, BPEventArgs e)
        {
            this.ChangeBreakPoint(e.Breakpoint);
        }

        private void OnBreakpointChanged(object sender, BPEventArgs e)
        {
            this.ChangeBreakPoint(e.Breakpoint);
        }

        /// <summary>
        /// Breakpoints matter only online and only for this object; Invalidate(true) repaints the
        /// control including its children.
        /// </summary>
        private void ChangeBreakPoint(IBP breakpoint)
        {
            if (this.OnlineState.OnlineApplication == Guid.Empty)
                return;

            if (breakpoint.ObjectGuid == ObjectGuid)
                this.Invalidate(true);
        }

        /// <summary>
        /// Captures the part-less selection as a Move state, computes its delete promise and
        /// evaluates it now, so MoveSelection can resolve drop targets in the post-delete model.
        /// The same promise is evaluated again by UpdateEditorState when the move executes; a null
        /// promise clears the cached result.
        /// </summary>
        internal void UpdateDnDCache()
        {
            // Bug#19306
            _cachedEditorStateBeforeDelete = GetCurrentEditorState(null, true, KindOfEdit.Move);
            _cachedDeleteOperation = APEnvironment.Modification.Delete(_cachedEditorStateBeforeDelete);

            if (_cachedDeleteOperation != null)
                _cachedDeleteResult = _cachedDeleteOperation.Invoke();
            else
                _cachedDeleteResult = null;
        }

        /// <summary>
        /// For in/out variables the path is redirected to child 0 with the HeaderBlockInstanceType
        /// part, and any other object in that mode returns null. Otherwise the path is used as
        /// given, and the symbol service derives the type from the content text.
        /// </summary>
        internal string GetPreselectedTypeForLDObject(ILadderPath path, string content, bool isInOutVar = false)
        {
            var impl = GetImplementationObject(false);
            if (isInOutVar) //special case for Input and Outputs
            {
                var obj = impl.IdentificationModel.GetObject(path);
                if (obj is InVariable || obj is OutVariable)
                {
                    path = path.Descend(new ushort[] { 0 }).WithPart(LadderPathPart.HeaderBlockInstanceType);
                } else
                {
                    return null;
                }               
            }

            return APEnvironment.SymbolInformationService.GetTypeOfItem(content, path, impl.IdentificationModel, new Locus(ProjectHandle, ObjectGuid));
        }

        internal string GetPreselectedNameForLinkViaVar(EditorState editorState)
        {
            return APEnvironment.SymbolInformationService.GetAutoname(this.LastConnectionVariableName, editorState.Selection, editorState.IdentificationModel, new Locus(ProjectHandle, ObjectGuid));
        }

        /// <summary>
        /// Any key combined with Shift is marked handled and ignored. PageUp and PageDown without
        /// Ctrl scroll and reselect. Plain Home and End select within the current network but stay
        /// unhandled, while their Ctrl versions jump to the first or last network and are marked
        /// handled. Exceptions leave the key unhandled.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // we dont process special chars like ^ or # (¹² plus the shift for ¹² is hardcoded in the keymanager)
            if (e.Shift)
            {
                e.Handled = true;
                return;
            }
            try
            {
                if (e.KeyCode == Keys.PageUp && !e.Control)
                {
                    this.PageUp();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.PageDown && !e.Control)
                {
                    this.PageDown();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Home)
                {
                    if (!e.Control)
                    {
                        this.SelectFirstElementOfNetwork();
                    }
                    else if (e.Control)
                    {
                        this.SelectFirstNetwork();
                        e.Handled = true;
                    }
                }
                else if (e.KeyCode == Keys.End)
                {
                    if (!e.Control)
                    {
                        this.SelectLastElementOfNetwork();
                    }
                    else if (e.Control)
                    {
                        this.SelectLastNetwork();
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = false;
                }
            }
            catch
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Selects the first network, or EndPath when the model has no networks; nothing happens
        /// when no data model is available.
        /// </summary>
        private void SelectFirstNetwork()
        {
            var impl = GetImplementationObject(false);
            if ((impl?.DataModel) != null)
            {
                var networkArray = impl?.DataModel.Networks;
                if (networkArray.Any())
                {
                    var network = networkArray.First();
                    var path = APEnvironment.IdentificationService.CreatePath(network.Id);
                    _control.ClearSelectedItems();
                    _control.SetSelectedPaths(new List<ILadderPath> {path});
                }
                else
                {
                    SelectModelLast();
                }
            }
        }

        /// <summary>
        /// Counterpart of SelectFirstNetwork that selects the last network, or EndPath when there
        /// are none.
        /// </summary>
        private void SelectLastNetwork()
        {
            var impl = GetImplementationObject(false);
            if ((impl?.DataModel) != null)
            {
                var networkArray = impl?.DataModel.Networks;
                if (networkArray.Any())
                {
                    var network = networkArray.Last();
                    var path = APEnvironment.IdentificationService.CreatePath(network.Id);
                    _control.ClearSelectedItems();
                    _control.SetSelectedPaths(new List<ILadderPath> {path});
                }
                else
                {
                    SelectModelLast();
                }
            }
        }

        /// <summary>
        /// Path with an empty network id and the OverlayHeader part, used as the end-of-model
        /// selection; GetFocusedElementPath returns it and GetEditorStateFromResult compares
        /// targets against it. Built once per type from the identification service.
        /// </summary>
        internal static readonly ILadderPath EndPath = APEnvironment.IdentificationService.CreatePath(string.Empty).WithPart(LadderPathPart.OverlayHeader);

        /// <summary>
        /// Last layout built while offline; CreatePrintPainter prints from it.
        /// </summary>
        private ILayoutElementBase _offlineLayout;


        private void SelectModelLast()
        {
            _control.SetSelectedPaths(new[] { EndPath });
        }

        /// <summary>
        /// Selects element path [0,0] in the network of the primary selection, with the second
        /// argument true; if the primary selection afterwards still has an empty element path,
        /// SelectLastElementOfNetwork runs.
        /// </summary>
        private void SelectFirstElementOfNetwork()
        {
            var netpath = _control.PrimarySelectedElement(out _).Path;
            if (netpath != null && netpath.NetworkId != string.Empty)
            {
                var path = APEnvironment.IdentificationService.CreatePath(netpath.NetworkId, new ushort[] { 0, 0 });
                _control.SetSelectedPaths(new[] { path }, true);
            }

            // If you hit Home Button 2 time you want the first Network
            if (_control.PrimarySelectedElement(out _).Path.ElementPath.Length == 0)
            {
                SelectLastElementOfNetwork();
            }
        }

        /// <summary>
        /// Selects the OverlayHeader of element [0] in the current network; with no network id,
        /// EndPath is selected.
        /// </summary>
        private void SelectLastElementOfNetwork()
        {
            var path = _control.PrimarySelectedElement(out _).Path;
            if (path != null && path.NetworkId != string.Empty)
            {
                var newpath = APEnvironment.IdentificationService.CreatePath(path.NetworkId, new ushort[] { 0 }).WithPart(LadderPathPart.OverlayHeader);
                _control.SetSelectedPaths(new[] { newpath }, true);
            }
            else
            {
                SelectModelLast();
            }
        }

        /// <summary>
        /// Scrolls up by the client height minus two scrollbar heights, clamped at 0;
        /// AutoScrollPosition reads negative, hence Abs. E.g. height 600 and bar height 17 give a
        /// step of 566, so position 1000 moves to 434. The first visible network is then selected,
        /// and if that equals the previous selection, the previous network in the model is selected
        /// unless this is already the first.
        /// </summary>
        private void PageUp()
        {
            var visibleWidth = _control.ClientSize.Height - 2 * SystemInformation.HorizontalScrollBarHeight;
            var actualScrollPos = Math.Abs(_control.AutoScrollPosition.Y);
            var newScrollValue = actualScrollPos - visibleWidth;
            if (newScrollValue <= 0)
            {
                _control.AutoScrollPosition = new Point(0, 0);
            }
            else
            {
                _control.AutoScrollPosition = new Point(0, newScrollValue);
            }

            //After this, check first element for selection

            var visibleids = _control.GetVisibleNetworkIDs();
            if (!visibleids.Any())
            {
                SelectModelLast();
            }
            else
            {
                var currentPrimarySelection = _control.PrimarySelectedElement(out _);
                var path = APEnvironment.IdentificationService.CreatePath(visibleids.First());
                _control.ClearSelectedItems();
                _control.SetSelectedPaths(new[] { path });
                var currentPathOfScreenFirst = _control.PrimarySelectedElement(out _);
                if( currentPathOfScreenFirst.Path.Equals(currentPrimarySelection.Path))
                {
                    var impl = GetImplementationObject(false);
                    if ((impl?.DataModel) != null)
                    {
                        var networkArray = impl?.DataModel.Networks;
                        if (networkArray.First().Id != currentPrimarySelection.Path.NetworkId)
                        {
                            var index = Array.FindIndex(networkArray, network => network.Id == currentPrimarySelection.Path.NetworkId);
                            var nexpath = APEnvironment.IdentificationService.CreatePath(networkArray[index - 1].Id);
                            _control.ClearSelectedItems();
                            _control.SetSelectedPaths(new[] { nexpath });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same step as PageUp. If the new position plus one more step reaches the scroll
        /// extent, it jumps to the full extent: with extent 2000, position 1000 and step 566, 1566
        /// + 566 = 2132 &gt;= 2000, so it goes to 2000. The last visible network is selected,
        /// falling back to the next network in the model when the selection did not move.
        /// </summary>
        private void PageDown()
        {
            var visibleWidth = _control.ClientSize.Height - 2 * SystemInformation.HorizontalScrollBarHeight;

            var actualScrollPos = Math.Abs(_control.AutoScrollPosition.Y);
            var newScrollValue = actualScrollPos + visibleWidth;
            if (newScrollValue + visibleWidth >= _control.AutoScrollMinSize.Height)
            {
                newScrollValue = _control.AutoScrollMinSize.Height;
                _control.AutoScrollPosition = new Point(0, newScrollValue);
            }
            else
            {
                _control.AutoScrollPosition = new Point(0, newScrollValue);
            }

            var visibleids = _control.GetVisibleNetworkIDs();
            if (!visibleids.Any())
            {
                SelectModelLast();
            }
            else
            {
                var currentPrimarySelection = _control.PrimarySelectedElement(out _);
                var path = APEnvironment.IdentificationService.CreatePath(visibleids.Last());
                _control.ClearSelectedItems();
                _control.SetSelectedPaths(new[] { path });
                var currentPathOfScreenFirst = _control.PrimarySelectedElement(out _);
                if (currentPathOfScreenFirst.Path.Equals(currentPrimarySelection.Path))
                {
                    var impl = GetImplementationObject(false);
                    if ((impl?.DataModel) != null)
                    {
                        var networkArray = impl?.DataModel.Networks;
                        if (networkArray.Last().Id != currentPrimarySelection.Path.NetworkId)
                        {
                            var index = Array.FindIndex(networkArray, network => network.Id == currentPrimarySelection.Path.NetworkId);
                            var nexpath = APEnvironment.IdentificationService.CreatePath(networkArray[index + 1].Id);
                            _control.ClearSelectedItems();
                            _control.SetSelectedPaths(new[] { nexpath });
                        }
                    }
                }
            }
        }

        #endregion

            #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// The help topic switches from the editing page to the monitoring page while online.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            string link = @"elrevia_ladder.chm::/_ld_programming_in_ld_editor.htm";

            if(IsOnline)
                link = @"elrevia_ladder.chm::/_ld_monitoring_debugging.htm";

            return link;
        }
        #endregion

        #region IPrintableEx Members

        /// <summary>
        /// The printer gets the read object, the control and the last offline layout; position and
        /// length are ignored.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            return new Printer(GetImplementationObject(false), this._control, this._offlineLayout);
        }

        #endregion

        #region IHasBookmarks Members

        /// <summary>
        /// Bookmarks sit on networks, so any position maps to the position id of the network
        /// containing it. -1 uses the first selected element's network; with no selection it falls
        /// through to a lookup of -1 itself. A position outside any network gives 0, and any
        /// exception returns the input unchanged.
        /// </summary>
        public long ModifyPositionForBookmark(long nPosition)
        {
            try
            {
                var idm = this.GetImplementationObject(false).IdentificationModel;
                if (nPosition == -1) // this means any position was selected
                {
                    var selectedElements = _control.SelectedElements();
                    if (selectedElements.Length > 0)
                    {
                        ILadderPath lpNets = APEnvironment.IdentificationService.CreatePath(selectedElements[0].Path.NetworkId);
                        var obj = idm.GetObject(lpNets);
                        return idm.GetPositionId(obj);
                    }
                }
                var Obj = idm.GetObject(nPosition);
                ILadderPath lp = idm.GetPath(Obj);

                if (string.IsNullOrEmpty(lp.NetworkId))
                    return 0;
                ILadderPath lp1 = APEnvironment.IdentificationService.CreatePath(lp.NetworkId);
                var obj1 = idm.GetObject(lp1);
                return idm.GetPositionId(obj1);
            }
            catch
            {
                return nPosition;
            }
        }

        private void OnBookmarkSet(object sender, BookmarkEventArgs e)
        {
            this.RefreshBookmark(e);
        }

        private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
        {
            this.RefreshBookmark(e);
        }

        /// <summary>
        /// Repaints only for bookmarks of this editor's project and object.
        /// </summary>
        private void RefreshBookmark(BookmarkEventArgs e)
        {
            if (e.Bookmark.ObjectGuid == this.ObjectGuid && e.Bookmark.ProjectHandle == this.ProjectHandle)
                this.Invalidate(true);
        }

        /// <summary>
        /// Only network-level Base paths (non-empty network id, empty element path) carry
        /// bookmarks; each is cleared by its position id, and lookup failures are ignored so the
        /// delete still proceeds.
        /// </summary>
        private void UpdateBookmarksOnDelete(EditorState editorState)
        {
            foreach (var path in editorState.Selection)
            {
                if (!(path is null)
                    && !string.IsNullOrEmpty(path.NetworkId)
                    && path.Part == LadderPathPart.Base
                    && path.ElementPath.Length == 0)
                {
                    try
                    {
                        var obj = editorState.IdentificationModel.GetObject(path);
                        var positionId = editorState.IdentificationModel.GetPositionId(obj);
                        APEnvironment.BookmarkMgr.ClearBookmark(this.ProjectHandle, this.ObjectGuid, positionId);
                    }
                    catch
                    {

                    }
                }
            }
        }

        #endregion
    
        /// <summary>
        /// Shows only when the text differs from the last shown text; coordinates are relative to
        /// the inner control.
        /// </summary>
        public void ShowTooltip(string toolTipText, int x, int y)
        {
            if (this._lasttoolTipText != toolTipText)
            {
                this._lasttoolTipText = toolTipText;
                this._toolTip.Show(toolTipText, this._control, x, y);
            }
        }

        public void HideTooltip()
        {
            this._toolTip.Hide(this._control);
            this._lasttoolTipText = string.Empty;
        }

        /// <summary>
        /// Both accessors run the full preselection and keep one of its two outputs.
        /// </summary>
        public string GetPreselectedType(long nPosition)
        {
            this.GetOnlinePreselection(nPosition, out var preselectedType, out _);
            return preselectedType;
        }

        public string GetInstancePath(long nPosition)
        {
            this.GetOnlinePreselection(nPosition, out _, out var instancePath);
            return instancePath;
        }

        /// <summary>
        /// For a block at the position, while a precompile context exists for the online
        /// application, returns its type and an instance path. Global or external instances append
        /// the expression after its first dot to the online instance path: "App.Main" with "G.fb1"
        /// gives "App.Main.fb1". Otherwise the last segment of the online instance path is
        /// replaced: "App.Main.Sub" with "fb1" gives "App.Main.fb1". The type is set before the
        /// path is built, and any exception keeps whatever values were already set.
        /// </summary>
        private void GetOnlinePreselection(long position, out string stPreselectedType, out string stInstancePath)
        {
            stPreselectedType = "";
            stInstancePath = "";

            try
            {
                var impl = GetImplementationObject(false);

                var path = impl.IdentificationModel.Convert(position, out _);
                if (path != null)
                {
                    var block = Common.GetBlockAtPath(path, impl.IdentificationModel, out _);
                    if (block != null)
                    {
                        var blockAsFb = block;

                        var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(OnlineState.OnlineApplication);
                        if (preCompileContext != null)
                        {
                            stPreselectedType = blockAsFb.BlockType;

                            var instanceNames = preCompileContext.GetIdentifierInfo(ObjectGuid, blockAsFb.Instance.Expression);
                            if (instanceNames != null && instanceNames.Length > 0)
                            {
                                if(instanceNames[0].Flags.HasFlag(IdentifierInfoFlag.IsExternalOrGlobalInstance))
                                {
                                    //get Name of Instance
                                    var lastIndexName = blockAsFb.Instance.Expression.IndexOf('.');
                                    if (lastIndexName < 0)
                                    {
                                        stInstancePath = $"{OnlineState.InstancePath}.{blockAsFb.Instance.Expression}";
                                    }
                                    else
                                    {
                                        stInstancePath = $"{OnlineState.InstancePath}.{blockAsFb.Instance.Expression.Substring(lastIndexName + 1)}";
                                    }
                                } 
                                else
                                {
                                    var lastIndexName = OnlineState.InstancePath.LastIndexOf('.');
                                    stInstancePath = $"{OnlineState.InstancePath.Substring(0, lastIndexName)}.{blockAsFb.Instance.Expression}";
                                }
                            } 
                        }
                    }                   
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Releases only the designer container; the tooltip is disposed in OnHandleDestroyed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the resource settings and font-based scaling to the control between
        /// SuspendLayout and ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LadderEditor));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LadderEditor";
            this.ResumeLayout(false);
        }
    }
}
