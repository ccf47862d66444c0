/*
 * Hosts an IEC text editor, created at runtime, in the slot of a designer placeholder text box,
 * with a border text box behind it and a button on its right that opens the input assistant.
 * InitializeIntellisense must run before the editor exists; on its first call it builds the
 * editor, copies the placeholder's bounds, text, font and colors into it, and swaps it into the
 * placeholder's place among the child controls. Text, selection and focus calls are forwarded to
 * that editor, and its focus and caret events go to a model listener along with a tree-table
 * model. A custom layout engine and the SetBounds methods position the border, editor and button.
 * When disabled, the editor is hidden and its text and font are copied into the border text box,
 * which then displays them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Util;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{

	/// <summary>
	/// Single line IEC text editor with a button to launch the input assistant
	/// </summary>
	public class SingleLineIECTextEditorControl : UserControl
	{
        /// <summary>
        /// Unscaled pixel sizes; ButtonWidth and ButtonSpace multiply them by the horizontal scale
        /// factor, e.g. at 1.5 they give 34 (from 34.5) and 9.
        /// </summary>
        internal const int BUTTON_WIDTH = 23;
        internal const int BUTTON_SPACE = 6;

		#region fields

        // embedded IEC Text Editor for single line usage
        private ISingleLineIECTextEditor _iecTextEditor = null;

		// project handle
        private int _iProjectHandle;
        /// <summary>
        /// Passed to the input assistant and the IntelliSense builder; stored only on the first
        /// InitializeIntellisense call.
        /// </summary>
        private Guid _applObjectGuid;
        /// <summary>
        /// Replaced on every InitializeIntellisense call and read by
        /// EditorIntelliSenseItemsCallback each time the editor asks for completion items.
        /// </summary>
        private IInputAssistantCategory[] _intelliSenseCategories;

		// tooltip
		private ToolTip _toolTip;

        private TextBox _tbIecTextEditorPlaceholder;

        private Button _btLaunchInputAssistant;
        /// <summary>
        /// Drawn behind the editor, which is brought to the front over it, so it frames the editor;
        /// it also shows the text while the control is disabled.
        /// </summary>
        private TextBox _tbBorder;
		
		private IContainer components;

        /// <summary>
        /// Read once in the constructor from ScalingMeasuringForm and used to scale margins and
        /// button sizes; 1 means no scaling.
        /// </summary>
        private float _fScaleFactorX = 1;
        private float _fScaleFactorY = 1;

        /// <summary>
        /// Created lazily by the LayoutEngine getter and reused for every layout pass.
        /// </summary>
        private SingleLineIECTextEditorControlLayoutEngine _layoutEngine = null;

        /// <summary>
        /// Lays out the children from the control's height: the button is a square as tall as the
        /// control at the right edge, and the border fills the rest except for a 4-pixel gap.
        /// </summary>
        private class SingleLineIECTextEditorControlLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// Example with a 200×20 control: border at (0,0,176,20), button at (180,0,20,20),
            /// editor at (2,4,172,14). These offsets are fixed pixels and are not scaled, unlike
            /// the margins in InitializeIntellisense.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                SingleLineIECTextEditorControl outer = (SingleLineIECTextEditorControl)container;

                int iWidth = outer.Bounds.Width;
                int iHeight = outer.Bounds.Height;

                int iAvailableHeight = iHeight;

                bool bRet;

                Rectangle preferredBounds = outer._tbBorder.Bounds;
                int iXposInputAssistantBtn = 4;

                // Width minus the square button minus the gap, e.g. 200 - 20 - 4 = 176.
                int iPreferredTextBorderWidth = iWidth - iAvailableHeight - iXposInputAssistantBtn;

                preferredBounds.Width = iPreferredTextBorderWidth;
                preferredBounds.X = 0;
                preferredBounds.Y = 0;
                preferredBounds.Height = iAvailableHeight;

                outer._tbBorder.SetBounds(preferredBounds.X, preferredBounds.Y, preferredBounds.Width, preferredBounds.Height);


                // gets the current bounds of the trigger button
                preferredBounds = outer._btLaunchInputAssistant.Bounds;
                preferredBounds.Width = iAvailableHeight;
                // Placing the button at the border width plus the gap puts it at W - H, so it ends
                // exactly at the right edge.
                preferredBounds.X = iPreferredTextBorderWidth + iXposInputAssistantBtn;
                preferredBounds.Y = 0;
                preferredBounds.Height = iAvailableHeight;

                outer._btLaunchInputAssistant.SetBounds(preferredBounds.X, preferredBounds.Y, preferredBounds.Width, preferredBounds.Height);

                // gets the current bounds of the textbox
                if (null == outer._iecTextEditor)
                {
                    preferredBounds = outer._tbIecTextEditorPlaceholder.Bounds;
                }
                else
                {
                    preferredBounds = outer._iecTextEditor.Control.Bounds;
                }

                // The editor sits 2 pixels in from the left, 4 from the top, and is 4 narrower and
                // 6 shorter than the border area.
                preferredBounds.X = 2;
                preferredBounds.Y = 4;
                preferredBounds.Width = iPreferredTextBorderWidth - 4;
                preferredBounds.Height = iHeight - 6;
                if (null != outer._iecTextEditor)
                {
                    outer._iecTextEditor.Bounds = preferredBounds;
                    // Matching the border's background to the editor's makes the frame look like
                    // one field.
                    outer._tbBorder.BackColor = outer._iecTextEditor.BackColor;
                }
               
                // Returning false tells WinForms that the parent container need not lay itself out
                // again.
                bRet = false;

                return bRet;
            }
        } 

		#endregion

		#region constructor

		/// <summary>
		/// Constructor
        /// </summary>
        public SingleLineIECTextEditorControl()
            : base()
        {
            // Read before InitializeComponent so the scale factors are set before any sizing code
            // can use them.
            SizeF factor = ScalingMeasuringForm.ScalingFactors;
            _fScaleFactorX = factor.Width;
            _fScaleFactorY = factor.Height;

            this.InitializeComponent();

            // Keeps the editor and border in step with Enabled; see
            // SingleLineIECTextEditorControl_EnabledChanged.
            this.EnabledChanged += new System.EventHandler(SingleLineIECTextEditorControl_EnabledChanged);
		}

        internal ISingleLineIECTextEditor SingleLineIECTextEditor
        {
            get { return this._iecTextEditor; }
        }

        private int ScaleHorizontally(int iWidth)
        {
            // The cast truncates toward zero, e.g. 2 × 1.25 = 2.5 becomes 2.
            return (int)(iWidth * _fScaleFactorX);
        }

        private int ScaleVertically(int iHeight)
        {
            return (int)(iHeight * _fScaleFactorY);
        }


        private int ButtonWidth
        {
            get { return this.ScaleHorizontally(SingleLineIECTextEditorControl.BUTTON_WIDTH); }
        }

        private int ButtonSpace
        {
            get { return this.ScaleHorizontally(SingleLineIECTextEditorControl.BUTTON_SPACE); }
        }

        /// <summary>
        /// Enabled shows the editor on a white border. Disabled hides the editor and lets the
        /// border text box show the editor's text and font on the disabled table color; with no
        /// editor yet, the border text is set to empty and its font is left as it is.
        /// </summary>
        private void SingleLineIECTextEditorControl_EnabledChanged(object sender, EventArgs e)
        {
            string text = string.Empty;
            Font font = null;
            if (this.Enabled)
            {
                if (_iecTextEditor != null)
                {
                    _iecTextEditor.Control.Visible = true;
                }
                if (_tbBorder != null)
                {
                    this._tbBorder.BackColor = Color.White;
                }
            }
            else
            { 
                if (_iecTextEditor != null)
                {
                    _iecTextEditor.Control.Visible = false;
                    text = _iecTextEditor.Text;
                    font = _iecTextEditor.Font;
                }
                if (_tbBorder != null)
                {
                    this._tbBorder.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
                    _tbBorder.Text = text;
                    if (null != font)
                    {
                        _tbBorder.Font = font;
                    }
                }
            }
        }

        /// <summary>
        /// Only editors that implement ISingleLineIECTextEditor3 get the handler; before
        /// InitializeIntellisense the editor is null, the type test fails and nothing is attached,
        /// so call it afterwards.
        /// </summary>
        internal void AttachEventHandler(EventHandler eventHandler)
        {
            if (_iecTextEditor is ISingleLineIECTextEditor3)
            {
                ((ISingleLineIECTextEditor3)_iecTextEditor).TextChanged += eventHandler.Invoke;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Raises the Load event
        /// </summary>
        /// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
            base.OnLoad(e);
        } 

		/// <summary>
		/// Deallocate resources 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip created in InitializeComponent.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

        #endregion

        #region event handlers

        // IECTextEditor events are passed

        /// <summary>
        /// GotFocus: notify the model listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_GotFocus(object sender, EventArgs e)
        {
            // -1 is passed as the caret position because a plain focus event carries none; caret
            // updates report the real position through the same FocusGot call.
            _alarmObjectEditorModelListener.FocusGot(this, _treeTableModel, -1);
        }
        /// <summary>
        /// LostFocus: notify the model listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_LostFocus(object sender, EventArgs e)
        {
            _alarmObjectEditorModelListener.FocusLost(this, _treeTableModel);
        }
        /// <summary>
        /// CaretUpdated: notify the model listener with the caret position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="iCaretPosition"></param>
        private void On_CaretPositionChanged(Object sender, int iCaretPosition)
        {
            _alarmObjectEditorModelListener.FocusGot(this, _treeTableModel, iCaretPosition);
        }
        #endregion event handlers

        #region public methods

        /// <summary>
        /// Set by InitializeIntellisense: the listener only on the first call, and the tree-table
        /// model only through the six-argument overload, so the five-argument form leaves any
        /// earlier model in place.
        /// </summary>
        private IAlarmObjectEditorModelListener _alarmObjectEditorModelListener = null;
        private AbstractTreeTableModel _treeTableModel = null;
        /// <summary>
        /// The model is stored after the editor is set up, so focus events need the editor to exist
        /// first.
        /// </summary>
        internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid
            , IInputAssistantCategory[] inputAssistantCategories
            , IInputAssistantCategory[] intelliSenseCategories
            , IAlarmObjectEditorModelListener alarmObjectEditorModelListener
            , AbstractTreeTableModel treeTableModel)
        {
            this.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intelliSenseCategories, alarmObjectEditorModelListener);
            _treeTableModel = treeTableModel;
        }
        /// <summary>
        /// The first call creates and wires the editor and stores the listener, project handle and
        /// GUID. Later calls only replace the IntelliSense categories and the editor's input
        /// assistant categories.
        /// </summary>
        internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid
            , IInputAssistantCategory[] inputAssistantCategories
            , IInputAssistantCategory[] intelliSenseCategories
            , IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            if (null == _iecTextEditor)
            {
                // The editor asks EditorIntelliSenseItemsCallback for completion items, which come
                // from _intelliSenseCategories.
                this._iecTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
                this._iecTextEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);

                // With AcceptsTab off, Tab leaves the editor (TabIndex 0) for the button (TabIndex
                // 1) instead of inserting a tab.
                if (this._iecTextEditor is ISingleLineIECTextEditor6)
                {
                    ((ISingleLineIECTextEditor6)this._iecTextEditor).AcceptsTab = false;
                }
                // Focus and caret notifications reach the model listener only if the editor
                // implements ISingleLineIECTextEditor9.
                ISingleLineIECTextEditor9 iSingleLineIECTextEditor9 = this._iecTextEditor as ISingleLineIECTextEditor9;
                if (null != iSingleLineIECTextEditor9)
                {
                    iSingleLineIECTextEditor9.GotFocus += new System.EventHandler(this.On_GotFocus);
                    iSingleLineIECTextEditor9.LostFocus += new System.EventHandler(this.On_LostFocus);
                    iSingleLineIECTextEditor9.CaretUpdated += new CaretUpdateCallback(this.On_CaretPositionChanged);
                }


                this._alarmObjectEditorModelListener = alarmObjectEditorModelListener;

                int iPlaceholderMarginLeft = this.ScaleHorizontally(2);
                int iPlaceholderMarginRight = this.ScaleHorizontally(4);

                int iPlaceholderMarginTop = this.ScaleVertically(2);
                int iPlaceholderMarginBottom = this.ScaleVertically(4);

                // At scale 1 a placeholder at (0,0,100,20) gives the editor (2,2,96,16), inset 2
                // pixels on every side.
                Rectangle iecTextEditorBounds = new Rectangle(this._tbIecTextEditorPlaceholder.Bounds.X + iPlaceholderMarginLeft, this._tbIecTextEditorPlaceholder.Bounds.Y + iPlaceholderMarginTop, this._tbIecTextEditorPlaceholder.Bounds.Width - iPlaceholderMarginRight, this._tbIecTextEditorPlaceholder.Bounds.Height - iPlaceholderMarginBottom);
                this._iecTextEditor.Bounds = iecTextEditorBounds;
                this._iecTextEditor.Text = this._tbIecTextEditorPlaceholder.Text;
                this._iecTextEditor.Font = this._tbIecTextEditorPlaceholder.Font;
                this._iecTextEditor.ForeColor = this._tbIecTextEditorPlaceholder.ForeColor;
                this._iecTextEditor.BackColor = this._tbIecTextEditorPlaceholder.BackColor;

                // Because this runs only in the first-call block, the Click handler is attached
                // once.
                if (null != _btLaunchInputAssistant)
                {
                    this._btLaunchInputAssistant.FlatStyle = FlatStyle.Standard;
                    this._btLaunchInputAssistant.Text = "...";
                    this._btLaunchInputAssistant.Click += new System.EventHandler(OnButtonClick);
                    this._btLaunchInputAssistant.TabIndex = 1;
                }

                this._iecTextEditor.Control.TabIndex = 0;

                // The editor is added before the placeholder is removed because removing the
                // placeholder clears its Parent, which is needed to reach the container.
                this._tbIecTextEditorPlaceholder.Parent.Controls.Add(this._iecTextEditor.Control);
                this._tbIecTextEditorPlaceholder.Parent.Controls.Remove(this._tbIecTextEditorPlaceholder);

                // Moves the editor in front of the border text box, which covers the same area.
                this._iecTextEditor.Control.BringToFront();

                // Bounds stay readable after the placeholder is removed, so the border takes over
                // its slot.
                this._tbBorder.Bounds = this._tbIecTextEditorPlaceholder.Bounds;

                // Store non-optional information (primary project handle could be negative)
                this._iProjectHandle = iProjectHandle;
                this._applObjectGuid = applObjectGuid;
            }

            this._intelliSenseCategories = intelliSenseCategories;

            // Every call relies on the editor created in the block above or by an earlier call.
            this._iecTextEditor.InputAssistantCategories = inputAssistantCategories;
        }

        /// <summary>
        /// Puts the border at bounds, the editor inset within it, and the button to its right. At
        /// scale 1, bounds (0,0,150,20) give the editor (2,2,146,16) and the button (156,0,23,19),
        /// its X taken from bounds.Width plus ButtonSpace. The editor must already exist.
        /// </summary>
        internal void SetIECTextEditorBounds(Rectangle bounds)
        {
            _tbBorder.Bounds = bounds;

            int iPlaceholderMarginLeft = this.ScaleHorizontally(2);
            int iPlaceholderMarginRight = this.ScaleHorizontally(4);

            int iPlaceholderMarginTop = this.ScaleVertically(2);
            int iPlaceholderMarginBottom = this.ScaleVertically(4);

            Rectangle iecTextEditorBounds = new Rectangle(bounds.X + iPlaceholderMarginLeft, bounds.Y + iPlaceholderMarginTop, bounds.Width - iPlaceholderMarginRight, bounds.Height - iPlaceholderMarginBottom);

            this._iecTextEditor.Bounds = iecTextEditorBounds;
            this._iecTextEditor.Control.BringToFront();

            Rectangle buttonBounds = this._btLaunchInputAssistant.Bounds;

            buttonBounds.Y = bounds.Y;
            buttonBounds.Height = bounds.Height - 1;

            buttonBounds.Width = this.ButtonWidth;
            buttonBounds.X = bounds.Width + this.ButtonSpace;

            this._btLaunchInputAssistant.Bounds = buttonBounds;
        }

        /// <summary>
        /// Sets the control's bounds, then only the widths of the editor or placeholder and of the
        /// border. At scale 1 with width 200, the editor gets 200 - 23 - 6 - 6 = 165 and the border
        /// 200 - 23 - 6 - 2 = 169.
        /// </summary>
        internal void SetBounds(Rectangle bounds)
        {
            this.Bounds = bounds;

            int iButtonSpace = this.ScaleHorizontally(SingleLineIECTextEditorControl.BUTTON_SPACE);

            int iSurplusWidth = this.ScaleHorizontally(2);

            Rectangle childRect = Rectangle.Empty;
            
            if (null == this._iecTextEditor)
            {
                childRect = this._tbIecTextEditorPlaceholder.Bounds;

                childRect.Width = bounds.Width - this.ButtonWidth - this.ButtonSpace - iButtonSpace;
                this._tbIecTextEditorPlaceholder.Bounds = childRect;
            }
            else
            {
                childRect = this._iecTextEditor.Control.Bounds;

                childRect.Width = bounds.Width - this.ButtonWidth - this.ButtonSpace - iButtonSpace;
                this._iecTextEditor.Control.Bounds = childRect;
            }

            childRect = this._tbBorder.Bounds;

            childRect.Width = bounds.Width - this.ButtonWidth - this.ButtonSpace - iSurplusWidth;

            this._tbBorder.Bounds = childRect;
        }

		/// <summary>
		/// Exposes the button so callers can position or configure it.
		/// </summary>
		internal Button LaunchInputAssistantButton
		{
			get { return this._btLaunchInputAssistant; }
		}

        /// <summary>
        /// The assistant opens only while a primary project is open; a negative project handle
        /// falls back to the primary project's handle. The sender is the button and serves as the dialog owner.
        /// </summary>
        void OnButtonClick(object sender, System.EventArgs e)
        {
            if (null!= APEnvironment.Engine.Projects.PrimaryProject)
            {
                int iHandle = this._iProjectHandle;
                if (iHandle < 0)
                {
                    iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

                // creation of the input assistance
                IInputAssistantService iaService = APEnvironment.CreateInputAssistantService();
                if (null != iaService)
                {
                    // Offers the editor's current input assistant categories for the resolved
                    // project, with the button as owner window. A null result leaves the text
                    // unchanged.
                    String sReturn = iaService.Invoke(_iecTextEditor.InputAssistantCategories, null, null, null, null, null, iHandle, this._applObjectGuid, (IWin32Window)sender);
                    if (null != sReturn)                            // if one is selected
                    {
                        // Write return-string into textedit field                    
                        this.Text = sReturn;
                        // A selection of zero length at the text length puts the caret after the
                        // last character.
                        _iecTextEditor.Select(this.Text.Length, 0);
                    }

                    // Focus goes back to the editor whether or not an item was chosen.
                    _iecTextEditor.Control.Focus();
                }
            }
        }

        /// <summary>
        /// Designer-generated; positions and texts come from the resources file. Controls added
        /// earlier are in front, so the placeholder starts above the border.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleLineIECTextEditorControl));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tbIecTextEditorPlaceholder = new System.Windows.Forms.TextBox();
            this._btLaunchInputAssistant = new System.Windows.Forms.Button();
            this._tbBorder = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _tbIecTextEditorPlaceholder
            // 
            resources.ApplyResources(this._tbIecTextEditorPlaceholder, "_tbIecTextEditorPlaceholder");
            this._tbIecTextEditorPlaceholder.Name = "_tbIecTextEditorPlaceholder";
            // 
            // _btLaunchInputAssistant
            // 
            resources.ApplyResources(this._btLaunchInputAssistant, "_btLaunchInputAssistant");
            this._btLaunchInputAssistant.Name = "_btLaunchInputAssistant";
            this._btLaunchInputAssistant.UseVisualStyleBackColor = true;
            // 
            // _tbBorder
            // 
            resources.ApplyResources(this._tbBorder, "_tbBorder");
            this._tbBorder.Name = "_tbBorder";
            // 
            // SingleLineIECTextEditorControl
            // 
            this.Controls.Add(this._tbIecTextEditorPlaceholder);
            this.Controls.Add(this._btLaunchInputAssistant);
            this.Controls.Add(this._tbBorder);
            resources.ApplyResources(this, "$this");
            this.Name = "SingleLineIECTextEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Get textbox.Text (overridden and delegated to the embedded IEC text editor)
        /// </summary>
        /// <returns>Content from edit field</returns>
        public override String Text
        {
            // Always reads the embedded editor rather than the UserControl's own Text; before
            // InitializeIntellisense it returns an empty string.
            get
            {
                string stReturn = string.Empty;
                if (this._iecTextEditor != null)
                {
                    stReturn = this._iecTextEditor.Text;
                }
                return stReturn;
            }
            // null becomes an empty string. The value is dropped while no editor exists, and any
            // exception the editor throws is swallowed.
            set
            {
                try
                {
                    if (this._iecTextEditor != null)
                    {
                        if (null == value)
                        {
                            this._iecTextEditor.Text = string.Empty;
                        }
                        else
                        {
                            this._iecTextEditor.Text = value;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Focuses on text edit field and selects the text in it
        /// </summary>
        /// <param name="sPositionOffset">Position offset of selection</param>
        /// <param name="iLength">Number of characters of selected text</param>
        internal void Focus(short sPositionOffset, int iLength)
        {
            // Needs the editor, so call only after InitializeIntellisense.
            this._iecTextEditor.Control.Focus();
            this.Select(sPositionOffset, iLength);
        }

        /// <summary>
        /// SelectAll selects all text in textfield
        /// </summary>
        public void SelectAll()
        {
            this._iecTextEditor.SelectAll();
        }

        /// <summary>
        /// Selects the range only if it ends before the end of the text; otherwise selects
        /// everything. For "ABCDE", Select(1,2) selects "BC", but Select(3,2) ends at 5, which is
        /// not less than 5, so all text is selected. Exceptions, including those from a null
        /// editor, are swallowed.
        /// </summary>
        internal void Select(int nStart, int nLength)
        {
            try
            {
                int length = this._iecTextEditor.Text.Length;
                if (nStart + nLength < length)
                {
                    this._iecTextEditor.Select(nStart, nLength);
                }
                else
                {
                    this._iecTextEditor.SelectAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Unlike Select, this has no guard, so the editor must exist.
        /// </summary>
        internal void SetCursorToEnd()
        {
            int length = this._iecTextEditor.Text.Length;

            this._iecTextEditor.Select(length, 0);
        }

        internal int SelectionStart
        {
            // Returns 0 while no editor exists, and likewise for SelectionLength.
            get { return this._iecTextEditor == null ? 0 : this._iecTextEditor.SelectionStart; }
        }

        internal int SelectionLength
        {
            get { return this._iecTextEditor == null ? 0 : this._iecTextEditor.SelectionLength; }
        }

        /// <summary>
        /// A callback set before InitializeIntellisense is dropped, since there is no editor to
        /// take it.
        /// </summary>
        internal void SetUserInputCallback(UserInputCallback callback)
        {
            if (this._iecTextEditor != null)
            {
                this._iecTextEditor.SetUserInputCallback(callback);
            }
        }

        /// <summary>
        /// Builds completion lists through a new IntelliSense builder on each request. It passes
        /// the stored project handle as is, even if negative, unlike OnButtonClick, which resolves
        /// a negative handle to the primary project. With no items, all three outputs stay null;
        /// otherwise they are parallel arrays with one entry per item.
        /// </summary>
        void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Keywords are never requested from the editor.
            bIncludeKeywordsIfAppropriate = false;

            icons = null;
            texts = null;
            descriptions = null;

            IIntelliSenseBuilder intelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
            intelliSenseBuilder.Categories = this._intelliSenseCategories;
                                    
            IInputAssistantItem[] items;

            items = intelliSenseBuilder.GetItems(stAccessPath, _iProjectHandle, this._applObjectGuid);
            if (null != items)
            {
                List<Icon> icoList = new List<Icon>(items.Length);
                List<string> txtList = new List<string>(items.Length);
                List<string> descList = new List<string>(items.Length);

                for (int i = 0; i < items.Length; i++)
                {
                    icoList.Add(items[i].Icon);
                    txtList.Add(items[i].Name);

                    // Items that do not implement IInputAssistantItem2, or that have no comment,
                    // get an empty description so the arrays stay aligned.
                    string stComment = string.Empty;
                    IInputAssistantItem2 item2 = items[i] as IInputAssistantItem2;
                    if (null != item2)
                    {
                        if (null != item2.Comment)
                        {
                            stComment = item2.Comment;
                        }
                    }
                    descList.Add(stComment);
                }

                icons = icoList.ToArray();
                texts = txtList.ToArray();
                descriptions = descList.ToArray();
            }
        }

        /// <summary>
        /// WinForms uses this engine for the control's layout passes instead of the default one.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (null == _layoutEngine)
                {
                    _layoutEngine = new SingleLineIECTextEditorControlLayoutEngine();
                }
                return _layoutEngine;
            }
        } 

        #endregion methods
    }
}
