/*
 * Wraps a single-line SynEdControl inside a user control and exposes it through the single-line
 * editor and input assistant interfaces. The constructor builds the inner control, attaches a
 * TokenMarker to its buffer and re-raises the inner text area's key, text, focus and caret events
 * with this control as sender. Text, selection, colors, font, read-only state and accept-key
 * settings are passed through to the inner control. IntelliSense items come from the newest
 * registered callback, falling back to the base class, and input assistant results are written
 * into the current selection. An optional ISuppressStandardControlHandling object decides which
 * standard commands and context menu keys the hosting view handles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary><c>SingleLineIECTextEditor</c> is an edit control for a single line IEC expression. </summary>
	[TypeGuid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
	public class SingleLineIECTextEditor : AbstractIECTextEditorBase,
		ISingleLineIECTextEditor12, 
		ISingleLineIECTextEditor11, 
		ISingleLineIECTextEditor10,
		ISingleLineIECTextEditor9, 
		ISingleLineIECTextEditor8, 
		ISingleLineIECTextEditor7, 
		ISingleLineIECTextEditor6, 
		ISingleLineIECTextEditor5, 
		ISingleLineIECTextEditor4, 
		ISingleLineIECTextEditor3, 
		ISingleLineIECTextEditor2,
		ISingleLineIECTextEditor, 
		IInputAssistantTarget2, 
		IInputAssistantTarget,
		ISuppressStandardControlHandling2, 
		ISuppressStandardControlHandling
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Per-kind argument formatters, all set together by SetInputAssistantArgumentsFormatters;
		/// a null entry makes the matching ...ArgumentsFormatter property return the base class
		/// formatter instead.
		/// </summary>
		private IInputAssistantArgumentsFormatter _programArgumentsFormatter = null;
		private IInputAssistantArgumentsFormatter _functionBlockArgumentsFormatter = null;
		private IInputAssistantArgumentsFormatter _functionArgumentsFormatter = null;
		private IInputAssistantArgumentsFormatter _actionArgumentsFormatter = null;
		private IInputAssistantArgumentsFormatter _methodArgumentsFormatter = null;

		/// <summary>
		/// GetIntelliSenseItems uses one callback per request, trying version 3, then 2, then 1, so
		/// a newer registered callback shadows older ones.
		/// </summary>
		private IntelliSenseItemsCallback			_intelliSenseItemsCallback = null;
		private IntelliSenseItemsCallback2			_intelliSenseItemsCallback2 = null;
		private IntelliSenseItemsCallback3			_intelliSenseItemsCallback3 = null;
		/// <summary>
		/// Optional handler consulted by HandleStandardCommandByView and
		/// HandleContextMenuKeysByView; while it is null both report false.
		/// </summary>
		private ISuppressStandardControlHandling	_suppressStandardControlHandling = null;
		/// <summary>
		/// Created in the constructor with this editor and installed as the inner buffer's token
		/// marker; SetUserInputCallback and InvokeAfterUserInput both go through it.
		/// </summary>
		private TokenMarker							_tokenMarker;

		/// <summary>
		/// Starts as an empty array; the setter accepts null, which GetInputAssistantCategories
		/// turns back into an empty array.
		/// </summary>
		private IInputAssistantCategory[] _inputAssistantCategories = new IInputAssistantCategory[0];
		private Guid _inputAssistantGuid = Guid.Empty;
		/// <summary>
		/// While false, EnableIntelliSense and EnableCoolIntelliSense report true regardless of the
		/// global smart coding options.
		/// </summary>
		private bool _bConsiderIntelliSenseOptions;

		/// <summary>
		/// Inner editor created by InitializeComponent; text, selection, appearance and key
		/// settings of this control are forwarded to it.
		/// </summary>
		private SynEdControl _synEdControl;
		/// <summary>
		/// Text kept by the ToolTip property and shown by _tt over the inner text area.
		/// </summary>
		private string _toolTip = string.Empty;

		//Tooltip is set over the synEdTextArea so every single tooltip.show event is handled separately.
		private ToolTip _tt = new ToolTip();

		/// <summary>Constructs a new object of class <c>SingleLineIECTextEditor</c></summary>
		public SingleLineIECTextEditor():
			base()
		{
			// Must run first: it creates _synEdControl, which every following line dereferences.
			InitializeComponent();
 
			// The token marker is built with a reference to this editor and then becomes the
			// buffer's token marker.
			_tokenMarker = new TokenMarker( this );
			_synEdControl.Buffer.TokenMarker = _tokenMarker;
			
			// Key events of the inner text area are re-raised from this control, through the
			// handlers in the event handling region.
			_synEdControl.TextArea.KeyDown += OnTextAreaKeyDown;
			_synEdControl.TextArea.KeyUp += OnTextAreaKeyUp;
			_synEdControl.TextArea.KeyPress += OnTextAreaKeyPress;
			// Insertions and removals both map to the single TextChanged event, which carries no
			// detail about the change.
			_synEdControl.ContentInserted += OnTextChanged;
			_synEdControl.ContentRemoved += OnTextChanged;
			_synEdControl.TextAreaContextMenu += OnTextAreaContextMenu;
			_synEdControl.ShowZoomButtons = false;

			_synEdControl.TextArea.GotFocus += On_GotFocus;
			_synEdControl.TextArea.LostFocus += On_LostFocus;

			_synEdControl.CaretUpdate += OnSynEdControl_CaretUpdate;
			// Texts the inner control reports for the recent-component list go to the shared
			// IntellisenseHelper registry; Dispose unhooks this handler.
			_synEdControl.RegisterRecentIntellisenseComponent += OnRegisterRecentIntellisenseComponent;

			// _toolTip is still empty at this point, so this only attaches the ToolTip component;
			// the ToolTip setter supplies the text later.
			_tt.SetToolTip(_synEdControl.TextArea, ToolTip);
		}

        public void InvokeAfterUserInput(char key)
        {
            // Hands the character and the inner control to the token marker's AfterUserInput, so
            // callers can trigger that processing for a given key.
            _tokenMarker.AfterUserInput(_synEdControl, key);
        }

		/// <summary>
		/// This property can can be overwritten by the <see cref="ConsiderIntelliSenseOptions"/>
		/// property.
		/// </summary>
		public override bool EnableCoolIntelliSense
		{
			get 
			{
				// Unless ConsiderIntelliSenseOptions is set, cool IntelliSense is reported as on;
				// otherwise the global SmartCodingOptionsHelper setting decides.
				if (!_bConsiderIntelliSenseOptions)
					return true;
				return SmartCodingOptionsHelper.EnableCoolIntelliSense;
			}
		}
		
		/// <summary>
		/// This property can can be overwritten by the <see cref="ConsiderIntelliSenseOptions"/>
		/// property.
		/// </summary>
		public override bool EnableIntelliSense
		{
			get 
			{
				// Same rule as EnableCoolIntelliSense, but reading the plain IntelliSense option.
				if (!_bConsiderIntelliSenseOptions)
					return true;
				return SmartCodingOptionsHelper.EnableIntelliSense; 
			}
		}

		public System.Windows.Forms.Control Control
		{
			get
			{
				// Returns this wrapper itself, not the inner SynEdControl.
				return this;
			}
		}

		/// <summary>Gets/Sets the text content of the text editor.</summary>
		public override string Text
		{
			get
			{
				// The text lives in the inner control's buffer, not in the base Control.Text.
				return _synEdControl.Text;
			}
			set
			{
				_synEdControl.Text = value;
			}
		}

		/// <summary>Selects a range of text in the single-line text editor.</summary>
		/// <param name="nStart">The position of the first character in the current text selection within the text box.</param>
		/// <param name="nLength">The number of characters to select.</param>
		public void Select(int nStart, int nLength)
		{
			// The selection is given as start and end offsets; e.g. Select(2, 3) selects offsets 2
			// to 5 and then puts the caret at 5, the end of the selection.
			_synEdControl.SetSelection(new RangeSelection(nStart, nStart + nLength));
			_synEdControl.MoveCaretPosition(nStart + nLength);
		}

		public void SelectAll()
		{
			_synEdControl.SelectAll();
		}

		/// <summary>Gets the start position of the selection in the single-line text editor, or -1 if there is none.</summary>
		public int SelectionStart
		{
			get
			{
				// Only the first selection is read; with none, -1 marks that nothing is selected.
				if(_synEdControl.SelectionCount <= 0)
					return -1;
				return _synEdControl.Selection[0].Start;
			}
		}

		/// <summary>Gets the number of characters selected in the single-line text editor.</summary>
		public int SelectionLength
		{
			get
			{
				// Length is End minus Start of the first selection, e.g. 4 to 9 gives 5; with no
				// selection it is 0.
				if(_synEdControl.SelectionCount <= 0)
					return 0;
				return _synEdControl.Selection[0].End - _synEdControl.Selection[0].Start;
			}
		}

		/// <summary>Gets/Sets the background color</summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				// The color is applied to both the wrapper and the inner control so both show the
				// same background.
				base.BackColor = value;
				((Control)_synEdControl).BackColor = value;
			}
		}

		/// <summary>Gets/Sets the foreground color</summary>
		public override System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				((Control)_synEdControl).ForeColor = value;
			}
		}

		/// <summary>Gets/Sets the font</summary>
		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// The inner editor is given only the font's family name and its size in points.
				base.Font = value;
				_synEdControl.Properties.Font = value.Name;
				_synEdControl.Properties.FontSize = value.SizeInPoints;
			}
		}

		public IInputAssistantCategory[] InputAssistantCategories
		{
			get
			{
				return _inputAssistantCategories;
			}
			set
			{
				_inputAssistantCategories = value;
			}
		}

		/// <summary>
		/// For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/>.
		/// </summary>
		public override IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// A null assigned through InputAssistantCategories is reported as an empty array.
			if (_inputAssistantCategories == null)
				return new IInputAssistantCategory[0];
			return _inputAssistantCategories;
		}

		/// <summary>
		/// For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/>.
		/// </summary>
		public override void InputAssistantCompleted(string stText)
		{
			// Writes the chosen text through SelectedText, so it takes the place of the current
			// selection.
			_synEdControl.SelectedText = stText;
		}

		/// <summary>
		/// For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/>.
		/// </summary>
		public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
		{
			// Item and formatted arguments are inserted as one string, e.g. item "F" with
			// arguments "(a, b)" gives "F(a, b)".
			_synEdControl.SelectedText = stItem + stArguments;
		}

		/// <summary>
		/// For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/>.
		/// </summary>
		public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
		{
			// Behaves like the three-argument overload.
			_synEdControl.SelectedText = stItem + stArguments;
		}

		/// <summary>
		/// For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/>.
		/// </summary>
		public override bool IsEnabled
		{
			get
			{
				// The input assistant counts the editor as enabled exactly when its buffer is
				// writable.
				return !_synEdControl.Buffer.ReadOnly;
			}
		}
		
		/// <summary>
		/// Gets parallel arrays of icons, texts, descriptions and optional display texts and scope
		/// filters from the newest registered callback, checks their lengths and combines them
		/// index by index into IntelliSenseItem objects; with no callback set the base class
		/// supplies the items.
		/// </summary>
		public override IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
		{
			Icon[] icons;
			string[] texts, descriptions, displayTexts = null;
			IntellisenseScopeInfoFlags[] scopeFilters = null;

			// Version 3 takes precedence over versions 2 and 1 even when several callbacks are
			// set.
			if (_intelliSenseItemsCallback3 != null)
			{	// extended callback version 3 (including scopeFilter support)
				_intelliSenseItemsCallback3(stAccessPath, out icons, out texts, out displayTexts, out descriptions, 
					out bIncludeKeywordsIfAppropriate, out scopeFilters);
			}
			else
				if (_intelliSenseItemsCallback2 != null)
				{	// extended callback version 2 (including displayTexts support)
					_intelliSenseItemsCallback2(stAccessPath, out icons, out texts, out displayTexts, out descriptions, 
						out bIncludeKeywordsIfAppropriate);
				}
				else if (_intelliSenseItemsCallback != null)
				{	// help callback version 1
					_intelliSenseItemsCallback(stAccessPath, out icons, out texts, out descriptions, 
						out bIncludeKeywordsIfAppropriate);
				}
				else
					return base.GetIntelliSenseItems (stAccessPath, bParameter, out bIncludeKeywordsIfAppropriate);

			// A null icons array means no items; texts and descriptions must then be null too,
			// otherwise an ArgumentException is thrown.
			if (icons == null)
			{
				if ((texts != null) || (descriptions != null))
					throw new ArgumentException("All of icons, texts, and descriptions must have the same length or be null.");
				return null;
			}
			// Icons, texts and descriptions must line up index by index; e.g. 3 icons with 2 texts
			// throws.
			if ((icons.Length != texts.Length) || (icons.Length != descriptions.Length))
				throw new ArgumentException("All of icons, texts, and descriptions must have the same length or be null.");

			// Callbacks that supply no display texts, version 1 in every case, show the insertion
			// texts instead.
			if (displayTexts == null)
				displayTexts = texts;

			IntelliSenseItem[] items = new IntelliSenseItem[icons.Length];
			// Scope filters are used only when the access path is null or whitespace; with a path
			// like "a." every item is built without scope names even if filters were returned.
			if ((scopeFilters == null) || (stAccessPath != null && stAccessPath.Trim().Length > 0))
			{	// no filters -> set empty filter
				for (int i = 0; i < icons.Length; i++)
					items[i] = new IntelliSenseItem(icons[i], texts[i], String.Empty, displayTexts[i], descriptions[i]);
			}
			else
			{
				// Filters are compared with texts, which already match icons in length.
				if (texts.Length != scopeFilters.Length)
					throw new ArgumentException("ScopeFilters has to have the same length as the other items or must be null.");

				// Each item's filter flags are turned into scope names by the environment's
				// ScopeInfoProvider.
				for (int i = 0; i < icons.Length; i++)
					items[i] = new IntelliSenseItem(icons[i], texts[i], String.Empty, displayTexts[i], descriptions[i],
						APEnvironment.ScopeInfoProvider.GetScopeInfoNames(scopeFilters[i]));
			}
			return items;
		}

		/// <summary>
		/// Each setter fills only its own version slot, so a version 1 callback is ignored while a
		/// version 2 or 3 callback is registered.
		/// </summary>
		public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback)
		{
			_intelliSenseItemsCallback = callback;
		}

		public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback2 callback)
		{
			_intelliSenseItemsCallback2 = callback;
		}

		public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback3 callback)
		{
			_intelliSenseItemsCallback3 = callback;
		}

		public void SetUserInputCallback(UserInputCallback callback)
		{
			// The callback is stored by the token marker, not by this editor.
			_tokenMarker.SetUserInputCallback(callback);
		}

		/// <summary>
		/// Dispose 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the recent-component handler is unhooked from the inner control before the base
			// class disposes the child controls.
			if (disposing)
			{
				_synEdControl.RegisterRecentIntellisenseComponent -= OnRegisterRecentIntellisenseComponent;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>Occurs when a key is released while the single-line text editor has focus.</summary>
		public event System.Windows.Forms.KeyEventHandler KeyUp;
		/// <summary>Occurs when a key is pressed while the single-line text editor has focus.</summary>
		public event System.Windows.Forms.KeyEventHandler KeyDown;
		/// <summary>Occurs when a key is pressed while the single-line text editor has focus.</summary>
		public new event System.Windows.Forms.KeyPressEventHandler KeyPress;
		/// <summary>Occurs when text has changed in the single-line text editor.</summary>
		public event System.EventHandler TextChanged;
		/// <summary>Occurs when the single-line text editor receives focus.</summary>
		public new event System.EventHandler GotFocus;
		/// <summary>Occurs when the single-line text editor loses focus.</summary>
		public new event System.EventHandler LostFocus;
		/// <summary>Occurs when the caret in the single-line text editor has been updated.</summary>
		public event CaretUpdateCallback CaretUpdated;

        /// <summary>Gets/Sets whether the text editor readonly or not.</summary>
		public bool ReadOnly
		{
			get
			{
				return _synEdControl.Buffer.ReadOnly;
			}
			set
			{
				// Read-only is a property of the buffer; IsEnabled reports its inverse.
				_synEdControl.Buffer.ReadOnly = value;
			}
		}

        /// <summary>Gets/Sets the text of the tool tip.</summary>
		public string ToolTip
		{
			get
			{
				return _toolTip;
			}
			set
			{
				try
				{
					// The text is stored before it is applied, so the getter returns it even if
					// SetToolTip throws, since the empty catch discards any exception.
					_toolTip = value;
					if(_tt != null)
						_tt.SetToolTip(_synEdControl.TextArea, _toolTip);
				}
				catch
				{
				}
			}
		}

		#region Windows-partial - code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleLineIECTextEditor));
			_synEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
			this.SuspendLayout();
			// 
			// _synEdControl
			// 
			this._synEdControl.AcceptsEnter = true;
			this._synEdControl.AcceptsEscape = true;
			this._synEdControl.AcceptsTab = true;
			this._synEdControl.CaretPosition = 0;
			this._synEdControl.ControlReturnForNewline = false;
			resources.ApplyResources(this._synEdControl, "_synEdControl");
			this._synEdControl.FirstLine = 0;
			this._synEdControl.HorizontalOffset = 0;
			this._synEdControl.MultiSelect = false;
			this._synEdControl.Name = "_synEdControl";
			this._synEdControl.Overwrite = false;
			this._synEdControl.PaintReadOnlyState = true;
			this._synEdControl.SelectedText = null;
			this._synEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
			this._synEdControl.SingleLine = true;
			this._synEdControl.SingleLineCueEvenIfFocused = true;
			this._synEdControl.SingleLineCueText = "";
			this.Controls.Add(this._synEdControl);
			this.Name = "SingleLineIECTextEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion

		#region event handling 

		/// <summary>
		/// These handlers re-raise the inner control's events with this editor as sender and do
		/// nothing when no subscriber is attached.
		/// </summary>
		private void OnTextAreaKeyDown(object sender, KeyEventArgs e)
		{
			if(KeyDown != null)
				KeyDown(this, e);
		}
		private void OnTextAreaKeyUp(object sender, KeyEventArgs e)
		{
			if(KeyUp != null)
				KeyUp(this, e);
		}
		private void OnTextAreaKeyPress(object sender, KeyPressEventArgs e)
		{
			if(KeyPress != null)
				KeyPress(this, e);
		}
		private void OnTextChanged(object sender, EventArgs e)
		{
			if(TextChanged != null)
				TextChanged(this, e);
		}

		private void On_GotFocus(object sender, EventArgs e)
		{
			if (GotFocus != null) 
			{
				GotFocus.Invoke(this, e);
			}
		}

		private void On_LostFocus(object sender, EventArgs e)
		{
			if (LostFocus != null) 
			{
				LostFocus.Invoke(this, e);
			}
		}

		private void OnSynEdControl_CaretUpdate(object sender, EventArgs e)
		{
			// The caret position passed on is read from the inner control when the event fires.
			if (CaretUpdated != null)
				CaretUpdated(this, _synEdControl.CaretPosition);
		}

		private void OnTextAreaContextMenu(object sender, System.EventArgs e)
		{
			// The context menu comes from the engine frame, which has to exist at this point.
			Debug.Assert(APEnvironment.Engine.Frame != null);
			Point pt = _synEdControl.TextArea.PointToClient(Control.MousePosition);
			// When opened from the keyboard the menu is centered in the text area instead of at
			// the mouse, e.g. a 200 by 20 area gives point (100, 10).
			if ((e is ContextMenuEventArgs) && (((ContextMenuEventArgs)e).InvokedByKeyboard))
				pt = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);
			// The text area is passed as owner, and pt is in its client coordinates.
			APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.TextArea, pt);
		}
		#endregion

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override System.Guid InputAssistantGuid
		{
			get
			{
				return _inputAssistantGuid;
			}
			set
			{
				_inputAssistantGuid = value;
			}
		}

		/// <summary>
		/// Replaces all five formatters at once; passing null for any one restores the base class
		/// formatter for that kind.
		/// </summary>
		public void SetInputAssistantArgumentsFormatters(
			IInputAssistantArgumentsFormatter programArgumentsFormatter,
			IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter,
			IInputAssistantArgumentsFormatter functionArgumentsFormatter,
			IInputAssistantArgumentsFormatter actionArgumentsFormatter,
			IInputAssistantArgumentsFormatter methodArgumentsFormatter)
		{
			_programArgumentsFormatter = programArgumentsFormatter;
			_functionBlockArgumentsFormatter = functionBlockArgumentsFormatter;
			_functionArgumentsFormatter = functionArgumentsFormatter;
			_actionArgumentsFormatter = actionArgumentsFormatter;
			_methodArgumentsFormatter = methodArgumentsFormatter;
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get
			{
				// Falls back to the base formatter when no custom one was set; the other four
				// formatter properties below follow the same pattern.
				if (_actionArgumentsFormatter == null)
					return base.ActionArgumentsFormatter;
				return _actionArgumentsFormatter;
			}
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get
			{
				if (_functionArgumentsFormatter == null)
					return base.FunctionArgumentsFormatter;
				return _functionArgumentsFormatter;
			}
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get
			{
				if (_functionBlockArgumentsFormatter == null)
					return base.FunctionBlockArgumentsFormatter;
				return _functionBlockArgumentsFormatter;
			}
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get
			{
				if (_methodArgumentsFormatter == null)
					return base.MethodArgumentsFormatter;
				return _methodArgumentsFormatter;
			}
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get
			{
				if (_programArgumentsFormatter == null)
					return base.ProgramArgumentsFormatter;
				return _programArgumentsFormatter;
			}
		}

		/// <summary>For implementing <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget"/></summary>
		public override void GetSelection(out int nOffset, out int nLength)
		{
			nOffset = -1;
			nLength = 0;
			Selection[] selections = _synEdControl.Selection;
			// Only a RangeSelection at index 0 counts; in any other case, including no selection,
			// the caret is reported with length 0, e.g. caret at 7 gives (7, 0).
			if(selections != null && selections.Length > 0 && selections[0] is RangeSelection)
			{
				nOffset = ((RangeSelection)selections[0]).Start;
				nLength = ((RangeSelection)selections[0]).End - ((RangeSelection)selections[0]).Start;
			}
			else
			{
				nOffset = _synEdControl.CaretPosition;
				nLength = 0;
			}
		}

		/// <summary>
		/// The accept-key properties are pass-throughs to the inner control, whose designer setup
		/// turns all three on.
		/// </summary>
		public bool AcceptsTab
		{
			get
			{
				return _synEdControl.AcceptsTab;
			}
			set
			{
				_synEdControl.AcceptsTab = value;
			}
		}

		public bool AcceptsEnter
		{
			get
			{
				return _synEdControl.AcceptsEnter;
			}
			set
			{
				_synEdControl.AcceptsEnter = value;
			}
		}

		public bool AcceptsEscape
		{
			get
			{
				return _synEdControl.AcceptsEscape;
			}
			set
			{
				_synEdControl.AcceptsEscape = value;
			}
		}

		/// <summary>
		/// Kept as the base interface; HandleContextMenuKeysByView casts it to version 2 to reach
		/// the extra member.
		/// </summary>
		public ISuppressStandardControlHandling SupppressStandardControlHandling
		{
			get
			{
				return _suppressStandardControlHandling;
			}
			set
			{
				_suppressStandardControlHandling = value;
			}
		}

		public string CueText
		{
			get
			{
				return _synEdControl.SingleLineCueText;
			}
			set
			{
				_synEdControl.SingleLineCueText = value;
			}
		}

		public bool CueEvenIfFocused
		{
			get
			{
				return _synEdControl.SingleLineCueEvenIfFocused;
			}
			set
			{
				_synEdControl.SingleLineCueEvenIfFocused = value;
			}
		}

		public bool HandleContextMenuKeysByView
		{
			get 
			{
				// Context menu keys go to the view only when the handler also implements version 2
				// and asks for them; otherwise false.
				ISuppressStandardControlHandling2 suppresshandling2 = _suppressStandardControlHandling as ISuppressStandardControlHandling2;
				return ((suppresshandling2 != null) && suppresshandling2.HandleContextMenuKeysByView);
			}
		}

		public bool HandleStandardCommandByView(Guid gdStandardCommand)
		{
			// With no handler set, the control keeps standard handling for every command.
			return ((_suppressStandardControlHandling != null) && (_suppressStandardControlHandling.HandleStandardCommandByView(gdStandardCommand)));
		}

		public bool ConsiderIntelliSenseOptions
		{
			get 
			{
				return _bConsiderIntelliSenseOptions; 
			}
			set 
			{
				_bConsiderIntelliSenseOptions = value; 
			}
		}

		private void OnRegisterRecentIntellisenseComponent(object sender, RegisterRecentIntellisenseComponentEventArgs e)
		{
			// Stores the text reported by the inner control in the shared recent-component
			// registry.
			IntellisenseHelper.RecentComponentRegistry.RegisterEntry(e.TextToRegister);
		}

		public override string LastSelectedComponent(string stInstancePath, IntelliSenseItem[] intelliItems)
		{
			// Uses the same registry that OnRegisterRecentIntellisenseComponent fills.
			return IntellisenseHelper.RecentComponentRegistry.RegisterPathOrGetLastSelectionText(stInstancePath, intelliItems);
		}

		#region Explicit interface member implementations

        /// <summary>
        /// Explicit set-only implementation that forwards to Control.Bounds.
        /// </summary>
        Rectangle ISingleLineIECTextEditor.Bounds
        {
            set
            {
                this.Bounds = value;
            }
        }

		#endregion  


	}
}
