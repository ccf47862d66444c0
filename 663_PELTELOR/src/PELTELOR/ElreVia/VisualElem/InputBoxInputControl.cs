/*
 * Edits the settings of an input-box action in a WinForms panel: the target variable or a text
 * output variable, the input type or dialog, min/max limits, dialog title, password flag, format,
 * unit conversion and dialog position. The constructor fills the input-type list from the dialogs
 * found in the project. InitializeIntellisense must run next: it swaps the plain text boxes for
 * single-line IEC editors, and several later methods dereference those editors. Each string
 * property reads and writes the editor when it exists and the text box otherwise. The
 * position-offset pair packs the focused field's index and its caret into one value, so a caret
 * location can be saved and later restored.
 */
#region Using

using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;


using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem.Table;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
	public class InputBoxInputControl : UserControl, IInputActionControl
	{
		#region Fields
		/// <summary>
		/// Becomes false when InitializeIntellisense finds no conversion categories. No shown code
		/// sets it back to true, so the conversion panel stays hidden from then on.
		/// </summary>
		private bool _bShowConversionControl = true;

		/// <summary>
		/// Holds the text output variable's name. No control is bound to it; it is only stored here
		/// and read by UpdateLimitLabels.
		/// </summary>
		private string _stOutputVar = "";

		#endregion

		#region C'tor

		public InputBoxInputControl()
		{
			InitializeComponent();

			// The scaling helper records the designed size and the margin. ScaleControl and
			// InitializeBounds later use it to size the control and the inner panel.
			_scalingInfo = new ControlScalingUtils(this, PANEL_MARGIN);

			// The first four entries are always present. Their Tag strings ("Default", "Edit" and
			// so on) are what InputType returns and matches on.
			var aDialogNames = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads, true);
			this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeDefault, null, "Default"));
			this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeEdit, null, "Edit"));
			this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeDefaultKeypad, null, "Default Keypad"));
			this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeDefaultNumpad, null, "Default Numpad"));
			// When no numpad or keypad dialogs are found, fixed library dialog names are offered
			// instead, gated by compiler version. _bNoPad then makes InputType insert the dialogs
			// library on demand.
			if (aDialogNames.Length == 0)
			{
				_bNoPad = true;
				if (CompilerVersions.GE_V35_4)
				{
					this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeEditwithLimits, null, "InputWithLimits"));
				}
				this._cbNewEditType.Items.Add("VisuDialogs.NumPad2");
				this._cbNewEditType.Items.Add("VisuDialogs.Keypad2");
				if(CompilerVersions.GE_V35_8)
				{
					this._cbNewEditType.Items.Add("VisuDialogs.NumpadExtended");
				}
			}
			else
			{
				for (int i = 0; i < aDialogNames.Length; ++i)
				{
					// The Contains test also covers the Equals case. The break keeps the "with
					// limits" entry from being added more than once, however many dialog names
					// match.
					if (aDialogNames[i].Equals(VISUDIALOGWITHLIMITS) || aDialogNames[i].Contains(VISUDIALOGWITHLIMITS))
					{
						this._cbNewEditType.Items.Add(new IconComboBoxItem(Strings.InputTypeEditwithLimits, null, "InputWithLimits"));
						break;
					}
				}

				// A second pass adds every remaining dialog name, leaving out those already
				// represented by the "with limits" entry.
				for (int i = 0; i < aDialogNames.Length; ++i)
				{
					if (!(aDialogNames[i].Contains(VISUDIALOGWITHLIMITS)))
					{
						this._cbNewEditType.Items.Add(aDialogNames[i].ToString());
					}
				}
			}
		}
		#endregion

		#region Overriden Methods

		/// <summary>
		/// Handling DPI changes
		/// </summary>
		/// <param name="factor"></param>
		/// <param name="specified"></param>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			// Passes the DPI factor on so that the sizes InitializeBounds reads from the scaling
			// helper match the new scale.
			_scalingInfo.NotifyScaling(factor);
		}

		#endregion

		#region Implementation of IInputActionControl2

		/// <summary>
		/// Each editor is created only while its field is still null, so repeated calls keep the
		/// existing editors. The project handle and object id are still replaced on every call.
		/// </summary>
		public void InitializeIntellisense(int nProjectHandle, Guid gdObject)
		{
			IInputAssistantCategory[] categories;

			categories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject);

			// One callback instance serves every expression editor except conversion. It reads
			// _nProjectHandle and _gdObject at call time, not at creation time.
			IntelliSenseItemsCallback lEditorIntelliSenseItemsCallback = new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
			if (this._iecTextEd == null)
			{
				this._iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tbVar, this._btVar, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject);
				// Only editors that support the third editor interface forward text changes to
				// VariableChanged. For other editors, the conversion and limit labels are not
				// refreshed while the user types.
				if (this._iecTextEd is ISingleLineIECTextEditor3)
				{
					((ISingleLineIECTextEditor3)this._iecTextEd).TextChanged += VariableChanged;
				}
			}

			if (this._iecTextEdMin == null)
			{
				this._iecTextEdMin = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tbMin, this._btMin, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject);
			}

			if (this._iecTextEdMax == null)
			{
				this._iecTextEdMax = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tbMax, this._btMax, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject);
			}

			if (this._iecTextEdDialogTitle == null)
			{
				this._iecTextEdDialogTitle = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tbDialogTitle, this._btDialogTitle, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject);
			}

			if (this._iecTextPosX == null)
			{
				this._iecTextPosX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tBPositionX, this._bPosXInput, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject, Strings.Input_InputBox_PositionHelperTextX);
			}

			if (this._iecTextPosY == null)
			{
				this._iecTextPosY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(this._tBPositionY, this._bPosYInput, categories, lEditorIntelliSenseItemsCallback, nProjectHandle, gdObject, Strings.Input_InputBox_PositionHelperTextY);
			}

			if (this._iecTextConversion == null)
			{
				// Conversion uses its own category set. A null result means no conversion is
				// available, so no editor is created and the panel is hidden below.
				categories = null;
				categories = InputAssistantUtilities.FillConversionCategory(nProjectHandle, gdObject);
				if (categories == null)
				{
					_bShowConversionControl = false;
				}

				if (_bShowConversionControl)
				{
					this._iecTextConversion = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditor(this._tbConversion, this._btConversion, categories, new PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback(EditorIntelliSenseConversionItemsCallback), nProjectHandle, gdObject);
				}

				UpdateConversionControl();
			}

			// These are stored last. UpdateConversionControl above runs before they are set on a
			// first call.
			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;
		}

		public string Variable
		{
			get
			{
				if (this._iecTextEd != null)
				{
					return this._iecTextEd.Text;
				}
				else
				{
					return this._tbVar.Text;
				}
			}
			set
			{
				// A null value is stored as an empty string. The setter then re-evaluates the
				// min/max labels for the new variable type.
				string tmpText = value == null ? string.Empty : value;

				if (this._iecTextEd != null)
				{
					this._iecTextEd.Text = tmpText;
				}
				else
				{
					this._tbVar.Text = tmpText;
				}

				UpdateLimitLabels();
			}
		}

		public string TextOutputVariable
		{
			get
			{
				return _stOutputVar;
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				_stOutputVar = tmpText;
			}
		}

		public string Conversion
		{
			get
			{
				if (this._iecTextConversion != null)
				{
					return this._iecTextConversion.Text;
				}
				else
				{
					return this._tbConversion.Text;
				}
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextConversion != null)
				{
					this._iecTextConversion.Text = tmpText;
				}
				else
				{
					this._tbConversion.Text = tmpText;
				}
			}
		}

		public string Format
		{
			get
			{
					return this._tbFormat.Text;
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				this._tbFormat.Text = tmpText ;
			}
		}


		private const string VISUDIALOGWITHLIMITS = "VisuDialogs.TextinputWithLimits";
		private Guid _gdObject;
		private int _nProjectHandle;

		/// <summary>
		/// Reads the Tag of icon items and the plain text of string items, so both kinds of list
		/// entry give a comparable type name.
		/// </summary>
		public string InputType
		{
			get
			{
				if (this._cbNewEditType.SelectedItem != null)
				{
					var selectedIconComboBoxItem = this._cbNewEditType.SelectedItem as IconComboBoxItem;
					string selectedType;
					if (selectedIconComboBoxItem != null)
						selectedType = selectedIconComboBoxItem.Tag.ToString();
					else
						selectedType = this._cbNewEditType.SelectedItem.ToString();

					// Reading this getter has a side effect. With no pads found, any type other
					// than "Edit" inserts the dialogs library into the project, and this happens
					// on every read.
					if (this._bNoPad && !selectedType.Equals("Edit"))
					{
						//Insert Visu Library
						InputUtilities.AddVisuDialogsLibrary(this._nProjectHandle, this._gdObject);						
					}
					return selectedType;
				}
				else
				{
					return "Default";
				}				
			}
			// Null or empty input selects "Default". When no item matches, the current selection
			// is left unchanged.
			set
			{
				string tmpType = value == null ? string.Empty : value.ToString();
				if (string.IsNullOrEmpty(tmpType))
				{
					tmpType = "Default";
				}

				for (int i = 0; i < _cbNewEditType.Items.Count; ++i)
				{
					var selectedIconComboBoxItem = this._cbNewEditType.Items[i] as IconComboBoxItem;
					string type;
					if (selectedIconComboBoxItem != null)
						type = selectedIconComboBoxItem.Tag.ToString();
					else
						type = this._cbNewEditType.Items[i].ToString();

					if (type.Equals(tmpType))
					{
						this._cbNewEditType.SelectedIndex = i;
						break;
					}
				}
			}
		}

		public string Min
		{
			get
			{
				if (this._iecTextEdMin != null)
				{
					return this._iecTextEdMin.Text;
				}
				else
				{
					return this._tbMin.Text;
				}				
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextEdMin != null)
				{
					this._iecTextEdMin.Text = tmpText;
				}
				else
				{
					this._tbMin.Text = tmpText;
				}
			}
		}

		public string Max
		{
			get
			{
				if (this._iecTextEdMax != null)
				{
					return this._iecTextEdMax.Text;
				}
				else
				{
					return this._tbMax.Text;
				}
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextEdMax != null)
				{
					this._iecTextEdMax.Text = tmpText;
				}
				else
				{
					this._tbMax.Text = tmpText;
				}
			}
		}

		public string DialogTitle
		{
			get
			{
				if (this._iecTextEdDialogTitle != null)
				{
					return this._iecTextEdDialogTitle.Text;
				}
				else
				{
					return this._tbDialogTitle.Text;
				}
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextEdDialogTitle != null)
				{
					this._iecTextEdDialogTitle.Text = tmpText;
				}
				else
				{
					this._tbDialogTitle.Text = tmpText;
				}
			}
		}

		public bool PasswordInput
		{
			get
			{
				return this._cbPassword.Checked;
			}
			set
			{
				this._cbPassword.Checked = value;
			}
		}

		/// <summary>
		/// The setter also syncs both radio buttons and the controls that depend on them, because
		/// UpdateControlStates sets both Checked states.
		/// </summary>
		public bool UseTextOutputVariable
		{
			get
			{
				return this._rbUseTextVariable.Checked;
			}
			set
			{
				this._rbUseTextVariable.Checked = value;
				UpdateControlStates(value);
			}
		}

		public DialogPositionSetting DialogPosition
		{
			get
			{
				return GetCurrentDialogPositionSetting();
			}
			set
			{
				UpdateDialogPositionControls(value);
			}
		}

		public string DialogPosX
		{
			get
			{
				if (_iecTextPosX != null)
				{
					return _iecTextPosX.Text;
				}
				else
				{
					return this._tBPositionX.Text;
				}
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextPosX != null)
				{
					this._iecTextPosX.Text = tmpText;
				}
				else
				{
					this._tBPositionX.Text = tmpText;
				}
			}
		}

		public string DialogPosY
		{
			get
			{
				if (_iecTextPosY != null)
				{
					return _iecTextPosY.Text;
				}
				else
				{
					return this._tBPositionY.Text;
				}
			}
			set
			{
				string tmpText = value == null ? string.Empty : value;
				if (this._iecTextPosY != null)
				{
					this._iecTextPosY.Text = tmpText;
				}
				else
				{
					this._tBPositionY.Text = tmpText;
				}
			}
		}
		/// <summary>
		/// Updates the dialog position controls in this user control.
		/// </summary>
		/// <param name="dialogPosSettingNew">The dialog position setting to show.</param>
		private void UpdateDialogPositionControls(DialogPositionSetting dialogPosSettingNew)
		{
			_bDuringReload = true;
			if (dialogPosSettingNew == DialogPositionSetting.Centered)
			{
				this._rBPositionCentered.Checked = true;
				this._rBPositionGlobal.Checked = false;
				this._rbPositionXY.Checked = false;

				this._tBPositionX.Enabled = false;
				_iecTextPosY.Control.Enabled = false;
				_bPosYInput.Enabled = false;

				this._tBPositionY.Enabled = false;
				_iecTextPosX.Control.Enabled = false;
				_bPosXInput.Enabled = false;
			}
			else if (dialogPosSettingNew == DialogPositionSetting.SpecificPosition)
			{
				this._rbPositionXY.Checked = true;

				this._tBPositionX.Enabled = true;
				_iecTextPosY.Control.Enabled = true;
				_bPosYInput.Enabled = true;

				this._tBPositionY.Enabled = true;
				_iecTextPosX.Control.Enabled = true;
				_bPosXInput.Enabled = true;

				this._rBPositionCentered.Checked = false;
				this._rBPositionGlobal.Checked = false;
			}
			else
			{
				this._rBPositionGlobal.Checked = true;
				this._rBPositionCentered.Checked = false;
				this._rbPositionXY.Checked = false;

				this._tBPositionX.Enabled = false;
				_iecTextPosY.Control.Enabled = false;
				_bPosYInput.Enabled = false;

				this._tBPositionY.Enabled = false;
				_iecTextPosX.Control.Enabled = false;
				_bPosXInput.Enabled = false;
			}
			_bDuringReload = false;
		}


		/// <summary>
		/// Gets the dialog position setting selected in this user control.
		/// </summary>
		private DialogPositionSetting GetCurrentDialogPositionSetting()
		{
			// Centered takes precedence over XY. Anything else, including no radio checked,
			// reports UseGlobalSetting.
			if (this._rBPositionCentered.Checked) 
			{ 
				return DialogPositionSetting.Centered;
			}
			else if (this._rbPositionXY.Checked)
			{
				return DialogPositionSetting.SpecificPosition;
			}
			else
			{
				return DialogPositionSetting.UseGlobalSetting;
			}
		}

		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}
		private void EditorIntelliSenseConversionItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			// Builds the conversion category set again on every IntelliSense request rather than
			// reusing the one from InitializeIntellisense.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject));
		}

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The location is fixed at (20, 30), whatever bounds are passed in. The sizes come
			// from the scaling helper, so they already reflect any DPI scaling.
			Location = new Point(20, 30);
			Size = _scalingInfo.ResultingSize;
			_pnConfiguration.Size = _scalingInfo.ResultingSizeWithoutMargin;
			_pnConfiguration.Location = _scalingInfo.MarginAsLocation;
			this.BorderStyle = BorderStyle.FixedSingle;
		}

		#endregion

		#region Implementation of IInputActionControl3
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			System.Diagnostics.Debug.Assert(_iecTextEd != null, "_iecTextEd != null");
			System.Diagnostics.Debug.Assert(_iecTextEdMin != null, "_iecTextEdMin != null");
			System.Diagnostics.Debug.Assert(_iecTextEdMax != null, "_iecTextEdMax != null");
			System.Diagnostics.Debug.Assert(_iecTextEdDialogTitle != null, "_iecTextEdDialogTitle != null");

			int iPos = 0;
			int iLen = 0;
			// SplitPosition yields iPos, whose upper 16 bits carry the field index and lower 16
			// bits the caret. For example, iPos 131079 gives (131079 & 0xFFFF0000) >> 16 = 2,
			// which is the Max editor, and 131079 & 0xFFFF = 7.
			PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out iPos, out iLen);
			int iFocus = 0;
			iFocus = (int)((iPos & 0xFFFF0000L) >> 16);
			iPos = unchecked((int)(iPos & 0xFFFF));

			_iFocus = iFocus;
			// Focuses the whole control before the inner editor, so the editor's Focus call takes
			// effect inside an already focused parent.
			this.Focus();
			switch (iFocus)
			{
				// Indices match those assigned in GetPositionOffset: 0 variable, 1 min, 2 max, 3
				// title, 5 position X, 6 position Y. An index with no case here changes only
				// _iFocus.
				case 0:
					_iecTextEd.Select(iPos, iLen);
					_iecTextEd.Control.Focus();
					break;
				case 1:
					_iecTextEdMin.Select(iPos, iLen);
					_iecTextEdMin.Control.Focus();
					break;
				case 2:
					_iecTextEdMax.Select(iPos, iLen);
					_iecTextEdMax.Control.Focus();
					break;
				case 3:
					_iecTextEdDialogTitle.Select(iPos, iLen);
					_iecTextEdDialogTitle.Control.Focus();
					break;
				case 5:
					_iecTextPosX.Select(iPos, iLen);
					_iecTextPosX.Control.Focus();
					break;
				case 6:
					_iecTextPosY.Select(iPos, iLen);
					_iecTextPosY.Control.Focus();
					break;
			}
		}

		public long GetPositionOffset(Control control)
		{
			System.Diagnostics.Debug.Assert(_iecTextEd != null, "_iecTextEd != null");
			System.Diagnostics.Debug.Assert(_iecTextEdMin != null, "_iecTextEdMin != null");
			System.Diagnostics.Debug.Assert(_iecTextEdMax != null, "_iecTextEdMax != null");
			System.Diagnostics.Debug.Assert(_iecTextEdDialogTitle != null, "_iecTextEdDialogTitle != null");

			int iPos = 0;
			int iLen = 0;

			// The editor that contains focus decides the index. If none does, _iFocus keeps the
			// value from the last call, so the last known field is reported.
			if (_iecTextEd.Control.ContainsFocus)
			{
				_iFocus = 0;
			}
			else if (_iecTextEdMin.Control.ContainsFocus)
			{
				_iFocus = 1;
			}
			else if (_iecTextEdMax.Control.ContainsFocus)
			{
				_iFocus = 2;
			}
			else if (_iecTextEdDialogTitle.Control.ContainsFocus)
			{
				_iFocus = 3;
			}
			else if (_iecTextConversion != null && _iecTextConversion.Control.ContainsFocus)
			{
				_iFocus = 4;
			}
			else if(_iecTextPosX.Control.ContainsFocus)
			{
				_iFocus = 5;
			}
			else if (_iecTextPosY.Control.ContainsFocus)
			{
				_iFocus = 6;
			}

			switch (_iFocus)
			{
				case 0:
					iPos = _iecTextEd.SelectionStart;
					iLen = _iecTextEd.SelectionLength;
					break;
				case 1:
					iPos = _iecTextEdMin.SelectionStart;
					iLen = _iecTextEdMin.SelectionLength;
					break;
				case 2:
					iPos = _iecTextEdMax.SelectionStart;
					iLen = _iecTextEdMax.SelectionLength;
					break;
				case 3:
					iPos = _iecTextEdDialogTitle.SelectionStart;
					iLen = _iecTextEdDialogTitle.SelectionLength;
					break;
				case 4:
					iPos = _iecTextConversion.SelectionStart;
					iLen = _iecTextConversion.SelectionLength;
					break;
				case 5:
					iPos = _iecTextPosX.SelectionStart;
					iLen = _iecTextPosX.SelectionLength;
					break;
				case 6:
					iPos = _iecTextPosY.SelectionStart;
					iLen = _iecTextPosY.SelectionLength;
					break;
			}
			// A selection start of -1 is reported as caret 0, so the negative value does not
			// disturb the packed upper bits.
			if (iPos == -1)
			{
				iPos = 0;
			}

			// The index is shifted into the upper 16 bits, so a caret above 65535 would spill into
			// the index. For example, index 2 and caret 7 give (2 << 16) + 7 = 131079.
			return PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition((_iFocus << 16) + iPos, iLen);
		}

		#endregion

		/// <summary>
		/// Handler for checking the _rbUseTextVariable checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _rbUseTextVariable_CheckedChanged(object sender, EventArgs e)
		{
			// Only this handler refreshes the limit labels. Switching to the text output variable
			// changes which variable name UpdateLimitLabels evaluates.
			UpdateControlStates(_rbUseTextVariable.Checked);
			UpdateLimitLabels();
		}

		/// <summary>
		/// Handler for checking the _rbUseSpecificVariable checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _rbUseSpecificVariable_CheckedChanged(object sender, EventArgs e)
		{
			// Passes the text-variable state, not this button's own state. Both handlers therefore
			// resolve to the same consistent pair of radio values.
			UpdateControlStates(_rbUseTextVariable.Checked);
		}

		private void UpdateControlStates(bool bUseTextVariable)
		{
		 	// Setting Checked raises the radio handlers again, which call back here with the same
		 	// value. The recursion stops because assigning an unchanged Checked value raises no
		 	// further event.
		 	_rbUseTextVariable.Checked = bUseTextVariable;
			_rbUseSpecificVariable.Checked = !bUseTextVariable;

			_tbVar.Enabled = !bUseTextVariable;
			_btVar.Enabled = !bUseTextVariable;
			_iecTextEd.Control.Visible = !bUseTextVariable;

			UpdateConversionControl();
		}

		/// <summary>
		/// Hidden case: the panel is hidden, the group box and splitter shrink by the panel's
		/// height, and the format panel moves up by that height. _bAdjustedConversionControl makes
		/// sure this shift is applied once. Shown case: the format panel moves back down if it was
		/// shifted.
		/// </summary>
		private void UpdateConversionControl()
		{
			if (!_bShowConversionControl)
			{
				if (!_bAdjustedConversionControl)
				{
					//Hide conversion control
					this._panelConversion.Hide();
					_gbEditVar.Height = _gbEditVar.Height - _panelConversion.Height;
					_splitContVariable.SplitterDistance = _splitContVariable.SplitterDistance - _panelConversion.Height;
					Rectangle rect = _panelFormat.Bounds;
					rect.Y = rect.Y - _panelConversion.Height;
					_panelFormat.Bounds = rect;
					_bAdjustedConversionControl = true;
				}
			}
			else
			{
				//Show conversion control
				this._panelConversion.Show();
				bool isConversionExpEnabled = true;
				// The conversion fields are enabled only when a specific variable is selected and
				// its expression is non-empty. In every other case they are disabled and hidden.
				if (_rbUseSpecificVariable.Checked)
				{
					if (string.IsNullOrEmpty(this.Variable))
					{
						isConversionExpEnabled = false;
					}
					else
					{
						isConversionExpEnabled = true;
					}
				}
				else
				{
					isConversionExpEnabled = false;
				}

				if (!isConversionExpEnabled)
				{					
					this._lbConversion.Enabled = false;
					this._tbConversion.Enabled = false;
					this._btConversion.Enabled = false;
					// Dereferences the conversion editor. This relies on InitializeIntellisense
					// having created it whenever _bShowConversionControl is still true.
					this._iecTextConversion.Control.Visible = false;
					this._tbConversion.Hide(); ;
				}
				else
				{
					this._lbConversion.Enabled = true;
					this._tbConversion.Enabled = true;
					this._btConversion.Enabled = true;
					this._iecTextConversion.Control.Visible = true;
					this._tbConversion.Show();
				}
				if (_bAdjustedConversionControl)
				{
					Rectangle rect = _panelFormat.Bounds;
					rect.Y = rect.Y + _panelConversion.Height;
					_panelFormat.Bounds = rect;
					_bAdjustedConversionControl = false;
				}
			}
		}

		/// <summary>
		/// Records that the layout was shifted to close the hidden conversion panel's gap, so the
		/// shift is neither applied twice nor undone twice.
		/// </summary>
		private bool _bAdjustedConversionControl = false;
		/// <summary>
		/// Holds the last field index reported or restored by the position-offset methods. It is a
		/// fallback when no editor has focus.
		/// </summary>
		private int _iFocus = 0;
		private ControlScalingUtils _scalingInfo;
		private const int PANEL_MARGIN = 6;

		/// <summary>
		/// Get notified when Variable expression changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void VariableChanged(object sender, EventArgs e)
		{
			// Runs on every change of the variable text. It comes from _tbVar's TextChanged, and
			// from the IEC editor when that editor supports the event.
			UpdateConversionControl();
			UpdateLimitLabels();
		}

		private void _rBPositionGlobal_CheckedChanged(object sender, EventArgs e)
		{
			// Acts only on the button becoming checked and outside a reload. This ignores the
			// unchecked event of the previously selected button and any changes
			// UpdateDialogPositionControls makes itself.
			if (!_bDuringReload && this._rBPositionGlobal.Checked)
			{
				UpdateDialogPositionControls(DialogPositionSetting.UseGlobalSetting);
			}
		}

		private void _rBPositionCentered_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload && this._rBPositionCentered.Checked)
			{
				UpdateDialogPositionControls(DialogPositionSetting.Centered);
			}
		}

		private void _rbPositionXY_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload && this._rbPositionXY.Checked)
			{
				UpdateDialogPositionControls(DialogPositionSetting.SpecificPosition);
			}
		}

		/// <summary>
		/// Evaluates the variable that currently receives the input, which is the text output
		/// variable or the edited variable. It sets the labels from the variable's type: string
		/// types, including wide and long string types, get "length" captions; other known types
		/// get "value"; an empty name or an unresolved type gets plain "Min"/"Max".
		/// </summary>
		internal void UpdateLimitLabels()
		{
			var sObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdObject);
			VisualizationContext pContext = new VisualizationContext(sObject);

			String outputVariable = this.UseTextOutputVariable ? this.TextOutputVariable : this.Variable;

			if (!String.IsNullOrEmpty(outputVariable))
			{
				IExpressionInfo expInfo = DataVariableEvaluator.Instance.GetVariableExpressionInfo(outputVariable, pContext);
				if (expInfo != null && expInfo.Type != null)
				{
					if (expInfo.Type.Class.Equals(TypeClass.Stringtype) || expInfo.Type.Class.Equals(TypeClass.WStringtype)
						|| expInfo.Type.Class.Equals(TypeClass.LStringtype) || expInfo.Type.Class.Equals(TypeClass.LWStringtype))
					{
						this._lbMin.Text = "Min length";
						this._lbMax.Text = "Max length";
					}
					else
					{
						this._lbMin.Text = "Min value";
						this._lbMax.Text = "Max value";
					}
				}
				else
				{
					this._lbMin.Text = "Min";
					this._lbMax.Text = "Max";
				}
			}
			else
			{
				this._lbMin.Text = "Min";
				this._lbMax.Text = "Max";
			}
		}

		/// <summary>
		/// Designer-style layout. _tbVar's TextChanged is wired to VariableChanged here, and it
		/// still fires when the text is set through the fallback path before any IEC editor exists.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBoxInputControl));
			this._tbVar = new System.Windows.Forms.TextBox();
			this._btVar = new System.Windows.Forms.Button();
			this._pnConfiguration = new System.Windows.Forms.Panel();
			this._splitContVariable = new PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware();
			this._cbNewEditType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._lbEditType = new System.Windows.Forms.Label();
			this._gbEditVar = new System.Windows.Forms.GroupBox();
			this._panelFormat = new System.Windows.Forms.Panel();
			this._lbFormat = new System.Windows.Forms.Label();
			this._tbFormat = new System.Windows.Forms.TextBox();
			this._rbUseTextVariable = new System.Windows.Forms.RadioButton();
			this._rbUseSpecificVariable = new System.Windows.Forms.RadioButton();
			this._panelConversion = new System.Windows.Forms.Panel();
			this._lbConversion = new System.Windows.Forms.Label();
			this._btConversion = new System.Windows.Forms.Button();
			this._tbConversion = new System.Windows.Forms.TextBox();
			this._gBDialogPosition = new System.Windows.Forms.GroupBox();
			this._bPosYInput = new System.Windows.Forms.Button();
			this._bPosXInput = new System.Windows.Forms.Button();
			this._tBPositionY = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._tBPositionX = new System.Windows.Forms.TextBox();
			this._lbPositionX = new System.Windows.Forms.Label();
			this._rbPositionXY = new System.Windows.Forms.RadioButton();
			this._rBPositionCentered = new System.Windows.Forms.RadioButton();
			this._rBPositionGlobal = new System.Windows.Forms.RadioButton();
			this._tbMin = new System.Windows.Forms.TextBox();
			this._lbMin = new System.Windows.Forms.Label();
			this._btMin = new System.Windows.Forms.Button();
			this._cbPassword = new System.Windows.Forms.CheckBox();
			this._tbMax = new System.Windows.Forms.TextBox();
			this._btDialogTitle = new System.Windows.Forms.Button();
			this._lbMax = new System.Windows.Forms.Label();
			this._lbDialogTitle = new System.Windows.Forms.Label();
			this._btMax = new System.Windows.Forms.Button();
			this._tbDialogTitle = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._pnConfiguration.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContVariable)).BeginInit();
			this._splitContVariable.Panel1.SuspendLayout();
			this._splitContVariable.Panel2.SuspendLayout();
			this._splitContVariable.SuspendLayout();
			this._gbEditVar.SuspendLayout();
			this._panelFormat.SuspendLayout();
			this._panelConversion.SuspendLayout();
			this._gBDialogPosition.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tbVar
			// 
			resources.ApplyResources(this._tbVar, "_tbVar");
			this._tbVar.Name = "_tbVar";
			this._tbVar.TextChanged += new System.EventHandler(this.VariableChanged);
			// 
			// _btVar
			// 
			resources.ApplyResources(this._btVar, "_btVar");
			this._btVar.Name = "_btVar";
			// 
			// _pnConfiguration
			// 
			resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
			this._pnConfiguration.Controls.Add(this._splitContVariable);
			this._pnConfiguration.Name = "_pnConfiguration";
			// 
			// _splitContVariable
			// 
			resources.ApplyResources(this._splitContVariable, "_splitContVariable");
			this._splitContVariable.Name = "_splitContVariable";
			this._splitContVariable.Panel1.Controls.Add(this._cbNewEditType);
			this._splitContVariable.Panel1.Controls.Add(this._lbEditType);
			this._splitContVariable.Panel1.Controls.Add(this._gbEditVar);
			this._splitContVariable.Panel2.Controls.Add(this._gBDialogPosition);
			this._splitContVariable.Panel2.Controls.Add(this._tbMin);
			this._splitContVariable.Panel2.Controls.Add(this._lbMin);
			this._splitContVariable.Panel2.Controls.Add(this._btMin);
			this._splitContVariable.Panel2.Controls.Add(this._cbPassword);
			this._splitContVariable.Panel2.Controls.Add(this._tbMax);
			this._splitContVariable.Panel2.Controls.Add(this._btDialogTitle);
			this._splitContVariable.Panel2.Controls.Add(this._lbMax);
			this._splitContVariable.Panel2.Controls.Add(this._lbDialogTitle);
			this._splitContVariable.Panel2.Controls.Add(this._btMax);
			this._splitContVariable.Panel2.Controls.Add(this._tbDialogTitle);
			// 
			// _cbNewEditType
			// 
			resources.ApplyResources(this._cbNewEditType, "_cbNewEditType");
			this._cbNewEditType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbNewEditType.FormattingEnabled = true;
			this._cbNewEditType.Name = "_cbNewEditType";
			// 
			// _lbEditType
			// 
			resources.ApplyResources(this._lbEditType, "_lbEditType");
			this._lbEditType.Name = "_lbEditType";
			// 
			// _gbEditVar
			// 
			resources.ApplyResources(this._gbEditVar, "_gbEditVar");
			this._gbEditVar.Controls.Add(this._panelFormat);
			this._gbEditVar.Controls.Add(this._rbUseTextVariable);
			this._gbEditVar.Controls.Add(this._rbUseSpecificVariable);
			this._gbEditVar.Controls.Add(this._tbVar);
			this._gbEditVar.Controls.Add(this._btVar);
			this._gbEditVar.Controls.Add(this._panelConversion);
			this._gbEditVar.Name = "_gbEditVar";
			this._gbEditVar.TabStop = false;
			// 
			// _panelFormat
			// 
			this._panelFormat.Controls.Add(this._lbFormat);
			this._panelFormat.Controls.Add(this._tbFormat);
			resources.ApplyResources(this._panelFormat, "_panelFormat");
			this._panelFormat.Name = "_panelFormat";
			// 
			// _lbFormat
			// 
			resources.ApplyResources(this._lbFormat, "_lbFormat");
			this._lbFormat.Name = "_lbFormat";
			// 
			// _tbFormat
			// 
			resources.ApplyResources(this._tbFormat, "_tbFormat");
			this._tbFormat.Name = "_tbFormat";
			this.toolTip1.SetToolTip(this._tbFormat, resources.GetString("_tbFormat.ToolTip"));
			// 
			// _rbUseTextVariable
			// 
			resources.ApplyResources(this._rbUseTextVariable, "_rbUseTextVariable");
			this._rbUseTextVariable.Name = "_rbUseTextVariable";
			this._rbUseTextVariable.TabStop = true;
			this._rbUseTextVariable.UseVisualStyleBackColor = true;
			this._rbUseTextVariable.CheckedChanged += new System.EventHandler(this._rbUseTextVariable_CheckedChanged);
			// 
			// _rbUseSpecificVariable
			// 
			resources.ApplyResources(this._rbUseSpecificVariable, "_rbUseSpecificVariable");
			this._rbUseSpecificVariable.Name = "_rbUseSpecificVariable";
			this._rbUseSpecificVariable.TabStop = true;
			this._rbUseSpecificVariable.UseVisualStyleBackColor = true;
			this._rbUseSpecificVariable.CheckedChanged += new System.EventHandler(this._rbUseSpecificVariable_CheckedChanged);
			// 
			// _panelConversion
			// 
			resources.ApplyResources(this._panelConversion, "_panelConversion");
			this._panelConversion.Controls.Add(this._lbConversion);
			this._panelConversion.Controls.Add(this._btConversion);
			this._panelConversion.Controls.Add(this._tbConversion);
			this._panelConversion.Name = "_panelConversion";
			// 
			// _lbConversion
			// 
			resources.ApplyResources(this._lbConversion, "_lbConversion");
			this._lbConversion.Name = "_lbConversion";
			// 
			// _btConversion
			// 
			resources.ApplyResources(this._btConversion, "_btConversion");
			this._btConversion.ForeColor = System.Drawing.Color.Transparent;
			this._btConversion.Image = Strings.UnitConversion_Editor;
			this._btConversion.Name = "_btConversion";
			this._btConversion.UseVisualStyleBackColor = true;
			// 
			// _tbConversion
			// 
			resources.ApplyResources(this._tbConversion, "_tbConversion");
			this._tbConversion.Name = "_tbConversion";
			// 
			// _gBDialogPosition
			// 
			resources.ApplyResources(this._gBDialogPosition, "_gBDialogPosition");
			this._gBDialogPosition.Controls.Add(this._bPosYInput);
			this._gBDialogPosition.Controls.Add(this._bPosXInput);
			this._gBDialogPosition.Controls.Add(this._tBPositionY);
			this._gBDialogPosition.Controls.Add(this.label1);
			this._gBDialogPosition.Controls.Add(this._tBPositionX);
			this._gBDialogPosition.Controls.Add(this._lbPositionX);
			this._gBDialogPosition.Controls.Add(this._rbPositionXY);
			this._gBDialogPosition.Controls.Add(this._rBPositionCentered);
			this._gBDialogPosition.Controls.Add(this._rBPositionGlobal);
			this._gBDialogPosition.Name = "_gBDialogPosition";
			this._gBDialogPosition.TabStop = false;
			// 
			// _bPosYInput
			// 
			resources.ApplyResources(this._bPosYInput, "_bPosYInput");
			this._bPosYInput.Name = "_bPosYInput";
			this._bPosYInput.UseVisualStyleBackColor = true;
			// 
			// _bPosXInput
			// 
			resources.ApplyResources(this._bPosXInput, "_bPosXInput");
			this._bPosXInput.Name = "_bPosXInput";
			this._bPosXInput.UseVisualStyleBackColor = true;
			// 
			// _tBPositionY
			// 
			resources.ApplyResources(this._tBPositionY, "_tBPositionY");
			this._tBPositionY.Name = "_tBPositionY";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tBPositionX
			// 
			resources.ApplyResources(this._tBPositionX, "_tBPositionX");
			this._tBPositionX.Name = "_tBPositionX";
			// 
			// _lbPositionX
			// 
			resources.ApplyResources(this._lbPositionX, "_lbPositionX");
			this._lbPositionX.Name = "_lbPositionX";
			// 
			// _rbPositionXY
			// 
			resources.ApplyResources(this._rbPositionXY, "_rbPositionXY");
			this._rbPositionXY.Name = "_rbPositionXY";
			this._rbPositionXY.TabStop = true;
			this._rbPositionXY.UseVisualStyleBackColor = true;
			this._rbPositionXY.CheckedChanged += new System.EventHandler(this._rbPositionXY_CheckedChanged);
			// 
			// _rBPositionCentered
			// 
			resources.ApplyResources(this._rBPositionCentered, "_rBPositionCentered");
			this._rBPositionCentered.Name = "_rBPositionCentered";
			this._rBPositionCentered.TabStop = true;
			this._rBPositionCentered.UseVisualStyleBackColor = true;
			this._rBPositionCentered.CheckedChanged += new System.EventHandler(this._rBPositionCentered_CheckedChanged);
			// 
			// _rBPositionGlobal
			// 
			resources.ApplyResources(this._rBPositionGlobal, "_rBPositionGlobal");
			this._rBPositionGlobal.Name = "_rBPositionGlobal";
			this._rBPositionGlobal.TabStop = true;
			this._rBPositionGlobal.UseVisualStyleBackColor = true;
			this._rBPositionGlobal.CheckedChanged += new System.EventHandler(this._rBPositionGlobal_CheckedChanged);
			// 
			// _tbMin
			// 
			resources.ApplyResources(this._tbMin, "_tbMin");
			this._tbMin.Name = "_tbMin";
			// 
			// _lbMin
			// 
			resources.ApplyResources(this._lbMin, "_lbMin");
			this._lbMin.Name = "_lbMin";
			// 
			// _btMin
			// 
			resources.ApplyResources(this._btMin, "_btMin");
			this._btMin.Name = "_btMin";
			// 
			// _cbPassword
			// 
			resources.ApplyResources(this._cbPassword, "_cbPassword");
			this._cbPassword.Name = "_cbPassword";
			this._cbPassword.UseVisualStyleBackColor = true;
			// 
			// _tbMax
			// 
			resources.ApplyResources(this._tbMax, "_tbMax");
			this._tbMax.Name = "_tbMax";
			// 
			// _btDialogTitle
			// 
			resources.ApplyResources(this._btDialogTitle, "_btDialogTitle");
			this._btDialogTitle.Name = "_btDialogTitle";
			// 
			// _lbMax
			// 
			resources.ApplyResources(this._lbMax, "_lbMax");
			this._lbMax.Name = "_lbMax";
			// 
			// _lbDialogTitle
			// 
			resources.ApplyResources(this._lbDialogTitle, "_lbDialogTitle");
			this._lbDialogTitle.Name = "_lbDialogTitle";
			// 
			// _btMax
			// 
			resources.ApplyResources(this._btMax, "_btMax");
			this._btMax.Name = "_btMax";
			// 
			// _tbDialogTitle
			// 
			resources.ApplyResources(this._tbDialogTitle, "_tbDialogTitle");
			this._tbDialogTitle.Name = "_tbDialogTitle";
			// 
			// InputBoxInputControl
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._pnConfiguration);
			this.Name = "InputBoxInputControl";
			this._pnConfiguration.ResumeLayout(false);
			this._splitContVariable.Panel1.ResumeLayout(false);
			this._splitContVariable.Panel2.ResumeLayout(false);
			this._splitContVariable.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContVariable)).EndInit();
			this._splitContVariable.ResumeLayout(false);
			this._gbEditVar.ResumeLayout(false);
			this._gbEditVar.PerformLayout();
			this._panelFormat.ResumeLayout(false);
			this._panelFormat.PerformLayout();
			this._panelConversion.ResumeLayout(false);
			this._panelConversion.PerformLayout();
			this._gBDialogPosition.ResumeLayout(false);
			this._gBDialogPosition.PerformLayout();
			this.ResumeLayout(false);
		}

		#region Fields

		/// <summary>
		/// Set by the constructor when no numpad or keypad dialogs exist. It makes the InputType
		/// getter add the dialogs library.
		/// </summary>
		private bool _bNoPad = false;

		/// <summary>
		/// True only while UpdateDialogPositionControls runs. It suppresses the position radio
		/// handlers.
		/// </summary>
		private bool _bDuringReload;
		#endregion

		//From here member variables which belong to controls
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEd;
		/// <summary>
		/// These editors are created by InitializeIntellisense and replace the matching text box
		/// and button pairs. Until then they are null, and the properties fall back to the text
		/// boxes.
		/// </summary>
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdMin;
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdMax;
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdDialogTitle;
		/// <summary>
		/// Stays null when no conversion categories exist. GetPositionOffset checks it for null
		/// before use.
		/// </summary>
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextConversion;
		/// <summary>
		/// The position editors use the seventh editor interface and get helper text from
		/// InitializeIntellisense. The position and offset methods require them to be non-null.
		/// </summary>
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor7 _iecTextPosX;
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor7 _iecTextPosY;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _tbVar;
		private System.Windows.Forms.Button _btVar;
		private System.Windows.Forms.Panel _pnConfiguration;
		private System.Windows.Forms.Button _btDialogTitle;
		private System.Windows.Forms.Label _lbDialogTitle;
		private System.Windows.Forms.TextBox _tbDialogTitle;
		private System.Windows.Forms.Button _btMax;
		private System.Windows.Forms.Label _lbMax;
		private System.Windows.Forms.TextBox _tbMax;
		private System.Windows.Forms.Button _btMin;
		private System.Windows.Forms.Label _lbMin;
		private System.Windows.Forms.TextBox _tbMin;
		private System.Windows.Forms.CheckBox _cbPassword;
		private System.Windows.Forms.RadioButton _rbUseTextVariable;
		private System.Windows.Forms.RadioButton _rbUseSpecificVariable;
		private System.Windows.Forms.GroupBox _gbEditVar;
		private System.Windows.Forms.Label _lbEditType;
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cbNewEditType;
		private System.Windows.Forms.Button _btConversion;
		private System.Windows.Forms.TextBox _tbConversion;
		private System.Windows.Forms.Label _lbConversion;
		private PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware _splitContVariable;
		private System.Windows.Forms.Panel _panelConversion;
		private System.Windows.Forms.Label _lbFormat;
		private System.Windows.Forms.TextBox _tbFormat;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Panel _panelFormat;
		private System.Windows.Forms.GroupBox _gBDialogPosition;
		private System.Windows.Forms.RadioButton _rBPositionCentered;
		private System.Windows.Forms.RadioButton _rBPositionGlobal;
		private System.Windows.Forms.RadioButton _rbPositionXY;
		private System.Windows.Forms.Label _lbPositionX;
		private System.Windows.Forms.TextBox _tBPositionY;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tBPositionX;
		private System.Windows.Forms.Button _bPosYInput;
		private System.Windows.Forms.Button _bPosXInput;
	}
}
