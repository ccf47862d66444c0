using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.TextList
{


  /// <summary>
  /// Editor for representation of the object as tabular text list enumeration compare text or. Could be 
  /// switch between tabular and textual representation of the textlist enumeration.
  /// </summary>
  /// <remarks>This control is used as editor view for switchable textlist enumeration object (tabular and textual).</remarks>
  [TypeGuid("{6F441013-9BE3-4CF7-B6C8-1E02659596DA}")]
  [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_dut.htm")]
  public class SwitchableTextListEnumerationEditor : UserControl, ISwitchableTextListEnumerationEditor2, IRefactoringCommandContext, IEditorBasedFindReplace
  {
    #region constants to access the table cells
    /// <summary>
    /// Column title for the member names, passed to TextListEditor in the constructor.
    /// </summary>
    private static readonly string TEXT_LIST_ENUMERATION_MEMBER_NAME =
      "Member";
    /// <summary>
    /// Column title for the member values, passed to TextListEditor in the constructor.
    /// </summary>
    private static readonly string TEXT_LIST_ENUMERATION_VALUE_NAME =
      "Value";
    #endregion

    #region providers to realize abstract functions of this editor-pane

    /// <summary>
    /// Returns the <see cref="ITextDocument"/> of the backend for an object.
    /// </summary>
    private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER =
      new TextListEnumerationTextDocumentProvider();

    /// <summary>
    /// Returns the <see cref="ITextListObject"/> of the backend for an object.
    /// </summary>
    private static readonly ITextListObjectProvider TEXT_LIST_OBJECT_PROVIDER =
      new TextListEnumerationTextListObjectProvider();
    #endregion

    #region fields

    /// <summary>
    /// The control responsible for displaying IEC code.
    /// </summary>
    /// <remarks>
    /// That control is placed inside panel <see cref="_panel"/>.
    /// </remarks>
    private IIECTextEditor _textEditor;

    /// <summary>
    /// The control repsonsible for displaying tabular the enumeration.
    /// </summary>
    /// <remarks>
    /// That control is placed inside panel <see cref="_panel"/>.
    /// </remarks>
    private ITextListEditor _textListEditor;

    /// <summary>
    /// Handle of the project that the object belongs to.
    /// </summary>
    private int _nProjectHandle;

    /// <summary>
    /// GUID of the object that is displayed in this view.
    /// </summary>
    /// <see cref="_nProjectHandle"/>
    private Guid _objectGuid;

    /// <summary>
    /// <see cref="IMetaObject"> cached meta object</see>
    /// </summary>
    private IMetaObject _metaObject;

    /// <summary>
    /// The current display mode.
    /// </summary>
    private SwitchableTextListEnumerationEditorMode _mode;

    /// <summary>
    /// Whether <see cref="SetObject"/> was already called.
    /// 
    /// Used to avoid the call of <see cref="Save"/> in <see cref="Mode"/> if <see cref="SetObject"/> was not called yet.
    /// </summary>
    private bool _objectSet;

    #endregion

    #region constructors

    /// <summary>
    /// Initializes a new instance of <see cref="SwitchableTextListEnumerationEditor"/>.
    /// </summary>
    public SwitchableTextListEnumerationEditor()
    {
      // Both child editors are created once here and live for the whole life of this control. The
      // Mode setter only moves one of them in or out of _panel.
      InitializeComponent();

      _textEditor = APEnvironment.CreateIECTextEditor();
      // The text editor gets this control as owner and reads its document through
      // TEXT_DOCUMENT_PROVIDER.
      _textEditor.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, MonitoringMode.Undecided, false);
      _textEditor.Control.Dock = DockStyle.Fill;

      // The table editor gets the two column titles above and reads its list through
      // TEXT_LIST_OBJECT_PROVIDER.
      _textListEditor = new TextListEditor(TEXT_LIST_ENUMERATION_MEMBER_NAME, TEXT_LIST_ENUMERATION_VALUE_NAME, false);
      _textListEditor.SetTextListObjectProvider(TEXT_LIST_OBJECT_PROVIDER);
      _textListEditor.Control.Dock = DockStyle.Fill;

      _toolBar.Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();
    }

    #endregion

    #region IFindReplace Members

    /// <summary>
    /// The target is chosen by the position, not by the current mode, so a replace found in the
    /// table goes to the table editor even while the textual view is shown. If the chosen child
    /// does not implement IEditorBasedFindReplace, the result is false.
    /// </summary>
    public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
    {
      bool bResult = false;
      if (Utilities.PositionBelongsToTextList(nPosition))
      {
        IEditorBasedFindReplace findReplace = _textListEditor as IEditorBasedFindReplace;
        if (findReplace != null)
          bResult = findReplace.UndoableReplace(nPosition, nLength, stReplacement);
      }
      else
      {
        IEditorBasedFindReplace findReplace = _textEditor as IEditorBasedFindReplace;
        if (findReplace != null)
          bResult = findReplace.UndoableReplace(nPosition, nLength, stReplacement);
      }

      return bResult;
    }

    #endregion

    #region object overrides
    /// <summary>
    /// Two editors are equal when they show the same object of the same project, whatever their
    /// mode. Any ISwitchableTextListEnumerationEditor can match, not only this class.
    /// </summary>
    public override bool Equals(object obj)
    {
      ISwitchableTextListEnumerationEditor editor;

      if (null != (editor = obj as ISwitchableTextListEnumerationEditor))
        return
          _nProjectHandle == editor.ProjectHandle &&
          _objectGuid == editor.ObjectGuid;

      return false;
    }

    /// <summary>
    /// Uses the same two fields as Equals, so equal editors get equal hash codes.
    /// </summary>
    public override int GetHashCode()
    {
      return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
    }
    #endregion

    #region ISwitchableTextListEnumerationEditor Members
    public SwitchableTextListEnumerationEditorMode Mode
    {
      get { return _mode; }
      // The order matters. Save runs while _mode is still the old mode, so the view being left
      // writes its edits with commit. Then _mode changes, and Reload runs under the new mode so
      // the view being shown reads those edits. Assigning the current mode again still saves and
      // reloads.
      set
      {
        // Before SetObject there is no object, so neither saving nor reloading is done.
        if (_objectSet)
          Save(true);

        _mode = value;

        // Clear only detaches the child control; it is not disposed and is added again on the next
        // switch.
        _panel.Controls.Clear();
        switch (_mode)
        {
          case SwitchableTextListEnumerationEditorMode.Text:
            _panel.Controls.Add(_textEditor.Control);
            _textualButtonItem.Checked = true;
            _tabularButtonItem.Checked = false;
            _textEditor.Control.Focus();
            break;

          case SwitchableTextListEnumerationEditorMode.Textlist:
            _panel.Controls.Add(_textListEditor.Control);
            _textualButtonItem.Checked = false;
            _tabularButtonItem.Checked = true;
            _textListEditor.Control.Focus();
            break;

          default:
            Debug.Fail("Unknown mode.");
            break;
        }

        if (_objectSet)
          Reload();
      }
    }
    #endregion

    #region ISwitchableTextListEnumerationEditor Members
    public IEditor Editor
    {
      get { return this; }
    }
    #endregion

    #region IEditorView Members

    public IEditor ActiveEditor
    {
      get
      {
        switch (_mode)
        {
          case SwitchableTextListEnumerationEditorMode.Text:
            return _textEditor.Editor;
          case SwitchableTextListEnumerationEditorMode.Textlist:
            return _textListEditor.Editor;
          default:
            Debug.Fail("Unknown mode.");
            return null;
        }
      }
    }

    /// <summary>
    /// Markers are set in both views, so they are still there after a mode switch.
    /// </summary>
    public void Mark(long nPosition, int nLength, object tag)
    {
      _textEditor.Mark(nPosition, nLength, tag);
      _textListEditor.Mark(nPosition, nLength, tag);
    }

    public void UnmarkAll(object tag)
    {
      _textEditor.UnmarkAll(tag);
      _textListEditor.UnmarkAll(tag);
    }

    /// <summary>
    /// Selecting switches to the view that owns the position. Through the Mode setter, this saves
    /// the view being left and reloads the view being shown before the selection is made.
    /// </summary>
    public void Select(long nPosition, int nLength)
    {
      if (Utilities.PositionBelongsToTextList(nPosition))
      {
        Mode = SwitchableTextListEnumerationEditorMode.Textlist;
        _textListEditor.Select(nPosition, nLength);
      }
      else
      {
        Mode = SwitchableTextListEnumerationEditorMode.Text;
        _textEditor.Select(nPosition, nLength);
      }
    }

    public void GetSelection(out long nPosition, out int nLength)
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          _textEditor.GetSelection(out nPosition, out nLength);
          break;
        case SwitchableTextListEnumerationEditorMode.Textlist:
          _textListEditor.GetSelection(out nPosition, out nLength);
          // The table's selection position goes through Utilities.SetTextListMarker before it is
          // returned. Select and UndoableReplace route by Utilities.PositionBelongsToTextList.
          Utilities.SetTextListMarker(ref nPosition);
          break;
        default:
          Debug.Fail("Unknown mode.");
          nPosition = -1;
          nLength = 0;
          break;
      }
    }

    public int ComparePositions(long nPosition1, long nPosition2)
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          return _textEditor.ComparePositions(nPosition1, nPosition2);
        case SwitchableTextListEnumerationEditorMode.Textlist:
          return _textListEditor.ComparePositions(nPosition1, nPosition2);
        default:
          Debug.Fail("Unknown mode.");
          return 0;
      }
    }
    #endregion

    #region IView Members
    public System.Windows.Forms.Control Control
    {
      get { return this; }
    }

    public System.Windows.Forms.Control[] Panes
    {
      get
      {
        switch (_mode)
        {
          case SwitchableTextListEnumerationEditorMode.Text:
            return new System.Windows.Forms.Control[] { _textEditor.Control };
          case SwitchableTextListEnumerationEditorMode.Textlist:
            return new System.Windows.Forms.Control[] { _textListEditor.Control };
          default:
            Debug.Fail("Unknown mode.");
            return null;
        }
      }
    }

    public string Caption
    {
      get
      {
        return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
      }
    }

    public string Description
    {
      get
      {
        return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
      }
    }

    public Icon SmallIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico"); }
    }

    public Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          return _textEditor.CanExecuteStandardCommand(commandGuid);
        case SwitchableTextListEnumerationEditorMode.Textlist:
          return _textListEditor.CanExecuteStandardCommand(commandGuid);
        default:
          Debug.Fail("Unknown mode.");
          return false;
      }
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          _textEditor.ExecuteStandardCommand(commandGuid);
          break;
        case SwitchableTextListEnumerationEditorMode.Textlist:
          _textListEditor.ExecuteStandardCommand(commandGuid);
          break;
        default:
          Debug.Fail("Unknown mode.");
          break;
      }
    }

    public DockingPosition DefaultDockingPosition
    {
      get
      {
        switch (_mode)
        {
          case SwitchableTextListEnumerationEditorMode.Text:
            return _textEditor.DefaultDockingPosition;
          case SwitchableTextListEnumerationEditorMode.Textlist:
            return _textListEditor.DefaultDockingPosition;
          default:
            Debug.Fail("Unknown mode.");
            return DockingPosition.Floating;
        }
      }
    }

    public DockingPosition PossibleDockingPositions
    {
      get
      {
        switch (_mode)
        {
          case SwitchableTextListEnumerationEditorMode.Text:
            return _textEditor.PossibleDockingPositions;
          case SwitchableTextListEnumerationEditorMode.Textlist:
            return _textListEditor.PossibleDockingPositions;
          default:
            Debug.Fail("Unknown mode.");
            return DockingPosition.Vertical | DockingPosition.Horizontal | DockingPosition.Floating;
        }
      }
    }
    #endregion // #region IView Members

    #region IEditor Members

    public int ProjectHandle
    {
      get { return _nProjectHandle; }
    }

    public Guid ObjectGuid
    {
      get { return _objectGuid; }
    }

    /// <summary>
    /// The cached meta object belongs to the previous object, so it is dropped before the child
    /// editors get the new one.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      _metaObject = null;
      _textEditor.SetObject(nProjectHandle, objectGuid);
      _textListEditor.SetObject(nProjectHandle, objectGuid);

      // Every object opens in the textual view. On the first call _objectSet is still false, so
      // this assignment neither saves nor reloads.
      Mode = SwitchableTextListEnumerationEditorMode.Text;

      _objectSet = true;
    }

    public void Reload()
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          // Dropping the cache makes the next GetObjectToRead fetch the object again.
          _metaObject = null;
          // The read-only state from before the reload is restored after it, so a reload never
          // changes it.
          bool bReadOnly = false;
          IIECTextEditor2 textEditor = _textEditor as IIECTextEditor2;
          if (textEditor != null)
            bReadOnly = textEditor.ReadOnly;

          _textEditor.Reload();

          if (textEditor != null)
            textEditor.ReadOnly = bReadOnly;
          break;
        case SwitchableTextListEnumerationEditorMode.Textlist:
          _textListEditor.Reload();
          break;
        default:
          Debug.Fail("Unknown mode.");
          break;
      }
    }

    public void Save(bool bCommit)
    {
      switch (_mode)
      {
        // After the text editor saves, a cached object that is open for modification is written
        // back through ObjectMgr.SetObject with this editor. Then the cache is cleared, so the
        // next read or modify fetches the object again.
        case SwitchableTextListEnumerationEditorMode.Text:         
          _textEditor.Save(bCommit);
          if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
          {
            APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this.Editor);
            _metaObject = null;
          }
          break;
        case SwitchableTextListEnumerationEditorMode.Textlist:
          _textListEditor.Save(bCommit);
          break;
        default:
          Debug.Fail("Unknown mode.");
          break;
      }
    }

    public IMetaObject GetObjectToRead()
    {
      switch (_mode)
      {
        // In textual mode the object is cached. The cache can also hold the object taken for
        // modification, and reads return that same instance until Save clears it.
        case SwitchableTextListEnumerationEditorMode.Text:
          if (_metaObject == null)
            _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
          return _metaObject;
        case SwitchableTextListEnumerationEditorMode.Textlist:
          return _textListEditor.GetObjectToRead();
        default:
          Debug.Fail("Unknown mode.");
          return null;
      }
    }

    public IMetaObject GetObjectToModify()
    {
      switch (_mode)
      {
        case SwitchableTextListEnumerationEditorMode.Text:
          // Any exception while getting the object yields null instead of propagating.
          try
          {
            IMetaObject metaObject = _metaObject ?? APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            // For a generated object, each protector may veto the edit by setting args.Exception.
            // The first veto returns null, and the remaining protectors are not asked.
            if (metaObject.Object is IGenerateableObject)
            {
              MetaObjectCancelEventArgs args = new MetaObjectCancelEventArgs(metaObject);
              foreach (IGeneratedObjectProtector generatedObjectProtector in APEnvironment.GeneratedObjectProtectors)
              {
                generatedObjectProtector.CheckPermissionToModify(_textEditor.Editor, args);
                if (args.Exception != null)
                  return null;
              }
            }
            // A cached object that is already open for modification is reused, so repeated calls
            // before Save share one object.
            if ((_metaObject != null) && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
              return _metaObject;

            // The object for modification stays cached until Save writes it back.
            _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            return _metaObject;
          }
          catch
          {
            return null;
          }
        case SwitchableTextListEnumerationEditorMode.Textlist:
          return _textListEditor.GetObjectToModify();
        default:
          Debug.Fail("Unknown mode.");
          return null;
      }
    }
    #endregion

    #region Event Handlers
    private void _textualButtonItem_Click(object sender, EventArgs e)
    {
      Mode = SwitchableTextListEnumerationEditorMode.Text;
    }

    private void _tabularButtonItem_Click(object sender, EventArgs e)
    {
      Mode = SwitchableTextListEnumerationEditorMode.Textlist;
    }
    #endregion

    #region Refactoring
    /// <summary>
    /// Gets the context type of the application using the <see cref="IRefactoringCommandContext"/>.
    /// </summary>
    /// <param name="signatureGuid">If the result is <see cref="RefactoringContextType.Variable"/> then the guid of the containt signature of the variable.</param>
    /// <param name="stDescription">Contains the description of the application state or <see langword="null"/> if the context is not <see cref="RefactoringContextType.Variable"/>.</param>
    /// <returns>Current refactoring context type.</returns>
    public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
    {
      // Refactoring is offered only in the textual view. The tabular view always reports None
      // with an empty guid and a null description.
      if (_mode == SwitchableTextListEnumerationEditorMode.Text)
      {
        signatureGuid = Guid.Empty;
        stDescription = null;

        long nPosition;
        int nLength;
        GetSelection(out nPosition, out nLength);

        IMetaObject metaObject = GetObjectToRead();
        if (metaObject == null)
          return RefactoringContextType.None;

        // GetContentString takes the position and length by ref, so the values split below are the
        // ones it leaves behind.
        string stContent = metaObject.Object.GetContentString(ref nPosition, ref nLength, true);
        // An empty selection is reported as None.
        if (string.IsNullOrEmpty(stContent))
          return RefactoringContextType.None;

        IPreCompileContext context;
        ISignature signature = APEnvironment.LanguageModelMgr.FindSignature(this.ObjectGuid, out context);

        long lngPosition;
        short iOrder;
        // Only the position part is compared with a variable's source position. The order part is
        // not used.
        PositionHelper.SplitPosition(nPosition, out lngPosition, out iOrder);

        List<IVariable> lstVariables = new List<IVariable>(signature.All);
        foreach (IVariable variable in lstVariables)
        {
          // Names are compared ignoring case. Variables are checked before the signature name, so
          // a variable with the object's name at that position is offered for renaming as a
          // variable.
          if (string.Equals(stContent, variable.OrgName, StringComparison.OrdinalIgnoreCase) && lngPosition == variable.SourcePosition.Position)
          {
            signatureGuid = this.ObjectGuid;
            stDescription = variable.OrgName;
            return RefactoringContextType.Variable;
          }
        }

        if (string.Equals(stContent, signature.OrgName, StringComparison.OrdinalIgnoreCase))
        {
          signatureGuid = this.ObjectGuid;
          stDescription = signature.OrgName;
          return RefactoringContextType.Signature;
        }

        return RefactoringContextType.None;
      }
      signatureGuid = Guid.Empty;
      stDescription = null;
      return RefactoringContextType.None;
    }


    #endregion

    #region Dispose

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Designer generated Code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwitchableTextListEnumerationEditor));
      this._toolBar = new System.Windows.Forms.ToolStrip();
      this._textualButtonItem = new System.Windows.Forms.ToolStripButton();
      this._tabularButtonItem = new System.Windows.Forms.ToolStripButton();
      this._panel = new System.Windows.Forms.Panel();
      this._toolBar.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources(this._toolBar, "_toolBar");
      this._toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._textualButtonItem,
            this._tabularButtonItem});
      this._toolBar.Name = "_toolBar";
      // 
      // _textualButtonItem
      // 
      this._textualButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._textualButtonItem, "_textualButtonItem");
      this._textualButtonItem.Name = "_textualButtonItem";
      this._textualButtonItem.Click += new System.EventHandler(this._textualButtonItem_Click);
      // 
      // _tabularButtonItem
      // 
      this._tabularButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this._tabularButtonItem, "_tabularButtonItem");
      this._tabularButtonItem.Name = "_tabularButtonItem";
      this._tabularButtonItem.Click += new System.EventHandler(this._tabularButtonItem_Click);
      // 
      // _panel
      // 
      resources.ApplyResources(this._panel, "_panel");
      this._panel.Name = "_panel";
      // 
      // SwitchableTextListEnumerationEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this._panel);
      this.Controls.Add(this._toolBar);
      this.Name = "SwitchableTextListEnumerationEditor";
      this._toolBar.ResumeLayout(false);
      this._toolBar.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region UI-component fields

    /// <summary>
    /// <see cref="IContainer">Container for userinterface components</see>.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The toolbar.
    /// </summary>
    private System.Windows.Forms.ToolStrip _toolBar;

    /// <summary>
    /// The Panel that contains either <see cref="IIECTextEditor"/>&#160;or <see cref="ITextListEditor"/>.
    /// </summary>
    /// <remarks>
    /// Both are <see cref="IView"/> containers. 
    /// They are created once-only in the constructor and registered here when needed.
    /// </remarks>
    private System.Windows.Forms.Panel _panel;

    /// <summary>
    /// The textual tool bar button.
    /// </summary>
    private ToolStripButton _textualButtonItem;

    /// <summary>
    /// The tabular tool bar button.
    /// </summary>
    private ToolStripButton _tabularButtonItem;
    #endregion
  }

  /// <summary>
  /// Factory for creating <see cref="IEditorView"/> instances that represent objects that are derived from <see cref="ITextListEnumerationObject"/> interface.
  /// This factory is registered at the <see cref="IEditorViewManager"/>.
  /// </summary>
  [TypeGuid("{AF6F099C-CA75-4125-A837-C45E43F92B98}")]
  public class SwitchableTextListEnumerationEditorFactory : IModelessEditorViewFactory
  {
    #region IEditorViewFactory Members

    /// <summary>
    /// Gets the description of the factory.
    /// </summary>
    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.TextList.Strings), "SwitchableTextListEnumerationEditorFactory_Description"); }
    }

    /// <summary>
    /// Returns <see cref="SmallIcon"/>.
    /// </summary>
    public Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    /// <summary>
    /// Gets the name of the factory.
    /// </summary>
    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.TextList.Strings), "SwitchableTextListEnumerationEditorFactory_Name"); }
    }


    /// <summary>
    /// The icon for the factory.
    /// </summary>
    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico");
      }
    }

    /// <summary>
    /// Gets if the factory accepts an object of the specified object type.
    /// </summary>
    /// <param name="objectType">Object type to check.</param>
    /// <param name="embeddedObjectTypes">Embedded Object types to check.</param>
    /// <returns>If the factory accepts an object of the specified object type.</returns>
    /// <remarks>This factory accepts object, which inherited from ITextListEnumerationObject.</remarks>
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      // Accepts only a text list enumeration with exactly one embedded type, and that type must be
      // a variable declaration object. A null or empty array is rejected.
      return
        typeof(ITextListEnumerationObject).IsAssignableFrom(objectType) &&
        embeddedObjectTypes != null &&
        embeddedObjectTypes.Length == 1 &&
        typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
    }

    /// <summary>
    /// Creates a new instance of <see cref="IEditorView"/> that represents an object of the specified object type.
    /// </summary>
    /// <returns>New instance of <see cref="IEditorView"/> that represents an object of the specified object type.</returns>
    public IEditorView Create()
    {
      return new SwitchableTextListEnumerationEditor();
    }

    #endregion

    #region TypeGuid

    /// <summary>
    /// Gets the type unique identifier of the object.
    /// </summary>
    public static Guid TypeGuid
    {
      // Read from this class's own TypeGuid attribute on every access.
      get { return ((TypeGuidAttribute)typeof(SwitchableTextListEnumerationEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
    }

    #endregion
  }

  /// <summary>
  /// Class for getting <see cref="ITextDocument"/> from the backend of the object.
  /// </summary>
  /// <remarks>
  /// Instances of this class are passed to member <see cref="IIECTextEditor.TextDocumentProvider"/> of the memberclass.
  /// </remarks>
  internal class TextListEnumerationTextDocumentProvider : ITextDocumentProvider
  {
    public ITextDocument GetTextDocument(IObject obj)
    {
      // Throws unless the object is a text list enumeration whose Interface is an
      // ITextVarDeclObject.
      if (obj is ITextListEnumerationObject)
      {
        ITextVarDeclObject textVarDeclObject =
          ((ITextListEnumerationObject)obj).Interface as ITextVarDeclObject;

        if (textVarDeclObject != null)
          return textVarDeclObject.TextDocument;
      }
      throw new ArgumentException("Wrong type.");
    }
  }

  /// <summary>
  /// Class for getting <see cref="ITextListObject"/> from the object.
  /// </summary>
  /// <remarks>
  /// Instances of this class are passed to <see cref="ITextListEditor"/> realization <see cref="TextListEditor"/> for parsing.
  /// </remarks>
  internal class TextListEnumerationTextListObjectProvider : ITextListObjectProvider
  {
    public ITextListObject GetTextListObject(IObject obj)
    {
      // Any object that is not a text list enumeration gets an ArgumentException.
      if (obj is ITextListEnumerationObject)
        return ((ITextListEnumerationObject)obj).TextListObject;

      throw new ArgumentException("Wrong type.");
    }
  }
}
