/*
 * A single-line editor user control that starts with a designer-made placeholder TextBox, a border
 * TextBox and a button, then swaps the placeholder for an IEC text editor created by APEnvironment
 * once InitializeIntellisense runs. That call copies the placeholder's inset bounds, text, font
 * and colours to the editor and wires the button to the input assistant and the editor to this
 * class's IntelliSense callback. Text and selection members forward to the editor: some return
 * defaults or do nothing while it is null, but Focus, SelectAll, SetCursorToEnd and
 * SetIECTextEditorBounds assume it already exists. Layout methods keep the border, editor and
 * button positioned relative to each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.UnitConversionEditor.Common
{
    public class SingleLineIECTextEditorControl : System.Windows.Forms.UserControl, ISuppressStandardControlHandling
    {
        #region constants

        /// <summary>
        /// Used by SetBounds: with a control width of 200 the editor gets 200 - 23 - 6 - 6 = 165
        /// pixels and the border 200 - 23 - 6 - 2 = 169.
        /// </summary>
        internal const int BUTTON_WIDTH = 23;
        internal const int BUTTON_SPACE = 6;

        #endregion

        #region fields

        /// <summary>
        /// Stays null until the first InitializeIntellisense call; members that check it behave as
        /// if the control were empty until then.
        /// </summary>
        private ISingleLineIECTextEditor _iecTextEditor;

        /// <summary>
        /// Read by the button handler, where a negative value is replaced by the primary project's
        /// handle, and passed unchanged to the IntelliSense builder.
        /// </summary>
        private int _iProjectHandle;
        private Guid _applObjectGuid;
        /// <summary>
        /// Handed to a new IntelliSense builder on every callback.
        /// </summary>
        private IInputAssistantCategory[] _intelliSenseCategories;
        /// <summary>
        /// Starts true and is overwritten only by the first InitializeIntellisense call;
        /// SetIECTextEditorBounds uses it to decide whether to lay out the button.
        /// </summary>
        private bool _bUseInputAssistant = true;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// Removed from its parent during initialization, but its Bounds are still read afterwards
        /// to size the border.
        /// </summary>
        private System.Windows.Forms.TextBox _tbIecTextEditorPlaceholder;
        private System.Windows.Forms.Button _btLaunchInputAssistant;
        /// <summary>
        /// Sits behind the editor, which is inset by 2 pixels on each side so the border frame
        /// shows around it.
        /// </summary>
        private System.Windows.Forms.TextBox _tbBorder;
        private System.ComponentModel.IContainer components;

        #endregion

        #region constructors

        public SingleLineIECTextEditorControl()
        {
            InitializeComponent();
            // Shows or hides the editor control as the control's enabled state changes.
            this.EnabledChanged += new EventHandler(SingleLineIECTextEditorControl_EnabledChanged);
        }

        #endregion

        /// <summary>
        /// Returns true if standard commands should be handled by central command service or false if standard commands should be handled exclusively by the view.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            // This instance is handed to the editor as its ISuppressStandardControlHandling, so
            // the editor calls this for undo and redo decisions.
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo)
                return true;
            return false;
        }

        #region eventhandler

        /// <summary>
        /// Enabling shows the editor and paints the border white; disabling hides the editor
        /// control and leaves the border TextBox behind it in place.
        /// </summary>
        private void SingleLineIECTextEditorControl_EnabledChanged(object sender, EventArgs e)
        {
            String stMessage = String.Empty;

            if (Enabled == true)
            {
                if (_iecTextEditor != null)
                    _iecTextEditor.Control.Visible = true;
                if (_tbBorder != null)
                    _tbBorder.BackColor = Color.White;
            }
            else
            {
                if (_iecTextEditor != null)
                {
                    _iecTextEditor.Control.Visible = false;
                    stMessage = _iecTextEditor.Text;
                    Font font = _iecTextEditor.Font;
                }
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Before initialization the editor is null, the type test fails and the handler is
        /// silently not attached; it is also skipped for editors without ISingleLineIECTextEditor3.
        /// </summary>
        internal void AttachEventHandler(EventHandler eventHandler)
        {
            if (_iecTextEditor is ISingleLineIECTextEditor3)
                ((ISingleLineIECTextEditor3)_iecTextEditor).TextChanged += new EventHandler(eventHandler);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// The components container owns the tooltip; the base call disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the IECTextEditor for intellisense.
        /// </summary>
        /// <param name="iProjectHandle">The handle to the project</param>
        /// <param name="applObjectGuid">The GUID of the edited application object</param>
        /// <param name="inputAssistantCategories">Arry of categories to display in the InputAssistant</param>
        /// <param name="intelliSenseCategories">Array of categories to search for intellisense items</param>
        internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, bool bUseInputAssistant, string stDefaultText)
        {
            // Only the first call has any effect; later calls, and all their arguments, are
            // ignored.
            if (_iecTextEditor == null)
            {
                _bUseInputAssistant = bUseInputAssistant;
                _intelliSenseCategories = intelliSenseCategories;

                _iecTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
                // Without the input assistant the editor keeps whatever categories it starts with.
                if (_bUseInputAssistant)
                    _iecTextEditor.InputAssistantCategories = inputAssistantCategories;
                _iecTextEditor.SetIntelliSenseItemsCallback(new IECTextEditor.IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
                // With AcceptsTab off, Tab leaves the editor instead of being typed, matching the
                // tab indices set below.
                if (_iecTextEditor is ISingleLineIECTextEditor6)
                    ((ISingleLineIECTextEditor6)_iecTextEditor).AcceptsTab = false;
                ISingleLineIECTextEditor7 ple = _iecTextEditor as ISingleLineIECTextEditor7;
                if (ple != null)
                {
                    ple.SupppressStandardControlHandling = this as ISuppressStandardControlHandling;
                    // An empty or null default text leaves the editor's cue text unset.
                    if (!String.IsNullOrEmpty(stDefaultText))
                        ple.CueText = stDefaultText;
                }
                // Insets by 2 pixels on every side: a placeholder at (10, 5, 150, 20) gives an
                // editor at (12, 7, 146, 16).
                Rectangle bounds = new Rectangle(_tbIecTextEditorPlaceholder.Bounds.X + 2, _tbIecTextEditorPlaceholder.Bounds.Y + 2, _tbIecTextEditorPlaceholder.Bounds.Width - 4, _tbIecTextEditorPlaceholder.Bounds.Height - 4);
                _iecTextEditor.Bounds = bounds;
                // The placeholder's resource-driven text and appearance are copied before the
                // placeholder is removed, so the editor looks the same.
                _iecTextEditor.Text = _tbIecTextEditorPlaceholder.Text;
                _iecTextEditor.Font = _tbIecTextEditorPlaceholder.Font;
                _iecTextEditor.ForeColor = _tbIecTextEditorPlaceholder.ForeColor;
                _iecTextEditor.BackColor = _tbIecTextEditorPlaceholder.BackColor;

                if (_bUseInputAssistant)
                {
                    if (_btLaunchInputAssistant != null)
                    {
                        _btLaunchInputAssistant.FlatStyle = FlatStyle.Standard;
                        _btLaunchInputAssistant.Text = "...";
                        // Giving the button index 1 and the editor index 0 puts the editor first
                        // in the tab order.
                        _btLaunchInputAssistant.Click += OnButtonClick;
                        _btLaunchInputAssistant.TabIndex = 1;
                    }
                }
                else
                {
                    if (_btLaunchInputAssistant != null)
                        _btLaunchInputAssistant.Hide();
                }

                _iecTextEditor.Control.TabIndex = 0;
                // The editor must be added before the placeholder is removed, because removal
                // clears the placeholder's Parent, which both lines read.
                _tbIecTextEditorPlaceholder.Parent.Controls.Add(_iecTextEditor.Control);
                _tbIecTextEditorPlaceholder.Parent.Controls.Remove(_tbIecTextEditorPlaceholder);
                // Keeps the editor drawn above the border TextBox that shares its area.
                _iecTextEditor.Control.BringToFront();
                // The border takes the placeholder's former bounds, which frame the 2-pixel inset
                // editor.
                _tbBorder.Bounds = _tbIecTextEditorPlaceholder.Bounds;
                _iProjectHandle = iProjectHandle;
                _applObjectGuid = applObjectGuid;
            }
        }

        /// <summary>
        /// Sets the bounds of the text editor, its border and the button.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        internal void SetIECTextEditorBounds(Rectangle bounds)
        {
            // Requires prior initialization: the editor, and the button when the assistant is
            // used, are dereferenced without checks.
            _tbBorder.Bounds = bounds;
            Rectangle newBounds2 = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
            _iecTextEditor.Bounds = newBounds2;
            _iecTextEditor.Control.BringToFront();
            if (_bUseInputAssistant)
            {
                Rectangle buttonBounds = _btLaunchInputAssistant.Bounds;
                buttonBounds.Y = bounds.Y;
                buttonBounds.Height = bounds.Height - 1;
                buttonBounds.Width = BUTTON_WIDTH;
                // X is measured from the bounds' width, not from bounds.X: bounds (0, 0, 165, 20)
                // place the button at X 171, Y 0, 23 wide and 19 high.
                buttonBounds.X = bounds.Width + BUTTON_SPACE;
                _btLaunchInputAssistant.Bounds = buttonBounds;
            }
        }

        /// <summary>
        /// Sets the bounds of this. The button width is considered.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        internal void SetBounds(Rectangle bounds)
        {
            Bounds = bounds;
            Rectangle editorBounds = Rectangle.Empty;
            // Before initialization the placeholder is resized; afterwards the editor control,
            // keeping its position and height.
            if (_iecTextEditor == null)
            {
                editorBounds = _tbIecTextEditorPlaceholder.Bounds;
                editorBounds.Width = bounds.Width - BUTTON_WIDTH - BUTTON_SPACE - BUTTON_SPACE;
                _tbIecTextEditorPlaceholder.Bounds = editorBounds;
            }
            else
            {
                editorBounds = _iecTextEditor.Control.Bounds;
                editorBounds.Width = bounds.Width - BUTTON_WIDTH - BUTTON_SPACE - BUTTON_SPACE;
                _iecTextEditor.Control.Bounds = editorBounds;
            }

            // The border is sized from its own bounds, so it keeps its position; at width 200 it
            // is 169 wide against the editor's 165.
            editorBounds = _tbBorder.Bounds;
            editorBounds.Width = bounds.Width - BUTTON_WIDTH - BUTTON_SPACE - 2;//Kurz breiter damit auch innere Kanten zu sehen sind
            _tbBorder.Bounds = editorBounds;
        }

        /// <summary>
        /// Gets the button that launches the InputAssistant.
        /// </summary>
        internal Button LaunchInputAssistantButton
        {
            get { return _btLaunchInputAssistant; }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // The assistant opens only when a primary project exists. A negative stored handle
            // falls back to the primary project's handle.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int projHandle = _iProjectHandle;
                if (projHandle < 0)
                {
                    projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                IInputAssistantService iaService = APEnvironment.CreateInputAssistantService();
                if (iaService != null)
                {
                    // The editor's categories and the stored project and object are passed, and
                    // the clicked button is the owner window; a null result leaves the text
                    // unchanged.
                    string stDeclaration = iaService.Invoke(_iecTextEditor.InputAssistantCategories, null, null, null, null, null, projHandle, _applObjectGuid, (IWin32Window)sender);
                    if (stDeclaration != null)
                    {
                        Text = stDeclaration;
                        // Sets the caret after the inserted text without selecting anything.
                        _iecTextEditor.Select(Text.Length, 0);
                    }
                    // Focus returns to the editor whether or not a declaration was chosen.
                    _iecTextEditor.Control.Focus();
                }
            }
        }

        /// <summary>
        /// Position, size and other layout values come from the control's resources.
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

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the associated text.
        /// </summary>
        public override String Text
        {
            // Returns an empty string before initialization.
            get
            {
                String stRetValue = String.Empty;
                if (_iecTextEditor != null)
                {
                    stRetValue = _iecTextEditor.Text;
                }
                return stRetValue;
            }
            set
            {
                // Before initialization the value is dropped; null becomes an empty string; any
                // exception from the editor is swallowed, leaving the previous text.
                try
                {
                    if (_iecTextEditor != null)
                    {
                        if (value == null)
                            _iecTextEditor.Text = String.Empty;
                        else
                            _iecTextEditor.Text = value;
                    }
                }
                catch
                { }
            }
        }


        #endregion

        /// <summary>
        /// Focuses the editor and selects the text at a given position and with a given length.
        /// </summary>
        /// <param name="sPositionOffset"></param>
        /// <param name="iLength"></param>
        internal void Focus(short sPositionOffset, int iLength)
        {

            // Requires an initialized editor; the short offset is widened to int for Select.
            _iecTextEditor.Control.Focus();
            Select(sPositionOffset, iLength);
        }

        public void SelectAll()
        {
            // Has no null check, so it needs an initialized editor.
            _iecTextEditor.SelectAll();
        }
        /// <summary>
        /// Selects the text at a given position and with a given length.
        /// </summary>
        /// <param name="nStart"></param>
        /// <param name="nLength"></param>
        internal void Select(int nStart, int nLength)
        {
            // A range running past the end selects everything: with text "abc", Select(2, 5) gives
            // 7 > 3 and selects all; before initialization the null access is caught and nothing
            // happens.
            try
            {
                Int32 nMaxLength = _iecTextEditor.Text.Length;
                if (nStart + nLength <= nMaxLength)
                {
                    _iecTextEditor.Select(nStart, nLength);
                }
                else
                {
                    _iecTextEditor.SelectAll();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Set the cursor location to the end of the text.
        /// </summary>
        internal void SetCursorToEnd()
        {
            // Length 0 at the end index places the caret after the last character without a
            // selection.
            Int32 nMaxLength = _iecTextEditor.Text.Length;
            _iecTextEditor.Select(nMaxLength, 0);
        }

        /// <summary>
        /// Gets the current selectionstart.
        /// </summary>
        internal Int32 SelectionStart
        {
            get
            {
                // Returns -1 while no editor exists.
                if (_iecTextEditor == null)
                    return -1;
                return _iecTextEditor.SelectionStart;
            }
        }

        /// <summary>
        /// Gets the current selection length.
        /// </summary>
        internal Int32 SelectionLength
        {
            get
            {
                // Returns 0 while no editor exists.
                if (_iecTextEditor == null)
                    return 0;
                return _iecTextEditor.SelectionLength;
            }
        }

        /// <summary>
        /// Sets the given callback.
        /// </summary>
        /// <param name="callback"></param>
        internal void SetUserInputCallback(UserInputCallback callback)
        {
            // A callback set before initialization is not kept.
            if (_iecTextEditor != null)
            {
                _iecTextEditor.SetUserInputCallback(callback);
            }
        }

        /// <summary>
        /// Called by the editor to fill its completion list; keywords are never requested and all
        /// arrays stay null when the builder finds nothing.
        /// </summary>
        void EditorIntelliSenseItemsCallback(string stAccessPath,
            out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            bIncludeKeywordsIfAppropriate = false;
            icons = null;
            texts = null;
            descriptions = null;

            // A fresh builder is created per call and given the stored categories, project handle
            // and object GUID.
            IIntelliSenseBuilder intellisenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
            intellisenseBuilder.Categories = _intelliSenseCategories;
            String stMessage = String.Empty;
            IInputAssistantItem[] items = intellisenseBuilder.GetItems(stAccessPath, _iProjectHandle, _applObjectGuid);

            if (items != null)
            {
                List<System.Drawing.Icon> liCons = new List<Icon>(items.Length);
                List<string> liTexts = new List<string>(items.Length);
                List<string> liDescriptions = new List<string>(items.Length);

                // The three lists are filled in step so icons, texts and descriptions share
                // indices.
                for (int i = 0; i < items.Length; i++)
                {
                    liCons.Add(items[i].Icon);
                    liTexts.Add(items[i].Name);
                    String stDescr = String.Empty;
                    // Only items implementing IInputAssistantItem2 with a non-null comment get a
                    // description; all others get an empty string.
                    IInputAssistantItem2 item2 = items[i] as IInputAssistantItem2;
                    if ((item2 != null) && (item2.Comment != null))
                        stDescr = item2.Comment;
                    liDescriptions.Add(stDescr);
                }

                icons = liCons.ToArray();
                texts = liTexts.ToArray();
                descriptions = liDescriptions.ToArray();
            }

        }


    }
}
