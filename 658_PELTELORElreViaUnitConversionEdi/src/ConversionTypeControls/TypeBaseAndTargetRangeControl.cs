#region Using Directives

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.UnitConversionEditor.Common;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
  /// <summary>
  /// UserControl displayed in the General Settings area of the Unit Conversion Editor
  /// for configuring a Unit Conversion of Type "Base and Target Range".
  /// </summary>
  public class TypeBaseAndTargetRangeControl : UserControl
  {
    #region Private fields

    //
    // Controls
    //
    private System.ComponentModel.IContainer components;
    private Label label1;
    private Label label2;
    private Label label3;
    private Label label4;
    private SingleLineIECTextEditorControl _BaseStart;
    private SingleLineIECTextEditorControl _BaseEnd;
    private SingleLineIECTextEditorControl _TargetStart;
    private SingleLineIECTextEditorControl _TargetEnd;
    //
    // Other
    // 
    private IConversionTypeControlHost _Hosteditor;
    private bool _bDuringLoad;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructs a control instance.
    /// </summary>
    /// <param name="Hosteditor">Unit Conversion Editor, which instantiated this UserControl.</param>
    public TypeBaseAndTargetRangeControl(IConversionTypeControlHost Hosteditor)
    {
      InitializeComponent();
      // The host is stored after InitializeComponent. HandleTextChanged casts it to
      // UnitConversionEditor to read the selected nodes and the conversion object.
      _Hosteditor = Hosteditor;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Initializes the Intellisense functionality of the text editor controls of this instance
    /// </summary>
    /// <param name="iProjectHandle">Handle of project which contains
    /// expressions referenced by this  instance</param>
    /// <param name="applObjectGuid">GUID of the application object, which contains
    /// expressions referenced by this instance</param>
    /// <remarks>
    /// The project handle and the application object GUID are needed for
    /// building the context for the Intellisense functionality of the
    /// controls of this instance. This method can be used at any time
    /// after InitializeComponent() was called for the first time.
    /// </remarks>
    internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid)
    {
      // All four editors get the same numeric limit-expression input help and IntelliSense with
      // the same project and application object context.
      _BaseStart.InitializeIntellisense(iProjectHandle, applObjectGuid,
        InputAssistantHelper.NumericLimitExpressionInputAssistant,
        InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);
      _BaseEnd.InitializeIntellisense(iProjectHandle, applObjectGuid,
        InputAssistantHelper.NumericLimitExpressionInputAssistant,
        InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);
      _TargetStart.InitializeIntellisense(iProjectHandle, applObjectGuid,
        InputAssistantHelper.NumericLimitExpressionInputAssistant,
        InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);
      _TargetEnd.InitializeIntellisense(iProjectHandle, applObjectGuid,
        InputAssistantHelper.NumericLimitExpressionInputAssistant,
        InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);

      // attach the event handler after text editor was initialized with intellisense
      _BaseStart.AttachEventHandler(new EventHandler(_BaseStart_TextChanged));
      _BaseEnd.AttachEventHandler(new EventHandler(_BaseEnd_TextChanged));
      _TargetStart.AttachEventHandler(new EventHandler(_TargetStart_TextChanged));
      _TargetEnd.AttachEventHandler(new EventHandler(_TargetEnd_TextChanged));
    }


    /// <summary>
    /// Sets the focus to the Base Start text editor, referencing the Start of the Base Range.
    /// </summary>
    internal void SetFocusToBaseStart()
    {
      this._BaseStart.Focus();
    }

    /// <summary>
    /// Selects the specified text portion in the Base Start text editor, referencing the Start
    /// of the Base Range.
    /// </summary>
    internal void SelectBaseStart(int nPositionOffset, int nLength)
    {
      this._BaseStart.Select(nPositionOffset, nLength);
    }

    /// <summary>
    /// Sets the focus to the Base End text editor, referencing the End of the Base Range.
    /// </summary>
    internal void SetFocusToBaseEnd()
    {
      this._BaseEnd.Focus();
    }

    /// <summary>
    /// Selects the specified text portion in the Base End text editor, referencing the End
    /// of the Base Range.
    /// </summary>
    internal void SelectBaseEnd(int nPositionOffset, int nLength)
    {
      this._BaseEnd.Select(nPositionOffset, nLength);
    }

    /// <summary>
    /// Sets the focus to the Target Start text editor, referencing the Start of the Target Range.
    /// </summary>
    internal void SetFocusToTargetStart()
    {
      this._TargetStart.Focus();
    }

    /// <summary>
    /// Selects the specified text portion in the Target Start text editor, referencing the Start
    /// of the Target Range.
    /// </summary>
    internal void SelectTargetStart(int nPositionOffset, int nLength)
    {
      this._TargetStart.Select(nPositionOffset, nLength);
    }

    /// <summary>
    /// Sets the focus to the Target End text editor, referencing the End of the Target Range.
    /// </summary>
    internal void SetFocusToTargetEnd()
    {
      this._TargetEnd.Focus();
    }

    /// <summary>
    /// Selects the specified text portion in the Target End text editor, referencing the End
    /// of the Target Range.
    /// </summary>
    internal void SelectTargetEnd(int nPositionOffset, int nLength)
    {
      this._TargetEnd.Select(nPositionOffset, nLength);
    }

    /// <summary>
    /// Returns an index, indicating which text editor currently owns the input focus.
    /// </summary>
    /// <returns>
    /// 1 - Base Start
    /// 2 - Base End
    /// 3 - Target Start
    /// 4 - Target End
    /// -1 - none of them
    /// </returns>
    internal int GetSelection()
    {
      // The editors are checked in a fixed order and the first focused one wins. The result is -1
      // when none of them has the focus, for example while another control is focused.
      if (_BaseStart.Focused == true)
        return 1;

      if (_BaseEnd.Focused == true)
        return 2;

      if (_TargetStart.Focused == true)
        return 3;

      if (_TargetEnd.Focused == true)
        return 4;

      return -1;
    }

    /// <summary>
    /// Gets the position and length of the selected text in Base Start text editor.
    /// </summary>
    /// <param name="nLength">length of the selected text</param>
    /// <param name="nOffset">position of the first character of the selected text.</param>
    public void GetBaseStartPositionOffset(out int nLength, out int nOffset)
    {
      nLength = _BaseStart.SelectionLength;
      nOffset = _BaseStart.SelectionStart;
    }

    /// <summary>
    /// Gets the position and length of the selected text in Base End text editor.
    /// </summary>
    /// <param name="nLength">length of the selected text</param>
    /// <param name="nOffset">position of the first character of the selected text.</param>
    public void GetBaseEndPositionOffset(out int nLength, out int nOffset)
    {
      nLength = _BaseEnd.SelectionLength;
      nOffset = _BaseEnd.SelectionStart;
    }

    /// <summary>
    /// Gets the position and length of the selected text in Target Start text editor.
    /// </summary>
    /// <param name="nLength">length of the selected text</param>
    /// <param name="nOffset">position of the first character of the selected text.</param>
    public void GetTargetStartPositionOffset(out int nLength, out int nOffset)
    {
      nLength = _TargetStart.SelectionLength;
      nOffset = _TargetStart.SelectionStart;
    }

    /// <summary>
    /// Gets the position and length of the selected text in Target End text editor.
    /// </summary>
    /// <param name="nLength">length of the selected text</param>
    /// <param name="nOffset">position of the first character of the selected text.</param>
    public void GetTargetEndPositionOffset(out int nLength, out int nOffset)
    {
      nLength = _TargetEnd.SelectionLength;
      nOffset = _TargetEnd.SelectionStart;
    }

    #endregion

    #region Event handlers

    private void _BaseStart_TextChanged(object sender, System.EventArgs e)
    {
      HandleTextChanged();
    }


    private void _BaseEnd_TextChanged(object sender, System.EventArgs e)
    {
      HandleTextChanged();
    }

    private void _TargetStart_TextChanged(object sender, System.EventArgs e)
    {
      HandleTextChanged();
    }

    private void _TargetEnd_TextChanged(object sender, System.EventArgs e)
    {
      HandleTextChanged();
    }

    private void HandleTextChanged()
    {
      // Text set while the load flag is true, whether from DuringLoad or from the
      // ...ValExpressionChanged methods, is taken as display only and never becomes an undo
      // action. Without this guard, restoring old values below would re-enter this method.
      if (!_bDuringLoad)
      {
        ConversionTableNode ctNode = null;
        UnitConversionEditor ucEditor = _Hosteditor as UnitConversionEditor;
        ConversionTableNode[] arrNodes = ucEditor.SelectedNodes;
        if (arrNodes != null && arrNodes.Length > 0)
        {
          // Only the first selected node is edited, even when several nodes are selected.
          ctNode = arrNodes[0];
          if (ctNode != null)
          {
            // Precondition: the selected conversion's type must be a TypeBaseAndTargetRangeObject,
            // otherwise the cast throws InvalidCastException.
            TypeBaseAndTargetRangeObject oldOvr = (TypeBaseAndTargetRangeObject)ctNode.Conversion.ConversionType;
            // The clone takes all four values from the editors, not just the one that changed, so
            // the undo action holds a complete old and new state. The old object itself stays
            // unchanged for undo.
            TypeBaseAndTargetRangeObject newInitOvr = (TypeBaseAndTargetRangeObject)oldOvr.Clone();
            newInitOvr.BaseStart = _BaseStart.Text;
            newInitOvr.BaseEnd = _BaseEnd.Text;
            newInitOvr.TargetStart = _TargetStart.Text;
            newInitOvr.TargetEnd = _TargetEnd.Text;
            IUnitConversionObject oUnitConversionObject = ucEditor.GetConversionObject(false);
            if (oUnitConversionObject != null)
            {
              // The undo action is only created while the conversion is still found by name in the
              // conversion object.
              if (oUnitConversionObject.GetConversion(ctNode.Conversion.ConversionName) != null)
              {
                // The host executes the action; returning here skips the restore of the old values
                // below.
                IUndoableAction undoAction = new TypeControlUndoAction(ctNode, oldOvr, newInitOvr, _Hosteditor);
                _Hosteditor.ExecuteUndoAction(undoAction);
                return;
              }
              // the conversion is not part of the object: show the previous values again
              BaseStartValExpressionChanged(oldOvr.BaseStart);
              BaseEndValExpressionChanged(oldOvr.BaseEnd);
              TargetStartValExpressionChanged(oldOvr.TargetStart);
              TargetEndValExpressionChanged(oldOvr.TargetEnd);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the contents of the BaseStart text editor 
    /// (specifies the Start of the Base Range).
    /// </summary>
    public string BaseStart
    {
      get
      {
        if (_BaseStart != null)
        {
          return _BaseStart.Text;
        }
        // Null is only returned when the editor field itself is null.
        return null;
      }

      set
      {
        // Null is stored as an empty string, so after setting null the getter returns "" rather
        // than null. This setter does not set the load flag; callers filling the editors should
        // set DuringLoad first.
        string text = (value == null ? string.Empty : value);
        if (_BaseStart != null)
        {
          _BaseStart.Text = text;
        }
      }
    }

    /// <summary>
    /// Gets or sets the contents of the BaseEnd text editor 
    /// (specifies the End of the Base Range).
    /// </summary>
    public string BaseEnd
    {
      get
      {
        if (_BaseEnd != null)
        {
          return _BaseEnd.Text;
        }
        return null;
      }

      set
      {
        // Null becomes an empty string; the load flag is not touched here.
        string text = (value == null ? string.Empty : value);
        if (_BaseEnd != null)
        {
          _BaseEnd.Text = text;
        }
      }
    }

    /// <summary>
    /// Gets or sets the contents of the TargetStart text editor 
    /// (specifies the Start of the Target Range).
    /// </summary>
    public string TargetStart
    {
      get
      {
        if (_TargetStart != null)
        {
          return _TargetStart.Text;
        }
        return null;
      }

      set
      {
        // Null becomes an empty string; the load flag is not touched here.
        string text = (value == null ? string.Empty : value);
        if (_TargetStart != null)
        {
          _TargetStart.Text = text;
        }
      }
    }

    /// <summary>
    /// Gets or sets the contents of the TargetEnd text editor 
    /// (specifies the End of the Target Range).
    /// </summary>
    public string TargetEnd
    {
      get
      {
        if (_TargetEnd != null)
        {
          return _TargetEnd.Text;
        }
        return null;
      }

      set
      {
        // Null becomes an empty string; the load flag is not touched here.
        string text = (value == null ? string.Empty : value);
        if (_TargetEnd != null)
        {
          _TargetEnd.Text = text;
        }
      }
    }

    /// <summary>
    /// Sets flag value for DuringLoad
    /// </summary>
    public bool DuringLoad
    {
      set
      {
        // While true, every text change in the four editors is ignored by HandleTextChanged. The
        // ...ValExpressionChanged methods reset this flag to false when they finish.
        _bDuringLoad = value;
      }
    }

    /// <summary>
    /// Expression for the start value of the base range
    /// </summary>
    /// <param name="stExpression">New expression for the base start editor</param>
    internal void BaseStartValExpressionChanged(string stExpression)
    {
      // The flag is reset to false in finally rather than to its earlier value. Calling this
      // inside a DuringLoad section therefore ends that suppression early. Unlike the BaseStart
      // property, null is passed on as is.
      _bDuringLoad = true;
      try
      {
        _BaseStart.Text = stExpression;
      }
      finally
      {
        _bDuringLoad = false;
      }
    }

    /// <summary>
    /// Expression for the end value of the base range
    /// </summary>
    /// <param name="stExpression">New expression for the base end editor</param>
    internal void BaseEndValExpressionChanged(string stExpression)
    {
      // Same rule as BaseStartValExpressionChanged: the flag is false afterwards even if it was
      // true before.
      _bDuringLoad = true;
      try
      {
        _BaseEnd.Text = stExpression;
      }
      finally
      {
        _bDuringLoad = false;
      }
    }

    /// <summary>
    /// Expression for the start value of the target range
    /// </summary>
    /// <param name="stExpression">New expression for the target start editor</param>
    internal void TargetStartValExpressionChanged(string stExpression)
    {
      // Same rule as BaseStartValExpressionChanged: the flag is false afterwards even if it was
      // true before.
      _bDuringLoad = true;
      try
      {
        _TargetStart.Text = stExpression;
      }
      finally
      {
        _bDuringLoad = false;
      }
    }

    /// <summary>
    /// Expression for the end value of the target range
    /// </summary>
    /// <param name="stExpression">New expression for the target end editor</param>
    internal void TargetEndValExpressionChanged(string stExpression)
    {
      // Same rule as BaseStartValExpressionChanged: the flag is false afterwards even if it was
      // true before.
      _bDuringLoad = true;
      try
      {
        _TargetEnd.Text = stExpression;
      }
      finally
      {
        _bDuringLoad = false;
      }
    }

    #endregion
	
	
    #region Component Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeBaseAndTargetRangeControl));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this._BaseStart = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
      this._BaseEnd = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
      this._TargetStart = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
      this._TargetEnd = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // _BaseStart
      // 
      resources.ApplyResources(this._BaseStart, "_BaseStart");
      this._BaseStart.Name = "_BaseStart";
      // 
      // _BaseEnd
      // 
      resources.ApplyResources(this._BaseEnd, "_BaseEnd");
      this._BaseEnd.Name = "_BaseEnd";
      // 
      // _TargetStart
      // 
      resources.ApplyResources(this._TargetStart, "_TargetStart");
      this._TargetStart.Name = "_TargetStart";
      // 
      // _TargetEnd
      // 
      resources.ApplyResources(this._TargetEnd, "_TargetEnd");
      this._TargetEnd.Name = "_TargetEnd";
      // 
      // TypeBaseAndTargetRangeControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._TargetEnd);
      this.Controls.Add(this._TargetStart);
      this.Controls.Add(this._BaseEnd);
      this.Controls.Add(this._BaseStart);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Name = "TypeBaseAndTargetRangeControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
