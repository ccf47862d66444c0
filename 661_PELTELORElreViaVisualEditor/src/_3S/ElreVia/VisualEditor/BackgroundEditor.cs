/*
 * Dialog for editing a visualization's background: a color or gradient, and optionally an image.
 * The caller reads the results back through read-only properties after the dialog closes.
 * Initialize must run before the form loads. It reads the active style and the target constraints
 * to fill the color picker with named or restricted colors, and copies the incoming settings into
 * the checkboxes. When a factory exists, it also swaps the plain bitmap text box for an image-pool
 * editor control. OnLoad then places the stored color into the picker, resolving a named color
 * against the style. Every checkbox and radio handler funnels into UpdateControlStates, which
 * enables each group only while its checkbox is checked.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Compiler;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.LibraryManager;
	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualStyles;

	/// <summary>
	/// Background settings editor
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_background.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/background.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.VisualCommands.VisualCommands.chm::/Background.htm")]
	public class BackgroundEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox		textBoxBitmap;
		/// <summary>
		/// Image-pool editor created in Initialize. It stays null when no factory is available, and
		/// then the text box supplies the bitmap id instead.
		/// </summary>
		private IPropertyViewEditor					_editorBitmapId;
		/// <summary>
		/// The same description is passed to BeginEdit and later to AcceptEdit, so both calls see
		/// one node.
		/// </summary>
		private IPropertyViewNodeDescription		_nodeDesc;
		/// <summary>
		/// Control returned by BeginEdit. It is hosted inside the image group box in place of the
		/// text box.
		/// </summary>
		private System.Windows.Forms.Control		_controlImageEditor;
		private System.Windows.Forms.Button			_btnOk;
		private System.Windows.Forms.Button			_btnCancel;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker		colorPicker;
		private System.Windows.Forms.CheckBox		_cbBitmap;
		private System.Windows.Forms.GroupBox		_gbColorSettings;
		private System.Windows.Forms.RadioButton	_rbGradient;
		private System.Windows.Forms.RadioButton	_rbColor;
		private System.Windows.Forms.Button			_btColor;
		private System.Windows.Forms.Button			_btGradient;
		private System.Windows.Forms.Panel			panel1;
		private PELTELOR.ElreVia.PropertyView.GradientView _gradientView = null;

		private PELTELOR.ElreVia.PropertyView.IGradientControl		_gradientControl = null;

		private System.Windows.Forms.CheckBox		_cbUseBgColor;
		private System.Windows.Forms.GroupBox	    _gbImageSettings;
		private PELTELOR.ElreVia.VisualStyles.IVisualizationStyle _style;
		/// <summary>
		/// Named colors derived from the active style. Null when there is no style or when no
		/// visible entry passed the constraint filter.
		/// </summary>
		object[][] _namedColors;
		/// <summary>
		/// Color array taken from the TargetColors constraint tag. It is set only when no style is
		/// active, and while it is set the free color button is hidden.
		/// </summary>
		object _targetColors;

		/// <summary>
		/// ARGB value of the incoming background color. OnLoad uses it only when no named color was
		/// supplied.
		/// </summary>
		int _color;
		/// <summary>
		/// Named color from IBackgroundSettings2. When not null it takes precedence over _color in
		/// OnLoad.
		/// </summary>
		object _namedColor;
		IVisualElemTargetConstraint[] _targetConstraints = null;

		private System.ComponentModel.Container components = null;

		//---------------------------------------------------------------------------
		public BackgroundEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		//---------------------------------------------------------------------------
		private IVisualElemTargetConstraint FindTargetConstraint(string stConstaint)
		{
			// Linear, case-sensitive search by exact name. Returns null when there are no
			// constraints or when none matches.
			if (_targetConstraints != null)
				foreach (IVisualElemTargetConstraint c in _targetConstraints)
					if (c.Name.Equals(stConstaint))
						return c;
			return null;
		}

		//---------------------------------------------------------------------------
		private object[][] DeriveNamedColors(ICollection<IVisualizationStyleEntry> colors, IVisualElemTargetConstraint optColorConstraints)
		{
			List<object[]> arColors = new List<object[]>();
			// The constraint's Tag is read as the array of allowed colors.
			Color[] cConstrainedColors = (optColorConstraints != null) ? 
				optColorConstraints.Tag as Color[] : null;

			foreach (IVisualizationStyleEntry color in colors)
			{
				Debug.Assert(color.Type == VisualizationStyleEntryType.Color, 
					"color.Type == VisualizationStyleEntryType.Color");
				// Entries carrying the hide attribute never reach the picker.
				if (color.HasAttribute("hide"))
					continue;
				Color cColor = (Color)color.Value;
				// Without a constraint every visible entry is kept. With one, only entries whose
				// color equals an allowed color are kept; for example, a red entry is dropped when
				// the allowed list holds only black and white.
				if ((optColorConstraints == null) || Array.FindIndex(cConstrainedColors, cConstraint => cConstraint == cColor) >= 0)
					arColors.Add((object[])NamedColorHelper.CreateNamedColor(cColor, color.Key, color.LocalizedKey));
			}
			// Null instead of an empty array tells Initialize that no named colors exist.
			return (arColors.Count > 0) ? arColors.ToArray() : null;
		}

		//---------------------------------------------------------------------------
		public void SelectColorPicker()
		{
			colorPicker.Select();
		}

		//---------------------------------------------------------------------------
		public void SelectImageEditorControl()
		{
			_controlImageEditor.Select();
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Initializes the control
		/// </summary>
		public void Initialize(VisualEditor editor, int nProjectHandle, Guid objectGuid, IBackgroundSettings bgSettings)
		{
			// Style and constraints are read first because both color branches below depend on
			// them.
			_style = editor.EditorContext.CurrentlyActiveStyle;
			_targetConstraints = editor.EditorContext.TargetConstraints;
			// With a style, colors come from the style's color entries filtered by the constraint.
			// Without one, the constraint's raw color array is used directly.
			if (_style != null)
			{
				IVisualElemTargetConstraint optColorConstraints = FindTargetConstraint("TargetColors");
				IStyleUtilities2 styleUtilities = APEnvironment.CreateStyleUtilities();
                _namedColors = DeriveNamedColors(((IStyleUtilities)styleUtilities).FilterStyleEntries(_style, VisualizationStyleEntryType.Color), optColorConstraints);
			}
			else
			{
				IVisualElemTargetConstraint colorConstraint = FindTargetConstraint("TargetColors");
				if (colorConstraint != null)
				{
					_targetColors = colorConstraint.Tag;
				}
			}

			// Named colors win over plain target colors. If neither is set, the picker keeps its
			// default colors.
			if (_namedColors != null)
				colorPicker.NamedColors = _namedColors;
			else
			if (_targetColors != null)
				colorPicker.Colors = (Color[])_targetColors;


			if (bgSettings is IBackgroundSettings2)
				_namedColor = ((IBackgroundSettings2)bgSettings).NamedBackgroundColor;

			// While colors are restricted to the constraint list, the free color dialog button is
			// hidden, so no other color can be picked.
			if (_targetColors != null)
				_btColor.Visible = false;

			// The color and gradient radio buttons and the gradient button are hidden. Their
			// checked state is still set below and read back by UseBackgroundGradient.
			_rbColor.Visible = false;
			_rbGradient.Visible = false;
			_btGradient.Visible = false;

			textBoxBitmap.Text = bgSettings.BackgroundBitmapId;

			_color = bgSettings.BackgroundColor;

			_cbBitmap.Checked = bgSettings.UseBackgroundBitmap;

			_cbUseBgColor.Checked = bgSettings.UseBackgroundColor;
			// The radio state starts from the use-color checkbox. An explicit gradient flag from
			// IBackgroundSettings2 then overrides it.
			_rbColor.Checked = _cbUseBgColor.Checked;

			if (bgSettings is IBackgroundSettings2)
			{
				if (((IBackgroundSettings2)bgSettings).UseBackgroundGradient)
				{
					_rbGradient.Checked = true;
					_rbColor.Checked = false;
				}
				else
				{
					_rbGradient.Checked = false;
					_rbColor.Checked = true;
				}	
			}


			// The description copies the text box's font, bounds, colors and alignment, so the
			// replacement editor takes the same place and look.
			IPropertyViewNodeDescription nodeDesc = _nodeDesc = new PropertyViewNodeDescription(bgSettings.BackgroundBitmapId, 
				textBoxBitmap.Font, 
				textBoxBitmap.Bounds,
				textBoxBitmap.ForeColor,
				textBoxBitmap.BackColor,
				textBoxBitmap.TextAlign);

			// Without a factory, the text box stays visible and BackgroundBitmapId returns its
			// text.
			IPropertyViewEditorFactory editorFactory = APEnvironment.CreateInputAssistantImagePoolEditorFactory();
			if (editorFactory != null)
			{
				_editorBitmapId = editorFactory.CreatePropertyViewEditor(objectGuid);
				bool bDummy = false;
				// Default style and no initial key character. The ref flag is not read afterwards.
				_controlImageEditor = _editorBitmapId.BeginEdit(nodeDesc, PropertyViewEditorStyle.Default, '\0', ref bDummy);
				SuspendLayout();
				// show the control
				_controlImageEditor.Visible = true;
				// The group box is removed and added back around inserting the editor control,
				// with layout suspended, so the form lays the group out again with its new child.
				this.Controls.Remove(_gbImageSettings);
				_gbImageSettings.Controls.Add(_controlImageEditor);
				this.Controls.Add(_gbImageSettings);
				this.ResumeLayout(true);
				this.PerformLayout();
				// Only the editor control remains visible for the bitmap id.
				textBoxBitmap.Visible = false;
			}
			// Enabled states must match the checkbox values just loaded.
			UpdateControlStates();
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns the BackgroundBitmapId
		/// </summary>
		public string BackgroundBitmapId
		{
			get
			{
				// AcceptEdit runs on every read and returns the editor's current value as a
				// string.
				if (_editorBitmapId != null)
					return (_editorBitmapId.AcceptEdit(_nodeDesc, _controlImageEditor)).ToString();
				else
					return textBoxBitmap.Text;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns the background color
		/// </summary>
		public int BackgroundColor
		{
			get
			{
				// Returns the picker's current color as ARGB, even when a named color is selected.
				return colorPicker.Color.ToArgb();
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns the background named color
		/// </summary>
		public object BackgroundNamedColor
		{
			get
			{
				// Returns null unless the picker was given named colors and one of them is
				// selected. In that case callers rely on BackgroundColor.
				if (_namedColors != null)
				{
					object[] namedColor = colorPicker.SelectedNamedColor;
					if (namedColor != null)
						return namedColor;
				}
				return null;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns if background color will be used
		/// </summary>
		public bool UseBackgroundColor
		{
			get
			{
				return _cbUseBgColor.Checked;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns if bitmap will be used
		/// </summary>
		public bool UseBackgroundBitmap
		{
			get
			{
				return _cbBitmap.Checked;
			}
		}

		/// <summary>
		/// Returns if gradient will be used
		/// </summary>
		public bool UseBackgroundGradient
		{
			get
			{
				// Reads the hidden radio button, so it reports the value set in Initialize.
				return _rbGradient.Checked;
			}
		}

		/// <summary>
		/// Returns gradient settings
		/// </summary>
		public GradientView BackgroundGradient
		{
			get
			{
				// Null unless the gradient dialog was confirmed with OK.
				return _gradientView;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The named color takes precedence. col cannot be null here, because _color is boxed
			// when _namedColor is null.
			object col = (_namedColor != null) ? _namedColor : _color;

			// For example, an ARGB value of unchecked((int)0xFF0000FF) becomes opaque blue.
			if (col is int)
				colorPicker.Color = Color.FromArgb(_color);
			if (col is Color)
				colorPicker.Color = ((Color)col);
			else
			if (NamedColorHelper.IsNamedColor(col))
				colorPicker.SelectedNamedColor = (object[]) col;
			else
			if (col is object[] && _style != null)
			{
				// force creation of a new dynamic named color:
				// use either the color value in the style if available
				// or black if not available (old project)
				object[] namedColorArray = col as object[];
				// A missing value in slot 0 defaults to black before the style lookup.
				if (namedColorArray[0] == null)
					namedColorArray[0] = Color.Black;
				IVisualizationStyleEntry colorEntry;
				// The name is looked up in the style. Only when it is found as a color entry is
				// the value replaced and the array selected; otherwise the picker keeps its
				// current color.
				if (_style.TryGetEntry(PELTELOR.ElreVia.Controls.Controls.NamedColorHelper.GetCanonicalName((object[])col), out colorEntry) && colorEntry.Type == VisualizationStyleEntryType.Color)
				{
					namedColorArray[0] = (Color) colorEntry.Value;
					this.colorPicker.SelectedNamedColor = namedColorArray;
				}
			}
			// Tag records the runtime type of the initial value, for example Int32 for a plain
			// ARGB value.
			colorPicker.Tag = col == null ? null : col.GetType();
			return;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from the
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundEditor));
			this.textBoxBitmap = new System.Windows.Forms.TextBox();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._cbBitmap = new System.Windows.Forms.CheckBox();
			this._gbColorSettings = new System.Windows.Forms.GroupBox();
			this._cbUseBgColor = new System.Windows.Forms.CheckBox();
			this._btGradient = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this._btColor = new System.Windows.Forms.Button();
			this._rbGradient = new System.Windows.Forms.RadioButton();
			this._rbColor = new System.Windows.Forms.RadioButton();
			this._gbImageSettings = new System.Windows.Forms.GroupBox();
			this._gbColorSettings.SuspendLayout();
			this._gbImageSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxBitmap
			// 
			resources.ApplyResources(this.textBoxBitmap, "textBoxBitmap");
			this.textBoxBitmap.Name = "textBoxBitmap";
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			// 
			// colorPicker
			// 
			this.colorPicker.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this.colorPicker, "colorPicker");
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.SelectedNamedColor = null;
			// 
			// _cbBitmap
			// 
            resources.ApplyResources(this._cbBitmap, "_cbBitmap");
			this._cbBitmap.Name = "_cbBitmap";
			this._cbBitmap.UseVisualStyleBackColor = true;
			this._cbBitmap.CheckedChanged += new System.EventHandler(this._cbBitmap_CheckedChanged);
			// 
			// _gbColorSettings
			// 
			this._gbColorSettings.Controls.Add(this._cbUseBgColor);
			this._gbColorSettings.Controls.Add(this._btGradient);
			this._gbColorSettings.Controls.Add(this.panel1);
			this._gbColorSettings.Controls.Add(this._btColor);
			this._gbColorSettings.Controls.Add(this._rbGradient);
			this._gbColorSettings.Controls.Add(this._rbColor);
			this._gbColorSettings.Controls.Add(this.colorPicker);
			resources.ApplyResources(this._gbColorSettings, "_gbColorSettings");
			this._gbColorSettings.Name = "_gbColorSettings";
			this._gbColorSettings.TabStop = false;
			// 
			// _cbUseBgColor
			// 
            resources.ApplyResources(this._cbUseBgColor, "_cbUseBgColor");
			this._cbUseBgColor.Name = "_cbUseBgColor";
			this._cbUseBgColor.UseVisualStyleBackColor = true;
			this._cbUseBgColor.CheckedChanged += new System.EventHandler(this._cbUseBgColor_CheckedChanged);
			// 
			// _btGradient
			// 
            resources.ApplyResources(this._btGradient, "_btGradient");
			this._btGradient.Name = "_btGradient";
			this._btGradient.UseVisualStyleBackColor = true;
            this._btGradient.Click += new System.EventHandler(this._btGradient_Click);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _btColor
			// 
			resources.ApplyResources(this._btColor, "_btColor");
			this._btColor.Name = "_btColor";
			this._btColor.UseVisualStyleBackColor = true;
			this._btColor.Click += new System.EventHandler(this._btColor_Click);
			// 
			// _rbGradient
			// 
			resources.ApplyResources(this._rbGradient, "_rbGradient");
			this._rbGradient.Name = "_rbGradient";
			this._rbGradient.TabStop = true;
			this._rbGradient.UseVisualStyleBackColor = true;
			this._rbGradient.CheckedChanged += new System.EventHandler(this._rbGradient_CheckedChanged);
			// 
			// _rbColor
			// 
			resources.ApplyResources(this._rbColor, "_rbColor");
			this._rbColor.Name = "_rbColor";
			this._rbColor.TabStop = true;
			this._rbColor.UseVisualStyleBackColor = true;
			this._rbColor.CheckedChanged += new System.EventHandler(this._rbColor_CheckedChanged);
			// 
			// _gbImageSettings
			// 
			this._gbImageSettings.Controls.Add(this._cbBitmap);
			this._gbImageSettings.Controls.Add(this.textBoxBitmap);
			resources.ApplyResources(this._gbImageSettings, "_gbImageSettings");
			this._gbImageSettings.Name = "_gbImageSettings";
			this._gbImageSettings.TabStop = false;
			// 
			// BackgroundEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AcceptButton = this._btnOk;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._gbImageSettings);
			this.Controls.Add(this._gbColorSettings);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackgroundEditor";
			this.ShowInTaskbar = false;
			this._gbColorSettings.ResumeLayout(false);
			this._gbColorSettings.PerformLayout();
			this._gbImageSettings.ResumeLayout(false);
			this._gbImageSettings.PerformLayout();
			this.ResumeLayout(false);

        }
		#endregion

		private void _cbBitmap_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _cbColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}


		/// <summary>
		/// The color picker and the four color/gradient controls follow the use-color checkbox. The
		/// text box and the image editor follow the bitmap checkbox.
		/// </summary>
		private void UpdateControlStates()
		{
			colorPicker.Enabled = UseBackgroundColor;
			textBoxBitmap.Enabled = UseBackgroundBitmap;
			if (_controlImageEditor != null)
				_controlImageEditor.Enabled = UseBackgroundBitmap;

			_rbColor.Enabled = _cbUseBgColor.Checked;
			_rbGradient.Enabled = _cbUseBgColor.Checked;
			_btColor.Enabled = _cbUseBgColor.Checked;
			_btGradient.Enabled = _cbUseBgColor.Checked;
		}

		/// <summary>
		/// Key under which the color dialog's custom colors are stored and reloaded, so they
		/// persist between openings.
		/// </summary>
		internal static readonly Guid OPTION_GUID = new Guid("51F0B2B4-504E-4790-AFD5-A15C12763EF7");
		private void _btColor_Click(object sender, EventArgs e)
		{
			ColorDialog colorDlg	= new ColorDialog();
			colorDlg.Color = colorPicker.Color;
			int[] arrColors = null;
			arrColors = OptionHelper.GetColorEditorCustomColors(BackgroundEditor.OPTION_GUID);
			// Stored custom colors, if any, are preloaded into the dialog.
			if (arrColors != null)
				colorDlg.CustomColors = arrColors;
			// Only OK changes the picker. The custom colors are written back whether the dialog
			// was confirmed or not.
			if (colorDlg.ShowDialog(this) == DialogResult.OK)
			{
				colorPicker.Color = colorDlg.Color;
			}
			// write custom colors back to option store
			OptionHelper.SetColorEditorCustomColors(BackgroundEditor.OPTION_GUID ,colorDlg.CustomColors);
			return;



		}

		private void _btGradient_Click(object sender, EventArgs e)
		{
			// The same object is used as a Form for ShowDialog and as IGradientDialog2 for
			// initialization and the result.
			Form gradientDlg = APEnvironment.CreateGradientEditorDialog() as Form;
			IGradientDialog2 dlg = gradientDlg as IGradientDialog2;

			dlg.Initialize(this._gradientView, false);   // do not allow 'removal' of gradient
			if (gradientDlg.ShowDialog(this) == DialogResult.OK)
			{
				// On OK, the new gradient replaces _gradientView, and the preview control is
				// re-initialized and redrawn.
				_gradientView = dlg.Gradient;
				_gradientControl.Initialize(_gradientView);
				((System.Windows.Forms.Control)_gradientControl).Invalidate();
				this.Update();
			}
		}

		private void _cbUseBgColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbGradient_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
	}
}
