/*
 * Combines two diff views of one GVL object into a single embedded diff control: a text diff of
 * the declarations, built by the IEC embedded viewer with a GVL text document provider, and a
 * generic tree diff of the object's properties, fed by GVLMetaDataProvider. Initialize must run
 * before any other member, since nearly every member dereferences the two viewers it creates.
 * UpdateContents refreshes both viewers and puts them into the split container only when the
 * property view reports differences; otherwise both controls sit directly on this control and the
 * split container is hidden. Navigation and accept commands go to whichever view last took focus,
 * counts and dirty checks combine both, and conflict commands go to the text view alone.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.GVLObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLEditor
{
  [TypeGuid("{15E4CA92-027A-4fba-A7FF-B7BD6B449766}")]
  public partial class GVLEmbeddedDiffViewer : System.Windows.Forms.UserControl, IEmbeddedDiffViewer2, IEmbeddedDiffViewerWithConflictResolution
  {
    /// <summary>
    /// Property tree diff, created in InitializeMetaDataDiffViewer; its visibility decides the
    /// layout chosen in UpdateContents.
    /// </summary>
    private IDiffGenericViewer _metaDataDiffViewer;
    /// <summary>
    /// Declaration text diff; it is also the only target of property-accept and conflict-resolution
    /// commands.
    /// </summary>
    private IEmbeddedDiffViewer2 _interfaceDiffViewer;
    /// <summary>
    /// Content provider that supplies the left and right property trees to _metaDataDiffViewer.
    /// </summary>
    private GVLMetaDataProvider _metaDataModel;

    private string _stLeftLabel;
    private string _stRightLabel;
    /// <summary>
    /// True when focus last entered the property view; set by the two Enter handlers and reset when
    /// UpdateContents hides that view. CurrentDiffViewer reads it to pick the target of commands.
    /// </summary>
    private bool _bMetaDataActive;
    /// <summary>
    /// Static, so one provider instance is passed to every text viewer this class creates.
    /// </summary>
    private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new GVLTextDocumentProvider();
    public GVLEmbeddedDiffViewer()
      : base()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Keeps the labels for LeftLabel and RightLabel, then builds the text view before the property
    /// view. Neither embedded control is added to this control here; that happens only in
    /// UpdateContents.
    /// </summary>
    public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      _stLeftLabel = stLeftLabel;
      _stRightLabel = stRightLabel;
      InitializeInterfaceDiffViewer(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
      InitializeMetaDataDiffViewer(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
    }
    /// <summary>
    /// Both property trees are built once, in the provider's constructor. The control is docked to
    /// fill whichever parent UpdateContents gives it, and its Enter event makes it the command
    /// target.
    /// </summary>
    private void InitializeMetaDataDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      _metaDataModel = new GVLMetaDataProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
      _metaDataDiffViewer = APEnvironment.CreateGenericDiffView();
      _metaDataDiffViewer.Initialize(_metaDataModel, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

      _metaDataDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
      _metaDataDiffViewer.EmbeddedControl.Enter += new EventHandler(OnMetaDataDiffViewerEnter);
    }
    /// <summary>
    /// Focus entering the property view makes it the target of navigation and accept commands.
    /// </summary>
    private void OnMetaDataDiffViewerEnter(object sender, EventArgs e)
    {
      _bMetaDataActive = true;
    }

    private void InitializeInterfaceDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      // The text view is created with the GVL text document provider, then held as
      // IEmbeddedDiffViewer2 so this class can drive it through the interface it implements
      // itself.
      IIECEmbeddedDiffViewer iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();

      ((IIECEmbeddedDiffViewer)iecDiffViewer).Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
      _interfaceDiffViewer = (IEmbeddedDiffViewer2)iecDiffViewer;
      System.Diagnostics.Debug.Assert(_interfaceDiffViewer != null);
      _interfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
      _interfaceDiffViewer.EmbeddedControl.Enter += new EventHandler(OnInterfaceDiffViewerEnter);
    }

    private void OnInterfaceDiffViewerEnter(object sender, EventArgs e)
    {
      _bMetaDataActive = false;
    }

    /// <summary>
    /// Both viewers are refreshed first because the property view's visibility is computed from its
    /// counts after the refresh. Example: 0 additions, 0 deletions, 1 change shows the split
    /// container with the property view in Panel1 and the text view in Panel2; all three zero hides
    /// the split and places both controls directly on this control.
    /// </summary>
    public void UpdateContents(bool bOpposeChanges)
    {
      _interfaceDiffViewer.UpdateContents(bOpposeChanges);
      _metaDataDiffViewer.UpdateContents(bOpposeChanges);
      _metaDataDiffViewer.EmbeddedControl.Visible = _metaDataDiffViewer.AdditionsCount > 0 || _metaDataDiffViewer.DeletionsCount > 0 || _metaDataDiffViewer.ChangesCount > 0;
      if (_metaDataDiffViewer.EmbeddedControl.Visible)
      {
        // Detaches both controls from this control, in case an earlier call had placed them here,
        // before they go into the panels.
        Controls.Remove(_metaDataDiffViewer.EmbeddedControl);
        Controls.Remove(_interfaceDiffViewer.EmbeddedControl);
        _splitContainer.Visible = true;
        _splitContainer.Panel1.Controls.Add(_metaDataDiffViewer.EmbeddedControl);
        _splitContainer.Panel2.Controls.Add(_interfaceDiffViewer.EmbeddedControl);
      }
      else
      {
        // Takes the controls out of the panels and hides the split. Clearing _bMetaDataActive
        // sends commands back to the text view.
        _splitContainer.Panel1.Controls.Remove(_metaDataDiffViewer.EmbeddedControl);
        _splitContainer.Panel2.Controls.Remove(_interfaceDiffViewer.EmbeddedControl);
        _splitContainer.Visible = false;
        Controls.Add(_metaDataDiffViewer.EmbeddedControl);
        Controls.Add(_interfaceDiffViewer.EmbeddedControl);
        _bMetaDataActive = false;
      }
    }

    /// <summary>
    /// Commits or discards in both viewers, the text view first.
    /// </summary>
    public void Finish(bool bCommit)
    {
      _interfaceDiffViewer.Finish(bCommit);
      _metaDataDiffViewer.Finish(bCommit);
    }

    /// <summary>
    /// This control itself, which hosts both views.
    /// </summary>
    public Control EmbeddedControl
    {
      get { return this; }
    }

    public Control[] Panes
    {
      get { return null; }
    }

    /// <summary>
    /// Falls back to the text view when the property view is hidden, even if it last had focus.
    /// Example: _bMetaDataActive true but the property control not visible gives
    /// _interfaceDiffViewer.
    /// </summary>
    private IEmbeddedDiffViewer2 CurrentDiffViewer
    {
      get { return _bMetaDataActive && _metaDataDiffViewer.EmbeddedControl.Visible ? _metaDataDiffViewer : _interfaceDiffViewer; }
    }
    public bool CanNextDiff
    {
      get { return CurrentDiffViewer.CanNextDiff; }
    }
    public void NextDiff()
    {
      CurrentDiffViewer.NextDiff();
    }
    public bool CanPreviousDiff
    {
      get { return CurrentDiffViewer.CanPreviousDiff; }
    }
    public void PreviousDiff()
    {
      CurrentDiffViewer.PreviousDiff();
    }
    public bool CanAcceptBlock
    {
      get { return CurrentDiffViewer.CanAcceptBlock; }
    }
    public void AcceptBlock()
    {
      CurrentDiffViewer.AcceptBlock();
    }
    public bool CanAcceptSingle
    {
      get { return CurrentDiffViewer.CanAcceptSingle; }
    }
    public void AcceptSingle()
    {
      CurrentDiffViewer.AcceptSingle();
    }
    /// <summary>
    /// Accepting properties is handled by the text view alone; the property view is never asked.
    /// </summary>
    public bool CanAcceptProperties
    {
      get { return _interfaceDiffViewer.CanAcceptProperties; }
    }
    public void AcceptProperties()
    {
      _interfaceDiffViewer.AcceptProperties();
    }
    /// <summary>
    /// True if either view can oppose changes.
    /// </summary>
    public bool CanOpposeChanges
    {
      get { return _interfaceDiffViewer.CanOpposeChanges || _metaDataDiffViewer.CanOpposeChanges; }
    }

    public string LeftLabel
    {
      get { return _stLeftLabel; }
    }

    public string RightLabel
    {
      get { return _stRightLabel; }
    }

    public bool CanHandleIgnoreWhitespace
    {
      get { return _interfaceDiffViewer.CanHandleIgnoreWhitespace || _metaDataDiffViewer.CanHandleIgnoreWhitespace; }
    }

    public bool CanHandleIgnoreComments
    {
      get { return _interfaceDiffViewer.CanHandleIgnoreComments || _metaDataDiffViewer.CanHandleIgnoreWhitespace; }
    }

    public bool CanHandleIgnoreProperties
    {
      get { return _interfaceDiffViewer.CanHandleIgnoreProperties || _metaDataDiffViewer.CanHandleIgnoreWhitespace; }
    }

    /// <summary>
    /// Sums both viewers. After UpdateContents a hidden property view adds zero, because it is
    /// hidden only when all three of its counts are zero.
    /// </summary>
    public int AdditionsCount
    {
      get { return _interfaceDiffViewer.AdditionsCount + _metaDataDiffViewer.AdditionsCount; }
    }

    public int DeletionsCount
    {
      get { return _interfaceDiffViewer.DeletionsCount + _metaDataDiffViewer.DeletionsCount; }
    }

    public int ChangesCount
    {
      get { return _interfaceDiffViewer.ChangesCount + _metaDataDiffViewer.ChangesCount; }
    }

    /// <summary>
    /// Dirty if either view is.
    /// </summary>
    public bool IsDirty()
    {
      return _interfaceDiffViewer.IsDirty() || _metaDataDiffViewer.IsDirty();
    }

    /// <summary>
    /// Applies the same accept state to every difference in both views.
    /// </summary>
    public void SetAllAcceptStates(AcceptState acceptState)
    {
      _interfaceDiffViewer.SetAllAcceptStates(acceptState);
      _metaDataDiffViewer.SetAllAcceptStates(acceptState);
    }

    public AcceptState? CurrentAcceptState
    {
      get { return CurrentDiffViewer.CurrentAcceptState; }
    }
    public DiffState? CurrentDiffState
    {
      get { return CurrentDiffViewer.CurrentDiffState; }
    }

    /// <summary>
    /// The property view counts only while it is visible; when it is hidden it had no differences
    /// at the last UpdateContents.
    /// </summary>
    public bool IsEverythingAccepted()
    {
      return _interfaceDiffViewer.IsEverythingAccepted() &&
        (!_metaDataDiffViewer.EmbeddedControl.Visible || _metaDataDiffViewer.IsEverythingAccepted());
    }

    public void SetBlockAcceptState(AcceptState state)
    {
      CurrentDiffViewer.SetBlockAcceptState(state);
    }

    public void SetSingleAcceptState(AcceptState state)
    {
      CurrentDiffViewer.SetSingleAcceptState(state);
    }
    /// <summary>
    /// Bitwise union of both viewers' current modes, treated as flags.
    /// </summary>
    public DiffDisplayMode CurrentDisplayMode
    {
      get { return _interfaceDiffViewer.CurrentDisplayMode | _metaDataDiffViewer.CurrentDisplayMode; }
    }

    /// <summary>
    /// With the property view missing or hidden, only the text view's modes are offered. Otherwise
    /// the text view's modes are combined with the property view's current mode, and NumericFormat
    /// is removed.
    /// </summary>
    public DiffDisplayMode SupportedDisplayModes
    {
      get
      {
        if (_metaDataDiffViewer == null || !_metaDataDiffViewer.EmbeddedControl.Visible)
          return _interfaceDiffViewer.SupportedDisplayModes;
        else
          return (_interfaceDiffViewer.SupportedDisplayModes | _metaDataDiffViewer.CurrentDisplayMode) & ~DiffDisplayMode.NumericFormat;
      }
    }

    /// <summary>
    /// Both viewers receive the same mode.
    /// </summary>
    public void SetDisplayMode(DiffDisplayMode mode)
    {
      _interfaceDiffViewer.SetDisplayMode(mode);
      _metaDataDiffViewer.SetDisplayMode(mode);
    }

    /// <summary>
    /// Null if either view returns null, otherwise the sum. Example: 3 and 2 give 5; 3 and null
    /// give null.
    /// </summary>
    public int? GetAcceptionCount(DiffState state)
    {
      int? nIntf = _interfaceDiffViewer.GetAcceptionCount(state);
      int? nMetaData = _metaDataDiffViewer.GetAcceptionCount(state);
      return !nIntf.HasValue || !nMetaData.HasValue ? null : new int?(nIntf.Value + nMetaData.Value);
    }
    /// <summary>
    /// Every conflict member asks only the text view. If it does not implement the conflict
    /// interface, each Can property returns false and each action does nothing; the property view
    /// is never consulted.
    /// </summary>
    public bool CanNextConflict
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanNextConflict;
      }
    }

    public bool CanPreviousConflict
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanPreviousConflict;
      }
    }

    public void NextConflict()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.NextConflict();
    }

    public void PreviousConflict()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.PreviousConflict();
    }

    public bool CanUseLeft
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseLeft;
      }
    }

    public void UseLeft()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseLeft();
    }

    public bool CanUseLeftBlock
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseLeftBlock;
      }
    }

    public void UseLeftBlock()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseLeftBlock();
    }

    public bool CanUseRight
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseRight;
      }
    }

    public void UseRight()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseRight();
    }

    public bool CanUseRightBlock
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseRightBlock;
      }
    }

    public void UseRightBlock()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseRightBlock();
    }

    public bool CanUseLeftBeforeRightBlock
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseLeftBeforeRightBlock;
      }
    }

    public void UseLeftBeforeRightBlock()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseLeftBeforeRightBlock();
    }

    public bool CanUseRightBeforeLeftBlock
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.CanUseRightBeforeLeftBlock;
      }
    }

    public void UseRightBeforeLeftBlock()
    {
      IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
      if (diffViewer != null)
        diffViewer.UseRightBeforeLeftBlock();
    }

    /// <summary>
    /// Follows the same rule: false unless the text view supports conflict resolution and requests
    /// modification.
    /// </summary>
    public bool RequestsModification
    {
      get
      {
        IEmbeddedDiffViewerWithConflictResolution diffViewer = _interfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
        return diffViewer != null && diffViewer.RequestsModification;
      }
    }
  }
}
