/*
 * Provides a combo box that reports which list entry is highlighted while its dropdown is open,
 * plus four detail panels that edit the settings of alarm-class actions: a function block call
 * with its extra parameters, an external program with arguments, a variable assignment, and a
 * message text. Each panel pushes user edits to an assigned listener and accepts values back from
 * the controller through methods that raise a flag while they write the control, so the resulting
 * TextChanged is not sent back. Two panels replace the standard layout with an engine that sizes
 * controls from the current width and measured screen scaling factors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    /// <summary>
    /// Subclasses the native combo box and inspects its window messages after default processing,
    /// so a selection index can be read without changing how the control behaves; the
    /// DesignerCategory attribute makes the IDE open the class as code instead of in the designer.
    /// </summary>
    [DesignerCategory("Code")]
    public class ComboBoxListExtension : ComboBox
	{
        /// <summary>
        /// Carries the item object taken from Items at the reported index, not the index itself.
        /// </summary>
        public class DropdownItemSelectedEventArgs : EventArgs
        {
            public DropdownItemSelectedEventArgs(object selItm)
            {
                selectedItem = selItm;
            }

            public object selectedItem { get; private set; }
        }

        /// <summary>
        /// Raised from WndProc whenever a newly seen non-negative index appears, either from the
        /// combo's own selection query or from the dropdown list's highlighted entry.
        /// </summary>
        public event EventHandler<DropdownItemSelectedEventArgs> DropdownItemSelectedEventHandler;

        protected virtual void OnListItemSelectionChanged(DropdownItemSelectedEventArgs e)
        {
            if (DropdownItemSelectedEventHandler != null)
                DropdownItemSelectedEventHandler(this, e);
        }

        /// <summary>
        /// Win32 message identifiers that WndProc compares against incoming messages or sends to
        /// the dropdown list; they are named after the corresponding Windows messages.
        /// </summary>
        private const Int32 CB_GETCURSEL = 0x0147;
        private const Int32 LB_GETCURSEL = 0x0188;
        private const Int32 WM_CTLCOLORLISTBOX = 0x0134;

        /// <summary>
        /// The info struct must have cbSize filled in before this call, which OnHandleCreated does.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool GetComboBoxInfo(IntPtr hWnd, ref COMBOBOXINFO cbinfo);

        /// <summary>
        /// Used to ask the dropdown list window directly for its current selection.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Managed counterpart of the structure GetComboBoxInfo fills; only hwndList is read
        /// afterwards, to reach the dropdown list window.
        /// </summary>
        internal struct COMBOBOXINFO
        {
            public Int32 cbSize;
            public Rectangle rcItem;
            public Rectangle rcButton;
            public Int32 buttonState;
            public IntPtr hwndCombo;
            public IntPtr hwndEdit;
            public IntPtr hwndList;
        }

        /// <summary>
        /// Last index reported through the event; starts at -1 so the first valid index always
        /// raises it.
        /// </summary>
        Int32 lastIndex = -1;
        /// <summary>
        /// Zero until OnHandleCreated runs; after that it addresses the dropdown list window of
        /// this combo.
        /// </summary>
        IntPtr listBoxHandle = IntPtr.Zero;

        public ComboBoxListExtension()
        {
        }

        /// <summary>
        /// Lets the base control handle the message first, because the CB_GETCURSEL answer is only
        /// in m.Result after default processing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            Int32 ndx = -1;

            base.WndProc(ref m);

            // For CB_GETCURSEL the base result is the selected index; WM_CTLCOLORLISTBOX is sent
            // while the dropdown list paints, so that moment is used to query the list's
            // highlighted row, which follows the mouse before anything is committed. Other
            // messages leave ndx at -1 and raise nothing.
            if (m.Msg == CB_GETCURSEL)
                ndx = (Int32)m.Result.ToInt64();
            else if (m.Msg == WM_CTLCOLORLISTBOX)
                ndx = (Int32)SendMessage(listBoxHandle, LB_GETCURSEL, IntPtr.Zero, IntPtr.Zero).ToInt64();

            // Negative results (no selection) are ignored and lastIndex is kept, so the event
            // fires only when the index differs from the last one reported; for example hovering
            // rows 2, 2, 5 raises it for 2 and then for 5.
            if (lastIndex != ndx && ndx >= 0)
            {
                lastIndex = ndx;
                DropdownItemSelectedEventHandler?.Invoke(this, new DropdownItemSelectedEventArgs(Items[ndx]));
            }
        }

        /// <summary>
        /// Runs after the native window exists, which GetComboBoxInfo needs, and again if the
        /// handle is recreated, refreshing listBoxHandle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            COMBOBOXINFO cInfo;
            cInfo = new COMBOBOXINFO();
            // Marshal.SizeOf gives the unmanaged size of the struct, which Windows expects in
            // cbSize.
            cInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(COMBOBOXINFO));

            GetComboBoxInfo(Handle, ref cInfo);

            // Stored for WndProc, which sends LB_GETCURSEL to this window during dropdown
            // painting.
            listBoxHandle = cInfo.hwndList;
        }
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews
{
    /// <summary>
    /// Panel for a call action: a single-line IEC editor for the function block instance and a
    /// group box holding a tree table of additional parameters, placed by
    /// CallDetailViewLayoutEngine.
    /// </summary>
    public class CallDetailView : UserControl
    {
        /// <summary>
        /// Receives user edits; must be assigned before text changes arrive from the user, since
        /// the handlers call it without a null check.
        /// </summary>
        IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
        /// <summary>
        /// True only while the controller writes a value into a control, so the TextChanged this
        /// causes is not forwarded back to the listener.
        /// </summary>
        bool _bFromController;

        private System.Windows.Forms.ToolTip _toolTip;
        Label _lbFbInstance;
        GroupBox _gbAdditionalParameter;
        private Common.ColumnWidthPreservingTreeTable _tblAdditionalParameter;
        private Common.SingleLineIECTextEditorControl _fbInstanceControl;
        private System.ComponentModel.IContainer components;
        private ErrorProvider _errorProvider;

        internal Common.SingleLineIECTextEditorControl TextBoxFBInstance
        {
            get { return _fbInstanceControl; }
        }

        internal GroupBox GroupBox
        {
            get { return _gbAdditionalParameter; }
        }

        internal Common.ColumnWidthPreservingTreeTable TableAdditionalParameter
        {
            get { return _tblAdditionalParameter; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public CallDetailView()
        {
            // This call is required by the Form Designer.
            InitializeComponent();
        }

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


        internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
        {
            set { _alarmClassObjectEditorViewListener = value; }
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                   new System.ComponentModel.ComponentResourceManager(typeof(CallDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._lbFbInstance = new System.Windows.Forms.Label();
            this._gbAdditionalParameter = new System.Windows.Forms.GroupBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._fbInstanceControl = new Common.SingleLineIECTextEditorControl();
            this._tblAdditionalParameter = new Common.ColumnWidthPreservingTreeTable();
            this._gbAdditionalParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbFbInstance
            // 
            resources.ApplyResources(this._lbFbInstance, "_lbFbInstance");
            this._lbFbInstance.Name = "_lbFbInstance";
            // 
            // _gbAdditionalParameter
            // 
            resources.ApplyResources(this._gbAdditionalParameter, "_gbAdditionalParameter");
            this._gbAdditionalParameter.Controls.Add(this._tblAdditionalParameter);
            this._errorProvider.SetIconAlignment(this._gbAdditionalParameter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gbAdditionalParameter.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._gbAdditionalParameter, ((int)(resources.GetObject("_gbAdditionalParameter.IconPadding"))));
            this._gbAdditionalParameter.Name = "_gbAdditionalParameter";
            this._gbAdditionalParameter.TabStop = false;
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _fbInstanceControl
            // 
            resources.ApplyResources(this._fbInstanceControl, "_fbInstanceControl");
            this._fbInstanceControl.Name = "_fbInstanceControl";
            // 
            // _tblAdditionalParameter
            // 
            resources.ApplyResources(this._tblAdditionalParameter, "_tblAdditionalParameter");
            this._tblAdditionalParameter.BackColor = System.Drawing.SystemColors.Window;
            this._tblAdditionalParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblAdditionalParameter.DoNotShrinkColumnsAutomatically = false;
            this._tblAdditionalParameter.ForceFocusOnClick = false;
            this._tblAdditionalParameter.GridLines = true;
            this._tblAdditionalParameter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._tblAdditionalParameter.HideSelection = false;
            this._tblAdditionalParameter.ImmediateEdit = true;
            this._tblAdditionalParameter.Indent = 20;
            this._tblAdditionalParameter.KeepColumnWidthsAdjusted = true;
            this._tblAdditionalParameter.Model = null;
            this._tblAdditionalParameter.MultiSelect = true;
            this._tblAdditionalParameter.Name = "_tblAdditionalParameter";
            this._tblAdditionalParameter.OpenEditOnDblClk = true;
            this._tblAdditionalParameter.ReadOnly = false;
            this._tblAdditionalParameter.Scrollable = true;
            this._tblAdditionalParameter.ShowLines = false;
            this._tblAdditionalParameter.ShowPlusMinus = false;
            this._tblAdditionalParameter.ShowRootLines = false;
            // 
            // CallDetailView
            // 
            this.Controls.Add(this._fbInstanceControl);
            this.Controls.Add(this._gbAdditionalParameter);
            this.Controls.Add(this._lbFbInstance);
            resources.ApplyResources(this, "$this");
            this.Name = "CallDetailView";
            this._gbAdditionalParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets up input assistance on the instance editor and only then attaches the text-change
        /// handler, so edits made before this call are not reported to the listener.
        /// </summary>
        internal void InitializeIntellisense(int iProjectHandle, System.Guid applObjectGuid, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] intellisenseCategories, Common.IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            _fbInstanceControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
            _fbInstanceControl.AttachEventHandler(new EventHandler(_tbFbInstance_TextChanged));
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Shows the message as an error icon next to the additional-parameter group box; by
        /// ErrorProvider rules an empty string removes the icon.
        /// </summary>
        internal void InvalidPOUType(string stErrMsg)
        {
            _errorProvider.SetError(_gbAdditionalParameter, stErrMsg);
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Forwards only user edits; controller writes are filtered out by _bFromController.
        /// </summary>
        private void _tbFbInstance_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.FunctionblockInstanceChanged(_fbInstanceControl.Text);
        }

        /// <summary>
        /// Controller-to-view path: the flag is raised around the assignment and cleared in
        /// finally, so an exception while setting the text cannot leave later user edits silenced.
        /// </summary>
        internal void FunctionblockInstanceChanged(string stFunctionblockInstance)
        {
            _bFromController = true;
            try
            {
                _fbInstanceControl.Text = stFunctionblockInstance;
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion

        #region Layout
        private CallDetailViewLayoutEngine _layoutEngine;
        /// <summary>
        /// Created on first request and then reused, so the scaling factors are read once per view.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new CallDetailViewLayoutEngine();
                }
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Lays out the panel from its current width: caption at its measured text width, the
        /// instance editor filling the rest of the first row, and the group box filling everything
        /// below a fixed scaled offset.
        /// </summary>
        private class CallDetailViewLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
        {
            private float _fScaleFactorX;
            private float _fScaleFactorY;

            /// <summary>
            /// Captures the horizontal and vertical scaling factors once; later changes are not
            /// picked up by this instance.
            /// </summary>
            internal CallDetailViewLayoutEngine()
            {
                System.Drawing.SizeF scalingFactors = Common.ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = scalingFactors.Width;
                _fScaleFactorY = scalingFactors.Height;
            }

            /// <summary>
            /// The cast truncates toward zero, e.g. 15 at factor 1.5 gives 22.
            /// </summary>
            private int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }

            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            /// <summary>
            /// Only width, X and height are changed; the Y of the editor and label and the label's
            /// X come from the designer resources.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                CallDetailView detailView = (CallDetailView)container;

                // Calculate the width of the captions of the single line editors
                int iCaptionWidth = TextRenderer.MeasureText(detailView._lbFbInstance.Text, detailView._lbFbInstance.Font).Width;

                int iSpaceBetweenControls = ScaleHorizontally(15);
                int iLeft = 0;
                int iRight = ScaleHorizontally(5);

                // Trace at factor 1.0, view 400 wide, caption 80 wide: spacing 15, right margin 5,
                // editor width 400 - 0 - 5 - 80 - 15 = 300, left edge 0 + 80 + 15 = 95, so the
                // editor ends at 395.
                int iEditorControlWidth = detailView.Width - iLeft - iRight - iCaptionWidth - iSpaceBetweenControls;
                // Left position of the editor controls
                int iEditorControlLeft = iLeft + iCaptionWidth + iSpaceBetweenControls;

                // _fbInstanceControl
                Rectangle fbInstanceControllBounds = detailView._fbInstanceControl.Bounds;
                fbInstanceControllBounds.Width = iEditorControlWidth;
                fbInstanceControllBounds.X = iEditorControlLeft;
                // Editor height is a fixed 25 scaled units whatever the view height.
                fbInstanceControllBounds.Height = ScaleVertically(25);
                detailView._fbInstanceControl.SetBounds(fbInstanceControllBounds);

                // _gbAdditionalParameter
                Rectangle gbAdditionalParameterBounds = detailView._gbAdditionalParameter.Bounds;
                // The group box spans the full width minus the right margin and starts 40 scaled
                // units down, taking the remaining Height - 40 of the view.
                gbAdditionalParameterBounds.Width = detailView.Width - iLeft - iRight;
                gbAdditionalParameterBounds.X = iLeft;
                gbAdditionalParameterBounds.Y = ScaleVertically(40);
                gbAdditionalParameterBounds.Height = detailView.Height - ScaleVertically(40);
                detailView._gbAdditionalParameter.Bounds = gbAdditionalParameterBounds;

                // _lbFbInstance
                Rectangle lbFbInstanceBounds = detailView._lbFbInstance.Bounds;
                // Widening the caption label to its measured text width matches the gap left for
                // it, since the editor starts right after that width plus spacing.
                lbFbInstanceBounds.Width = iCaptionWidth;
                detailView._lbFbInstance.Bounds = lbFbInstanceBounds;

                // Returning false tells WinForms the parent does not need to lay out again.
                return false;
            }
        }
        #endregion
    }



    /// <summary>
    /// Panel for an execute action: text boxes for the program path and its arguments plus a browse
    /// button; it uses the default layout taken from its resources.
    /// </summary>
    internal sealed class ExecuteDetailView : System.Windows.Forms.UserControl
    {
        IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
        bool _bFromController;

        private System.Windows.Forms.ToolTip _toolTip;
        System.Windows.Forms.Button _btSelectExecutable;
        System.Windows.Forms.Label _lbExecutable;
        private System.Windows.Forms.TextBox _tbExecutable;
        System.Windows.Forms.Label _lbParameter;
        System.Windows.Forms.TextBox _tbParameter;
        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.TextBox TextBoxExecutable
        {
            get { return _tbExecutable; }
        }

        internal System.Windows.Forms.TextBox TextBoxParameter
        {
            get { return _tbParameter; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        public ExecuteDetailView()
        {
            // This call is required by the Form Designer.
            InitializeComponent();
        }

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


        internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
        {
            set { _alarmClassObjectEditorViewListener = value; }
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                   new System.ComponentModel.ComponentResourceManager(typeof(ExecuteDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btSelectExecutable = new System.Windows.Forms.Button();
            this._lbExecutable = new System.Windows.Forms.Label();
            this._tbExecutable = new System.Windows.Forms.TextBox();
            this._lbParameter = new System.Windows.Forms.Label();
            this._tbParameter = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _btSelectExecutable
            // 
            resources.ApplyResources(this._btSelectExecutable, "_btSelectExecutable");
            this._btSelectExecutable.Name = "_btSelectExecutable";
            this._btSelectExecutable.UseVisualStyleBackColor = true;
            this._btSelectExecutable.Click += new System.EventHandler(this._btSelectExecutable_Click);
            // 
            // _lbExecutable
            // 
            resources.ApplyResources(this._lbExecutable, "_lbExecutable");
            this._lbExecutable.Name = "_lbExecutable";
            // 
            // _tbExecutable
            // 
            resources.ApplyResources(this._tbExecutable, "_tbExecutable");
            this._tbExecutable.Name = "_tbExecutable";
            this._tbExecutable.TextChanged += new System.EventHandler(this._tbExecutable_TextChanged);
            // 
            // _lbParameter
            // 
            resources.ApplyResources(this._lbParameter, "_lbParameter");
            this._lbParameter.Name = "_lbParameter";
            // 
            // _tbParameter
            // 
            resources.ApplyResources(this._tbParameter, "_tbParameter");
            this._tbParameter.Name = "_tbParameter";
            this._tbParameter.TextChanged += new System.EventHandler(this._tbParameter_TextChanged);
            // 
            // ExecuteDetailView
            // 
            this.Controls.Add(this._tbParameter);
            this.Controls.Add(this._lbParameter);
            this.Controls.Add(this._btSelectExecutable);
            this.Controls.Add(this._lbExecutable);
            this.Controls.Add(this._tbExecutable);
            resources.ApplyResources(this, "$this");
            this.Name = "ExecuteDetailView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Forwards user edits of the program path; controller writes are suppressed by the flag.
        /// </summary>
        private void _tbExecutable_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.ExecutableChanged(_tbExecutable.Text);
        }

        private void _tbParameter_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.ParametersChanged(_tbParameter.Text);
        }

        /// <summary>
        /// Passes this view to the listener; choosing the program is left entirely to the listener.
        /// </summary>
        private void _btSelectExecutable_Click(object sender, System.EventArgs e)
        {
            _alarmClassObjectEditorViewListener.SelectExecutable(this);
        }

        /// <summary>
        /// Same guard pattern as the other controller setters: raise the flag, write the text,
        /// clear the flag in finally.
        /// </summary>
        internal void ExecutableChanged(string stExecutable)
        {
            _bFromController = true;
            try
            {
                _tbExecutable.Text = stExecutable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Writes the argument text without notifying the listener, following the same pattern as
        /// ExecutableChanged.
        /// </summary>
        public void ParametersChanged(string stParameters)
        {
            _bFromController = true;
            try
            {
                _tbParameter.Text = stParameters;
            }
            finally
            {
                _bFromController = false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Panel for a variable assignment shown as target := value, with two single-line IEC editors
    /// that get separate input-assistant categories.
    /// </summary>
    public class VariableDetailView : UserControl
    {
        IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
        bool _bFromController;

        private System.Windows.Forms.ToolTip _toolTip;
        Label _lbVariable;
        Label _lbAssignOp;
        private Common.SingleLineIECTextEditorControl _LValueControl;
        private Common.SingleLineIECTextEditorControl _RValueControl;
        private System.ComponentModel.IContainer components;


        internal Common.SingleLineIECTextEditorControl TextBoxLValue
        {
            get { return _LValueControl; }
        }

        internal Common.SingleLineIECTextEditorControl TextBoxRValue
        {
            get { return _RValueControl; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public VariableDetailView()
        {
            // This call is required by the Form Designer.
            InitializeComponent();
        }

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


        internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
        {
            set { _alarmClassObjectEditorViewListener = value; }
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                   new System.ComponentModel.ComponentResourceManager(typeof(VariableDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._lbVariable = new System.Windows.Forms.Label();
            this._lbAssignOp = new System.Windows.Forms.Label();
            this._LValueControl = new Common.SingleLineIECTextEditorControl();
            this._RValueControl = new Common.SingleLineIECTextEditorControl();
            this.SuspendLayout();
            // 
            // _lbVariable
            // 
            resources.ApplyResources(this._lbVariable, "_lbVariable");
            this._lbVariable.Name = "_lbVariable";
            // 
            // _lbAssignOp
            // 
            resources.ApplyResources(this._lbAssignOp, "_lbAssignOp");
            this._lbAssignOp.Name = "_lbAssignOp";
            // 
            // _LValueControl
            // 
            resources.ApplyResources(this._LValueControl, "_LValueControl");
            this._LValueControl.Name = "_LValueControl";
            // 
            // _RValueControl
            // 
            resources.ApplyResources(this._RValueControl, "_RValueControl");
            this._RValueControl.Name = "_RValueControl";
            // 
            // VariableDetailView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._RValueControl);
            this.Controls.Add(this._LValueControl);
            this.Controls.Add(this._lbAssignOp);
            this.Controls.Add(this._lbVariable);
            this.Name = "VariableDetailView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The two editors share project, object and intellisense settings but take their own
        /// input-assistant categories; handlers are attached only after both are initialised, so
        /// listener notifications start from then on.
        /// </summary>
        internal void InitializeIntellisense(int iProjectHandle, System.Guid applObjectGuid, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategoriesLValue, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategoriesRValue, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] intellisenseCategories, Common.IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            _LValueControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesLValue, intellisenseCategories, alarmObjectEditorModelListener);
            _RValueControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesRValue, intellisenseCategories, alarmObjectEditorModelListener);

            _LValueControl.AttachEventHandler(new EventHandler(_tbLValue_TextChanged));
            _RValueControl.AttachEventHandler(new EventHandler(_tbRValue_TextChanged));
        }
        #endregion

        #region Event Handler
        private void _tbLValue_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.LValueChanged(_LValueControl.Text);
        }

        private void _tbRValue_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.RValueChanged(_RValueControl.Text);
        }

        /// <summary>
        /// LValueChanged and RValueChanged each guard only their own write, but because the flag is
        /// shared, both handlers stay silent while either setter runs.
        /// </summary>
        internal void LValueChanged(string stLValue)
        {
            _bFromController = true;
            try
            {
                _LValueControl.Text = stLValue;
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void RValueChanged(string stRValue)
        {
            _bFromController = true;
            try
            {
                _RValueControl.Text = stRValue;
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion

        #region Layout
        private VariableDetailViewLayoutEngine _layoutEngine;
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new VariableDetailViewLayoutEngine();
                }
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Places the two editors with equal widths on either side of the assignment label;
        /// _lbVariable is not touched and keeps its designer position.
        /// </summary>
        private class VariableDetailViewLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
        {
            private float _fScaleFactorX;
            private float _fScaleFactorY;

            internal VariableDetailViewLayoutEngine()
            {
                System.Drawing.SizeF scalingFactors = Common.ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = scalingFactors.Width;
                _fScaleFactorY = scalingFactors.Height;
            }

            private int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }

            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            /// <summary>
            /// All fixed widths are scaled design values; the Y of every control comes from the
            /// designer resources, and the editors get a scaled height of 25.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                VariableDetailView detailView = (VariableDetailView)container;
                // Calculate the width of the label for the lvalue left of the assignment operator (~ := ~)
                // The width is given by the design and must be scaled!
                int iLValueLabelWidth = ScaleHorizontally(60);

                // Scale the spaces between the controls
                int iSpaceBetweenControls = ScaleHorizontally(5);
                int iLeft = ScaleHorizontally(5);
                int iRight = ScaleHorizontally(5);

                // _lbAssignOp is fix scaled
                int iAssignOpLabelWidth = ScaleHorizontally(20);

                // Calculate the width of both editorcontrols joind together and separated by the assignment operator label
                int iEditorControlsComplete = (detailView.Width - iLValueLabelWidth - iRight - iAssignOpLabelWidth - ScaleHorizontally(2) * iSpaceBetweenControls) / 2;

                // Left position of the controls
                int iLeftPosition;

                // _LValueControl starts right of the lvalue label
                iLeftPosition = iLValueLabelWidth;

                // Trace at factor 1.0, view 400 wide: each editor is (400 - 60 - 5 - 20 - 2*5) / 2
                // = 152 by integer division; the left editor starts at 60, right after the label
                // width.
                Rectangle lvalueEditorBounds = detailView._LValueControl.Bounds;

                lvalueEditorBounds.Width = iEditorControlsComplete;
                lvalueEditorBounds.X = iLeftPosition;
                lvalueEditorBounds.Height = ScaleVertically(25);
                detailView._LValueControl.SetBounds(lvalueEditorBounds);

                // In the trace above the next X is 60 + 152 + 5 = 217, where the assignment label
                // goes.
                iLeftPosition += iEditorControlsComplete + iSpaceBetweenControls;

                // _lbAssignOp
                Rectangle lbAssignOpBounds = detailView._lbAssignOp.Bounds;
                lbAssignOpBounds.Width = iAssignOpLabelWidth;
                lbAssignOpBounds.X = iLeftPosition;
                detailView._lbAssignOp.Bounds = lbAssignOpBounds;
                // Then 217 + 20 + 5 = 242 for the right editor, which ends at 394, leaving the
                // 5-unit right margin plus the 1 unit lost to integer division.
                iLeftPosition += iAssignOpLabelWidth + iSpaceBetweenControls;

                // _RValueControl right of the assignment operator
                Rectangle rvalueEditorBounds = detailView._RValueControl.Bounds;
                rvalueEditorBounds.Width = iEditorControlsComplete;
                rvalueEditorBounds.X = iLeftPosition;
                rvalueEditorBounds.Height = ScaleVertically(25);
                detailView._RValueControl.SetBounds(rvalueEditorBounds);

                // Returning false requests no further layout pass from the parent.
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Panel for a message action: one text box whose content is pushed to the listener as the user
    /// types.
    /// </summary>
    internal sealed class MessageDetailView : System.Windows.Forms.UserControl
    {
        IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
        bool _bFromController;

        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TextBox _tbMessage;
        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.TextBox TextBoxMessage
        {
            get { return _tbMessage; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        public MessageDetailView()
        {
            // This call is required by the Form Designer.
            InitializeComponent();
        }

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


        internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
        {
            set { _alarmClassObjectEditorViewListener = value; }
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                   new System.ComponentModel.ComponentResourceManager(typeof(MessageDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tbMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _tbMessage
            // 
            resources.ApplyResources(this._tbMessage, "_tbMessage");
            this._tbMessage.Name = "_tbMessage";
            this._tbMessage.TextChanged += new System.EventHandler(this._tbMessage_TextChanged);
            // 
            // MessageDetailView
            // 
            this.Controls.Add(this._tbMessage);
            resources.ApplyResources(this, "$this");
            this.Name = "MessageDetailView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Same echo guard as the other panels: only user typing reaches the listener.
        /// </summary>
        private void _tbMessage_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
                _alarmClassObjectEditorViewListener.MessageChanged(_tbMessage.Text);
        }

        /// <summary>
        /// Controller path for the message text; the flag is cleared in finally even if setting the
        /// text throws.
        /// </summary>
        internal void MessageChanged(string stMessage)
        {
            _bFromController = true;
            try
            {
                _tbMessage.Text = stMessage;
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion
    }
}
