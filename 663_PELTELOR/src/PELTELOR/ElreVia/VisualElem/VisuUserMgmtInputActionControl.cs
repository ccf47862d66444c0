/*
 * A Windows Forms editor for the user-management input action. One radio group selects the dialog
 * kind and a second group selects centered or explicit X/Y position. VisuUserMgmtInputAction.Load
 * sets the values and then calls InitializeIntellisense, which records the project handle and
 * object guid and creates IEC text editors for the position inputs; Save reads the values back.
 * Radio changes go through UpdateControlStates, which hides the position group for Logout, and
 * UpdatePositionControlStates, which enables the position inputs only when an explicit position is
 * chosen.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	public class VisuUserMgmtInputActionControl : UserControl, IInputActionControl
	{
		private RadioButton _rbLogin;
		private GroupBox groupBox1;
		private RadioButton _rbChangeUserPassword;
		private RadioButton _rbOpenUserConfiguration;
		private RadioButton _rbLogout;
		/// <summary>
		/// Together with _nProjectHandle, this is the context for adding libraries and for
		/// intellisense, set by InitializeIntellisense or the public properties.
		/// </summary>
		private Guid _gdObject;
		private GroupBox _gbPosition;
		private Button _btPositionY;
		private Button _btPositionX;
		private TextBox _tbPositionY;
		private Label _lbPositionY;
		private TextBox _tbPositionX;
		private Label _lbPositionX;
		private RadioButton _rbPosition;
		private RadioButton _rbCentered;
		private int _nProjectHandle;
		/// <summary>
		/// Null until InitializeIntellisense runs; the position getters fall back to the plain text
		/// boxes meanwhile.
		/// </summary>
		private ISingleLineIECTextEditor7 _iecTextEdPositionX;
		private ISingleLineIECTextEditor7 _iecTextEdPositionY;

		public VisuUserMgmtInputActionControl()
		{
			InitializeComponent();
			_rbLogin.Checked = true;
			UpdateControlStates();
		}

		/// <summary>
		/// Both _gbPosition and the control itself hook SizeChanged, so the IEC editors are resized
		/// whichever one changes.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuUserMgmtInputActionControl));
			this._rbLogin = new RadioButton();
			this.groupBox1 = new GroupBox();
			this._rbLogout = new RadioButton();
			this._rbChangeUserPassword = new RadioButton();
			this._rbOpenUserConfiguration = new RadioButton();
			this._gbPosition = new GroupBox();
			this._btPositionY = new Button();
			this._btPositionX = new Button();
			this._tbPositionY = new TextBox();
			this._lbPositionY = new Label();
			this._tbPositionX = new TextBox();
			this._lbPositionX = new Label();
			this._rbPosition = new RadioButton();
			this._rbCentered = new RadioButton();
			this.groupBox1.SuspendLayout();
			this._gbPosition.SuspendLayout();
			this.SuspendLayout();
			// 
			// _rbLogin
			// 
			resources.ApplyResources(this._rbLogin, "_rbLogin");
			this._rbLogin.Name = "_rbLogin";
			this._rbLogin.CheckedChanged += new EventHandler(this.__rbLogin_CheckedChanged);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this._rbLogout);
			this.groupBox1.Controls.Add(this._rbLogin);
			this.groupBox1.Controls.Add(this._rbChangeUserPassword);
			this.groupBox1.Controls.Add(this._rbOpenUserConfiguration);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _rbLogout
			// 
			resources.ApplyResources(this._rbLogout, "_rbLogout");
			this._rbLogout.Name = "_rbLogout";
			this._rbLogout.CheckedChanged += new EventHandler(this._rbLogout_CheckedChanged);
			// 
			// _rbChangeUserPassword
			// 
			resources.ApplyResources(this._rbChangeUserPassword, "_rbChangeUserPassword");
			this._rbChangeUserPassword.Name = "_rbChangeUserPassword";
			this._rbChangeUserPassword.CheckedChanged += new EventHandler(this._rbChangeUserPassword_CheckedChanged);
			// 
			// _rbOpenUserConfiguration
			// 
			resources.ApplyResources(this._rbOpenUserConfiguration, "_rbOpenUserConfiguration");
			this._rbOpenUserConfiguration.Name = "_rbOpenUserConfiguration";
			this._rbOpenUserConfiguration.CheckedChanged += new EventHandler(this._rbOpenUserConfiguration_CheckedChanged);
			// 
			// _gbPosition
			// 
			resources.ApplyResources(this._gbPosition, "_gbPosition");
			this._gbPosition.Controls.Add(this._btPositionY);
			this._gbPosition.Controls.Add(this._btPositionX);
			this._gbPosition.Controls.Add(this._tbPositionY);
			this._gbPosition.Controls.Add(this._lbPositionY);
			this._gbPosition.Controls.Add(this._tbPositionX);
			this._gbPosition.Controls.Add(this._lbPositionX);
			this._gbPosition.Controls.Add(this._rbPosition);
			this._gbPosition.Controls.Add(this._rbCentered);
			this._gbPosition.Name = "_gbPosition";
			this._gbPosition.TabStop = false;
			this._gbPosition.SizeChanged += new EventHandler(this.VisuUserMgmtInputActionControl_SizeChanged);
			// 
			// _btPositionY
			// 
			resources.ApplyResources(this._btPositionY, "_btPositionY");
			this._btPositionY.Name = "_btPositionY";
			this._btPositionY.UseVisualStyleBackColor = true;
			// 
			// _btPositionX
			// 
			resources.ApplyResources(this._btPositionX, "_btPositionX");
			this._btPositionX.Name = "_btPositionX";
			this._btPositionX.UseVisualStyleBackColor = true;
			// 
			// _tbPositionY
			// 
			resources.ApplyResources(this._tbPositionY, "_tbPositionY");
			this._tbPositionY.Name = "_tbPositionY";
			// 
			// _lbPositionY
			// 
			resources.ApplyResources(this._lbPositionY, "_lbPositionY");
			this._lbPositionY.Name = "_lbPositionY";
			// 
			// _tbPositionX
			// 
			resources.ApplyResources(this._tbPositionX, "_tbPositionX");
			this._tbPositionX.Name = "_tbPositionX";
			// 
			// _lbPositionX
			// 
			resources.ApplyResources(this._lbPositionX, "_lbPositionX");
			this._lbPositionX.Name = "_lbPositionX";
			// 
			// _rbPosition
			// 
			resources.ApplyResources(this._rbPosition, "_rbPosition");
			this._rbPosition.Name = "_rbPosition";
			this._rbPosition.TabStop = true;
			this._rbPosition.UseVisualStyleBackColor = true;
			this._rbPosition.CheckedChanged += new EventHandler(this._rbPosition_CheckedChanged);
			// 
			// _rbCentered
			// 
			resources.ApplyResources(this._rbCentered, "_rbCentered");
			this._rbCentered.Name = "_rbCentered";
			this._rbCentered.TabStop = true;
			this._rbCentered.UseVisualStyleBackColor = true;
			this._rbCentered.CheckedChanged += new EventHandler(this._rbCentered_CheckedChanged);
			// 
			// VisuUserMgmtInputActionControl
			// 
			this.Controls.Add(this._gbPosition);
			this.Controls.Add(this.groupBox1);
			this.Name = "VisuUserMgmtInputActionControl";
			resources.ApplyResources(this, "$this");
			this.SizeChanged += new EventHandler(this.VisuUserMgmtInputActionControl_SizeChanged);
			this.groupBox1.ResumeLayout(false);
			this._gbPosition.ResumeLayout(false);
			this._gbPosition.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Each read has side effects: on SP4 or later it adds the visu dialogs library, and for
		/// every kind except Logout it adds the user-management library. If no radio button is
		/// checked, it returns Login without adding that library.
		/// </summary>
		public VisuUserMgmtDialogType TypeOf
		{
			get
			{
				// V3.5 SP4 or greater: visu user management needs the visu dialogs library with the new functions
				if (CompilerVersions.GE_V35_4)
				{
					InputUtilities.AddVisuDialogsLibrary(_nProjectHandle, _gdObject);
				}

				if (_rbLogin.Checked)
				{
					InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
					return VisuUserMgmtDialogType.Login;
				}
				else if (_rbLogout.Checked)
				{
					return VisuUserMgmtDialogType.Logout;
				}
				else if (_rbChangeUserPassword.Checked)
				{
					InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
					return VisuUserMgmtDialogType.ChangeUserPassword;
				}
				else if (_rbOpenUserConfiguration.Checked)
				{
					InputUtilities.AddVisuUserMgmtLibrary(_nProjectHandle, _gdObject);
					return VisuUserMgmtDialogType.OpenUserConfiguration;
				}

				return VisuUserMgmtDialogType.Login;
			}

			set
			{
				// An unrecognized value leaves the current selection, but visibility is still
				// refreshed afterwards.
				switch (value)
				{
					case VisuUserMgmtDialogType.Login:
						_rbLogin.Checked = true;
						break;

					case VisuUserMgmtDialogType.Logout:
						_rbLogout.Checked = true;
						break;

					case VisuUserMgmtDialogType.ChangeUserPassword:
						_rbChangeUserPassword.Checked = true;
						break;

					case VisuUserMgmtDialogType.OpenUserConfiguration:
						_rbOpenUserConfiguration.Checked = true;
						break;
				}

				UpdateControlStates();
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
			set
			{
				_gdObject = value;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
			set
			{
				_nProjectHandle = value;
			}
		}

		private void UpdateControlStates()
		{
			// for logout the position doesn't make sense, because the dialog doesn't have a size
			if (_rbLogout.Checked)
			{
				_gbPosition.Visible = false;
			}
			else
			{
				_gbPosition.Visible = true;
			}
		}

		private void __rbLogin_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbLogout_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbChangeUserPassword_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbOpenUserConfiguration_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// The height is capped at 292. Example: node X 10 and width 400 with a view height of 300
		/// give a size of 370 by 240.
		/// </summary>
		public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
		{
			this.Location = new System.Drawing.Point(20, 30);
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Size = new System.Drawing.Size(nodeBounds.X + nodeBounds.Width - 40,
				Math.Min(viewBounds.Height - 60, 292));
		}

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			int nOffsetTop;
			int nOffsetLeft;
		 ControlPositionHelper.SplitPosition(lPositionOffset, out nOffsetTop, out nOffsetLeft);
			
			Focus();
		}

		public long GetPositionOffset(Control control)
		{
			int nRight = 0;
			int nBottom = 0;

			return ControlPositionHelper.CombinePosition(nRight, nBottom);
		}

		/// <summary>
		/// Both position handlers call UpdatePositionControlStates, which sets both radio buttons.
		/// WinForms raises CheckedChanged only on an actual change, so the re-entry stops after one
		/// round.
		/// </summary>
		private void _rbCentered_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionControlStates(_rbCentered.Checked);
		}

		private void _rbPosition_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionControlStates(!_rbPosition.Checked);
		}

		public bool OpenCentered
		{
			get
			{
				return _rbCentered.Checked;
			}
			set
			{
				// Going through UpdatePositionControlStates keeps the inputs' enabled state in
				// step with the radio buttons.
				UpdatePositionControlStates(value);
			}
		}

		/// <summary>
		/// Once the IEC editor exists, its text is what is saved and the original text box is no
		/// longer read.
		/// </summary>
		public string PositionX
		{
			get
			{
				if (_iecTextEdPositionX != null)
				{
					return _iecTextEdPositionX.Text;
				}
				else
				{
					return _tbPositionX.Text;
				}
			}
			set
			{
				InputUtilities.SetDialogPositionValue(value, _tbPositionX, _iecTextEdPositionX);
			}
		}

		public string PositionY
		{
			get
			{
				if (_iecTextEdPositionY != null)
				{
					return _iecTextEdPositionY.Text;
				}
				else
				{
					return _tbPositionY.Text;
				}
			}
			set
			{
				InputUtilities.SetDialogPositionValue(value, _tbPositionY, _iecTextEdPositionY);
			}
		}

		/// <summary>
		/// The two radio buttons are always set opposite to each other, and all position inputs
		/// follow _rbPosition.
		/// </summary>
		private void UpdatePositionControlStates(bool bCentered)
		{
			_rbCentered.Checked = bCentered;
			_rbPosition.Checked = !bCentered;

			_tbPositionX.Enabled = _rbPosition.Checked;
			_btPositionX.Enabled = _rbPosition.Checked;
			_tbPositionY.Enabled = _rbPosition.Checked;
			_btPositionY.Enabled = _rbPosition.Checked;

			SetIecTextEditorEnabled(_iecTextEdPositionX);
			SetIecTextEditorEnabled(_iecTextEdPositionY);
		}

		/// <summary>
		/// Each editor is created only once. A later call updates the handle and guid that
		/// EditorIntellisenseCallback reads, but does not rebuild the editors.
		/// </summary>
		internal void InitializeIntellisense(int nProjectHandle, Guid gdObject)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;

			if (_iecTextEdPositionX == null)
			{
				_iecTextEdPositionX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
					_tbPositionX, _btPositionX, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject), new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle, gdObject, string.Empty);

				SetIecTextEditorEnabled(_iecTextEdPositionX);
			}

			if (_iecTextEdPositionY == null)
			{
				_iecTextEdPositionY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
					_tbPositionY, _btPositionY, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject), new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle, gdObject, string.Empty);

				SetIecTextEditorEnabled(_iecTextEdPositionY);
			}
		}

		private void EditorIntellisenseCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}

		/// <summary>
		/// Read-only follows the centered button and enabled follows the position button; the two
		/// agree because UpdatePositionControlStates keeps the buttons opposite.
		/// </summary>
		private void SetIecTextEditorEnabled(ISingleLineIECTextEditor7 iecTextEditor)
		{
			if (iecTextEditor != null)
			{
				iecTextEditor.ReadOnly = _rbCentered.Checked;

				iecTextEditor.Control.Enabled = _rbPosition.Checked;
			}
		}

		/// <summary>
		/// Each editor covers its text box and stops 5 pixels before the button. Example: a text
		/// box at X 10 and a button at X 200 give a width of 185.
		/// </summary>
		private void VisuUserMgmtInputActionControl_SizeChanged(object sender, EventArgs e)
		{
			if (_iecTextEdPositionX != null)
			{
				_iecTextEdPositionX.Bounds = new System.Drawing.Rectangle(_tbPositionX.Bounds.X, _tbPositionX.Bounds.Y,
					_btPositionX.Bounds.X - _tbPositionX.Bounds.X - 5, _tbPositionX.Bounds.Height);
			}

			if (_iecTextEdPositionY != null)
			{
				_iecTextEdPositionY.Bounds = new System.Drawing.Rectangle(_tbPositionY.Bounds.X, _tbPositionY.Bounds.Y,
					_btPositionY.Bounds.X - _tbPositionY.Bounds.X - 5, _tbPositionY.Bounds.Height);
			}
		}
	}
}
