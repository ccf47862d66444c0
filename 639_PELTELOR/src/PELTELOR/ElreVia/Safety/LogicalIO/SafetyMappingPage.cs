namespace PELTELOR.ElreVia.Safety.LogicalIO {

/// <summary>
/// _ioObjectCurrent, inherited from AbstractSafetyLogicalIOPage, is reassigned to _mapObjectCurrent
/// after each reload and each applied change, so both fields refer to the same mapping object.
/// </summary>
public class SafetyMappingPage : AbstractSafetyLogicalIOPage, 
  ISafetyLogicalIOEditorPage, 
  PELTELOR.ElreVia.DeviceEditor.IEditorPage2, PELTELOR.ElreVia.DeviceEditor.IEditorPage, PELTELOR.ElreVia.Core.Printing.IPrintableEx,
  PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance2, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance,
  PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, PELTELOR.ElreVia.DeviceEditor.IEditorPage3 {

  /// <summary>
  /// Device type identifier compared with the value GetDeviceType reads from the device
  /// identification. A device of this type only gets a safe/unsafe switch for channel types, both
  /// in SwitchChannelType and in the type context menu.
  /// </summary>
  private const int DEVICE_TYPE_SAFELOGIC = 152;

  /// <summary>
  /// For devices of this type, SwitchChannelType sets the full new type through
  /// ISafetyMappingObject5. The context menu offers the types returned by
  /// DeterminePossibleTypesForChannel, but only on rows whose type is one of the byte, word,
  /// integer and time types listed in OnMappingTableViewMouseUp.
  /// </summary>
  private const int DEVICE_TYPE_STANDARD = 151;

  /// <summary>
  /// Model of the mapping table. It is created only in OnHandleCreated, so it stays null until the
  /// window handle exists; AdaptOnlineMode, SetSelection and OnIOObjectChanged check for this.
  /// </summary>
  private MappingModel      _modelMapping;

  /// <summary>
  /// Model of the instances table shown in the stacks group box. It is filled in the constructor
  /// and rebuilt from scratch in Reload.
  /// </summary>
  private InstancesModel    _modelInstances;

  /// <summary>
  /// A single delegate instance is kept so that exactly this handler can be detached from
  /// MappingObjectChanged when ReloadMappingObject swaps the mapping object or when the handle is
  /// destroyed.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "DelegateName")]
  private CodeObjectChangedEventHandler _ioceh;

  /// <summary>
  /// The mapping object the page edits. ReloadMappingObject replaces it with the instance the
  /// parent safety application currently holds, so a reference taken to an earlier instance may be
  /// out of date after a reload.
  /// </summary>
  private ISafetyMappingObject6      _mapObjectCurrent;

  /// <summary>
  /// The device object itself is not stored. Its guid and project handle are kept, and the methods
  /// that need the device object resolve it again on each call through
  /// IOHelpers.GetDeviceObjectReference.
  /// </summary>
  private System.Guid                _devObjGuid;

  private int                        _nProjectHandle;

  private PELTELOR.ElreVia.DeviceEditor.IConnectorEditor  _connEditor;

  /// <summary>
  /// Row and column of a selection requested through Select(short, short); -1 means none.
  /// SetSelection resets _sLine to -1 once the row is selected, so a request that cannot be met yet
  /// stays pending until a later SetSelection call, such as the one in OnHandleCreated.
  /// </summary>
  private short                      _sLine   = -1;

  private short                      _sColumn = -1;

  private int                        _nFocusedLineNo;

  private int                        _nFocusedColumnNo;

  /// <summary>
  /// Online application of the device, refreshed on login and logout. When it is null or not logged
  /// in, the page counts as offline and allows editing.
  /// </summary>
  private PELTELOR.ElreVia.Core.Online.IOnlineApplication  _onlApp;

  // variables for transaction purpose

  private bool                        _bInTransaction        = false;

  /// <summary>
  /// Set by the internal Replace methods once an edit inside a transaction has gone through;
  /// EndTransaction commits only when it is set.
  /// </summary>
  private bool                        _bChangeInTransaction  = false;

  /// <summary>
  /// Clone taken in StartTransaction. CommitChange passes it to DoCommitObjectChange as the old
  /// state, so one commit covers every edit made during the transaction.
  /// </summary>
  private ISafetyMappingObject        _objAtStartOfTransaction;

  /// <summary>
  /// Undo stack of this page. Undoable edits enter it through PerformAction, and the delete and
  /// paste commands wrap their edits in one compound action.
  /// </summary>
  private PELTELOR.ElreVia.Core.Objects.IUndoManager  _undoMgr = _3S.ElreVia.SafetyEditor.APEnvironment.CreateUndoMgrObject();

  /// <summary>
  /// When set, OnHandleDestroyed skips the data-corruption message once and clears the flag.
  /// </summary>
  private bool                       _propertiesChanged = false;

  /// <summary>
  /// True while SelectNodeAndFocusColumn changes the selection, so OnMappingTableSelectionChanged
  /// does not overwrite the find position with a programmatic selection.
  /// </summary>
  private bool                       _bWithinProgramaticSelect = false;

  private System.Windows.Forms.Button _resetMappingButton;
  private System.Windows.Forms.Label _labelPinInfo;
  private System.Windows.Forms.GroupBox _groupBoxPhysical;
  private System.Windows.Forms.ComboBox _comboBoxPhysical;
  private System.Windows.Forms.Panel _panelButton;
  private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableStack;
  private System.Windows.Forms.GroupBox _groupBoxStacks;
  private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableMapping;
  private System.Windows.Forms.SplitContainer _splitContainer;
  private System.ComponentModel.IContainer components = null;

  /// <summary>
  /// Command the reset button runs through the command manager; the click handler does not call
  /// ResetMapping directly.
  /// </summary>
  private static readonly System.Guid GUIDRESETMAPPING = new System.Guid("{4C66FAD4-485F-4812-B223-A5DCD6EEDE60}");

  /// <summary>
  /// Column indices of the mapping table; First and Last bound the range 0 to 5. The user comment
  /// column comes before the description column, and AdaptOnlineMode makes only Var and UserComment
  /// editable.
  /// </summary>
  public enum TableColumnMapping {
    Var = 0,
    Channel = 1,
    Type = 2,
    Unit = 3,
    UserComment = 4,
    Desc = 5,
    First = 0,
    Last = 5
  }

  /// <summary>
  /// Column indices of the instances table. Var and Type both stand for index 0 and Name for index
  /// 1.
  /// </summary>
  public enum TableColumnStack {
    Var = 0,
    Name = 1,
    Type = 0,
    Last = 1
  }

  /// <summary>
  /// Keeps only the guid and project handle of the device object, wires the connector editor into
  /// the mapping object, and fills the instances table and the physical device combo. The mapping
  /// table model is created later, in OnHandleCreated, not here.
  /// </summary>
  public SafetyMappingPage(
    ISafetyMappingObject                                ioObject, 
    PELTELOR.ElreVia.DeviceObject.IDeviceObject              devObj,
    PELTELOR.ElreVia.DeviceEditor.IConnectorEditor               connEditor) 
    : base(ioObject) {

    _devObjGuid    = devObj.MetaObject.ObjectGuid;      
    _nProjectHandle = devObj.MetaObject.ProjectHandle;
    
    _connEditor    = connEditor;

    // The cast throws InvalidCastException unless the passed object also implements
    // ISafetyMappingObject6, which the later calls on _mapObjectCurrent depend on.
    _mapObjectCurrent = (ISafetyMappingObject6) ioObject;

    // necessary for visual designer
    InitializeComponent();

    // InitializeComponent has created the controls by this point; these colors replace the white
    // background set in the designer code.
    _treeTableMapping.BackColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorLight;
    _treeTableStack.BackColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorLight;

    _mapObjectCurrent.ConnEditor = connEditor;

    _modelInstances      = new InstancesModel(this);
    _ioceh               = new CodeObjectChangedEventHandler(OnIOObjectChanged);

    // These positions are set after InitializeComponent, so they override the locations loaded
    // from the resources.
    _splitContainer.Location = new System.Drawing.Point(12,29);

    _treeTableMapping.Location = new System.Drawing.Point(0, 3);

    _panelButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
    _panelButton.Location = new System.Drawing.Point(0, 3);

    _groupBoxPhysical.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
    _groupBoxPhysical.Location = new System.Drawing.Point(0, 35);

    _groupBoxStacks.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
    _groupBoxStacks.Location = new System.Drawing.Point(0, 85);

    this.BackColor = System.Drawing.SystemColors.Control;
    _modelInstances.Refill();

    RefillMappedPhysical();
  }


  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
  public ISafetyMappingObject Object {
    get {   
      return _mapObjectCurrent;
    }
  }

  public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor ConnEditor {
    get {   
      return _connEditor;
    }
    set {   
      _connEditor = value;
    }
  }
  
  public PELTELOR.ElreVia.Controls.Controls.TreeTableView MappingTableView {
    get {   
      return _treeTableMapping;
    }
  }

  /// <summary>
  /// Fetches the mapping object for this device from the parent safety application and moves the
  /// change handler over to it, so only the current instance notifies this page. If no parent
  /// safety application is found, nothing changes. If the application returns null, both
  /// _mapObjectCurrent and _ioObjectCurrent become null and no handler is attached.
  /// </summary>
  internal void ReloadMappingObject() {

    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = 
      IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);
    
    PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject safetyApp = 
      ObjectsCommon.FindParentSafetyAppObject(devObj);

    if(safetyApp != null) {

      ((SafetyMappingAuxObject) _mapObjectCurrent).MappingObjectChanged-= _ioceh;
      
      ISafetyMappingObject mo = 
        ((ISafetyLogicalIOCodeManager) safetyApp).GetSafetyMappingObject(devObj.MetaObject.ObjectGuid);
      _mapObjectCurrent = (ISafetyMappingObject6) mo;
      _ioObjectCurrent = _mapObjectCurrent;

      if(mo!=null) {
        _mapObjectCurrent.ConnEditor = _connEditor;
        ((SafetyMappingAuxObject) _mapObjectCurrent).MappingObjectChanged+= _ioceh;
      }
    }
  }

  /// <summary>
  /// Outside a transaction, the change is applied and committed at once: reload, clone as old
  /// state, apply, commit. This happens only when IOHelpers.IsDeviceObjectModifiableCopyAvailable
  /// reports a modifiable copy; otherwise nothing changes. Inside a transaction, the
  /// checked-externally variant changes the object without committing, and EndTransaction commits
  /// later.
  /// </summary>
  public void CreateMapping(long lEntryId, string stMappingVariable) {
    if (!_bInTransaction) {
      ReloadMappingObject();
      // The clone must be taken before the change, because DoCommitObjectChange receives it as the
      // old state to commit against.
      ISafetyMappingObject oldMapping = (ISafetyMappingObject) _mapObjectCurrent.Clone();
      if (IOHelpers.IsDeviceObjectModifiableCopyAvailable (ConnEditor)) {
        _mapObjectCurrent.CreateMapping(lEntryId, stMappingVariable);
        DoCommitObjectChange((SafetyMappingAuxObject) _mapObjectCurrent, oldMapping);
        _ioObjectCurrent = _mapObjectCurrent;
      }
    }
    else {
      ((SafetyMappingAuxObject) _mapObjectCurrent).CreateMappingCheckedExternally(lEntryId, stMappingVariable);
      _ioObjectCurrent = _mapObjectCurrent;
    }
  }

  /// <summary>
  /// Follows the same sequence as CreateMapping, removing the mapping of the entry with the given
  /// id.
  /// </summary>
  public void RemoveMapping(long lEntryId) {
    if (!_bInTransaction) {
      ReloadMappingObject();
      ISafetyMappingObject oldMapping = (ISafetyMappingObject) _mapObjectCurrent.Clone();
      if (IOHelpers.IsDeviceObjectModifiableCopyAvailable (ConnEditor)) {
        _mapObjectCurrent.RemoveMapping(lEntryId);
        DoCommitObjectChange((SafetyMappingAuxObject) _mapObjectCurrent, oldMapping);
        _ioObjectCurrent = _mapObjectCurrent;
      }
    }
    else {
      ((SafetyMappingAuxObject) _mapObjectCurrent).RemoveMappingCheckedExternally(lEntryId);
      _ioObjectCurrent = _mapObjectCurrent;
    }
  }

  /// <summary>
  /// Runs the reset command through the command manager. Any exception is swallowed, so a failed
  /// reset shows nothing here.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void _resetMappingButton_Click(object sender, System.EventArgs e) {
    try {
      ((PELTELOR.ElreVia.Core.ICommandManager2) _3S.ElreVia.SafetyEditor.APEnvironment.Engine.CommandManager).ExecuteCommand(GUIDRESETMAPPING, new string[0]);
    }
    catch (System.Exception){
    }
  }

  /// <summary>
  /// Unlike CreateMapping, this has no transaction branch: it commits at once whenever a modifiable
  /// copy is available.
  /// </summary>
  public void ResetMapping() {
    ReloadMappingObject();
    ISafetyMappingObject oldMapping = (ISafetyMappingObject) _mapObjectCurrent.Clone();
    if (IOHelpers.IsDeviceObjectModifiableCopyAvailable (ConnEditor)) {
      _mapObjectCurrent.ResetMapping();
      DoCommitObjectChange((SafetyMappingAuxObject) _mapObjectCurrent, oldMapping);
      _ioObjectCurrent = _mapObjectCurrent;
    }
  }

  /// <summary>
  /// Commits the changed mapping object against its old state and reports failures through the
  /// message service instead of rethrowing, so callers carry on normally. A CodeFormatException
  /// produces the fixed format-error text; any other exception shows its own message followed by
  /// the manual-check hint.
  /// </summary>
  public static void DoCommitObjectChange(SafetyMappingAuxObject mappObj, ISafetyMappingObject mappOld) {
    try {
      mappObj.CommitObjectChange(mappOld);
    }
    catch(PELTELOR.ElreVia.SafetyEditor.CodeFormat.CodeFormatException) {
      _3S.ElreVia.SafetyEditor.APEnvironment.Engine.MessageService.Error(StringsSafety.ObjMappingFormatError);
    }
    catch(System.Exception ex) {
      _3S.ElreVia.SafetyEditor.APEnvironment.Engine.MessageService.Error(ex.Message
        + StringsSafety.ObjOtherCheckManually);
    }
  }

  /// <summary>
  /// Runs when the mapping object raises MappingObjectChanged. The order matters: on error the
  /// stored object is reloaded, and on success it is first saved into the safety application. Then
  /// the pin info is refreshed, the object reloaded, the focused row remembered, the table refilled
  /// from a diff of new against old entries, and the project tree of the parent application
  /// updated.
  /// </summary>
  private void OnIOObjectChanged(object sender, CodeObjectChangedEventArgs e) {
    // On error, the page's object is replaced by the one the application holds; otherwise
    // Save(true) hands the changed object to the application.
    if (e.ErrorOccured)
      ReloadMappingObject();
    else
      Save(true);

    // false is passed on to EditorsCommon.ShowInternalErrorAndCloseEditor in case the pin string
    // cannot be found.
    UpdatePinInfo(false);
    ReloadMappingObject();

    PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode focusedNode =
      _treeTableMapping.GetFocusedNode(out _nFocusedColumnNo);
    if (focusedNode != null) {
      SafetyMappingNode mappingNode = (SafetyMappingNode) _treeTableMapping.GetModelNode(focusedNode);
      if (mappingNode != null)
        _nFocusedLineNo = mappingNode.Index;
    }

    // _modelMapping exists only after OnHandleCreated. While it is null, the mapping object is
    // asked to open its editor mapping page before the refill below uses the model.
    if (_modelMapping == null)
      ((SafetyMappingAuxObject) _mapObjectCurrent).OpenEditorMappingPage();

    // Both entry lists are turned into arrays and compared with SafetyMappingEntryComparer. Refill
    // receives the resulting diff items, not the null passed on the first fill in OnHandleCreated.
    object[] newEntries = ((ISafetyMappingObject) _mapObjectCurrent).TableEntries.ToArray();
    object[] oldEntries = ((ISafetyMappingObject) e.OldCodeObject).TableEntries.ToArray();
    _3S.ElreVia.ProjectCompare.IDiffItem[] diffItems =
      EditorsCommon.DetermineDiff(newEntries, oldEntries, new SafetyMappingEntryComparer());
    _modelMapping.Refill(diffItems);
    // Compares the refilled table nodes with the entries of the old object through
    // SafetyTreeTableComparer.
    Compare(e.OldCodeObject);

    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
      IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);
    // The device object is resolved again here and passed on, so the project tree of its parent
    // application is updated after the change.
    EditorsCommon.TriggerParentApplicationProjectTreeUpdate(devObj);
  }

  /// <summary>
  /// Follows the same sequence as CreateMapping, for the user comment of one entry.
  /// </summary>
  public void SetMappingComment(long lEntryId, string stUserComment) {
    if (!_bInTransaction) {
      ReloadMappingObject();
      ISafetyMappingObject oldMapping = (ISafetyMappingObject) _mapObjectCurrent.Clone();
      if (IOHelpers.IsDeviceObjectModifiableCopyAvailable (ConnEditor)) {
        _mapObjectCurrent.SetMappingUserComment(lEntryId, stUserComment);
        DoCommitObjectChange((SafetyMappingAuxObject) _mapObjectCurrent, oldMapping);
        _ioObjectCurrent = _mapObjectCurrent;
      }
    }
    else {
      ((SafetyMappingAuxObject) _mapObjectCurrent).SetMappingUserCommentCheckedExternally(lEntryId, stUserComment);
      _ioObjectCurrent = _mapObjectCurrent;
    }
  }

  /// <summary>
  /// Changes the type of one channel and commits at once; there is no transaction branch. It
  /// returns without action when there is no mapping object. The setter used depends on the device
  /// type; for any other device type no setter runs, but the commit below is still performed.
  /// </summary>
  public void SwitchChannelType(long lEntryId, string newType) {
    if(_mapObjectCurrent == null) 
      return;
    ReloadMappingObject();
    ISafetyMappingObject oldMapping = _mapObjectCurrent.Clone() as ISafetyMappingObject;
    if(IOHelpers.IsDeviceObjectModifiableCopyAvailable(ConnEditor)) {

      // Only the safe/unsafe flag is set, derived from whether newType is a safe type; the rest of
      // the type name is not passed on.
      if(this.GetDeviceType() == DEVICE_TYPE_SAFELOGIC) {
        _mapObjectCurrent.SetMappingTypeSafeUnsafe(
          lEntryId, SafetyTypes.IsSafeType(newType));
      }
      else if(this.GetDeviceType() == DEVICE_TYPE_STANDARD) {
        ((ISafetyMappingObject5) _mapObjectCurrent).SetNewMappingType(lEntryId, newType);
      }

      DoCommitObjectChange((SafetyMappingAuxObject) _mapObjectCurrent, oldMapping);
      _ioObjectCurrent = _mapObjectCurrent;
    }
  }
  /// <summary>
  /// Only changes to a SafetyApplicationObject, or a type derived from it, refresh the pin info,
  /// because UpdatePinInfo takes the pin string from the parent safety application.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void ObjectMgr_ObjectModified(object sender, PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs e) {
    PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObj = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
    if (typeof(PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject).IsAssignableFrom(metaObj.ObjectType)) {
      UpdatePinInfo(false);
    }
  }

  public bool PropertiesChanged
  {
    get {   
      return _propertiesChanged;
    }
    set {   
      _propertiesChanged = value;
    }
  }

  /// <summary>
  /// Builds the working page once the window handle exists, and returns at once without a primary
  /// project. If the object name check fails while no rename is in progress, all child controls are
  /// removed and the page stays empty. Otherwise it creates and fills the mapping model, scales the
  /// scroll area for non-96 DPI, applies any pending selection, sizes the columns, reads the online
  /// state and subscribes the handlers that OnHandleDestroyed removes.
  /// </summary>
  protected override void OnHandleCreated(System.EventArgs e) {
    if (_3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject == null) {
      return;
    }

    // IsDevObjectRenamed runs first and may set _bRenamingStillInProgress, so the name check is
    // skipped while the device is being renamed.
    if(!IsDevObjectRenamed() && !_bRenamingStillInProgress &&
      !IOHelpers.CheckObjNameOnOpenAndCloseEditor(_connEditor, _mapObjectCurrent.ObjectName )){
      // Removing from the end keeps the remaining indexes valid while the collection shrinks.
      for (int iCount = this.Controls.Count-1; iCount >= 0; iCount-- ) {
        this.Controls.RemoveAt(iCount);
      }
      return;
    }

    _modelMapping = new MappingModel(this);
    _treeTableMapping.Model = _modelMapping;
    // First fill of the model, with null instead of the diff items OnIOObjectChanged passes later.
    _modelMapping.Refill(null);

    base.OnHandleCreated(e);

    // adjust anchor style of _splitContainer to be able to work
    // with increased font size
    using (System.Drawing.Graphics gx = this.CreateGraphics()) {
      // At any DPI other than 96, the minimum scroll size is scaled by DPI/96; at 120 DPI a 400 x
      // 300 minimum becomes 500 x 375. The bottom and right anchors are then removed, so the split
      // container no longer stretches with the page and the scroll area takes over.
      if(gx.DpiX != 96f || gx.DpiY != 96f){
        this.AutoScrollMinSize = new System.Drawing.Size (
          (int) (gx.DpiX / 96f * this.AutoScrollMinSize.Width),
          (int) (gx.DpiY / 96f * this.AutoScrollMinSize.Height)
        );
        _splitContainer.Anchor &= ~ (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      }
    }

    // Applies a selection requested through Select(short, short) before the model existed.
    SetSelection(); 

    AdjustColumns();
    _onlApp = IOHelpers.GetOnlineApplication(_devObjGuid, _nProjectHandle);
    this.AdaptOnlineMode();

    // Each subscription below has a matching removal in OnHandleDestroyed. Removing through a new
    // delegate works because delegates with the same target and method compare equal.
    this.SizeChanged += new System.EventHandler(OnSizeChanged);
    ((SafetyMappingAuxObject) _mapObjectCurrent).MappingObjectChanged += _ioceh;

    _treeTableMapping.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMappingTableViewMouseDown);
    _treeTableMapping.MouseUp   += new System.Windows.Forms.MouseEventHandler(OnMappingTableViewMouseUp);
    _treeTableMapping.FocusedColumnChanged += new System.EventHandler(OnMappingTableSelectionChanged);
    _treeTableMapping.SelectionChanged += new System.EventHandler(OnMappingTableSelectionChanged);
    _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.ObjectModified += new PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
    _3S.ElreVia.SafetyEditor.APEnvironment.OnlineMgr.AfterApplicationLogin += new PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
    _3S.ElreVia.SafetyEditor.APEnvironment.OnlineMgr.AfterApplicationLogout += new PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);
  }
  /// <summary>
  /// Runs the closing checks, then removes the event handlers. The checks run only if the device
  /// object still exists and no rename is in progress. The object name is checked on close while
  /// the project is still open, and a presentation-base inconsistency is reported unless
  /// PropertiesChanged is set, in which case the flag is just cleared. Both steps sit in separate
  /// try blocks that swallow only InvalidProjectHandleException.
  /// </summary>
  protected override void OnHandleDestroyed(System.EventArgs e) {
    try {
      base.OnHandleDestroyed(e);
    
      if(_3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.ExistsObject (_nProjectHandle, _devObjGuid) && 
        !this.IsDevObjectRenamed() && !_bRenamingStillInProgress) {
        if (_3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle) != null) {
          IOHelpers.CheckObjNameOnOpenAndCloseEditor(_connEditor, _mapObjectCurrent.ObjectName);

        }

        if (!_mapObjectCurrent.CheckPresentationBaseConsistency() && !PropertiesChanged) {
          PELTELOR.ElreVia.Core.IMessageService msg = _3S.ElreVia.SafetyEditor.APEnvironment.Engine.MessageService;
          msg.Error(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, _mapObjectCurrent.ObjectName));
        }
        else if (PropertiesChanged)
          PropertiesChanged = false;
      }
    }
    catch(PELTELOR.ElreVia.Core.Objects.InvalidProjectHandleException){
    }
    try {
      this.SizeChanged -= new System.EventHandler(this.OnSizeChanged);
      ((SafetyMappingAuxObject) _mapObjectCurrent).MappingObjectChanged -= _ioceh;

      _treeTableMapping.MouseDown -= new System.Windows.Forms.MouseEventHandler(OnMappingTableViewMouseDown);
      _treeTableMapping.MouseUp   -= new System.Windows.Forms.MouseEventHandler(OnMappingTableViewMouseUp);
      _treeTableMapping.FocusedColumnChanged -= new System.EventHandler(OnMappingTableSelectionChanged);
      _treeTableMapping.SelectionChanged -= new System.EventHandler(OnMappingTableSelectionChanged);
      _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.ObjectModified -= new PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
      _3S.ElreVia.SafetyEditor.APEnvironment.OnlineMgr.AfterApplicationLogin -= new PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
      _3S.ElreVia.SafetyEditor.APEnvironment.OnlineMgr.AfterApplicationLogout -= new PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);
    } 
    catch(PELTELOR.ElreVia.Core.Objects.InvalidProjectHandleException){
    }
  }

  /// <summary>
  /// Once IsDevObjectRenamed sets this flag, it stays true until Reload clears it, so name checks
  /// remain skipped for the rest of the rename.
  /// </summary>
  private bool  _bRenamingStillInProgress    = false;

  /// <summary>
  /// Reports whether the parent safety application is currently renaming this device, matched by
  /// the project handle and guid of its DevObjectRenaming meta object. A match also sets
  /// _bRenamingStillInProgress; a false result leaves that flag unchanged.
  /// </summary>
  public bool IsDevObjectRenamed() {
    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
      IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);

    PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject safetyApp =
      ObjectsCommon.FindParentSafetyAppObject(devObj);

    if(safetyApp != null) {
      PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObj = safetyApp.DevObjectRenaming;
      if(MetaObj != null && MetaObj.ProjectHandle == _nProjectHandle && 
        MetaObj.ObjectGuid == _devObjGuid) 
        return _bRenamingStillInProgress = true;
    }

    return false;
  }

  /// <summary>
  /// Asks the parent safety application for the pin string of the object's name, version and
  /// content CRC and shows it in the label. A null result means no object of that name exists, and
  /// the internal-error routine runs with bThrowException instead. OnLoad, Reload and printing pass
  /// true; the two event handlers pass false.
  /// </summary>
  public void UpdatePinInfo(bool bThrowException) {
    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
      IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);

    PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject safetyApp =
      ObjectsCommon.FindParentSafetyAppObject(devObj);

    string stPinInfo = safetyApp.GetObjectPinString(_mapObjectCurrent.ObjectName,
      _mapObjectCurrent.ObjectVersion, _mapObjectCurrent.ContentCRC);

    if (stPinInfo == null) //Object with name does not exist
       EditorsCommon.ShowInternalErrorAndCloseEditor(
         devObj.MetaObject.Name, bThrowException);
    else
      _labelPinInfo.Text = stPinInfo;
  }
  /// <summary>
  /// Every text change of the pin label, including the one made in UpdatePinInfo, adapts its color
  /// through EditorsCommon.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void _labelPinInfo_TextChanged(object sender, System.EventArgs e) {
    EditorsCommon.AdaptPinInfoColor (_labelPinInfo);
  }

  /// <summary>
  /// Shows the physical device this logical device is mapped to. The combo is cleared first and
  /// then gets at most one item: the first mapped entry of MappedDevices, which is also selected.
  /// An unknown device guid, a null device, or a device that is not a logical device leaves the
  /// combo empty.
  /// </summary>
  public void RefillMappedPhysical() {

    _comboBoxPhysical.Items.Clear(); 
    _comboBoxPhysical.Text = "";
    
    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = null;
    try{
    
      devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, false);
    }
    catch(PELTELOR.ElreVia.Core.Objects.InvalidObjectGuidException){
    
      return;
    }

    if(devObj!=null   
    && devObj is PELTELOR.ElreVia.DeviceObject.ILogicalDevice
    ) {
    
      foreach(PELTELOR.ElreVia.DeviceObject.IMappedDevice md in (devObj as PELTELOR.ElreVia.DeviceObject.ILogicalDevice).MappedDevices) {
      
        if(md.IsMapped) {
          int nIndex = _comboBoxPhysical.Items.Add(md.MappedDevice);
          _comboBoxPhysical.SelectedIndex = nIndex;
          break;
        }
      }
    }
  }
  protected override void OnLoad(System.EventArgs e) {
    if (_3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject == null) {
      return;
    }
    base.OnLoad(e);

    UpdatePinInfo(true);
  }
  /// <summary>
  /// The combo is rebuilt on every paint, so it follows mapping changes made elsewhere without a
  /// separate notification.
  /// </summary>
  protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
    RefillMappedPhysical();

    base.OnPaint (e);
  }

  /// <summary>
  /// Splits the table width minus 30 pixels into 22 shares: Var 6, Channel 2, Type 3, Unit 1, Desc
  /// 5 and UserComment 5. For a 470 pixel table, the 440 pixels give 120, 40, 60, 20, 100 and 100.
  /// Integer division truncates, so other widths can leave a few pixels unused. Nothing happens
  /// unless the table has more than five columns.
  /// </summary>
  public void AdjustColumns() {
    if(_treeTableMapping.Columns.Count > 5) {
      int width =  (_treeTableMapping.Width - 30 );
      _treeTableMapping.Columns[(int) TableColumnMapping.Var].Width = 6 * width /22;   
      _treeTableMapping.Columns[(int) TableColumnMapping.Channel].Width = 2 * width /22;  
      _treeTableMapping.Columns[(int) TableColumnMapping.Type].Width = 3 * width /22;  
      _treeTableMapping.Columns[(int) TableColumnMapping.Unit].Width = 1 * width /22;   
      _treeTableMapping.Columns[(int) TableColumnMapping.Desc].Width = 5 * width /22;   
      _treeTableMapping.Columns[(int) TableColumnMapping.UserComment].Width = 5 * width /22;   
    }
  }
  /// <summary>
  /// Gives both columns half the width less 2 pixels; a 201 pixel table gives (201 - 1) / 2 - 2 =
  /// 98 per column.
  /// </summary>
  public void ResizeStackColumns() {
    int width = (_treeTableStack.Width - 1) / 2 - 2;
    _treeTableStack.Columns[(int) TableColumnStack.Name].Width = width;
    _treeTableStack.Columns[(int) TableColumnStack.Var].Width = width;
  }
  private void OnSizeChanged(object sender, System.EventArgs e) {
    AdjustColumns();
    ResizeStackColumns();
  }
  /// <summary>
  /// Editing is allowed only offline, that is without an online application or while it is not
  /// logged in. Column editability is set only when the mapping model exists, while the reset
  /// button is always updated.
  /// </summary>
  private void AdaptOnlineMode() {
    bool bEditable = false;   
    if((_onlApp == null) || !_onlApp.IsLoggedIn) {   
      bEditable = true;
    }
    if(_modelMapping != null) {
      _treeTableMapping.SetColumnEditable(0, bEditable);
      _treeTableMapping.SetColumnEditable(4, bEditable);
    }

    _resetMappingButton.Enabled = bEditable;
  }


  /// <summary>
  /// Typing a letter, digit or underscore on a focused Var or UserComment cell opens the cell
  /// editor and passes the typed character on, so typing starts without a double-click. Nothing
  /// happens when no mapping node is focused or the application is logged in.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void _mappingTableView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
    int nColumnIndex;
    PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode = 
      _treeTableMapping.GetFocusedNode(out nColumnIndex);
    
    SafetyMappingNode node = 
      _treeTableMapping.GetModelNode(viewNode) as SafetyMappingNode;

    if(node == null || (_onlApp != null && _onlApp.IsLoggedIn))
      return;

    if(nColumnIndex != (int)TableColumnMapping.Var && nColumnIndex != (int)TableColumnMapping.UserComment) {
      // column 0 and 4 are editable
      return;
    }

    if('_' == e.KeyChar || char.IsLetterOrDigit(e.KeyChar)){
      PELTELOR.ElreVia.Controls.Controls.TreeTableSafetyMembers.BeginEdit(viewNode, nColumnIndex, e.KeyChar);
    }
  }

  public string PageName {
    get {
      return StringsSafety.MappingParameters;
    }
  }

  /// <summary>
  /// No icon is provided; the getter returns null.
  /// </summary>
  public System.Drawing.Icon Icon {
    get {
      System.Drawing.Icon icIcon = null;
      return icIcon;
    }
  }

  public System.Windows.Forms.Control Control {
    get {
      return this;
    }
  }

  /// <summary>
  /// Re-reads the mapping object from the device object and clears any rename state for this
  /// device, then refreshes the pin info and creates a new instances model. A failing object name
  /// check is shown as an error and thrown as SafetyException before the new instances model is
  /// refilled.
  /// </summary>
  public void Reload() {
    ((SafetyMappingAuxObject) _mapObjectCurrent).ReadFromDeviceObject();
    _bRenamingStillInProgress = false;
    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
      IOHelpers.GetDeviceObjectReference (
      _devObjGuid, _nProjectHandle, false);

    PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject safetyApp =
      ObjectsCommon.FindParentSafetyAppObject(devObj);

    // The marker is cleared only when it is this device's meta object. Together with resetting
    // _bRenamingStillInProgress above, this lets the name check below run.
    if(safetyApp!= null)
      if (safetyApp.DevObjectRenaming == devObj.MetaObject)
        safetyApp.DevObjectRenaming = null;

    UpdatePinInfo(true);
    _modelInstances = new InstancesModel(this);
    _treeTableStack.Model = _modelInstances;

    string stMetaObjectName = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _devObjGuid).Name;
    string stError;
    if(!IsDevObjectRenamed() && !_bRenamingStillInProgress && 
      !AbstractSafetyCodeObject.CheckObjNamePreOpenEditor(stMetaObjectName, _mapObjectCurrent.ObjectName, out stError)) {
      _3S.ElreVia.SafetyEditor.APEnvironment.Engine.MessageService.Error(stError);
      throw new SafetyException(stError);
    }
    _modelInstances.Refill();

    this.ResizeStackColumns();
  }
  /// <summary>
  /// With bCommit set, the current mapping object is stored in the parent safety application under
  /// the device guid before the base class saves; without it, only the base class runs.
  /// </summary>
  public override void Save(bool bCommit) {
    if (bCommit) {
      PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
        IOHelpers.GetDeviceObjectReference (
        _devObjGuid, _nProjectHandle, false);
  
      ISafetyApplicationObject safetyApp =
        ObjectsCommon.FindParentSafetyAppObject (devObj);
  
      ((ISafetyLogicalIOCodeManager) safetyApp).SetSafetyMappingObject((ISafetyMappingObject)_mapObjectCurrent, 
        _devObjGuid);
    }  	
    base.Save (bCommit);
  }
  public ISafetyCodeObject AuxObject {
    get {
      return _mapObjectCurrent;
    }
  }

  /// <summary>
  /// The pin info is refreshed with exceptions enabled and both consistency checks run before the
  /// painter is built. The title joins the caption of the physical group box and the selected
  /// physical device with a colon.
  /// </summary>
  public PELTELOR.ElreVia.Core.Printing.IPrintPainterEx CreatePrintPainter(long nPosition, int nLength) {
    
    this.UpdatePinInfo(true);
    _3S.ElreVia.Safety.AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting(_mapObjectCurrent);
    this.CheckPresentationBaseBeforePrinting();

    System.Collections.Generic.List<string> lstProperties = _mapObjectCurrent.PropertiesForPrinting;

    string stTitle = _groupBoxPhysical.Text + ": " + _comboBoxPhysical.Text;
    MappingPrintPainter printPainter = new PELTELOR.ElreVia.Safety.LogicalIO.MappingPrintPainter(
      lstProperties, _mapObjectCurrent.MappingForPrinting,
      null, stTitle, _mapObjectCurrent.InstancesForPrinting, null, 
      _labelPinInfo.Text, this.Font);

    return printPainter;
  }
  /// <summary>
  /// Login and logout both resolve the online application again and reapply editing rights, since
  /// either one can change whether the table is editable.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void OnlineMgr_AfterApplicationLogin(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e) {
    _onlApp = IOHelpers.GetOnlineApplication(_devObjGuid, _nProjectHandle);
    this.AdaptOnlineMode();
  }
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
  private void OnlineMgr_AfterApplicationLogout(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e) {
    _onlApp = IOHelpers.GetOnlineApplication(_devObjGuid, _nProjectHandle);
    this.AdaptOnlineMode();
  }

  public bool HasOnlineMode {
    get {return true;}
  }

  public string PageIdentifier {
    get {
      return "SafetyLogicalIOMappingPage";
    }
  }

  #region Long positions

  /// <summary>
  /// lPosition and nLength come from the two-argument overload, and sOffset is the offset part of
  /// lPosition. When no find position is stored, lPosition and sOffset stay -1 while nLength holds
  /// the stored length.
  /// </summary>
  public void GetSelection(out long lPosition, out short sOffset, out int nLength) {
    sOffset  = -1;
    nLength  = -1;
    lPosition = -1;
    GetSelection(out lPosition, out nLength);

    if(lPosition != -1) {
      long lId = 0;
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition (lPosition, out lId, out sOffset);
    }
  }
  #endregion

  /// <summary>
  /// Stores the requested row and column and tries to apply them at once. If the model or the row
  /// does not exist yet, the request stays in _sLine and _sColumn.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
  public void Select(short sLine, short sColumn) {
    _sLine   = sLine;
    _sColumn = sColumn;
    SetSelection();
  }

  /// <summary>
  /// Rows are counted in display order over two levels: each top-level node, then its children.
  /// With top-level nodes A (two children) and B, row 0 is A, rows 1 and 2 are its children, and
  /// row 3 is B. Nothing is selected when the column is out of range, there is no model yet, or
  /// _sLine lies past the last row.
  /// </summary>
  public void SetSelection() {
    if(_sColumn >= 0 && _modelMapping != null && 
       _sColumn < _modelMapping.ColumnCount) {
      int nRow = 0;
      for(int nNode=0;nNode < _treeTableMapping.Nodes.Count;nNode++) {
        if(nRow == _sLine) { 
          SelectNodeAndFocusColumn(_treeTableMapping.Nodes[nNode]);
          return;
        }
        nRow++;
        for(int nChild=0;nChild < _treeTableMapping.Nodes[nNode].Nodes.Count;nChild++) {
          if(nRow == _sLine) {
            SelectNodeAndFocusColumn(_treeTableMapping.Nodes[nNode].Nodes[nChild]);
            return;
          }
          nRow++;
        }
      }
    }
  }
  /// <summary>
  /// The guard flag surrounds the selection change so OnMappingTableSelectionChanged ignores it;
  /// resetting _sLine marks the pending request as done.
  /// </summary>
  private void SelectNodeAndFocusColumn(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node) {
    _bWithinProgramaticSelect = true;
    node.Selected = true;
    node.Focus(_sColumn);
    _treeTableMapping.Focus();
    _sLine = -1;
    _bWithinProgramaticSelect = false;
  }

  /// <summary>
  /// Records the user's selection as the find position. Rows are counted as in SetSelection: within
  /// the first top-level group holding a selected row, the last selected row wins, and the search
  /// stops after that group. Line and column are turned into a unique id through the mapping object
  /// and stored in _nFindPos; _nFindLength is left unchanged.
  /// </summary>
  private void OnMappingTableSelectionChanged(object sender, System.EventArgs e) {
    if (_bWithinProgramaticSelect)
      return;

    short sLine = -1;
    short sColumn = -1;
    int nRow = 0;
    for(int nNode=0;nNode < _treeTableMapping.Nodes.Count;nNode++) {
      if(_treeTableMapping.Nodes[nNode].Selected)
        sLine = (short) nRow;
      nRow++;
      for(int nChild=0;nChild < _treeTableMapping.Nodes[nNode].Nodes.Count;nChild++) {
        if(_treeTableMapping.Nodes[nNode].Nodes[nChild].Selected)
          sLine = (short) nRow;
        nRow++;
      }
      if(sLine != -1)
        break;
    }

    int nColumn = 0;
    PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode focusedNode = _treeTableMapping.GetFocusedNode(out nColumn);
    if(focusedNode != null)
      sColumn = (short) nColumn;

    if(sLine != -1 && sColumn != -1) {
      SafetyMappingAuxObject mappingObject = (SafetyMappingAuxObject) AuxObject;
      _nFindPos = mappingObject.UniqueIdFromLineAndColumnUniqueId(sLine, sColumn);
    }
  }

  #region Transaction

  /// <summary>
  /// Starts a group of edits that EndTransaction commits as one change, and rejects nesting. The
  /// object is reloaded and checked before the flag is set, so a failed consistency check leaves no
  /// transaction open. The clone taken last becomes the old state used by CommitChange.
  /// </summary>
  public void StartTransaction() {
    if (_bInTransaction) {
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }
    ReloadMappingObject ();
    DoConsistencyCheck();

    _bInTransaction = true;
    _bChangeInTransaction = false;
    _objAtStartOfTransaction = _mapObjectCurrent.Clone() as ISafetyMappingObject;
  }

  /// <summary>
  /// Commits only when an edit was marked during the transaction, then clears both flags whether or
  /// not the commit ran.
  /// </summary>
  public void EndTransaction() {
    if (_bChangeInTransaction)
      CommitChange();
    _bInTransaction = false;
    _bChangeInTransaction = false;
  }

  /// <summary>
  /// Commits against the snapshot from StartTransaction when a modifiable copy is available;
  /// otherwise the edits stay uncommitted and the snapshot is kept.
  /// </summary>
  private void CommitChange() {
    if (IOHelpers.IsDeviceObjectModifiableCopyAvailable (ConnEditor)) {
      DoCommitObjectChange ((SafetyMappingAuxObject)_mapObjectCurrent, _objAtStartOfTransaction);
      _objAtStartOfTransaction = null;
    }
  }

  /// <summary>
  /// value must be a string or null. A null or empty string removes the entry's mapping; any other
  /// text creates a mapping with that variable name.
  /// </summary>
  internal void SetValueForMapping(long entryID, object value)
  {
    if(!string.IsNullOrEmpty((string)value))
    {
      CreateMapping(entryID, (string)value);
    }
    else
    {
      RemoveMapping(entryID);
    }
  }

  /// <summary>
  /// Outside a transaction every edit is checked for consistency first; inside one,
  /// StartTransaction has already checked. The change flag is set only after SetValueForMapping
  /// returns, so an exception leaves it unset.
  /// </summary>
  internal void ReplaceEntry(int nAtTabRow, int atColumn, ISafetyLogicalIOMappingEntry3 entry) {
    if (!_bInTransaction) {
      DoConsistencyCheck();
    }
    SetValueForMapping (entry.Id, entry.MappingVariable);

    // successfully checked => mark it
    if (_bInTransaction)
      _bChangeInTransaction = true;
  }

  /// <summary>
  /// Follows the same pattern as ReplaceEntry, for the user comment.
  /// </summary>
  internal void ReplaceComment(int nAtTabRow, int atColumn, ISafetyLogicalIOMappingEntry3 entry) {
    if (!_bInTransaction) {
      DoConsistencyCheck();
    }

    SetMappingComment (entry.Id, entry.MappingUserComment);

    // successfully checked => mark it
    if (_bInTransaction)
      _bChangeInTransaction = true;
  }

  /// <summary>
  /// Acts only inside a transaction, where it sets the entry's variable and comment and marks the
  /// change; outside a transaction the call has no effect.
  /// </summary>
  internal void ReplaceEntryAndComment (int nAtTabRow, int atColumn, ISafetyLogicalIOMappingEntry3 entry) {
    if (_bInTransaction) {
      SetValueForMapping(entry.Id, entry.MappingVariable);
      SetMappingComment (entry.Id, entry.MappingUserComment);
      // successfully checked => mark it
      _bChangeInTransaction = true;
    }
  }

  /// <summary>
  /// Throws SafetyException when there is no mapping object or when its presentation base is
  /// inconsistent; in the second case the message names the object.
  /// </summary>
  private void DoConsistencyCheck() {
    ISafetyCodeObject tmpObj = AuxObject;
    if (tmpObj == null) {
      throw new SafetyException (StringsSafety.InternalErrorOccured);
    }
    if (!tmpObj.CheckPresentationBaseConsistency()) {
      throw new SafetyException(
        string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, tmpObj.ObjectName));
    }
  }

  #endregion

  #region Undo
  /// <summary>
  /// performs an undoable action
  /// </summary>
  private void PerformAction(PELTELOR.ElreVia.Core.Objects.IUndoableAction action) {
    // Redo applies the action before it is recorded, so an action whose first Redo throws never
    // enters the undo stack.
    action.Redo();
    _undoMgr.AddAction (action);
  }

  /// <summary>
  /// Wraps the change in an undoable action. The call is silently ignored when the entry, or any of
  /// its variable, channel, type, unit or comment strings, is null.
  /// </summary>
  public void ReplaceEntry(int nAtTabRow, int nAtTabCol, ISafetyLogicalIOMappingEntry3 entry, bool bIsFirst, bool bIsLast) {
    if(entry != null  
      && entry.MappingVariable != null  
      && entry.MappingChannel != null  
      && entry.MappingType != null  
      && entry.MappingUnit != null  
      && entry.MappingComment != null  
      )
      PerformAction (new ReplaceIoMapEntryAction (this, entry, nAtTabRow, nAtTabCol, bIsFirst, bIsLast));
  }
  /// <summary>
  /// Uses the same null guard as ReplaceEntry and records a comment change.
  /// </summary>
  public void ReplaceComment(int nAtTabRow, int nAtTabCol, ISafetyLogicalIOMappingEntry3 entry, bool bIsFirst, bool bIsLast) {
    if(entry != null  
      && entry.MappingVariable != null  
      && entry.MappingChannel != null  
      && entry.MappingType != null  
      && entry.MappingUnit != null  
      && entry.MappingComment != null  
      )
      PerformAction (new ReplaceIoMapCommentAction (this, entry, nAtTabRow, nAtTabCol, bIsFirst, bIsLast));
  }

  /// <summary>
  /// Recorded only while the undo manager is inside a compound action, as the delete and paste
  /// commands set up; otherwise the call is ignored.
  /// </summary>
  public void ReplaceEntryAndComment(int nAtTabRow, int nAtTabCol, ISafetyLogicalIOMappingEntry3 entry, bool bIsFirst, bool bIsLast) {
    if (_undoMgr.InCompoundAction) {
      if(entry != null  
        && entry.MappingVariable != null  
        && entry.MappingChannel != null  
        && entry.MappingType != null  
        && entry.MappingUnit != null  
        && entry.MappingComment != null  
        )
        PerformAction (new ReplaceIoMapEntryAndCommentAction (this, entry, nAtTabRow, nAtTabCol, bIsFirst, bIsLast));
    }
  }

  /// <summary>
  /// removes the entry in the specified line
  /// </summary>
  /// <param name="nAtTabRow"></param>
  /// <param name="bIsFirst"></param>
  /// <param name="bIsLast"></param>
  private void RemoveEntry (int nAtTabRow, bool bIsFirst, bool bIsLast) {
    // Clears a row by replacing its entry, at column 0, with a freshly constructed one.
    SafetyLogicalIOMappingEntry entry = new SafetyLogicalIOMappingEntry();
    ReplaceEntryAndComment (nAtTabRow, 0, entry, bIsFirst, bIsLast);
  }

  /// <summary>
  /// removes the entry in the specified line and preserves the user comment
  /// </summary>
  /// <param name="nAtTabRow"></param>
  /// <param name="stUserComment">the comment to keep, don't use an empty string here!</param>
  /// <param name="bIsFirst"></param>
  /// <param name="bIsLast"></param>
  private void RemoveEntryPreservingComment(int nAtTabRow, string stUserComment, bool bIsFirst, bool bIsLast) {
    // Same as RemoveEntry, except that the fresh entry carries the given user comment.
    SafetyLogicalIOMappingEntry entry = new SafetyLogicalIOMappingEntry();
    entry.MappingUserComment = stUserComment;
    ReplaceEntryAndComment (nAtTabRow, 0, entry, bIsFirst, bIsLast);
  }

  #endregion

  /// <summary>
  /// Find-and-replace hook for one cell; it refuses while logged in. The position is split into a
  /// unique id, which gives the entry's line and column, and a character offset. Text from the
  /// offset to offset plus nLength is removed and stReplacement inserted: replacing 5 characters at
  /// offset 0 of MotorOn with Pump gives PumpOn. Var goes through ReplaceEntry, UserComment through
  /// ReplaceComment, and other columns throw.
  /// </summary>
  internal bool UndoableReplace(long nPosition, int nLength, string stReplacement) {
    // Logical ElreVia does not change any object on online change.
    // Therefore we have to check here, if we are logged in
    if((_onlApp != null) && _onlApp.IsLoggedIn) {   
      // we won't support online editing
      return false;
    }
    else {    // Offline editing - go ahead  
      long lNewIdSel, lOldIdSel;
      short sNewOffsetSel, sOldOffsetSel;

      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lNewIdSel, out sNewOffsetSel);

      long lSelectionPosition;
      int nOldLength;
      // Get old selection and calc into chunk
      GetSelection(out lSelectionPosition, out nOldLength);
      // When a selection exists at another position with the same id, the offset becomes the
      // distance between the two offsets; a selection at offset 2 and a target at offset 5 give 3.
      if(lSelectionPosition != -1 && nPosition != lSelectionPosition) {   // selected chunk found in current object 
        PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(lSelectionPosition, out lOldIdSel, out sOldOffsetSel);    
        if(lNewIdSel == lOldIdSel){   // another chunk from the same value selected 
          // calulate the position to insert a new value into the chunk
          sNewOffsetSel-= sOldOffsetSel;
          sNewOffsetSel = System.Math.Abs(sNewOffsetSel);
        }
      }
      // select chunk, the value belongs to
      if(lSelectionPosition != -1)
        Select (lSelectionPosition, nLength);
      else
        Select (nPosition, nLength);

      ReloadMappingObject();
      SafetyMappingAuxObject objMapping = (SafetyMappingAuxObject) AuxObject;
      int nLine, nColumn;
  
      objMapping.UniqueIdToLineAndColumn(lNewIdSel, out nLine, out nColumn);
  
      // The device and its application are looked up with the primary project handle rather than
      // _nProjectHandle, and the edit is made on a clone of the entry.
      PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
        IOHelpers.GetDeviceObjectReference (
        objMapping.DeviceObjectGuid,
        _3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject.Handle, false);

      ISafetyApplicationObject mainSit =
        ObjectsCommon.FindParentSafetyAppObject (devObj);

      ISafetyMappingObject mapObj = 
        ((ISafetyLogicalIOCodeManager) mainSit).GetSafetyMappingObject (objMapping.DeviceObjectGuid);
  
      // nLine must be a valid index into the table entries; outside that range nothing is replaced
      // and false is returned.
      if(nLine > -1 && nColumn > -1 && nLine <= mapObj.TableEntries.Count-1) {
        SafetyLogicalIOMappingEntry entry = 
          (SafetyLogicalIOMappingEntry)
          ((PELTELOR.ElreVia.Core.Objects.GenericObject) mapObj.TableEntries[nLine]).Clone();
  
        switch ((TableColumnMapping) nColumn) {
          case TableColumnMapping.Var:
            string stMapVarNew = entry.MappingVariable;
            stMapVarNew = stMapVarNew.Remove ((int)sNewOffsetSel, nLength);
            stMapVarNew = stMapVarNew.Insert ((int)sNewOffsetSel, stReplacement);
          entry.MappingVariable = stMapVarNew;

          ReplaceEntry(nLine, nColumn, entry, false, false);
            break;

          case TableColumnMapping.UserComment:
            string stMapUserCommentNew = entry.MappingUserComment;
            stMapUserCommentNew = stMapUserCommentNew.Remove ((int)sNewOffsetSel, nLength);
            stMapUserCommentNew = stMapUserCommentNew.Insert ((int)sNewOffsetSel, stReplacement);
            entry.MappingUserComment = stMapUserCommentNew;

            ReplaceComment(nLine, nColumn, entry, false, false);
            break;

          default:
            throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
        }

        return true;
      }
    }
    return false;
  }

  #region Copy & paste & cut & delete

  /// <summary>
  /// Puts the string stText to the clipboard
  /// </summary>
  /// <param name="stText"></param>
  private static void PutTextToClipboard (string stText) {
    // Passing true to SetDataObject keeps the text on the clipboard after the application exits.
    System.Windows.Forms.DataObject dataObj = new System.Windows.Forms.DataObject();
    dataObj.SetData(stText);
    System.Windows.Forms.Clipboard.SetDataObject(dataObj, true);
  }

  /// <summary>
  /// Converts a LogicalIOMappingEntry into a string with line feeds.
  /// Observes requirements of Excel
  /// </summary>
  /// <param name="mapentry"></param>
  private static string ConvertDeclarationsIntoTextFormat (System.Collections.Generic.List<ISafetyLogicalIOMappingEntry3> mapentry) {
    // Each entry becomes one line of six tab-separated cells, ended by CR LF: variable, channel,
    // type, unit, user comment, comment. Cells a to f give a TAB b TAB c TAB d TAB e TAB f
    // followed by CR LF. FormatStringForExcel quotes cells containing a line feed so spreadsheet
    // programs keep them in one cell.
    string stCopyText = string.Empty;
    for (int i = 0 ; i < mapentry.Count ; ++i) {
      stCopyText += FormatStringForExcel (mapentry[i].MappingVariable, false);
      stCopyText += FormatStringForExcel (mapentry[i].MappingChannel, false);
      stCopyText += FormatStringForExcel (mapentry[i].MappingType, false);
      stCopyText += FormatStringForExcel (mapentry[i].MappingUnit, false);
      stCopyText += FormatStringForExcel (mapentry[i].MappingUserComment, false);
      stCopyText += FormatStringForExcel (mapentry[i].MappingComment, true);
      stCopyText += "\r\n";
    }
    return stCopyText;
  }

  /// <summary>
  /// Reformats a cliboardText into a LogicalIOMappingEntry array. 
  /// Observes requirements of Excel.
  /// </summary>
  /// <param name="stText"></param>
  private ISafetyLogicalIOMappingEntry3[] ConvertTextIntoDeclarations (string stText) {
    // Reverses ConvertDeclarationsIntoTextFormat by splitting lines at CR LF and cells at tabs. A
    // line with two or more cells becomes a full entry, filling up to six fields in copy order. A
    // line with a single cell becomes a block-paste entry carrying just that text. Split always
    // yields at least one cell, so every line produces one entry.
    System.Collections.Generic.List<ISafetyLogicalIOMappingEntry3> listDeclarations = 
      new System.Collections.Generic.List<ISafetyLogicalIOMappingEntry3> ();

    string [] stLines = stText.Split (new string [] {"\r\n"}, System.StringSplitOptions.None);
    foreach (string stLine in stLines) {

      string [] stStrings = stLine.Split (new string [] {"\t"}, System.StringSplitOptions.None);
      for (int i = 0 ; i < stStrings.Length ; ++i) {
        // Only cells containing a line feed are unquoted, matching FormatStringForExcel, which
        // quotes only those. One leading and one trailing quote are removed, so a quoted a LF b
        // becomes a LF b.
        if (stStrings[i].Contains ("\n")) {
          if (stStrings[i].StartsWith ("\"") && stStrings[i].Length >1) {
            stStrings[i] = stStrings[i].Substring (1);
          }

          if (stStrings[i].EndsWith ("\"")) {
            stStrings[i] = stStrings[i].Substring (0, stStrings[i].Length-1);
          }
        }
      }

      SafetyLogicalIOMappingEntryForCopyPaste mapentry = new SafetyLogicalIOMappingEntryForCopyPaste();
      if (stStrings.Length > 1) {
        mapentry.MappingVariable    = stStrings[0];
        mapentry.MappingChannel     = stStrings[1];

        if (stStrings.Length>2)
          mapentry.MappingType      = stStrings[2];
        if (stStrings.Length>3)
          mapentry.MappingUnit      = stStrings[3];
        if (stStrings.Length>4)
          mapentry.MappingUserComment = stStrings[4];
        if (stStrings.Length>5)
          mapentry.MappingComment   = stStrings[5];
        listDeclarations.Add (mapentry);
      }
      else if (stStrings.Length == 1) {
        //single cell copy paste
        mapentry.BlockPasteText = stStrings[0];
        mapentry.WasBlockPaste = true;
        listDeclarations.Add (mapentry);
      }
    }
    return listDeclarations.ToArray ();
  }

  /// <summary>
  /// Quotes a text containing line feeds and appends a tab unless it is the last one in the line.
  /// </summary>
  /// <param name="stText"></param>
  private static string FormatStringForExcel (string stText, bool lastInLine) {
    // Quotes the text when it contains a line feed and appends a tab unless the cell is the last
    // in its line. As a middle cell, a LF b becomes a quote, a LF b, a quote and a TAB.
    string stFormattedText = string.Empty;

    if(stText.Contains ("\n"))
      stFormattedText += "\"";

    stFormattedText += stText;

    if(stText.Contains ("\n"))
      stFormattedText += "\"";

    if(!lastInLine)
      stFormattedText += "\t";

    return stFormattedText;
  }

  /// <summary>
  /// Looks up the entry with the given id in the current mapping object. Any exception during the
  /// search or during the cast to SafetyLogicalIOMappingEntry becomes a SafetyException with the
  /// internal-error text.
  /// </summary>
  private ISafetyLogicalIOMappingEntry3 GetCurrentEntryFromID(long lEntryId) {
    try {
      return (SafetyLogicalIOMappingEntry) _mapObjectCurrent.TableEntries.Find (
        delegate (ISafetyLogicalIOMappingEntry mapping) {
          return mapping.Id == lEntryId ;
        }
      );
    }catch (System.Exception){
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }
  }
  #endregion
  #region Standard commands

  /// <summary>
  /// returns the focused mapping page, if any
  /// </summary>
  /// <returns></returns>
  private static SafetyMappingPage FocusedMappingPage {
    // Returns the first control among the focused UI elements that is a mapping page, so the
    // editing commands are enabled only on the page that holds the focus.
    get {
      System.Collections.Generic.List<System.Windows.Forms.Control> focusedControls = 
        new System.Collections.Generic.List<System.Windows.Forms.Control> (PELTELOR.ElreVia.Utilities.UIHelper.GetFocusedUiElements<System.Windows.Forms.Control> ());
      foreach (System.Windows.Forms.Control fwc in focusedControls) {
        if (fwc is SafetyMappingPage)
          return (SafetyMappingPage) fwc;
      }
      return null;
    }
  }

  /// <summary>
  /// While logged in, only copy and select-all get past the first check; every other command, undo
  /// and redo included, is refused. Offline, delete, cut and copy need this page focused plus a
  /// focused row, paste and select-all need only the focus, undo and redo follow the undo manager,
  /// and any other command is refused.
  /// </summary>
  public bool CanExecuteStandardCommand(System.Guid commandGuid) {

    // Logical ElreVia does not change any object on online change.
    // Therefore we have to check here, if we are logged in
    // In addition we disable guids of editing commands
    if((_onlApp != null) && _onlApp.IsLoggedIn
      && commandGuid != EditorsCommon.GUID_EDITCOPY 
      && commandGuid != EditorsCommon.GUID_EDITSELECTALL
      ){   
      // we won't support online editing
      return false;
    }
    else { 
      if( (commandGuid == EditorsCommon.GUID_EDITDELETE || 
          commandGuid == EditorsCommon.GUID_EDITCUT ||
          commandGuid == EditorsCommon.GUID_EDITCOPY
        ) && FocusedMappingPage == this && _treeTableMapping.FocusedNode!= null)
        {
        return true;
      }
      else if(commandGuid == EditorsCommon.GUID_EDITPASTE && FocusedMappingPage == this) {
        return true;
      }
      else if(commandGuid == EditorsCommon.GUID_EDITSELECTALL && FocusedMappingPage == this) {
        return true;
      }
      else if(commandGuid == EditorsCommon.GUID_EDITUNDO){
        return _undoMgr.CanUndo;
      }
      else if(commandGuid == EditorsCommon.GUID_EDITREDO){
        return _undoMgr.CanRedo;
      }
    }

    return false;
  }

  public void ExecuteStandardCommand(System.Guid commandGuid) {
    // Cut is carried out as a copy followed by a delete of the same selection.
    if(commandGuid == EditorsCommon.GUID_EDITCUT) {
      ExecuteStandardCommand (EditorsCommon.GUID_EDITCOPY);
      ExecuteStandardCommand (EditorsCommon.GUID_EDITDELETE);
    }
    else if(commandGuid == EditorsCommon.GUID_EDITCOPY) {
      // Copy collects the entries of the selected rows in selection order and puts them on the
      // clipboard as text. A selected row whose model is not a mapping table node aborts with an
      // internal error.
      System.Collections.Generic.List<ISafetyLogicalIOMappingEntry3> declList =
        new System.Collections.Generic.List<ISafetyLogicalIOMappingEntry3> ();
      for (int nIndex = 0 ; nIndex < _treeTableMapping.SelectedNodes.Count ; ++nIndex) {
        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode model = _treeTableMapping.GetModelNode (_treeTableMapping.SelectedNodes[nIndex]);

        if(!(model is ISafetyMappingTableNode))
          throw new SafetyException(StringsSafety.InternalErrorOccured);

        ISafetyLogicalIOMappingEntry3 mapEntry = ((ISafetyMappingTableNode) model).MappingEntry as ISafetyLogicalIOMappingEntry3;

        declList.Add (mapEntry);
      }

      // write text to clipboard
      PutTextToClipboard (ConvertDeclarationsIntoTextFormat (declList));
        
    }
    else if(commandGuid == EditorsCommon.GUID_EDITDELETE) {
      // Delete clears the selected rows inside one compound action, so one undo restores them all
      // and the public ReplaceEntryAndComment accepts the edits. Rows are gathered in reverse
      // selection order and the list is walked from its end, so they are cleared in selection
      // order. The finally block closes the compound action even when an edit throws.
      PELTELOR.ElreVia.Controls.Collections.SelectedTreeTableViewNodeCollection nodes = _treeTableMapping.SelectedNodes;
      System.Collections.Generic.List<int> rowsToDelete = 
        new System.Collections.Generic.List<int>();

      try {
        _undoMgr.BeginCompoundAction (string.Empty);
        
        for (int i = nodes.Count - 1; i>=0;--i) {
          PELTELOR.ElreVia.Controls.Controls.ITreeTableNode model = _treeTableMapping.GetModelNode(nodes[i]);
          int row = _treeTableMapping.GetRowOfNode (nodes[i]);
          rowsToDelete.Add (row);
        }

        for(int i=rowsToDelete.Count-1; i>=0; i--) {
          bool bIsLast = i == nodes.Count-1;
          bool bIsFirst = i == 0;
          RemoveEntry (rowsToDelete[i], bIsLast, bIsFirst);
        }
      }
      finally {
        _undoMgr.EndCompoundAction();
      }
    }
    else if(commandGuid == EditorsCommon.GUID_EDITPASTE) {
      ExecuteCommandEditPaste();
    }
    else if (commandGuid == EditorsCommon.GUID_EDITSELECTALL) {

      // Select all marks every top-level row and its children, then focuses column 0 of the row at
      // index Nodes.Count - 1.
      foreach(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode tableNode in _treeTableMapping.Nodes) {
        tableNode.Selected = true;

        foreach(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode tableChild in tableNode.Nodes) {
          tableChild.Selected = true;
        }
      }

      int columnIndex = 0;
      PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node = _treeTableMapping.GetNodeAtRow(_treeTableMapping.Nodes.Count - 1);
      node.Focus(columnIndex);
    }
    else if(commandGuid == EditorsCommon.GUID_EDITUNDO){
      // Undo and redo are guarded by CanUndo and CanRedo, so the command does nothing on an empty
      // stack.
      if(_undoMgr.CanUndo) {
        _undoMgr.Undo();
      }
    }
    else if(commandGuid == EditorsCommon.GUID_EDITREDO){
        if(_undoMgr.CanRedo) {
          _undoMgr.Redo();
        }
    }
  }

  /// <summary>
  /// Pastes clipboard text of the form the copy command produces into the rows starting at the
  /// focused row. The text must be Unicode and end with CR LF, otherwise nothing happens. Entries
  /// are written from last to first inside one compound action, and entries that would fall below
  /// the last row that existed before the paste are dropped.
  /// </summary>
  private void ExecuteCommandEditPaste() {
    ISafetyLogicalIOMappingEntry3 [] mapentry;
    // pre-check: if clipboard doesn't contain any declarationtext, return
    if(System.Windows.Forms.Clipboard.ContainsText (System.Windows.Forms.TextDataFormat.UnicodeText)) {
      string stText = System.Windows.Forms.Clipboard.GetText (System.Windows.Forms.TextDataFormat.UnicodeText);
      if (!stText.EndsWith ("\r\n"))
        return;

      // get Text without last cr,lf
      stText = stText.Substring (0, stText.Length-2);
      // convert clipboard text into declarations
      mapentry = ConvertTextIntoDeclarations (stText);
    }
    else {
      return;
    }

    try {

      _undoMgr.BeginCompoundAction (string.Empty);

      // make sure, _treeTableMapping is expanded
      _treeTableMapping.ExpandAll();
      // The table is expanded just before this, so row numbers count child rows too. With no
      // focused row, the paste starts at row 0, column 0.
      if (_treeTableMapping.FocusedNode == null)
        _treeTableMapping.GetNodeAtRow (0).Focus(0);
      PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node = _treeTableMapping.FocusedNode;
      PELTELOR.ElreVia.Controls.Controls.ITreeTableNode tableNode = _treeTableMapping.GetModelNode(node);
      int nodeRow = _treeTableMapping.GetRowOfNode (node);

      int nFocusedColumn;
      _treeTableMapping.GetFocusedNode(out nFocusedColumn);
      
      //get global variables for name checking
      System.Collections.Generic.List<string> GlobalVar = ((SafetyMappingAuxObject) _mapObjectCurrent).GetGlobalVarsFromLanguageModel();

      // The row count is taken before any change. With 5 rows, focus on row 3 and 4 entries,
      // entries 3 and 2 would land on rows 6 and 5 and are skipped, lastEntry drops to 1, and
      // entry 1 on row 4 becomes the last one pasted.
      int nNodeCountBeforePaste = _treeTableMapping.GetNodeCount(true);
      int lastEntry = mapentry.GetLength(0)-1;
      bool paste = false;
      string blockPasteText = string.Empty;
      // Whether this is a block paste of single cells is decided from the first entry only.
      if (mapentry.GetLength(0)>0 && mapentry[0] is SafetyLogicalIOMappingEntryForCopyPaste)
        paste = ((SafetyLogicalIOMappingEntryForCopyPaste)mapentry[0]).WasBlockPaste;

      for (int i = mapentry.GetLength(0)-1 ; i>= 0 ; --i) {
        bool bIsLast = i == lastEntry;
        bool bIsFirst = i == 0;

        // skip entries that exceed the rows of the table
        if (nodeRow + i >= nNodeCountBeforePaste) {
          --lastEntry;
          continue;
        }

        // In a block paste, the single text goes to the user comment when the comment column is
        // focused and to the variable otherwise.
        if (paste)
        {
          blockPasteText = ((SafetyLogicalIOMappingEntryForCopyPaste)mapentry[i]).BlockPasteText;
          if (nFocusedColumn == (int)TableColumnMapping.UserComment)
            ((SafetyLogicalIOMappingEntry)mapentry[i]).MappingUserComment = blockPasteText;
          else
            ((SafetyLogicalIOMappingEntry)mapentry[i]).MappingVariable = blockPasteText;
        }

        node = _treeTableMapping.GetNodeAtRow (nodeRow + i);
        tableNode = _treeTableMapping.GetModelNode(node);

        // A block paste into the comment column keeps the row's current variable and writes the
        // entry at once, skipping the row checks below.
        if(paste && nFocusedColumn == (int)TableColumnMapping.UserComment)
        {
          PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode nd = _treeTableMapping.GetNodeAtRow (nodeRow + i);
          SafetyMappingNode nde = _treeTableMapping.GetModelNode(nd) as SafetyMappingNode;
          ISafetyLogicalIOMappingEntry3 en = nde.Entry as ISafetyLogicalIOMappingEntry3;
          ((SafetyLogicalIOMappingEntry)mapentry[i]).MappingVariable = en.MappingVariable;
          ReplaceEntryAndComment(nodeRow + i, nFocusedColumn, mapentry[i], bIsLast, bIsFirst);
          continue;
        }


        if(!paste || nFocusedColumn == (int)TableColumnMapping.Var) {

          // rename new varname if there is already a variable of the same name
          
          if (!string.IsNullOrEmpty(mapentry[i].MappingVariable))
          {
            SafetyMappingNameCreator nameCreator = new SafetyMappingNameCreator(mapentry[i].MappingVariable, GlobalVar);
            ((SafetyLogicalIOMappingEntry)mapentry[i]).MappingVariable = nameCreator.CreateName();
          }

          // A variable on a row with children and variables on its child rows exclude each other
          // here. Pasting into a row without children clears the variable of the nearest row above
          // it that has children, keeping that row's comment. Pasting onto a row whose children
          // already hold a variable clears that row instead of writing the pasted entry.
          bool hasEmptyLines = false;
          bool hasEmptyLinesAmongLocal = false;
          if (!tableNode.HasChildren)
          {
            for (int j= nodeRow+i-1; j >= 0; j--)
            {
              PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode nd = _treeTableMapping.GetNodeAtRow (j);
              SafetyMappingNode nde = _treeTableMapping.GetModelNode(nd) as SafetyMappingNode;
              if (nde.HasChildren)
              {
                ISafetyLogicalIOMappingEntry3 en = GetCurrentEntryFromID(nde.Entry.Id);

                if (!hasEmptyLinesAmongLocal && string.Empty != en.MappingVariable)
                {
                  hasEmptyLinesAmongLocal = true;

                  if (en.MappingUserComment != string.Empty) 
                  {
                    RemoveEntryPreservingComment(j, en.MappingUserComment, true, false);
                  }
                  else RemoveEntry(j, true, false);
                }
                break;
              }
            }
          }
          else
          {
            for (int j = 0; j < tableNode.ChildCount; j++)
            {
              SafetyMappingNode child =
                tableNode.GetChild(j) as SafetyMappingNode;

              ISafetyLogicalIOMappingEntry3 en = GetCurrentEntryFromID(child.Entry.Id);

              if (en.MappingVariable != string.Empty)
              {
                hasEmptyLines = true;
                break;
              }
            }
          }

          // on block paste, keep the comment of the target entry
          if(paste) {
            PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode treenode =
              _treeTableMapping.GetNodeAtRow(nodeRow + i);

            SafetyMappingNode cmentry =
              _treeTableMapping.GetModelNode(treenode) as SafetyMappingNode;

            ISafetyLogicalIOMappingEntry3 currentEntry =
              cmentry.Entry as ISafetyLogicalIOMappingEntry3;

            ((SafetyLogicalIOMappingEntry)mapentry[i]).MappingUserComment = currentEntry.MappingUserComment;
          }

          // The cleared row keeps the pasted entry's user comment when it has one.
          if(hasEmptyLines) {
            string keepComment = mapentry[i].MappingUserComment;
            if(keepComment != string.Empty) {
              RemoveEntryPreservingComment(nodeRow + i, keepComment, bIsLast, bIsFirst);
            }
            else 
              RemoveEntry(nodeRow + i, bIsLast, bIsFirst);
          }
          else
          {
            // When a row above was cleared, this entry is passed as not last.
            ReplaceEntryAndComment(nodeRow + i, nFocusedColumn, mapentry[i], 
              !hasEmptyLinesAmongLocal & bIsLast, bIsFirst);
          }
        }
      }
    }
    finally {
      _undoMgr.EndCompoundAction();
    }

  }
  #endregion

    /// <summary>
    /// Find position of the current selection; -1 means none. It is set by selection changes and by
    /// Select(long, int), which also sets _nFindLength.
    /// </summary>
    private long _nFindPos = -1;

    private int _nFindLength = 0;

    /// <summary>
    /// Returns the stored find position and length without consulting the table; UndoableReplace
    /// and the three-argument overload read the selection through this.
    /// </summary>
    public void GetSelection(out long nPosition, out int nLength) {
      nPosition = _nFindPos;
      nLength = _nFindLength;
    }

    /// <summary>
    /// Jumps to a find result. The position is split into a unique id and an offset, and the id is
    /// mapped to a line and column. A valid result is selected through Select(short, short) and
    /// stored as the current find position; an id that maps to no line or column leaves the
    /// selection and find position unchanged.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
    public void Select(long nPosition, int nLength) {
      if (_treeTableMapping == null) {
        throw new System.ApplicationException(StringsSafety.InternalErrorOccured);
      }

      // jump to module if find result is in a module
      int nModuleNodeWithFindResult = -1;

      long lId;
      short sIndex;
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out lId, out sIndex);
      if(nModuleNodeWithFindResult > -1 && _treeTableMapping.Nodes.Count-1 >= nModuleNodeWithFindResult) {
        _treeTableMapping.DeselectAll();
        FocusSelectAndMakeVisible(_treeTableMapping.Nodes[nModuleNodeWithFindResult], nModuleNodeWithFindResult);
      }
      else {
        // jump to line if find result is in an entry line
        int nLine, nColumn;
        ((SafetyMappingAuxObject) AuxObject).UniqueIdToLineAndColumn(lId, out nLine, out nColumn);
        if(nLine > -1 && nColumn > -1) {
          short sLine = (short) nLine;
          short sColumn = (short) nColumn;

          _treeTableMapping.Focus();
          _treeTableMapping.DeselectAll();
          this.Select(sLine, sColumn);
          _nFindPos=nPosition;
          _nFindLength=nLength;
        }
      }

      System.Diagnostics.Debug.Assert (_treeTableMapping!=null);
    }
    
    /// <summary>
    /// Clears the selection, selects the node, focuses the given column and scrolls it into view.
    /// </summary>
    private void FocusSelectAndMakeVisible(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
    {
      _treeTableMapping.DeselectAll();
      node.Selected = true;
      node.Focus(nColumnIndex);
      node.EnsureVisible(nColumnIndex);
    }

  #region Mouse
  /// <summary>
  /// Set on a left mouse-down over an already selected row and consumed on mouse-up, so the type
  /// menu opens only on a click into a row that was selected before the click.
  /// </summary>
  private bool _bLookingForwardForTypeContextMenu;
  private void OnMappingTableViewMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
    _bLookingForwardForTypeContextMenu = false;

    if(e.Button != System.Windows.Forms.MouseButtons.Left) {
      return;
    }

    int nColumnIndex;
    PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode = 
      _treeTableMapping.GetNodeAt(e.X, e.Y, out nColumnIndex);
    if(viewNode == null)
      return;

    if(viewNode.Selected) {
      _bLookingForwardForTypeContextMenu = true;
    }
  }
  /// <summary>
  /// A left click on the Type column of a selected row opens the type menu when the device type
  /// allows it. For the safelogic type, the row's channel must equal the output-channel prefix and
  /// the row or a direct child must have a mapping. For the standard type, the row must have one of
  /// the listed byte, word, integer and time types or their safe variants. Other device types never
  /// get the menu. A right click shows the frame's context menu.
  /// </summary>
  private void OnMappingTableViewMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
    if (e.Button == System.Windows.Forms.MouseButtons.Left) {
      if (!_bLookingForwardForTypeContextMenu)
        return;
      _bLookingForwardForTypeContextMenu = false;

      int nColumnIndex;
      PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode =
        _treeTableMapping.GetNodeAt(e.X, e.Y, out nColumnIndex);

      if (viewNode == null || !viewNode.Selected) {
        return;
      }

      if (nColumnIndex != 2) // type
        return;

      ISafetyMappingTableNode node;
      if (this.GetDeviceType() == DEVICE_TYPE_SAFELOGIC) {
        node = 
          _treeTableMapping.GetModelNode(viewNode) as ISafetyMappingTableNode;

        // Both strings are lower-cased invariantly and must then match as a whole; a channel that
        // merely starts with the prefix does not qualify.
        if (node == null || 
          node.MappingEntry.MappingChannel.ToLowerInvariant() 
          != SddStrings.PREFIX_CH_OUT.ToLowerInvariant())
          return;

        if(!HasNodeAnyMappings(node))
          return;
      }
      else if (this.GetDeviceType() == DEVICE_TYPE_STANDARD) {
        ISafetyMappingTableNode node2 =
          _treeTableMapping.GetModelNode(viewNode) as ISafetyMappingTableNode;

        if (node2 == null)
          return;
        string stType = node2.MappingEntry.MappingType;

        if(stType != SafetyTypes.stBYTE &&
          stType != SafetyTypes.stSAFEBYTE &&
          stType != SafetyTypes.stWORD &&
          stType != SafetyTypes.stSAFEWORD &&
          stType != SafetyTypes.stDWORD &&
          stType != SafetyTypes.stSAFEDWORD &&
          stType != SafetyTypes.stINT &&
          stType != SafetyTypes.stSAFEINT &&
          stType != SafetyTypes.stDINT &&
          stType != SafetyTypes.stSAFEDINT &&
          stType != SafetyTypes.stTIME &&
          stType != SafetyTypes.stSAFETIME) 
          return;
      }
      else {     
        return;
      }

      // disable context menu in online mode
      if((_onlApp != null) && _onlApp.IsLoggedIn)
        return;

      DisplayContextMenu (viewNode, nColumnIndex);

    } else if (e.Button == System.Windows.Forms.MouseButtons.Right) {

      _3S.ElreVia.SafetyEditor.APEnvironment.Engine.Frame.DisplayContextMenu(
        System.Guid.Empty,
        (System.Guid[]) null,
        (PELTELOR.ElreVia.Core.Views.ContextMenuFilterCallback) null,
        _treeTableMapping,
        new System.Drawing.Point(e.X, e.Y));
    }
  }

  /// <summary>
  /// Reads the type from the device identification and returns 0 when the device object is not
  /// found. 0 matches neither device type constant, so callers skip their device-specific branches.
  /// </summary>
  private int GetDeviceType ()
  {
    PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj =
      IOHelpers.GetDeviceObjectReference (
      _devObjGuid, _nProjectHandle, false);

    int iId = devObj != null ? devObj.DeviceIdentification.Type : 0;

    return iId;
  }

  /// <summary>
  /// Looks only one level deep: true when the row or any of its direct children has a non-empty
  /// variable.
  /// </summary>
  private bool HasNodeAnyMappings (ISafetyMappingTableNode tableNode) {
    if (tableNode.MappingEntry.MappingVariable != string.Empty)
      return true;
    foreach (ISafetyLogicalIOMappingEntry entry in tableNode.MappingEntry.Children) { 
      if(entry.MappingVariable != string.Empty)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Builds and shows the type menu below the Type cell. For the safelogic device type it offers
  /// the current type and its counterpart, made by removing or adding the safe prefix. For the
  /// standard device type it offers what DeterminePossibleTypesForChannel returns. No menu is shown
  /// when the list is empty or the column is not Type. Each item carries the node in its Tag for
  /// OnTypeMenuItemClick.
  /// </summary>
  private void DisplayContextMenu(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode, int nColumnIndex)  {

    // read tags only from node not from children nodes !!
    ISafetyMappingTableNode node = _treeTableMapping.GetModelNode(viewNode) as ISafetyMappingTableNode;
    if(node == null) 
      return;

    try {
      using (System.Drawing.Font boldFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)) {
        System.Windows.Forms.ContextMenuStrip cms = new System.Windows.Forms.ContextMenuStrip();
        System.Collections.Generic.List<string> possibleTypesForChannel = 
          new System.Collections.Generic.List<string>();


        if (this.GetDeviceType() == DEVICE_TYPE_SAFELOGIC) {
          possibleTypesForChannel.Add(node.MappingEntry.MappingType);
          if(SafetyTypes.IsSafeType(node.MappingEntry.MappingType)) {
            possibleTypesForChannel.Add(
              SafetyTypes.RemoveSafePrefix(node.MappingEntry.MappingType));
          }
          else {
            possibleTypesForChannel.Add(
              SafetyTypes.AddSafePrefix(node.MappingEntry.MappingType));
          }
        }
        else if (this.GetDeviceType() == DEVICE_TYPE_STANDARD) {
          possibleTypesForChannel.AddRange(
            SafetyMappingAuxObject.DeterminePossibleTypesForChannel(node.MappingEntry, _mapObjectCurrent.TableEntries));
        }

        if(possibleTypesForChannel.Count == 0)
          return;


        TableColumnMapping columnEnum = (TableColumnMapping) nColumnIndex;

        switch(columnEnum) {
          case TableColumnMapping.Type: 
            System.Windows.Forms.ToolStripMenuItem typeLabel = new System.Windows.Forms.ToolStripMenuItem();
            typeLabel.Text = StringsSafety.TypeColon;
            typeLabel.Enabled = false;
            // The header gets a clone because boldFont is disposed when the using block ends,
            // while the menu is still on screen.
            typeLabel.Font = (System.Drawing.Font)boldFont.Clone();
            cms.Items.Add(typeLabel);
            foreach(string type in possibleTypesForChannel) {
              System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
              item.Tag = node;
              item.Text = type;

              item.Click += OnTypeMenuItemClick;

              cms.Items.Add(item);
            }
            break;

          default:
            return;
        }

        System.Drawing.Rectangle bounds = 
          viewNode.GetBounds (nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.Cell);

        cms.Renderer   = new System.Windows.Forms.ToolStripProfessionalRenderer( new PELTELOR.ElreVia.Controls.Common.SandBarColorTable());
        cms.BackColor  = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorLight;
        cms.Show(_treeTableMapping, new System.Drawing.Point(bounds.Left, bounds.Bottom + 1));
      }
    }finally {
    }
  }

  /// <summary>
  /// Ends any open edit of the Type column, then sets the chosen type text on the node stored in
  /// the item's Tag.
  /// </summary>
  private void OnTypeMenuItemClick(object sender, System.EventArgs e) {
    System.Windows.Forms.ToolStripMenuItem item = sender as System.Windows.Forms.ToolStripMenuItem;
    if(item == null) 
      return;

    ISafetyMappingTableNode node = item.Tag as ISafetyMappingTableNode;
    if(node == null) 
      return;

    PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode viewNode =
      _treeTableMapping.GetViewNode(node);

    viewNode.EndEdit(2, true);

    node.SetValue(2, item.Text);
  }

  #endregion
  #region Help

  /// <summary>
  /// Each page of an editor should return a help topic for the Help|Support resource
  /// i.e. "html/ctrl_alpha_edit_fb.htm"
  /// </summary>
  /// <returns>null - if no help is available</returns>
  public string GetOnlineHelpKeyword() {
    return null;
  }

  /// <summary>
  /// Returns the Url to the html page containing the documentation for the page
  /// </summary>
  public string GetOnlineHelpUrl() {
    return OnlineHelpTopics.CTRL_MAP_TAB;
  }

  #endregion
  #region Marking

  public void Mark(long nPosition, int nLength, object tag) {
    // mapping table has no foreign scheme language to mark results in
  }

  public void UnmarkAll(object tag) {
    // mapping table has no foreign scheme language to mark results in
  }

  #endregion
  #region Metadata

  /// <summary>
  /// Calls SetFlags with true and false on every row node of both levels, as collected by
  /// GetTableNodes.
  /// </summary>
  public override void MarkEverythingAsChanged() {
    foreach(ISafetyMappingTableNode modelNode in GetTableNodes()) {
      modelNode.SetFlags(true, false);
    }
  }

  #endregion
  #region Comparer
  /// <summary>
  /// compares the current table nodes with the entries of the passed mapping object
  /// </summary>
  /// <param name="oldMappingObject">not base class, as it always a variable of the same type as the current object (via cloning)</param>
  /// <returns>true if this code object differs from the one passed as argument</returns>
  public bool Compare(ISafetyCodeObject oldMappingObject) {
    // Returns false for anything that is not a mapping object. Otherwise the old entries and the
    // current row nodes of both levels go to SafetyTreeTableComparer, whose result is returned;
    // each old entry is cast to ISafetyLogicalIOMappingEntry3 in the loop.
    if(! (oldMappingObject is ISafetyMappingObject) ) {
      return false;
    }

    System.Collections.Generic.List<ISafetyTableEntry> oldEntries = 
      new System.Collections.Generic.List<ISafetyTableEntry>();
    foreach(ISafetyLogicalIOMappingEntry3 entry in ((ISafetyMappingObject) oldMappingObject).TableEntries) {
      oldEntries.Add(entry);
    }

    System.Collections.Generic.List<ISafetyTableNode> newModelNodes =
      new System.Collections.Generic.List<ISafetyTableNode>();
    foreach(ISafetyMappingTableNode node in GetTableNodes()) {
      newModelNodes.Add(node);
    }
    SafetyTreeTableComparer stc = new SafetyTreeTableComparer(
      oldEntries, newModelNodes);
    return stc.Compare();
  }

  /// <summary>
  /// Flattens the table in display order, each top-level node followed by its children, and casts
  /// every model node to ISafetyMappingTableNode; deeper levels are not collected.
  /// </summary>
  private System.Collections.Generic.List<ISafetyMappingTableNode> GetTableNodes() {
    System.Collections.Generic.List<ISafetyMappingTableNode> result = 
      new System.Collections.Generic.List<ISafetyMappingTableNode>();

    foreach(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node in _treeTableMapping.Nodes) {
      result.Add((ISafetyMappingTableNode) _treeTableMapping.GetModelNode (node));
      foreach(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode childNode in node.Nodes) {
        result.Add((ISafetyMappingTableNode) _treeTableMapping.GetModelNode (childNode));
      }
    }

    return result;
  }
  #endregion
  #region Designer

  /// <summary>
  /// Disposes the designer component container before the base class disposes the rest.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if (disposing && components != null) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Designer layout: most sizes and positions come from the resource file, and the constructor
  /// later overrides several locations. The mapping table allows multiple selection and immediate
  /// editing, and its KeyPress handler is attached here rather than in OnHandleCreated with the
  /// mouse handlers. The instances table has immediate editing off and no plus/minus signs.
  /// </summary>
  private void InitializeComponent() {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyMappingPage));
    this._splitContainer = new System.Windows.Forms.SplitContainer();
    this._treeTableMapping = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
    this._panelButton = new System.Windows.Forms.Panel();
    this._resetMappingButton = new System.Windows.Forms.Button();
    this._groupBoxStacks = new System.Windows.Forms.GroupBox();
    this._treeTableStack = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
    this._groupBoxPhysical = new System.Windows.Forms.GroupBox();
    this._comboBoxPhysical = new System.Windows.Forms.ComboBox();
    this._labelPinInfo = new System.Windows.Forms.Label();
    ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
    this._splitContainer.Panel1.SuspendLayout();
    this._splitContainer.Panel2.SuspendLayout();
    this._splitContainer.SuspendLayout();
    this._panelButton.SuspendLayout();
    this._groupBoxStacks.SuspendLayout();
    this._groupBoxPhysical.SuspendLayout();
    this.SuspendLayout();
    // 
    // _splitContainer
    // 
    resources.ApplyResources(this._splitContainer, "_splitContainer");
    this._splitContainer.Name = "_splitContainer";
    // 
    // _splitContainer.Panel1
    // 
    resources.ApplyResources(this._splitContainer.Panel1, "_splitContainer.Panel1");
    this._splitContainer.Panel1.Controls.Add(this._treeTableMapping);
    // 
    // _splitContainer.Panel2
    // 
    resources.ApplyResources(this._splitContainer.Panel2, "_splitContainer.Panel2");
    this._splitContainer.Panel2.Controls.Add(this._panelButton);
    this._splitContainer.Panel2.Controls.Add(this._groupBoxStacks);
    this._splitContainer.Panel2.Controls.Add(this._groupBoxPhysical);
    // 
    // _treeTableMapping
    // 
    this._treeTableMapping.AllowColumnReorder = false;
    this._treeTableMapping.AutoRestoreSelection = false;
    resources.ApplyResources(this._treeTableMapping, "_treeTableMapping");
    this._treeTableMapping.BackColor = System.Drawing.Color.White;
    this._treeTableMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
    this._treeTableMapping.DoNotShrinkColumnsAutomatically = false;
    this._treeTableMapping.ForceFocusOnClick = false;
    this._treeTableMapping.GridLines = true;
    this._treeTableMapping.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
    this._treeTableMapping.ImmediateEdit = true;
    this._treeTableMapping.Indent = 20;
    this._treeTableMapping.KeepColumnWidthsAdjusted = false;
    this._treeTableMapping.Model = null;
    this._treeTableMapping.MultiSelect = true;
    this._treeTableMapping.Name = "_treeTableMapping";
    this._treeTableMapping.NoSearchStrings = false;
    this._treeTableMapping.OnlyWhenFocused = false;
    this._treeTableMapping.OpenEditOnDblClk = true;
    this._treeTableMapping.ReadOnly = false;
    this._treeTableMapping.Scrollable = true;
    this._treeTableMapping.ShowLines = true;
    this._treeTableMapping.ShowPlusMinus = true;
    this._treeTableMapping.ShowRootLines = true;
    this._treeTableMapping.SmallImageList = null;
    this._treeTableMapping.ToggleOnDblClk = false;
    this._treeTableMapping.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._mappingTableView_KeyPress);
    // 
    // _panelButton
    // 
    resources.ApplyResources(this._panelButton, "_panelButton");
    this._panelButton.Controls.Add(this._resetMappingButton);
    this._panelButton.Name = "_panelButton";
    // 
    // _resetMappingButton
    // 
    resources.ApplyResources(this._resetMappingButton, "_resetMappingButton");
    this._resetMappingButton.Name = "_resetMappingButton";
    this._resetMappingButton.UseVisualStyleBackColor = true;
    this._resetMappingButton.Click += new System.EventHandler(this._resetMappingButton_Click);
    // 
    // _groupBoxStacks
    // 
    this._groupBoxStacks.Controls.Add(this._treeTableStack);
    resources.ApplyResources(this._groupBoxStacks, "_groupBoxStacks");
    this._groupBoxStacks.Name = "_groupBoxStacks";
    this._groupBoxStacks.TabStop = false;
    // 
    // _treeTableStack
    // 
    this._treeTableStack.AllowColumnReorder = false;
    this._treeTableStack.AutoRestoreSelection = false;
    this._treeTableStack.BackColor = System.Drawing.Color.White;
    this._treeTableStack.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
    resources.ApplyResources(this._treeTableStack, "_treeTableStack");
    this._treeTableStack.DoNotShrinkColumnsAutomatically = false;
    this._treeTableStack.ForceFocusOnClick = false;
    this._treeTableStack.GridLines = true;
    this._treeTableStack.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
    this._treeTableStack.ImmediateEdit = false;
    this._treeTableStack.Indent = 20;
    this._treeTableStack.KeepColumnWidthsAdjusted = false;
    this._treeTableStack.Model = null;
    this._treeTableStack.MultiSelect = true;
    this._treeTableStack.Name = "_treeTableStack";
    this._treeTableStack.NoSearchStrings = false;
    this._treeTableStack.OnlyWhenFocused = false;
    this._treeTableStack.OpenEditOnDblClk = true;
    this._treeTableStack.ReadOnly = false;
    this._treeTableStack.Scrollable = true;
    this._treeTableStack.ShowLines = true;
    this._treeTableStack.ShowPlusMinus = false;
    this._treeTableStack.ShowRootLines = false;
    this._treeTableStack.SmallImageList = null;
    this._treeTableStack.ToggleOnDblClk = false;
    // 
    // _groupBoxPhysical
    // 
    resources.ApplyResources(this._groupBoxPhysical, "_groupBoxPhysical");
    this._groupBoxPhysical.Controls.Add(this._comboBoxPhysical);
    this._groupBoxPhysical.Name = "_groupBoxPhysical";
    this._groupBoxPhysical.TabStop = false;
    // 
    // _comboBoxPhysical
    // 
    resources.ApplyResources(this._comboBoxPhysical, "_comboBoxPhysical");
    this._comboBoxPhysical.FormattingEnabled = true;
    this._comboBoxPhysical.Name = "_comboBoxPhysical";
    // 
    // _labelPinInfo
    // 
    resources.ApplyResources(this._labelPinInfo, "_labelPinInfo");
    this._labelPinInfo.Name = "_labelPinInfo";
    this._labelPinInfo.TextChanged += new System.EventHandler(this._labelPinInfo_TextChanged);
    // 
    // SafetyMappingPage
    // 
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
    resources.ApplyResources(this, "$this");
    this.Controls.Add(this._splitContainer);
    this.Controls.Add(this._labelPinInfo);
    this.Name = "SafetyMappingPage";
    this._splitContainer.Panel1.ResumeLayout(false);
    this._splitContainer.Panel1.PerformLayout();
    this._splitContainer.Panel2.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
    this._splitContainer.ResumeLayout(false);
    this._panelButton.ResumeLayout(false);
    this._groupBoxStacks.ResumeLayout(false);
    this._groupBoxPhysical.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  #endregion
}

}
