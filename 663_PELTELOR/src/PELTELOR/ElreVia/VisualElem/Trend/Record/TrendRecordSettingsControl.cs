/*
 * Provides the settings editor for trend recording. It switches between interval-based and
 * task-based sampling, edits storage limits, and edits the record condition and slowdown-factor
 * expressions. The model pushes values in through the many Show/Changed listener methods. Each of
 * those sets _bFromController around its writes so the control's own event handlers stay silent
 * and nothing echoes back. User edits go the other way: the handlers forward raw text or
 * selections to ControlViewListener, mostly cast to ITrendRecordSettingsControlViewListener, which
 * validates them and answers through ShowError, ShowWarning and the Show methods. The expression
 * editors exist only after InitializeRecordConditionSelection and InitializeMeasureSlowdownFactor
 * have run.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Record;
using EditorPosition = PELTELOR.ElreVia.VisualElem.Trace.Record.EditorPosition;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trend.Record
{
  public class TrendRecordSettingsControl : BaseClassRecordSettingsControl,
                                            ITrendRecordSettingsControlModelListener
  {
    private ISingleLineIECTextEditor3 _editorSlowdownFactor;   
    private IContainer components = null;
    private System.Windows.Forms.Label _TaskLabel;
    private IconComboBox _cmbTask;
    private System.Windows.Forms.ToolTip m_tt;
    private System.Windows.Forms.Panel _panelRecordCondition;
    private System.Windows.Forms.ComboBox _comboBoxResolution;
    private System.Windows.Forms.Label _labelResolution;
    private ErrorProvider _errorProvider;
    private System.Windows.Forms.GroupBox _groupBoxRecordSettings;
    private System.Windows.Forms.Button _btLaunchInputAssistantRecordCondition;
    private System.Windows.Forms.Label _labelRecordCondition;
    private System.Windows.Forms.RadioButton _radioTask;
    private System.Windows.Forms.RadioButton _radioInterval;
    private System.Windows.Forms.GroupBox _groupBoxInterval;
    private System.Windows.Forms.ComboBox _cmbIntervalUnit;
    private System.Windows.Forms.TextBox _textBoxInterval;
    private System.Windows.Forms.Label _lbTimeInterval;
    private System.Windows.Forms.Label _lblStoreEveryNMilliseconds;
    
    private System.Windows.Forms.GroupBox _gbLimit;
    private System.Windows.Forms.RadioButton _rbNoLimit;
    private System.Windows.Forms.ComboBox _cmbUnit;
    private System.Windows.Forms.NumericUpDown _nudStorageSize;
    private System.Windows.Forms.NumericUpDown _nudMaxRecordCount;
    private System.Windows.Forms.RadioButton _rbStorageSize;
    private System.Windows.Forms.RadioButton _rbMaxRecordCount;
    private System.Windows.Forms.Label _lbMaxCountVariables;
    private System.Windows.Forms.TextBox _tbMaxCountVariables;
    private System.Windows.Forms.TextBox _tbStoreEveryNMilliseconds;
    private System.Windows.Forms.GroupBox _gbTaskSetting;
    private System.Windows.Forms.GroupBox _groupBoxStorage;

    
    private System.Windows.Forms.Label _labelTaskPriority;
    private System.Windows.Forms.GroupBox _gbCommon;

    private System.Windows.Forms.Label m_lbTimeBetweenSamples;
    private System.Windows.Forms.Label m_lbMilliseconds;
    private System.Windows.Forms.Label m_lbEveryNth;
    private Trend.Advanced.EditableIntegerComboBox m_cmbEveryNth;
    private VisualElem.Trace.Common.IntegerTextBox m_tbAdditionalMilliseconds;
    private System.Windows.Forms.Label m_lbAdditionalMilliseconds;
    private System.Windows.Forms.GroupBox _groupBoxAdvanced;
    private System.Windows.Forms.TextBox _tbTaskPriority;    
    private System.Windows.Forms.Panel _panelCommon;
    private System.Windows.Forms.Panel _panelInterval;
    private System.Windows.Forms.Panel _panelTask;
    private System.Windows.Forms.Label _iconLabel;

    private ErrorProvider _warningProvider;
    private Button _btnMeasureSlowdownFactor;
    private Panel _panelMeasureSlowdownFactor;
    private Label label1;
    private Label _lbMaxRecordCountFileSize;

    #region construction

    /// <summary>
    /// When bModal is true the whole control tree is passed through the DPI adapter after the
    /// designer has built it, so scaling applies to the finished layout.
    /// </summary>
    public TrendRecordSettingsControl(bool bModal)
      : base()
    {
      this.InitializeComponent();
      if (bModal)
      {
        APEnvironment.DpiAdapter.AdaptControl(this);
      }

      // The interval panel is stacked on exactly the same spot as the task panel.
      // ShowIntervalSettings then makes only one of the two visible, so they share one slot in the
      // group box.
      _panelInterval.Location = _panelTask.Location;
    }

    #endregion construction

    #region methods of ITrendRecordSettingsControlModelListener

    /// <summary>
    /// Toggles both radio buttons and both panels, then moves _panelCommon directly under whichever
    /// panel is now visible. For example, a visible panel at Y=20 with height 100 puts _panelCommon
    /// at Y=120. Without this move the common settings would overlap or leave a gap when the two
    /// panels differ in height.
    /// </summary>
    public void ShowIntervalSettings(bool bShow)
    {
      _bFromController = true;
      try
      {
        System.Drawing.Point location;
        if (bShow)
        {
          _radioInterval.Checked = true;
          _radioTask.Checked = false;
          _panelInterval.Visible = true;
          _panelTask.Visible = false;
          location = _panelInterval.Location;
          location.Y += _panelInterval.Height;
          _panelCommon.Location = location;
        }
        else
        {
          _radioInterval.Checked = false;
          _radioTask.Checked = true;
          _panelInterval.Visible = false;
          _panelTask.Visible = true;
          location = _panelTask.Location;
          location.Y += _panelTask.Height;
          _panelCommon.Location = location;
        }
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowIntervalTimeValue(uint intervalTime)
    {
      _bFromController = true;
      try
      {
        _textBoxInterval.Text = intervalTime.ToString();
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// The unit combo holds its entries in enum order starting at enum value 1, so the index is the
    /// enum value minus one; value 1 selects index 0. CmbIntervalUnit_SelectedIndexChanged applies
    /// the inverse, adding one.
    /// </summary>
    public void ShowIntervalTimeUnit(ETimeUnits unit)
    {
      _bFromController = true;
      try
      {
        _cmbIntervalUnit.SelectedIndex = (int)unit - 1;
      }
      finally
      {
        _bFromController = false;
      }
    }    

    public void ShowIntervalTaskPriority(short taskprio)
    {
      _bFromController = true;
      try
      {
        _tbTaskPriority.Text = taskprio.ToString();
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Warnings use _warningProvider, a second ErrorProvider that never blinks, so a warning and an
    /// error can sit on different controls at the same time. Positions not listed here are ignored
    /// and leave any earlier warning in place.
    /// </summary>
    public void ShowWarning(EditorPosition editorPosition, string stWarningMsg)
    {
      switch (editorPosition)
      {
        case EditorPosition.TrendStorageStoreEveryNMilliseconds:
          _warningProvider.SetError(this._tbStoreEveryNMilliseconds, stWarningMsg);
          _warningProvider.SetIconAlignment(this._tbStoreEveryNMilliseconds, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.MaxNumberOfVariables:
          _warningProvider.SetError(this._tbMaxCountVariables, stWarningMsg);
          _warningProvider.SetIconAlignment(this._tbMaxCountVariables, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.TrendStorageLimitNumberOfRecords:
          _warningProvider.SetError(this._nudMaxRecordCount, stWarningMsg);
          _warningProvider.SetIconAlignment(this._nudMaxRecordCount, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.TrendStorageLimitStorageSize:
          _warningProvider.SetError(this._nudStorageSize, stWarningMsg);
          _warningProvider.SetIconAlignment(this._nudStorageSize, ErrorIconAlignment.MiddleLeft);
          break;
      }
    }

    /// <summary>
    /// Rebuilds the "every Nth cycle" list from scratch. The items are stored as boxed uint, which
    /// ShowCycleStep and CmbEveryNth_SelectedIndexChanged rely on when they cast them back.
    /// </summary>
    public void ShowCycleSteps(uint[] uiCycleSteps)
    {
      _bFromController = true;
      try
      {
        m_cmbEveryNth.Items.Clear();
        foreach (uint uiCycleStep in uiCycleSteps)
        {
          m_cmbEveryNth.Items.Add(uiCycleStep);
        }
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Searches the preset list in order and selects the first match. A value that is not in the
    /// list is written as free text into the editable combo instead. With items {1, 2, 5}, a step
    /// of 5 selects index 2, while a step of 7 shows the text "7" with no list entry selected.
    /// </summary>
    public void ShowCycleStep(uint uiCycleStep)
    {
      _bFromController = true;
      try
      {
        bool bFound = false;
        int i = 0;
        while (!bFound && i < m_cmbEveryNth.Items.Count)
        {
          if ((uint)m_cmbEveryNth.Items[i] == uiCycleStep)
          {
            bFound = true;
          }
          else
          {
            ++i;
          }
        }
        if (bFound)
        {
          m_cmbEveryNth.SelectedIndex = i;
        }
        else
        {
          m_cmbEveryNth.Text = uiCycleStep.ToString();
        }
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds)
    {
      _bFromController = true;
      try
      {
        m_tbAdditionalMilliseconds.Text = uiMilliseconds.ToString();
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Only updates a read-only label, so no guard flag is needed; a label raises none of the
    /// handlers that report back to the listener.
    /// </summary>
    public void ShowTimeBetweenSamples(string stTime)
    {
      m_lbTimeBetweenSamples.Text = stTime;
    }


    /// <summary>
    /// Invariant formatting keeps the text parseable by the listener whatever the current UI
    /// culture is, because MaxNumberOfVariablesChanged receives the raw text back.
    /// </summary>
    public void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables)
    {
      _bFromController = true;
      try
      {
        _tbMaxCountVariables.Text = byMaxNumberOfVariables.ToString(NumberFormatInfo.InvariantInfo);
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowStoreEveryNMilliseconds(uint uiStoreEveryNMilliseconds)
    {
      _bFromController = true;
      try
      {
        _tbStoreEveryNMilliseconds.Text = uiStoreEveryNMilliseconds.ToString(NumberFormatInfo.InvariantInfo);
      }
      finally
      {
        _bFromController = false;
      }
    }    

    /// <summary>
    /// Goes through HelpAssignValueFromController because setting the editor text raises
    /// MeasueSlowdownFactor_TextChanged, which would otherwise report the model's own value back as
    /// a user edit.
    /// </summary>
    public void ShowMeasureSlowdownFactor(string variable)
    {
      HelpAssignValueFromController(() => _editorSlowdownFactor.Text = variable);
    }

    public void InitializeMeasureSlowdownFactor(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
    {
      // The helper creates the single-line expression editor inside _panelMeasureSlowdownFactor
      // and wires in OnKeyDown and the text-changed handler. It stores the editor into
      // _editorSlowdownFactor by reference; until then the field is null and the methods that use
      // the editor skip their work.
      HelperInitializeIntellisenseControl(_panelMeasureSlowdownFactor, true, inputAssistantCategories, callback, OnKeyDown, MeasueSlowdownFactor_TextChanged, ref _editorSlowdownFactor);

      // The newer editor interface exposes its own tooltip, so the tooltip designed for the host
      // panel is copied onto it. Otherwise the hint would not appear over the editor, which covers
      // the panel.
      if (_editorSlowdownFactor is ISingleLineIECTextEditor10 editorControl)
      {
        editorControl.ToolTip = m_tt.GetToolTip(_panelMeasureSlowdownFactor);
      }
    }

    public void ShowMaxRecordsFileSize(string stFilesize)
    {
      // The label has mnemonics turned off, so an ampersand in the size text is displayed
      // literally. The tilde marks the figure as an estimate; "12 MB" is shown as "~12 MB".
      HelpAssignValueFromController(() => _lbMaxRecordCountFileSize.Text = "~" + stFilesize);
      m_tt.SetToolTip(_lbMaxRecordCountFileSize, string.Format(Strings.TrendEstimatedFileSizeTooltip_Text, stFilesize));
    }

    #endregion methods of ITrendRecordSettingsControlModelListener

    #region methods of ILimitControlListener

    /// <summary>
    /// Moves keyboard focus to the limit control named by the position. Positions without a case
    /// leave the focus where it is.
    /// </summary>
    public void SetFocus(EditorPositionTrendStorage position)
    {
      switch (position)
      {
        case EditorPositionTrendStorage.NoLimit:
          this._rbNoLimit.Focus();
          break;
        case EditorPositionTrendStorage.CountRecords:
          this._rbMaxRecordCount.Focus();
          break;
        case EditorPositionTrendStorage.CountRecordsValue:
          this._nudMaxRecordCount.Focus();
          break;
        case EditorPositionTrendStorage.MaximumStorage:
          this._rbStorageSize.Focus();
          break;
        case EditorPositionTrendStorage.MaximumStorageValue:
          this._nudStorageSize.Focus();
          break;
        case EditorPositionTrendStorage.MaximumStorageUnit:
          this._cmbUnit.Focus();
          break;
      }
    }

    /// <summary>
    /// Only the three value editors can be enabled or disabled through this method. Asking for a
    /// radio button position trips the debug assertion and changes nothing.
    /// </summary>
    public void SetEnabledInTrendStorage(EditorPositionTrendStorage position, bool bEnable)
    {
      switch (position)
      {
        case EditorPositionTrendStorage.CountRecordsValue:
          this._nudMaxRecordCount.Enabled = bEnable;
          break;
        case EditorPositionTrendStorage.MaximumStorageValue:
          this._nudStorageSize.Enabled = bEnable;
          break;
        case EditorPositionTrendStorage.MaximumStorageUnit:
          this._cmbUnit.Enabled = bEnable;
          break;
        default:
          Debug.Assert(false, "Unexpected call of SetEnabled for EditorPosition value = " + position.ToString());
          break;
      }
    }

    /// <summary>
    /// Sets all three radio buttons from the one limit value, so exactly one is checked for a known
    /// limit. The guard flag keeps the three CheckedChanged handlers from reporting the change
    /// back.
    /// </summary>
    public void LimitChanged(FileLimit limit)
    {
      _bFromController = true;
      try
      {
        _rbNoLimit.Checked = (FileLimit.FileLimitNone == limit);
        _rbMaxRecordCount.Checked = (FileLimit.FileLimitMaxRecordCount == limit);
        _rbStorageSize.Checked = (FileLimit.FileLimitMaxStorageSize == limit);
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// The UInt64 is widened to decimal for NumericUpDown. As with any NumericUpDown, a value
    /// outside the control's Minimum..Maximum makes the Value setter throw rather than clamp.
    /// </summary>
    public void CountRecordsChanged(UInt64 ulCountRecords)
    {
      _bFromController = true;
      try
      {
        this._nudMaxRecordCount.Value = ulCountRecords;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void StorageSizeChanged(UInt64 ulSize)
    {
      _bFromController = true;
      try
      {
        this._nudStorageSize.Value = ulSize;
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Clearing and refilling raises SelectedIndexChanged on the combo, and the guard flag keeps
    /// those intermediate selections away from the listener. KibiByte is preselected after filling;
    /// a null array leaves the combo empty with nothing selected.
    /// </summary>
    public void SetStorageSizeUnits(StorageSizeUnit[] units)
    {
      _bFromController = true;
      try
      {
        this._cmbUnit.Items.Clear();
        if (null != units)
        {
          foreach (StorageSizeUnit unit in units)
          {
            this._cmbUnit.Items.Add(unit);
          }
          this._cmbUnit.SelectedItem = StorageSizeUnit.StorageSizeUnitKibiByte;
        }
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void StorageSizeUnitChanged(StorageSizeUnit unit)
    {
      _bFromController = true;
      try
      {
        _cmbUnit.SelectedItem = unit;
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Hides or shows the "no limit" radio button and closes or opens its vertical space. offset is
    /// the button height plus a 6-pixel gap, negated when showing. With a height of 17, hiding
    /// shrinks the three enclosing group boxes by 23 and moves the five controls below up by 23;
    /// showing does the opposite. The visibility check at the top stops repeated calls from
    /// shifting the layout twice.
    /// </summary>
    public void ShowRadioNoLimit(bool bShow)
    {
      if (_rbNoLimit.Visible != bShow)
      {
        _rbNoLimit.Visible = bShow;
        int offset = _rbNoLimit.Height + 6;
        if (bShow)
        {
          offset = offset * -1;
        }
        
        this._gbLimit.Height -= offset;
        this._groupBoxStorage.Height -= offset;
        this._gbCommon.Height -= offset;

        Point location = this._rbMaxRecordCount.Location;
        location.Y -= offset;
        this._rbMaxRecordCount.Location = location;

        location = this._nudMaxRecordCount.Location;
        location.Y -= offset;
        this._nudMaxRecordCount.Location = location;

        location = this._rbStorageSize.Location;
        location.Y -= offset;
        this._rbStorageSize.Location = location;

        location = this._nudStorageSize.Location;
        location.Y -= offset;
        this._nudStorageSize.Location = location;

        location = this._cmbUnit.Location;
        location.Y -= offset;
        this._cmbUnit.Location = location;
      }
    }

    #endregion methods of ILimitControlListener

    #region methods of BaseRecordSettingsControl

    /// <summary>
    /// Builds the record-condition editor inside _panelRecordCondition and routes its key presses
    /// to OnKeyDown, which provides the F2 shortcut for the input assistant.
    /// </summary>
    public override void InitializeRecordConditionSelection(
      IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
    {
      this.HelperInitializeRecordConditionSelection(
          _panelRecordCondition, true, inputAssistantCategories, callback, this.OnKeyDown);      
    }   

    #region methods of IRecordSettingsControlModelListener

    /// <summary>
    /// Trend recording has no trigger, comment, autostart or signal editors on this control, so
    /// these listener calls from the shared base interface have nothing to update.
    /// </summary>
    public override void SetEnabled(EditorPosition editorPosition, bool bEnable)
    {
    }

    public override void SetVisible(EditorPosition editorPosition, bool bVisible)
    {
    }

    public override void ShowAutostartOption(bool bAutostart)
    {
    }

    public override void ShowBufferDuration(string stDuration)
    {
    }

    public override void ShowComment(string stComment)
    {
    }

    /// <summary>
    /// Errors are attached to the control that holds the faulty value. The interval value-and-unit
    /// error is anchored to the unit combo on its right side so the icon does not cover the value
    /// text box. The two storage positions are reported through ShowWarning instead, so errors for
    /// them are dropped here on purpose.
    /// </summary>
    public override void ShowError(EditorPosition editorPosition, string stErrorMsg)
    {
      switch (editorPosition)
      {
        case EditorPosition.AdditionalRuntimeBufferForNMilliseconds:
          _errorProvider.SetError(this.m_tbAdditionalMilliseconds, stErrorMsg);
          _errorProvider.SetIconAlignment(this.m_tbAdditionalMilliseconds, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.EveryNCycles:
          _errorProvider.SetError(this.m_cmbEveryNth, stErrorMsg);
          _errorProvider.SetIconAlignment(this.m_cmbEveryNth, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.Task:
          _errorProvider.SetError(this._cmbTask, stErrorMsg);
          _errorProvider.SetIconAlignment(this._cmbTask, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.RecordCondition:
          _errorProvider.SetError(this._panelRecordCondition, stErrorMsg);
          _errorProvider.SetIconAlignment(this._panelRecordCondition, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.IntervalTaskPriority:
          _errorProvider.SetError(this._tbTaskPriority, stErrorMsg);
          _errorProvider.SetIconAlignment(this._tbTaskPriority, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.IntervalValueAndUnit:
          _errorProvider.SetError(this._cmbIntervalUnit, stErrorMsg);
          _errorProvider.SetIconAlignment(this._cmbIntervalUnit, ErrorIconAlignment.MiddleRight);
          break;
        case EditorPosition.TrendStorageStoreEveryNMilliseconds:
        case EditorPosition.MaxNumberOfVariables:
          break;
      }
    }

    public override void ShowPostTrigger(uint uiValue)
    {
    }

    /// <summary>
    /// The enum value is used directly as the combo index; the designer fills the combo with two
    /// entries in enum order. ComboBoxResolution_SelectedIndexChanged converts the index back via
    /// byte.
    /// </summary>
    public override void ShowResolution(Trace.Resolution eResolution)
    {
      _bFromController = true;
      try
      {
        _comboBoxResolution.SelectedIndex = (int)eResolution;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public override void ShowSignal(Trace.Common.ESignal eSignal)
    {
    }

    /// <summary>
    /// Both task methods delegate to base helpers that fill and select the icon combo.
    /// CmbTask_SelectedIndexChanged later reads the ITaskWrapper back from the selected item's Tag.
    /// </summary>
    public override void ShowTask(ITaskWrapper task)
    {
      this.HelperShowTask(task, _cmbTask);
    }

    public override void ShowTasks(ICollection<ITaskWrapper> allTasks)
    {
      this.HelperShowTasks(allTasks, _cmbTask);
    }

    public override void ShowTriggerEdge(TriggerEdge eTriggerEdge)
    {
    }

    public override void ShowTriggerEdges(ICollection<TriggerEdge> triggerEdges)
    {
    }

    public override void ShowTriggerEnabled(bool bEnabled)
    {
    }

    public override void ShowTriggerLevel(string stValue)
    {
    }

    public override void ShowTriggerSignal(Trace.Common.ESignal eSignal)
    {
    }

    public override void ShowTriggerVariable(string stVariable)
    {
    }

    public override void InitializeTriggerVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
    {
    }

    #endregion methods of IRecordSettingsControlModelListener

    #endregion methods of BaseRecordSettingsControl

    /// <inheritdoc />
    public void OnRecordSettingsSelected()
    {
      // Only asks the listener to recompute the estimated file size when the settings page is
      // selected; nothing happens if no listener is attached yet.
      if (this.ControlViewListener != null)
      {
        ((ITrendRecordSettingsControlViewListener)this.ControlViewListener).UpdateMaxRecordsFileSize();
      }
    }

    /// <summary>
    /// Selects the given character range and focuses the editor so the user lands on the faulty
    /// part of the expression. The call does nothing before InitializeMeasureSlowdownFactor has
    /// created the editor.
    /// </summary>
    internal void SelectMeasureSlowdownFactor(short sOffset, int nLength)
    {
      if (_editorSlowdownFactor != null)
      {
        _editorSlowdownFactor.Select(sOffset, nLength);
        _editorSlowdownFactor.Control.Focus();
      }
    }

    /// <summary>
    /// When the slowdown-factor editor holds the focus, the caret offset and selection length come
    /// from that editor. The position is then encoded as the TrendMeasureSlowdownFactor editor
    /// position with index 0. In every other case the base class resolves the position, which
    /// covers the record condition editor.
    /// </summary>
    public override void GetPosition(ref long position, out int nOffset, out int nLength)
    {
      if (_editorSlowdownFactor != null && _editorSlowdownFactor.Control.ContainsFocus)
      {
        this.GetSingleLineIECPositionOffset(_editorSlowdownFactor, out nOffset, out nLength);
        position = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.TrendMeasureSlowdownFactor, 0);
      }
      else
      {
        base.GetPosition(ref position, out nOffset, out nLength);
      }
    }

    #region eventhandling

    /// <summary>
    /// Works out which expression editor raised the key and notifies the listener before every key
    /// press, even when the kind is Undefined. The record condition only counts while its assistant
    /// button is enabled, so F2 cannot open the assistant for a disabled condition. F2 is always
    /// marked handled, so the editor never receives it, even when no assistant can be launched.
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      EKindOfVariable kindOfVariable = EKindOfVariable.Undefined;
      if (sender == _editorRecordCondition && _btLaunchInputAssistantRecordCondition.Enabled)
      {
        kindOfVariable = EKindOfVariable.RecordCondition;
      }
      else if (sender == _editorSlowdownFactor)
      {
        kindOfVariable = EKindOfVariable.TrendMeasureSlowdownFactor;
      }

      if (this.ControlViewListener != null)
      {
        this.ControlViewListener.BeforeVariableSelection(kindOfVariable);
      }
      if (Keys.F2 == e.KeyCode)
      {
        if (kindOfVariable != EKindOfVariable.Undefined && this.ControlViewListener != null)
        {
          this.ControlViewListener.LauchInputAssistant(this, kindOfVariable);
        }
        e.Handled = true;
      }
    }

    #region events of _btLaunchInputAssistantRecordCondition

    /// <summary>
    /// The button and F2 both lead to the same LauchInputAssistant call with the record-condition
    /// kind.
    /// </summary>
    private void BtLaunchInputAssistantRecordCondition_Click(object sender, EventArgs e)
    {
      if (!_bFromController && ControlViewListener != null)
      {
        this.ControlViewListener.LauchInputAssistant(this, EKindOfVariable.RecordCondition);
      }
    }

    #endregion events of _btLaunchInputAssistantRecordCondition   

    #region events of _cmbTask    

    /// <summary>
    /// A task is reported only when the selected item is an IconComboBoxItem and the listener
    /// supports the trend interface. The Tag may still fail the ITaskWrapper cast, in which case
    /// null is passed on as the selected task.
    /// </summary>
    private void CmbTask_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
        ControlViewListener != null)
      {
        // get the name of the selected task
        IconComboBoxItem comboBoxItem = this._cmbTask.SelectedItem as IconComboBoxItem;
        if (comboBoxItem != null)
        {
          // get the trace control view listener
          ITrendRecordSettingsControlViewListener traceControlViewListener =
            ControlViewListener as ITrendRecordSettingsControlViewListener;
          if (traceControlViewListener != null)
          {
            ITaskWrapper selectedTask = comboBoxItem.Tag as ITaskWrapper;

            // perform the task changed handling in the view controller
            traceControlViewListener.TaskChangedUpdateValues(selectedTask);
          }
        }
      }
    }
    #endregion events of _cmbTask


    #region evens of radio buttons
    /// <summary>
    /// _radioTask has no handler of its own. Because both radio buttons share a container, checking
    /// one unchecks the other, and this handler then fires with the interval state. For example,
    /// picking the task option reports false here.
    /// </summary>
    private void RadioInterval_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
           ControlViewListener != null)
      {
        ITrendRecordSettingsControlViewListener trendSettingsViewListener =
          ControlViewListener as ITrendRecordSettingsControlViewListener;

        if (trendSettingsViewListener != null)
        {
          trendSettingsViewListener.TrendRecordsettingTypeChanged(this._radioInterval.Checked);
        }
      }
    }
    #endregion


    #region events of _comboBoxResolution

    /// <summary>
    /// Reverses the mapping in ShowResolution, turning the combo index back into the enum through
    /// byte. An index of -1 (no selection) would become byte 255 before the enum cast.
    /// </summary>
    private void ComboBoxResolution_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
     ControlViewListener != null)
      {
        Resolution resolution = (Resolution)(byte)this._comboBoxResolution.SelectedIndex;
        ControlViewListener.ResolutionChanged(resolution);
      }
    }

    #endregion events of _comboBoxResolution
    #region events of _cmbEveryNth

    /// <summary>
    /// The selected item is unboxed straight to uint, so this relies on the list holding only the
    /// uint values added by ShowCycleSteps.
    /// </summary>
    private void CmbEveryNth_SelectedIndexChanged(object sender, EventArgs e)
    {
      if ((!_bFromController) &&
          (null != ControlViewListener) &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.CycleStepChanged((uint)this.m_cmbEveryNth.SelectedItem);
      }
    }


    /// <summary>
    /// Covers values typed into the editable combo. Text that does not parse as an unsigned number,
    /// such as "", "-3" or "abc", is ignored. Zero is replaced by 1, and writing "1" into the box
    /// re-enters this handler, which parses it and reports 1 as well.
    /// </summary>
    private void CmbEveryNth_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener)
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        if (TrendRVListener != null)
        {
          UInt64 cycleStep;
          if (UInt64.TryParse(this.m_cmbEveryNth.Text, out cycleStep))
          {
            if (cycleStep == 0)
            {
              cycleStep = 1;
              this.m_cmbEveryNth.Text = "1";
            }
            TrendRVListener.CycleStepChanged(cycleStep);
          }        
        }
      }
    }

    #endregion events of _cmbEveryNth


    #region events of _tbAdditionalMilliseconds

    /// <summary>
    /// Unlike the combo, the raw text is passed on unparsed; the listener is responsible for
    /// converting and validating it and reports problems back through ShowError.
    /// </summary>
    private void TbAdditionalMilliseconds_TextChanged(object sender, EventArgs e)
    {
      if ((!_bFromController) &&
          (null != ControlViewListener) &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.AdditionalRuntimeBufferForNMillisecondsChanged(m_tbAdditionalMilliseconds.Text);
      }
    }

    #endregion events of _tbAdditionalMilliseconds

    #region events of _tbMaxCoutVariables


    private void TbMaxCountVariables_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.MaxNumberOfVariablesChanged(_tbMaxCountVariables.Text);
      }
    }

    #endregion events of _tbMaxCoutVariables

    #region events of _tbStoreEveryNMilliseconds

    private void TbStoreEveryNMilliseconds_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.StoreEveryNMillisecondsChanged(this._tbStoreEveryNMilliseconds.Text);
      }
    }

    #endregion events of _tbStoreEveryNMilliseconds

    #region events of ILimitControlView

    /// <summary>
    /// Each limit radio button reports its own limit when its checked state changes. The one being
    /// unchecked fires as well and reports its limit, followed by the newly checked one, so the
    /// last call carries the final choice.
    /// </summary>
    private void RbNoLimit_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.LimitChanged(FileLimit.FileLimitNone);
      }
    }

    private void RbMaxRecordCount_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
           null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.LimitChanged(FileLimit.FileLimitMaxRecordCount);
      }
    }

    private void RbStorageSize_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.LimitChanged(FileLimit.FileLimitMaxStorageSize);
      }
    }

    /// <summary>
    /// This handler is wired to the control's TextChanged event, so it runs on each text change and
    /// reports the current Value cast to UInt64.
    /// </summary>
    private void NudMaxRecordCount_ValueChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))          
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.CountRecordsChanged((UInt64)this._nudMaxRecordCount.Value);
      }
    }

    private void NudStorageSize_ValueChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.StorageSizeChanged((UInt64)this._nudStorageSize.Value);
      }
    }

    private void CmbUnit_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_bFromController &&
          null != ControlViewListener &&
          (ControlViewListener is ITrendRecordSettingsControlViewListener))          
      {
        // The items are the StorageSizeUnit values added by SetStorageSizeUnits, so the selected
        // item unboxes straight to the enum.
        var unit = (StorageSizeUnit)this._cmbUnit.SelectedItem;
        ITrendRecordSettingsControlViewListener TrendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        TrendRVListener.StorageSizeUnitChanged(unit);
      }
    }

    #endregion

    #region event of _tbIntervalTime
    private void TextBoxInterval_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && null != ControlViewListener
          && (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        ITrendRecordSettingsControlViewListener trendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        trendRVListener.IntervalValueChanged(_textBoxInterval.Text);
      }
    }
    #endregion

    #region event of cb_IntervalTimeUnit
    private void CmbIntervalUnit_SelectedIndexChanged(object sender, EventArgs e)
    {

      if (!_bFromController && null != ControlViewListener
          && (ControlViewListener is ITrendRecordSettingsControlViewListener))
      {
        // Inverse of ShowIntervalTimeUnit: combo index 0 becomes enum value 1.
        ETimeUnits unit = (ETimeUnits)(UInt16)(_cmbIntervalUnit.SelectedIndex + 1);
        ITrendRecordSettingsControlViewListener trendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        trendRVListener.IntervalUnitChanged(unit);
      }
    }

    #endregion event of cb_IntervalTimeUnit

    #region event of _tbTaskPriority

    /// <summary>
    /// The priority is forwarded as raw text; range checks happen in the listener, which can mark
    /// the field through ShowError at the IntervalTaskPriority position.
    /// </summary>
    private void TbTaskPriority_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && ControlViewListener != null)
      {
        ITrendRecordSettingsControlViewListener trendRVListener = ControlViewListener as ITrendRecordSettingsControlViewListener;
        if (trendRVListener != null) trendRVListener.IntervalTaskPriorityChanged(this._tbTaskPriority.Text);
      }

    }

    #endregion

    #region others

    /// <summary>
    /// Rewrites the displayed text from the current value when the control loses the focus.
    /// </summary>
    private void NudMaxRecordCount_Leave(object sender, EventArgs e)
    {
      // Reassigning Text raises TextChanged, which runs NudMaxRecordCount_ValueChanged and reports
      // the value once more after focus leaves.
      this._nudMaxRecordCount.Text = this._nudMaxRecordCount.Value.ToString();
    }

    /// <summary>
    /// Rewrites the displayed text from the current value when the control loses the focus.
    /// </summary>
    private void NudStorageSize_Leave(object sender, EventArgs e)
    {
      this._nudStorageSize.Text = this._nudStorageSize.Value.ToString();
    }

    #endregion others

    /// <summary>
    /// Helps to safely assign values from the controller. (guards that the flag _fromController is set to avoid an update propagation back to the model)
    /// </summary>
    private void HelpAssignValueFromController(Action act)
    {
      // The flag is reset in finally so that an exception inside the assignment cannot leave the
      // control permanently ignoring user input.
      Debug.Assert(act != null, "act != null");
      try
      {
        this._bFromController = true;
        act();
      }
      finally
      {
        this._bFromController = false;
      }
    }

    /// <summary>
    /// Occurs when the <see cref="_btnMeasureSlowdownFactor"/> is clicked.
    /// </summary>
    /// <param name="sender">Sender of this event.</param>
    /// <param name="e">An instance of <see cref="EventArgs"/>.</param>
    private void _btnMeasureSlowdownFactor_Click(object sender, EventArgs e)
    {
      // Opens the input assistant for the slowdown-factor expression, the same action F2 triggers
      // from inside its editor.
      if (!this._bFromController && this.ControlViewListener != null)
      {
        this.ControlViewListener.LauchInputAssistant(this, EKindOfVariable.TrendMeasureSlowdownFactor);
      }
    }

    /// <summary>
    /// Occurs when text of <see cref="_editorSlowdownFactor"/> changed.
    /// </summary>
    /// <param name="sender">Sender of this event.</param>
    /// <param name="e">An instance of <see cref="EventArgs"/>.</param>
    private void MeasueSlowdownFactor_TextChanged(object sender, EventArgs e)
    {
      if (!this._bFromController)
      {
        ITrendRecordSettingsControlViewListener controlViewListener =
          this.ControlViewListener as ITrendRecordSettingsControlViewListener;

        if (controlViewListener != null)
        {
          // The text is trimmed before it is reported, so leading or trailing spaces alone never
          // change the stored expression.
          controlViewListener.MeasureSlowdownFactorChanged(this._editorSlowdownFactor.Text.Trim());
        }
      }
    }

    #endregion eventhandling

    /// <summary>
    /// The components container owns the tooltip and both error providers, so disposing it releases
    /// them along with the control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }   

    #region Component Designer generated code

    /// <summary>
    /// Creates every child control, applies the localized layout from the resources and wires up
    /// the event handlers. The handler wiring here decides which user edits reach the listener;
    /// _radioTask, for example, has no handler, and the record-count box is hooked to TextChanged.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendRecordSettingsControl));
      this._TaskLabel = new System.Windows.Forms.Label();
      this._cmbTask = new IconComboBox();
      this._panelRecordCondition = new System.Windows.Forms.Panel();
      this._comboBoxResolution = new System.Windows.Forms.ComboBox();
      this._labelResolution = new System.Windows.Forms.Label();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._btLaunchInputAssistantRecordCondition = new System.Windows.Forms.Button();
      this._labelRecordCondition = new System.Windows.Forms.Label();
      this._groupBoxRecordSettings = new System.Windows.Forms.GroupBox();
      this._panelCommon = new System.Windows.Forms.Panel();
      this._gbCommon = new System.Windows.Forms.GroupBox();
      this._btnMeasureSlowdownFactor = new System.Windows.Forms.Button();
      this._panelMeasureSlowdownFactor = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this._groupBoxStorage = new System.Windows.Forms.GroupBox();
      this._gbLimit = new System.Windows.Forms.GroupBox();
      this._lbMaxRecordCountFileSize = new System.Windows.Forms.Label();
      this._rbNoLimit = new System.Windows.Forms.RadioButton();
      this._cmbUnit = new System.Windows.Forms.ComboBox();
      this._nudStorageSize = new System.Windows.Forms.NumericUpDown();
      this._nudMaxRecordCount = new System.Windows.Forms.NumericUpDown();
      this._rbStorageSize = new System.Windows.Forms.RadioButton();
      this._rbMaxRecordCount = new System.Windows.Forms.RadioButton();
      this._tbStoreEveryNMilliseconds = new System.Windows.Forms.TextBox();
      this._lbMaxCountVariables = new System.Windows.Forms.Label();
      this._tbMaxCountVariables = new System.Windows.Forms.TextBox();
      this._lblStoreEveryNMilliseconds = new System.Windows.Forms.Label();
      this._panelInterval = new System.Windows.Forms.Panel();
      this._groupBoxInterval = new System.Windows.Forms.GroupBox();
      this._tbTaskPriority = new System.Windows.Forms.TextBox();
      this._labelTaskPriority = new System.Windows.Forms.Label();
      this._cmbIntervalUnit = new System.Windows.Forms.ComboBox();
      this._textBoxInterval = new System.Windows.Forms.TextBox();
      this._lbTimeInterval = new System.Windows.Forms.Label();
      this._panelTask = new System.Windows.Forms.Panel();
      this._gbTaskSetting = new System.Windows.Forms.GroupBox();
      this._iconLabel = new System.Windows.Forms.Label();
      this._groupBoxAdvanced = new System.Windows.Forms.GroupBox();
      this.m_lbEveryNth = new System.Windows.Forms.Label();
      this.m_lbTimeBetweenSamples = new System.Windows.Forms.Label();
      this.m_lbAdditionalMilliseconds = new System.Windows.Forms.Label();
      this.m_lbMilliseconds = new System.Windows.Forms.Label();
      this.m_tbAdditionalMilliseconds = new VisualElem.Trace.Common.IntegerTextBox();
      this.m_cmbEveryNth = new Trend.Advanced.EditableIntegerComboBox();
      this._radioTask = new System.Windows.Forms.RadioButton();
      this._radioInterval = new System.Windows.Forms.RadioButton();
      this.m_tt = new System.Windows.Forms.ToolTip(this.components);
      this._warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this._groupBoxRecordSettings.SuspendLayout();
      this._panelCommon.SuspendLayout();
      this._gbCommon.SuspendLayout();
      this._groupBoxStorage.SuspendLayout();
      this._gbLimit.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).BeginInit();
      this._panelInterval.SuspendLayout();
      this._groupBoxInterval.SuspendLayout();
      this._panelTask.SuspendLayout();
      this._gbTaskSetting.SuspendLayout();
      this._groupBoxAdvanced.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _TaskLabel
      // 
      resources.ApplyResources(this._TaskLabel, "_TaskLabel");
      this._TaskLabel.Name = "_TaskLabel";
      // 
      // _cmbTask
      // 
      resources.ApplyResources(this._cmbTask, "_cmbTask");
      this._cmbTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this._cmbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cmbTask.Name = "_cmbTask";
      this.m_tt.SetToolTip(this._cmbTask, resources.GetString("_cmbTask.ToolTip"));
      this._cmbTask.SelectedIndexChanged += new System.EventHandler(this.CmbTask_SelectedIndexChanged);
      // 
      // _panelRecordCondition
      // 
      resources.ApplyResources(this._panelRecordCondition, "_panelRecordCondition");
      this._panelRecordCondition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._panelRecordCondition.Name = "_panelRecordCondition";
      // 
      // _comboBoxResolution
      // 
      this._comboBoxResolution.DisplayMember = "1";
      this._comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._comboBoxResolution.Items.AddRange(new object[] {
            resources.GetString("_comboBoxResolution.Items"),
            resources.GetString("_comboBoxResolution.Items1")});
      resources.ApplyResources(this._comboBoxResolution, "_comboBoxResolution");
      this._comboBoxResolution.Name = "_comboBoxResolution";
      this.m_tt.SetToolTip(this._comboBoxResolution, resources.GetString("_comboBoxResolution.ToolTip"));
      this._comboBoxResolution.ValueMember = "1";
      this._comboBoxResolution.SelectedIndexChanged += new System.EventHandler(this.ComboBoxResolution_SelectedIndexChanged);
      // 
      // _labelResolution
      // 
      resources.ApplyResources(this._labelResolution, "_labelResolution");
      this._labelResolution.Name = "_labelResolution";
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // _btLaunchInputAssistantRecordCondition
      // 
      resources.ApplyResources(this._btLaunchInputAssistantRecordCondition, "_btLaunchInputAssistantRecordCondition");
      this._btLaunchInputAssistantRecordCondition.Name = "_btLaunchInputAssistantRecordCondition";
      this._btLaunchInputAssistantRecordCondition.Click += new System.EventHandler(this.BtLaunchInputAssistantRecordCondition_Click);
      // 
      // _labelRecordCondition
      // 
      resources.ApplyResources(this._labelRecordCondition, "_labelRecordCondition");
      this._labelRecordCondition.Name = "_labelRecordCondition";
      // 
      // _groupBoxRecordSettings
      // 
      this._groupBoxRecordSettings.Controls.Add(this._panelCommon);
      this._groupBoxRecordSettings.Controls.Add(this._panelInterval);
      this._groupBoxRecordSettings.Controls.Add(this._panelTask);
      this._groupBoxRecordSettings.Controls.Add(this._radioTask);
      this._groupBoxRecordSettings.Controls.Add(this._radioInterval);
      resources.ApplyResources(this._groupBoxRecordSettings, "_groupBoxRecordSettings");
      this._groupBoxRecordSettings.Name = "_groupBoxRecordSettings";
      this._groupBoxRecordSettings.TabStop = false;
      // 
      // _panelCommon
      // 
      resources.ApplyResources(this._panelCommon, "_panelCommon");
      this._panelCommon.Controls.Add(this._gbCommon);
      this._panelCommon.Name = "_panelCommon";
      // 
      // _gbCommon
      // 
      resources.ApplyResources(this._gbCommon, "_gbCommon");
      this._gbCommon.Controls.Add(this._btnMeasureSlowdownFactor);
      this._gbCommon.Controls.Add(this._panelMeasureSlowdownFactor);
      this._gbCommon.Controls.Add(this.label1);
      this._gbCommon.Controls.Add(this._groupBoxStorage);
      this._gbCommon.Controls.Add(this._labelResolution);
      this._gbCommon.Controls.Add(this._labelRecordCondition);
      this._gbCommon.Controls.Add(this._panelRecordCondition);
      this._gbCommon.Controls.Add(this._comboBoxResolution);
      this._gbCommon.Controls.Add(this._btLaunchInputAssistantRecordCondition);
      this._gbCommon.Name = "_gbCommon";
      this._gbCommon.TabStop = false;
      // 
      // _btnMeasureSlowdownFactor
      // 
      resources.ApplyResources(this._btnMeasureSlowdownFactor, "_btnMeasureSlowdownFactor");
      this._btnMeasureSlowdownFactor.Name = "_btnMeasureSlowdownFactor";
      this._btnMeasureSlowdownFactor.UseVisualStyleBackColor = true;
      this._btnMeasureSlowdownFactor.Click += new System.EventHandler(this._btnMeasureSlowdownFactor_Click);
      // 
      // _panelMeasureSlowdownFactor
      // 
      resources.ApplyResources(this._panelMeasureSlowdownFactor, "_panelMeasureSlowdownFactor");
      this._panelMeasureSlowdownFactor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._panelMeasureSlowdownFactor.Name = "_panelMeasureSlowdownFactor";
      this.m_tt.SetToolTip(this._panelMeasureSlowdownFactor, resources.GetString("_panelMeasureSlowdownFactor.ToolTip"));
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _groupBoxStorage
      // 
      resources.ApplyResources(this._groupBoxStorage, "_groupBoxStorage");
      this._groupBoxStorage.Controls.Add(this._gbLimit);
      this._groupBoxStorage.Controls.Add(this._tbStoreEveryNMilliseconds);
      this._groupBoxStorage.Controls.Add(this._lbMaxCountVariables);
      this._groupBoxStorage.Controls.Add(this._tbMaxCountVariables);
      this._groupBoxStorage.Controls.Add(this._lblStoreEveryNMilliseconds);
      this._groupBoxStorage.Name = "_groupBoxStorage";
      this._groupBoxStorage.TabStop = false;
      // 
      // _gbLimit
      // 
      resources.ApplyResources(this._gbLimit, "_gbLimit");
      this._gbLimit.Controls.Add(this._lbMaxRecordCountFileSize);
      this._gbLimit.Controls.Add(this._rbNoLimit);
      this._gbLimit.Controls.Add(this._cmbUnit);
      this._gbLimit.Controls.Add(this._nudStorageSize);
      this._gbLimit.Controls.Add(this._nudMaxRecordCount);
      this._gbLimit.Controls.Add(this._rbStorageSize);
      this._gbLimit.Controls.Add(this._rbMaxRecordCount);
      this._gbLimit.Name = "_gbLimit";
      this._gbLimit.TabStop = false;
      // 
      // _lbMaxRecordCountFileSize
      // 
      resources.ApplyResources(this._lbMaxRecordCountFileSize, "_lbMaxRecordCountFileSize");
      this._lbMaxRecordCountFileSize.ForeColor = System.Drawing.SystemColors.GrayText;
      this._lbMaxRecordCountFileSize.Name = "_lbMaxRecordCountFileSize";
      this.m_tt.SetToolTip(this._lbMaxRecordCountFileSize, resources.GetString("_lbMaxRecordCountFileSize.ToolTip"));
      this._lbMaxRecordCountFileSize.UseMnemonic = false;
      // 
      // _rbNoLimit
      // 
      resources.ApplyResources(this._rbNoLimit, "_rbNoLimit");
      this._rbNoLimit.Name = "_rbNoLimit";
      this._rbNoLimit.TabStop = true;
      this._rbNoLimit.UseVisualStyleBackColor = true;
      this._rbNoLimit.CheckedChanged += new System.EventHandler(this.RbNoLimit_CheckedChanged);
      // 
      // _cmbUnit
      // 
      this._cmbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cmbUnit.FormattingEnabled = true;
      resources.ApplyResources(this._cmbUnit, "_cmbUnit");
      this._cmbUnit.Name = "_cmbUnit";
      this._cmbUnit.SelectedIndexChanged += new System.EventHandler(this.CmbUnit_SelectedIndexChanged);
      // 
      // _nudStorageSize
      // 
      resources.ApplyResources(this._nudStorageSize, "_nudStorageSize");
      this._nudStorageSize.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
      this._nudStorageSize.Name = "_nudStorageSize";
      this._nudStorageSize.ValueChanged += new System.EventHandler(this.NudStorageSize_ValueChanged);
      this._nudStorageSize.Leave += new System.EventHandler(this.NudStorageSize_Leave);
      // 
      // _nudMaxRecordCount
      // 
      resources.ApplyResources(this._nudMaxRecordCount, "_nudMaxRecordCount");
      this._nudMaxRecordCount.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
      this._nudMaxRecordCount.Name = "_nudMaxRecordCount";
      this._nudMaxRecordCount.TextChanged += new System.EventHandler(this.NudMaxRecordCount_ValueChanged);
      this._nudMaxRecordCount.Leave += new System.EventHandler(this.NudMaxRecordCount_Leave);
      // 
      // _rbStorageSize
      // 
      resources.ApplyResources(this._rbStorageSize, "_rbStorageSize");
      this._rbStorageSize.Name = "_rbStorageSize";
      this._rbStorageSize.TabStop = true;
      this.m_tt.SetToolTip(this._rbStorageSize, resources.GetString("_rbStorageSize.ToolTip"));
      this._rbStorageSize.UseVisualStyleBackColor = true;
      this._rbStorageSize.CheckedChanged += new System.EventHandler(this.RbStorageSize_CheckedChanged);
      // 
      // _rbMaxRecordCount
      // 
      resources.ApplyResources(this._rbMaxRecordCount, "_rbMaxRecordCount");
      this._rbMaxRecordCount.Name = "_rbMaxRecordCount";
      this._rbMaxRecordCount.TabStop = true;
      this._rbMaxRecordCount.UseVisualStyleBackColor = true;
      this._rbMaxRecordCount.CheckedChanged += new System.EventHandler(this.RbMaxRecordCount_CheckedChanged);
      // 
      // _tbStoreEveryNMilliseconds
      // 
      resources.ApplyResources(this._tbStoreEveryNMilliseconds, "_tbStoreEveryNMilliseconds");
      this._tbStoreEveryNMilliseconds.Name = "_tbStoreEveryNMilliseconds";
      this._tbStoreEveryNMilliseconds.TextChanged += new System.EventHandler(this.TbStoreEveryNMilliseconds_TextChanged);
      // 
      // _lbMaxCountVariables
      // 
      resources.ApplyResources(this._lbMaxCountVariables, "_lbMaxCountVariables");
      this._lbMaxCountVariables.Name = "_lbMaxCountVariables";
      // 
      // _tbMaxCountVariables
      // 
      resources.ApplyResources(this._tbMaxCountVariables, "_tbMaxCountVariables");
      this._tbMaxCountVariables.Name = "_tbMaxCountVariables";
      this._tbMaxCountVariables.TextChanged += new System.EventHandler(this.TbMaxCountVariables_TextChanged);
      // 
      // _lblStoreEveryNMilliseconds
      // 
      resources.ApplyResources(this._lblStoreEveryNMilliseconds, "_lblStoreEveryNMilliseconds");
      this._lblStoreEveryNMilliseconds.Name = "_lblStoreEveryNMilliseconds";
      // 
      // _panelInterval
      // 
      resources.ApplyResources(this._panelInterval, "_panelInterval");
      this._panelInterval.Controls.Add(this._groupBoxInterval);
      this._panelInterval.Name = "_panelInterval";
      // 
      // _groupBoxInterval
      // 
      resources.ApplyResources(this._groupBoxInterval, "_groupBoxInterval");
      this._groupBoxInterval.Controls.Add(this._tbTaskPriority);
      this._groupBoxInterval.Controls.Add(this._labelTaskPriority);
      this._groupBoxInterval.Controls.Add(this._cmbIntervalUnit);
      this._groupBoxInterval.Controls.Add(this._textBoxInterval);
      this._groupBoxInterval.Controls.Add(this._lbTimeInterval);
      this._groupBoxInterval.Name = "_groupBoxInterval";
      this._groupBoxInterval.TabStop = false;
      // 
      // _tbTaskPriority
      // 
      resources.ApplyResources(this._tbTaskPriority, "_tbTaskPriority");
      this._tbTaskPriority.Name = "_tbTaskPriority";
      this.m_tt.SetToolTip(this._tbTaskPriority, resources.GetString("_tbTaskPriority.ToolTip"));
      this._tbTaskPriority.TextChanged += new System.EventHandler(this.TbTaskPriority_TextChanged);
      // 
      // _labelTaskPriority
      // 
      resources.ApplyResources(this._labelTaskPriority, "_labelTaskPriority");
      this._labelTaskPriority.Name = "_labelTaskPriority";
      // 
      // _cmbIntervalUnit
      // 
      this._cmbIntervalUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cmbIntervalUnit.Items.AddRange(new object[] {
            resources.GetString("_cmbIntervalUnit.Items"),
            resources.GetString("_cmbIntervalUnit.Items1"),
            resources.GetString("_cmbIntervalUnit.Items2"),
            resources.GetString("_cmbIntervalUnit.Items3"),
            resources.GetString("_cmbIntervalUnit.Items4")});
      resources.ApplyResources(this._cmbIntervalUnit, "_cmbIntervalUnit");
      this._cmbIntervalUnit.Name = "_cmbIntervalUnit";
      this._cmbIntervalUnit.SelectedIndexChanged += new System.EventHandler(this.CmbIntervalUnit_SelectedIndexChanged);
      // 
      // _textBoxInterval
      // 
      resources.ApplyResources(this._textBoxInterval, "_textBoxInterval");
      this._textBoxInterval.Name = "_textBoxInterval";
      this.m_tt.SetToolTip(this._textBoxInterval, resources.GetString("_textBoxInterval.ToolTip"));
      this._textBoxInterval.TextChanged += new System.EventHandler(this.TextBoxInterval_TextChanged);
      // 
      // _lbTimeInterval
      // 
      resources.ApplyResources(this._lbTimeInterval, "_lbTimeInterval");
      this._lbTimeInterval.Name = "_lbTimeInterval";
      // 
      // _panelTask
      // 
      resources.ApplyResources(this._panelTask, "_panelTask");
      this._panelTask.Controls.Add(this._gbTaskSetting);
      this._panelTask.Name = "_panelTask";
      // 
      // _gbTaskSetting
      // 
      resources.ApplyResources(this._gbTaskSetting, "_gbTaskSetting");
      this._gbTaskSetting.Controls.Add(this._iconLabel);
      this._gbTaskSetting.Controls.Add(this._groupBoxAdvanced);
      this._gbTaskSetting.Controls.Add(this._cmbTask);
      this._gbTaskSetting.Controls.Add(this._TaskLabel);
      this._gbTaskSetting.Name = "_gbTaskSetting";
      this._gbTaskSetting.TabStop = false;
      // 
      // _iconLabel
      // 
      resources.ApplyResources(this._iconLabel, "_iconLabel");
      this._iconLabel.Name = "_iconLabel";
      this.m_tt.SetToolTip(this._iconLabel, resources.GetString("_iconLabel.ToolTip"));
      // 
      // _groupBoxAdvanced
      // 
      resources.ApplyResources(this._groupBoxAdvanced, "_groupBoxAdvanced");
      this._groupBoxAdvanced.Controls.Add(this.m_lbEveryNth);
      this._groupBoxAdvanced.Controls.Add(this.m_lbTimeBetweenSamples);
      this._groupBoxAdvanced.Controls.Add(this.m_lbAdditionalMilliseconds);
      this._groupBoxAdvanced.Controls.Add(this.m_lbMilliseconds);
      this._groupBoxAdvanced.Controls.Add(this.m_tbAdditionalMilliseconds);
      this._groupBoxAdvanced.Controls.Add(this.m_cmbEveryNth);
      this._groupBoxAdvanced.Name = "_groupBoxAdvanced";
      this._groupBoxAdvanced.TabStop = false;
      // 
      // m_lbEveryNth
      // 
      resources.ApplyResources(this.m_lbEveryNth, "m_lbEveryNth");
      this.m_lbEveryNth.Name = "m_lbEveryNth";
      // 
      // m_lbTimeBetweenSamples
      // 
      resources.ApplyResources(this.m_lbTimeBetweenSamples, "m_lbTimeBetweenSamples");
      this.m_lbTimeBetweenSamples.Name = "m_lbTimeBetweenSamples";
      // 
      // m_lbAdditionalMilliseconds
      // 
      resources.ApplyResources(this.m_lbAdditionalMilliseconds, "m_lbAdditionalMilliseconds");
      this.m_lbAdditionalMilliseconds.Name = "m_lbAdditionalMilliseconds";
      // 
      // m_lbMilliseconds
      // 
      resources.ApplyResources(this.m_lbMilliseconds, "m_lbMilliseconds");
      this.m_lbMilliseconds.Name = "m_lbMilliseconds";
      // 
      // m_tbAdditionalMilliseconds
      // 
      this.m_tbAdditionalMilliseconds.AllowNegativeValues = false;
      resources.ApplyResources(this.m_tbAdditionalMilliseconds, "m_tbAdditionalMilliseconds");
      this.m_tbAdditionalMilliseconds.Name = "m_tbAdditionalMilliseconds";
      this.m_tt.SetToolTip(this.m_tbAdditionalMilliseconds, resources.GetString("m_tbAdditionalMilliseconds.ToolTip"));
      this.m_tbAdditionalMilliseconds.TextChanged += new System.EventHandler(this.TbAdditionalMilliseconds_TextChanged);
      // 
      // m_cmbEveryNth
      // 
      this.m_cmbEveryNth.DisplayMember = "1";
      resources.ApplyResources(this.m_cmbEveryNth, "m_cmbEveryNth");
      this.m_cmbEveryNth.Name = "m_cmbEveryNth";
      this.m_cmbEveryNth.ValueMember = "1";
      this.m_cmbEveryNth.SelectedIndexChanged += new System.EventHandler(this.CmbEveryNth_SelectedIndexChanged);
      this.m_cmbEveryNth.TextChanged += new System.EventHandler(this.CmbEveryNth_TextChanged);
      // 
      // _radioTask
      // 
      resources.ApplyResources(this._radioTask, "_radioTask");
      this._radioTask.Name = "_radioTask";
      this._radioTask.TabStop = true;
      this._radioTask.UseVisualStyleBackColor = true;
      // 
      // _radioInterval
      // 
      resources.ApplyResources(this._radioInterval, "_radioInterval");
      this._radioInterval.Name = "_radioInterval";
      this._radioInterval.TabStop = true;
      this._radioInterval.UseVisualStyleBackColor = true;
      this._radioInterval.CheckedChanged += new System.EventHandler(this.RadioInterval_CheckedChanged);
      // 
      // m_tt
      // 
      this.m_tt.AutoPopDelay = 6000;
      this.m_tt.InitialDelay = 400;
      this.m_tt.ReshowDelay = 100;
      // 
      // _warningProvider
      // 
      this._warningProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this._warningProvider.ContainerControl = this;
      resources.ApplyResources(this._warningProvider, "_warningProvider");
      // 
      // TrendRecordSettingsControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this._groupBoxRecordSettings);
      this.Name = "TrendRecordSettingsControl";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this._groupBoxRecordSettings.ResumeLayout(false);
      this._groupBoxRecordSettings.PerformLayout();
      this._panelCommon.ResumeLayout(false);
      this._gbCommon.ResumeLayout(false);
      this._gbCommon.PerformLayout();
      this._groupBoxStorage.ResumeLayout(false);
      this._groupBoxStorage.PerformLayout();
      this._gbLimit.ResumeLayout(false);
      this._gbLimit.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).EndInit();
      this._panelInterval.ResumeLayout(false);
      this._groupBoxInterval.ResumeLayout(false);
      this._groupBoxInterval.PerformLayout();
      this._panelTask.ResumeLayout(false);
      this._gbTaskSetting.ResumeLayout(false);
      this._groupBoxAdvanced.ResumeLayout(false);
      this._groupBoxAdvanced.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion Component Designer generated code
  }
}
