/*
 * Implements a fixed-size modal WinForms dialog that edits a GradientView. Initialize copies the
 * gradient's type, angle, centre, colour mode, brightness and colours into the controls, and the
 * change handlers then write each edit straight back into _gradient. Colours are edited through
 * three working ColorOrNamedColor values (first, second and brightness colour), which
 * UpdatePreview hands to gradientControl1 for repainting. The bInit flag stays true until
 * Initialize finishes, so handlers fired while the controls are being filled skip the preview and
 * most write-backs. Reading the Gradient property calls ChangeSelection, which copies every
 * control value into _gradient once more before returning it.
 */
using NamedColorHelper = PELTELOR.ElreVia.Controls.Controls.NamedColorHelper;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Editors;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.PropertyView.Editors
{
	/// <summary>
	/// Controls are created in Initialize, not in a constructor body, so an instance made with the
	/// parameterless constructor has no controls until one of the Initialize overloads runs.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_gradient_editor.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Gradient_editor.htm")]
	[TypeGuid("{524B1E30-EA82-4816-B96D-47FDCF672363}")]
	public class GradientEditorDialog : System.Windows.Forms.Form, IGradientDialog2, IGradientDialog
	{
		private System.Windows.Forms.Button ok_button;
		private System.Windows.Forms.Button cancel_button;
		/// <summary>
		/// True from construction until the end of Initialize. While it is set, UpdatePreview does
		/// nothing and the colour, transparency and centre handlers do not write back.
		/// GradientWnd_Angle_ValueChanged also syncs both preset lists instead of only the one for
		/// the current type.
		/// </summary>
		private bool bInit = true;
        /// <summary>
        /// Gradient being edited; most handlers assign its properties directly as the user changes
        /// controls.
        /// </summary>
        GradientView _gradient;
		/// <summary>
		/// Value returned by the Gradient getter; Initialize and ChangeSelection set it to
		/// _gradient, and the setter sets it to a clone of the given value.
		/// </summary>
		GradientView retGradient;
		/// <summary>
		/// Working centre that the centre and radial-preset handlers edit one coordinate at a time
		/// before assigning the whole point to _gradient.Center.
		/// </summary>
		Point pCenter;
        /// <summary>
        /// Working first colour shown in the preview; with transparency on, its alpha comes from
        /// _col1_Transparency.
        /// </summary>
        ColorOrNamedColor _color_1 = new ColorOrNamedColor(Color.White);
        object[] namedColor1 = new object[3];
        ColorOrNamedColor _color_2 = new ColorOrNamedColor(Color.White);
        object[] namedColor2 = new object[3];
        /// <summary>
        /// Working brightness colour, derived by CalculateBrightness from the first colour and
        /// GradientWnd_ColBright in one-colour mode.
        /// </summary>
        ColorOrNamedColor _color_bright = new ColorOrNamedColor(Color.White);
        object[] namedColorBr = new object[3];

		GradientView _Preview;
		private System.Windows.Forms.ComboBox GradientWnd_Type;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label_Color2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker GradientWnd_col1;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker GradientWnd_col2;
		private System.Windows.Forms.NumericUpDown GradientWnd_Angle;
		private System.Windows.Forms.NumericUpDown GradientWnd_CenterX;
		private System.Windows.Forms.NumericUpDown GradientWnd_CenterY;
		private System.Windows.Forms.GroupBox GradientWnd_ExpertSettings;
		private System.Windows.Forms.GroupBox GradientWnd_standardsettings;
		private System.Windows.Forms.ComboBox GradientWnd_Std_radial;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox GradientWnd_Std_linear;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button GradientWnd_Col_Button1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Button GradientWnd_Col_Button2;
		private System.Windows.Forms.NumericUpDown GradientWnd_ColBright;
		private System.Windows.Forms.Label label_Brightness;
		private System.Windows.Forms.RadioButton bUseOneColor;
		private System.Windows.Forms.RadioButton bUseTwoColors;
		private System.Windows.Forms.ComboBox GradientWnd_Std_axial;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown _col2_Transparency;
        private System.Windows.Forms.NumericUpDown _col1_Transparency;
        private System.Windows.Forms.Label _labTransparency2;
		private System.ComponentModel.IContainer components;
		private GradientControl gradientControl1;
        /// <summary>
        /// When false, the transparency spinners are disabled, CalculateBrightness uses alpha 255
        /// and picker colours are taken with their own alpha.
        /// </summary>
        private bool _bUseTransparency = false;

        public GradientEditorDialog()
        {
        }
        /// <summary>
        /// Sets the transparency flag first because Initialize(gradient) reads it to enable and
        /// fill the alpha spinners.
        /// </summary>
        public GradientEditorDialog(GradientView gradient, bool bUseTransparency)
        {
            this._bUseTransparency = bUseTransparency;
            this.Initialize(gradient);
        }

        /// <summary>
        /// Same as the two-argument constructor, for an instance made with the parameterless one.
        /// </summary>
        public void Initialize(GradientView gradient, bool bUseTransparency)
        {
            this._bUseTransparency = bUseTransparency;
            this.Initialize(gradient);
        }
		/// <summary>
		/// Fills the controls from gradient while bInit is still true; each assignment raises that
		/// control's change event. Every value must lie inside its control's range or NumericUpDown
		/// throws ArgumentOutOfRangeException, e.g. an angle above the angle spinner's Maximum of
		/// 360.
		/// </summary>
		public void Initialize (GradientView gradient)
		{
			this._gradient = gradient;
			this.retGradient = gradient;
			// Creates the controls; it must come before any control access below.
			InitializeComponent();

            // The named-colour list is passed to both pickers only when the gradient has one;
            // otherwise the pickers' lists are left untouched.
            if (this._gradient.NamedColors != null)
                this.GradientWnd_col1.NamedColors = this._gradient.NamedColors;
            if (this._gradient.NamedColors != null)
                this.GradientWnd_col2.NamedColors = this._gradient.NamedColors;

            this.GradientWnd_col1.Color = Utilities.GetColorOrNamedColor(this._gradient.Color_1);
            this.GradientWnd_col2.Color = Utilities.GetColorOrNamedColor(this._gradient.Color_2);

            // A stored named colour is preselected only when the gradient carries a named-colour
            // list.
            if (this._gradient.NamedColors != null)
            {
                if (this._gradient.Color_1.NamedColor != null)
                    this.GradientWnd_col1.SelectedNamedColor = _gradient.Color_1.NamedColor;
                if (this._gradient.Color_2.NamedColor != null)
                    this.GradientWnd_col2.SelectedNamedColor = _gradient.Color_2.NamedColor;
            }

            // Working colours start from the gradient's colours; with transparency on, their alpha
            // values seed the spinners below.
            this._color_1.Color = this._gradient.Color_1.Color;
            this._color_2.Color = this._gradient.Color_2.Color;
            this._color_bright.Color = this._gradient.Color_Brightness.Color;

            if (!this._bUseTransparency)
            {
                this._col1_Transparency.Enabled = false;
                this._col2_Transparency.Enabled = false;
            }
            else
            {
                this._col1_Transparency.Enabled = true;
                this._col2_Transparency.Enabled = true;
                // Color is nullable here, and .Value throws if it is unset; an alpha of 0-255
                // always fits the spinner's Maximum of 255.
                this._col1_Transparency.Value = (decimal)_color_1.Color.Value.A;
                this._col2_Transparency.Value = (decimal)_color_2.Color.Value.A;
            }

			// Draws the initial gradient directly, since UpdatePreview does nothing while bInit is
			// true.
			this.gradientControl1.SetSize (gradientControl1.Size);
			this.gradientControl1.UpdateGradientData (_gradient);

			// Selects the type item whose text equals the enum name, which raises
			// GradientWnd_Type_SelectedIndexChanged. That handler does not check bInit, so it also
			// sets which angle, centre and preset controls are enabled.
			this.GradientWnd_Type.Text = _gradient.GradientType.ToString();
			// Raises GradientWnd_Angle_ValueChanged with bInit true, which preselects the matching
			// linear and axial presets.
			this.GradientWnd_Angle.Value = _gradient.Angle;
			// pCenter must hold the full centre, because after Initialize each centre handler
			// replaces only one coordinate and writes the whole point back.
			pCenter = this._gradient.Center;

			// Each spinner change re-matches the radial preset list. E.g. for centre (0,100):
			// after X is set to 0, Y still holds its designer value 1, so no preset matches; then
			// setting Y to 100 selects preset 3.
			this.GradientWnd_CenterX.Value = _gradient.Center.X;
			this.GradientWnd_CenterY.Value = _gradient.Center.Y;
			// UseTwoColors 0 means two colours; any other value means one colour plus brightness.
			// Checking a radio button raises bUseColors_CheckedChanged, which does not check
			// bInit.
			if (_gradient.UseTwoColors == 0)
				this.bUseTwoColors.Checked = true;
			else
			{
                if (this._bUseTransparency)
                {
                    // In one-colour mode the first alpha spinner shows the brightness colour's
                    // alpha rather than the first colour's.
                    this._col1_Transparency.Value = (decimal)this._color_bright.Color.Value.A;
                }
                this.bUseOneColor.Checked = true;
			}
			// Because this is set after the colour mode, a changed value recomputes the brightness
			// colour from the stored brightness through GradientWnd_ColBright_ValueMemberChanged.
			this.GradientWnd_ColBright.Value = _gradient.Brightness;

			// From here on, handlers write back to _gradient and refresh the preview.
			bInit = false;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientEditorDialog));
			this.cancel_button = new System.Windows.Forms.Button();
            this.ok_button = new System.Windows.Forms.Button();
            this.GradientWnd_Type = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_Color2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.GradientWnd_col1 = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this.GradientWnd_col2 = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this.GradientWnd_Angle = new System.Windows.Forms.NumericUpDown();
            this.GradientWnd_CenterX = new System.Windows.Forms.NumericUpDown();
            this.GradientWnd_CenterY = new System.Windows.Forms.NumericUpDown();
            this.GradientWnd_ExpertSettings = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.bUseOneColor = new System.Windows.Forms.RadioButton();
            this.bUseTwoColors = new System.Windows.Forms.RadioButton();
            this.GradientWnd_ColBright = new System.Windows.Forms.NumericUpDown();
            this.label_Brightness = new System.Windows.Forms.Label();
            this.GradientWnd_standardsettings = new System.Windows.Forms.GroupBox();
            this._col2_Transparency = new System.Windows.Forms.NumericUpDown();
            this._col1_Transparency = new System.Windows.Forms.NumericUpDown();
            this._labTransparency2 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.GradientWnd_Std_axial = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.GradientWnd_Col_Button2 = new System.Windows.Forms.Button();
            this.GradientWnd_Col_Button1 = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.GradientWnd_Std_radial = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.GradientWnd_Std_linear = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gradientControl1 = new PELTELOR.ElreVia.PropertyView.Editors.GradientControl();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_Angle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_CenterX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_CenterY)).BeginInit();
            this.GradientWnd_ExpertSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_ColBright)).BeginInit();
            this.GradientWnd_standardsettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._col2_Transparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._col1_Transparency)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancel_button, "cancel_button");
            this.cancel_button.Name = "cancel_button";
            this.cancel_button.UseVisualStyleBackColor = true;
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.ok_button, "ok_button");
            this.ok_button.Name = "ok_button";
            this.ok_button.UseVisualStyleBackColor = true;
            this.GradientWnd_Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GradientWnd_Type.FormattingEnabled = true;
            this.GradientWnd_Type.Items.AddRange(new object[] {
            resources.GetString("GradientWnd_Type.Items"),
            resources.GetString("GradientWnd_Type.Items1"),
            resources.GetString("GradientWnd_Type.Items2")});
            resources.ApplyResources(this.GradientWnd_Type, "GradientWnd_Type");
            this.GradientWnd_Type.Name = "GradientWnd_Type";
            this.GradientWnd_Type.SelectedIndexChanged += new System.EventHandler(this.GradientWnd_Type_SelectedIndexChanged);
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.label_Color2, "label_Color2");
            this.label_Color2.Name = "label_Color2";
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.GradientWnd_col1.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this.GradientWnd_col1, "GradientWnd_col1");
            this.GradientWnd_col1.Name = "GradientWnd_col1";
            this.GradientWnd_col1.SelectedNamedColor = null;
            this.GradientWnd_col1.SelectedColorChanged += new System.EventHandler(this.GradientWnd_col1_SelectedColorChanged);
            this.GradientWnd_col2.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this.GradientWnd_col2, "GradientWnd_col2");
            this.GradientWnd_col2.Name = "GradientWnd_col2";
            this.GradientWnd_col2.SelectedNamedColor = null;
            this.GradientWnd_col2.SelectedColorChanged += new System.EventHandler(this.GradientWnd_col2_SelectedColorChanged);
            resources.ApplyResources(this.GradientWnd_Angle, "GradientWnd_Angle");
            this.GradientWnd_Angle.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.GradientWnd_Angle.Name = "GradientWnd_Angle";
            this.GradientWnd_Angle.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.GradientWnd_Angle.ValueChanged += new System.EventHandler(this.GradientWnd_Angle_ValueChanged);
            resources.ApplyResources(this.GradientWnd_CenterX, "GradientWnd_CenterX");
            this.GradientWnd_CenterX.Name = "GradientWnd_CenterX";
            this.GradientWnd_CenterX.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.GradientWnd_CenterX.ValueChanged += new System.EventHandler(this.GradientWnd_CenterX_ValueChanged);
            resources.ApplyResources(this.GradientWnd_CenterY, "GradientWnd_CenterY");
            this.GradientWnd_CenterY.Name = "GradientWnd_CenterY";
            this.GradientWnd_CenterY.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.GradientWnd_CenterY.ValueChanged += new System.EventHandler(this.GradientWnd_CenterY_ValueChanged);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label11);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label10);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label9);
            this.GradientWnd_ExpertSettings.Controls.Add(this.bUseOneColor);
            this.GradientWnd_ExpertSettings.Controls.Add(this.bUseTwoColors);
            this.GradientWnd_ExpertSettings.Controls.Add(this.GradientWnd_CenterY);
            this.GradientWnd_ExpertSettings.Controls.Add(this.GradientWnd_CenterX);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label2);
            this.GradientWnd_ExpertSettings.Controls.Add(this.GradientWnd_Angle);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label5);
            this.GradientWnd_ExpertSettings.Controls.Add(this.label6);
            resources.ApplyResources(this.GradientWnd_ExpertSettings, "GradientWnd_ExpertSettings");
            this.GradientWnd_ExpertSettings.Name = "GradientWnd_ExpertSettings";
            this.GradientWnd_ExpertSettings.TabStop = false;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            resources.ApplyResources(this.bUseOneColor, "bUseOneColor");
            this.bUseOneColor.Name = "bUseOneColor";
            this.bUseOneColor.TabStop = true;
            this.bUseOneColor.UseVisualStyleBackColor = true;
            this.bUseOneColor.CheckedChanged += new System.EventHandler(this.bUseColors_CheckedChanged);
            resources.ApplyResources(this.bUseTwoColors, "bUseTwoColors");
            this.bUseTwoColors.Name = "bUseTwoColors";
            this.bUseTwoColors.TabStop = true;
            this.bUseTwoColors.UseVisualStyleBackColor = true;
            this.bUseTwoColors.CheckedChanged += new System.EventHandler(this.bUseColors_CheckedChanged);
            resources.ApplyResources(this.GradientWnd_ColBright, "GradientWnd_ColBright");
            this.GradientWnd_ColBright.Name = "GradientWnd_ColBright";
            this.GradientWnd_ColBright.ValueChanged += new System.EventHandler(this.GradientWnd_ColBright_ValueMemberChanged);
            resources.ApplyResources(this.label_Brightness, "label_Brightness");
            this.label_Brightness.Name = "label_Brightness";
            this.GradientWnd_standardsettings.Controls.Add(this._col2_Transparency);
            this.GradientWnd_standardsettings.Controls.Add(this._col1_Transparency);
            this.GradientWnd_standardsettings.Controls.Add(this._labTransparency2);
            this.GradientWnd_standardsettings.Controls.Add(this.label12);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Std_axial);
            this.GradientWnd_standardsettings.Controls.Add(this.label4);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_ColBright);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Type);
            this.GradientWnd_standardsettings.Controls.Add(this.label1);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Col_Button2);
            this.GradientWnd_standardsettings.Controls.Add(this.label_Brightness);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Col_Button1);
            this.GradientWnd_standardsettings.Controls.Add(this.label8);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_col2);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_col1);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Std_radial);
            this.GradientWnd_standardsettings.Controls.Add(this.label_Color2);
            this.GradientWnd_standardsettings.Controls.Add(this.label7);
            this.GradientWnd_standardsettings.Controls.Add(this.label3);
            this.GradientWnd_standardsettings.Controls.Add(this.GradientWnd_Std_linear);
            resources.ApplyResources(this.GradientWnd_standardsettings, "GradientWnd_standardsettings");
            this.GradientWnd_standardsettings.Name = "GradientWnd_standardsettings";
            this.GradientWnd_standardsettings.TabStop = false;
            resources.ApplyResources(this._col2_Transparency, "_col2_Transparency");
            this._col2_Transparency.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._col2_Transparency.Name = "_col2_Transparency";
            this._col2_Transparency.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._col2_Transparency.ValueChanged += new System.EventHandler(this.GradientWnd_col2_TransparencyChanged);
            resources.ApplyResources(this._col1_Transparency, "_col1_Transparency");
            this._col1_Transparency.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._col1_Transparency.Name = "_col1_Transparency";
            this._col1_Transparency.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._col1_Transparency.ValueChanged += new System.EventHandler(this.GradientWnd_col1_TransparencyChanged);
            resources.ApplyResources(this._labTransparency2, "_labTransparency2");
            this._labTransparency2.Name = "_labTransparency2";
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.GradientWnd_Std_axial.DisplayMember = "0";
            this.GradientWnd_Std_axial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GradientWnd_Std_axial.FormattingEnabled = true;
            this.GradientWnd_Std_axial.Items.AddRange(new object[] {
            resources.GetString("GradientWnd_Std_axial.Items"),
            resources.GetString("GradientWnd_Std_axial.Items1"),
            resources.GetString("GradientWnd_Std_axial.Items2"),
            resources.GetString("GradientWnd_Std_axial.Items3")});
            resources.ApplyResources(this.GradientWnd_Std_axial, "GradientWnd_Std_axial");
            this.GradientWnd_Std_axial.Name = "GradientWnd_Std_axial";
            this.GradientWnd_Std_axial.ValueMember = "0";
            this.GradientWnd_Std_axial.SelectedIndexChanged += new System.EventHandler(this.GradientWnd_Std_axial_SelectedIndexChanged);
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.GradientWnd_Col_Button2, "GradientWnd_Col_Button2");
            this.GradientWnd_Col_Button2.Name = "GradientWnd_Col_Button2";
            this.GradientWnd_Col_Button2.UseVisualStyleBackColor = true;
            this.GradientWnd_Col_Button2.Click += new System.EventHandler(this.GradientWnd_Col_Button2_Click);
            resources.ApplyResources(this.GradientWnd_Col_Button1, "GradientWnd_Col_Button1");
            this.GradientWnd_Col_Button1.Name = "GradientWnd_Col_Button1";
            this.GradientWnd_Col_Button1.UseVisualStyleBackColor = true;
            this.GradientWnd_Col_Button1.Click += new System.EventHandler(this.GradientWnd_Col_Button1_Click);
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.GradientWnd_Std_radial.DisplayMember = "0";
            this.GradientWnd_Std_radial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GradientWnd_Std_radial.FormattingEnabled = true;
            this.GradientWnd_Std_radial.Items.AddRange(new object[] {
            resources.GetString("GradientWnd_Std_radial.Items"),
            resources.GetString("GradientWnd_Std_radial.Items1"),
            resources.GetString("GradientWnd_Std_radial.Items2"),
            resources.GetString("GradientWnd_Std_radial.Items3"),
            resources.GetString("GradientWnd_Std_radial.Items4")});
            resources.ApplyResources(this.GradientWnd_Std_radial, "GradientWnd_Std_radial");
            this.GradientWnd_Std_radial.Name = "GradientWnd_Std_radial";
            this.GradientWnd_Std_radial.ValueMember = "0";
            this.GradientWnd_Std_radial.SelectedIndexChanged += new System.EventHandler(this.GradientWnd_Std_radial_ValueMemberChanged);
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.GradientWnd_Std_linear.DisplayMember = "0";
            this.GradientWnd_Std_linear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GradientWnd_Std_linear.FormattingEnabled = true;
            this.GradientWnd_Std_linear.Items.AddRange(new object[] {
            resources.GetString("GradientWnd_Std_linear.Items"),
            resources.GetString("GradientWnd_Std_linear.Items1"),
            resources.GetString("GradientWnd_Std_linear.Items2"),
            resources.GetString("GradientWnd_Std_linear.Items3"),
            resources.GetString("GradientWnd_Std_linear.Items4"),
            resources.GetString("GradientWnd_Std_linear.Items5"),
            resources.GetString("GradientWnd_Std_linear.Items6"),
            resources.GetString("GradientWnd_Std_linear.Items7")});
            resources.ApplyResources(this.GradientWnd_Std_linear, "GradientWnd_Std_linear");
            this.GradientWnd_Std_linear.Name = "GradientWnd_Std_linear";
            this.GradientWnd_Std_linear.ValueMember = "0";
            this.GradientWnd_Std_linear.SelectedIndexChanged += new System.EventHandler(this.GradientWnd_Std_linear_ValueMemberChanged);
            this.groupBox1.Controls.Add(this.gradientControl1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.gradientControl1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.gradientControl1, "gradientControl1");
            this.gradientControl1.Name = "gradientControl1";
            this.AcceptButton = this.ok_button;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.cancel_button;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ok_button);
            this.Controls.Add(this.cancel_button);
            this.Controls.Add(this.GradientWnd_ExpertSettings);
            this.Controls.Add(this.GradientWnd_standardsettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GradientEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_Angle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_CenterX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_CenterY)).EndInit();
            this.GradientWnd_ExpertSettings.ResumeLayout(false);
            this.GradientWnd_ExpertSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GradientWnd_ColBright)).EndInit();
            this.GradientWnd_standardsettings.ResumeLayout(false);
            this.GradientWnd_standardsettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._col2_Transparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._col1_Transparency)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Shared by both radio buttons, so one toggle calls it twice, once for the button being
		/// cleared and once for the one being set. It acts only on whichever button is checked, so
		/// the second call repeats the same state. Two-colour mode hides the brightness controls
		/// and shows the second colour's; one-colour mode does the reverse and derives the
		/// brightness colour.
		/// </summary>
		private void bUseColors_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.bUseTwoColors.Checked)
			{
				this.label_Brightness.Visible = false;
				this.GradientWnd_ColBright.Visible = false;

				this.label_Color2.Visible = true;
                this.GradientWnd_col2.Visible = true;
				this.GradientWnd_Col_Button2.Visible = true;
                this._col2_Transparency.Visible = true;
                this._labTransparency2.Visible = true;
				
				this._gradient.Color_2.Color = this.GradientWnd_col2.Color;
				this._gradient.UseTwoColors = 0;
			}
			else if (this.bUseOneColor.Checked)
			{
				this.label_Brightness.Visible = true;
				this.GradientWnd_ColBright.Visible = true;

				this.label_Color2.Visible = false;
                this.GradientWnd_col2.Visible = false;
                this.GradientWnd_Col_Button2.Visible = false;
                this._col2_Transparency.Visible = false;
                this._labTransparency2.Visible = false;
				
				this._gradient.UseTwoColors = 1;
				// Recomputed so the brightness colour reflects the current first colour and
				// brightness value.
				this.CalculateBrightness();
			}
			UpdatePreview();
		}

		private void GradientWnd_ColBright_ValueMemberChanged(object sender, System.EventArgs e)
		{
			CalculateBrightness();
			UpdatePreview();
		}

		/// <summary>
		/// Maps GradientWnd_ColBright onto a shade of the first picker colour and stores it in
		/// _color_bright. A value of 0 gives black, 100 gives white and 50 gives the colour itself.
		/// Values from 1 to 49 scale each channel by value/50 toward black, and values from 51 to
		/// 99 move each channel (value-50)/50 of the way to 255. Alpha is the first spinner's value
		/// with transparency on, else 255.
		/// </summary>
		private void CalculateBrightness()
		{
			Color c;
			c = new Color();
            int transparency = 255;
            if (_bUseTransparency)
                transparency = Convert.ToInt32(this._col1_Transparency.Value);

            if (GradientWnd_ColBright.Value == 0)
                c = Color.FromArgb(transparency, Color.Black);
			else if (GradientWnd_ColBright.Value == 100)
                c = Color.FromArgb(transparency, Color.White);
			else if (GradientWnd_ColBright.Value == 50)
                c = Color.FromArgb(transparency, GradientWnd_col1.Color);
			else
			{
				c = GradientWnd_col1.Color;
                if ((GradientWnd_ColBright.Value >= 1) && (GradientWnd_ColBright.Value < 50))
				{
					// Example: R=200 at 25 gives 200*25/50 = 100; the product is cast to int
					// before the integer division by 50.
					int tmp_R = (int)(c.R * GradientWnd_ColBright.Value)/50;
					int tmp_G = (int)(c.G * GradientWnd_ColBright.Value)/50;
					int tmp_B = (int)(c.B * GradientWnd_ColBright.Value)/50;
					
                    c = Color.FromArgb(transparency,tmp_R,tmp_G,tmp_B);

				}
                else if ((GradientWnd_ColBright.Value > 50) && (GradientWnd_ColBright.Value < 100))
				{
					// Example: R=200 at 75 gives 200 + (55*25)/50 = 200 + 27 = 227, the integer
					// division truncating 27.5.
					int tmp_R = c.R + (int)((255-c.R) * (GradientWnd_ColBright.Value - 50))/50;
					int tmp_G = c.G + (int)((255-c.G) * (GradientWnd_ColBright.Value - 50))/50;
					int tmp_B = c.B + (int)((255-c.B) * (GradientWnd_ColBright.Value - 50))/50;

                    c = Color.FromArgb(transparency,tmp_R,tmp_G,tmp_B);
				}
			}
            this._color_bright.Color = c;
		}

		/// <summary>
		/// Ignored during Initialize. Without transparency, the picker colour is taken as is and
		/// its named colour is copied if it is one. With transparency, the picker's RGB is combined
		/// with the first spinner's alpha, and for a named colour already stored, element 0 of the
		/// named-colour value is overwritten with that colour. In one-colour mode the brightness
		/// colour then follows the first colour.
		/// </summary>
		private void GradientWnd_col1_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (bInit == false)
            {
                if (!this._bUseTransparency)
                {
                    this._color_1.Color = this.GradientWnd_col1.Color;
                    if (NamedColorHelper.IsNamedColor(this.GradientWnd_col1.SelectedNamedColor))
                        this._color_1.NamedColor = this.GradientWnd_col1.SelectedNamedColor;
                }
                else
                {
                    Color c;
                    c = new Color();
                    c = Color.FromArgb((int)this._col1_Transparency.Value, this.GradientWnd_col1.Color);
                    this._color_1.Color = c;
                    if (NamedColorHelper.IsNamedColor(this.GradientWnd_col1.SelectedNamedColor) && this._color_1.NamedColor != null) 
                        this._color_1.NamedColor[0] = c;
                }
                if (this.bUseOneColor.Checked)
                    this.CalculateBrightness();
			    { UpdatePreview(); }
            }
		}

		/// <summary>
		/// Same as the first-colour handler, for the second colour and second spinner, without a
		/// brightness recompute because brightness derives only from the first colour.
		/// </summary>
		private void GradientWnd_col2_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (bInit == false)
			{
                if (!this._bUseTransparency)
                {
                    this._color_2.Color = this.GradientWnd_col2.Color;
                    if (NamedColorHelper.IsNamedColor(this.GradientWnd_col2.SelectedNamedColor))
                        this._color_2.NamedColor = this.GradientWnd_col2.SelectedNamedColor;
                }
                else
                {
                    Color c;
                    c = new Color();
                    c = Color.FromArgb((int)this._col2_Transparency.Value, this.GradientWnd_col2.Color);
                    this._color_2.Color = c;
                    if (NamedColorHelper.IsNamedColor(this.GradientWnd_col2.SelectedNamedColor) && this._color_2.NamedColor != null)
                        this._color_2.NamedColor[0] = c;
                }
				UpdatePreview();
			}
		}

        /// <summary>
        /// Keeps the RGB of the gradient's stored first colour, not the picker's, and replaces only
        /// its alpha; e.g. stored (255,10,20,30) with spinner 128 gives (128,10,20,30).
        /// </summary>
        private void GradientWnd_col1_TransparencyChanged(object sender, EventArgs e)
        {
            if (!bInit)
            {
                Color c;
                c = new Color();
                c = Color.FromArgb((int)this._col1_Transparency.Value, this._gradient.Color_1.Color.Value);
                this._color_1.Color = c;
                if (NamedColorHelper.IsNamedColor(this.GradientWnd_col1.SelectedNamedColor) && this._color_1.NamedColor != null)
                    this._color_1.NamedColor[0] = c;
                UpdatePreview();
            }
        }

        /// <summary>
        /// Second-colour counterpart of GradientWnd_col1_TransparencyChanged.
        /// </summary>
        private void GradientWnd_col2_TransparencyChanged(object sender, EventArgs e)
        {
            if (!bInit)
            {
                Color c;
                c = new Color();
                c = Color.FromArgb((int)this._col2_Transparency.Value, this._gradient.Color_2.Color.Value);
                this._color_2.Color = c;
                if (NamedColorHelper.IsNamedColor(this.GradientWnd_col2.SelectedNamedColor) && this._color_2.NamedColor != null)
                    this._color_2.NamedColor[0] = c;
                UpdatePreview();
            }
        }
		/// <summary>
		/// Axial presets map index 0-3 to 90, 0, 45 and 135 degrees. Setting the angle spinner
		/// raises GradientWnd_Angle_ValueChanged, which re-matches the preset list. Index -1 (no
		/// preset) changes nothing but still refreshes the preview.
		/// </summary>
		private void GradientWnd_Std_axial_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.GradientWnd_Std_axial.SelectedIndex.Equals(0))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 90; }
			else if (this.GradientWnd_Std_axial.SelectedIndex.Equals(1))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 0; }
			else if (this.GradientWnd_Std_axial.SelectedIndex.Equals(2))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 45; }
			else if (this.GradientWnd_Std_axial.SelectedIndex.Equals(3))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 135; }

			UpdatePreview();
		}

		/// <summary>
		/// Linear presets map index 0-7 to 90, 0, 45, 135, 270, 180, 315 and 225 degrees; the first
		/// four share their angles with the axial list.
		/// </summary>
		private void GradientWnd_Std_linear_ValueMemberChanged(object sender, System.EventArgs e)
		{
			if (this.GradientWnd_Std_linear.SelectedIndex.Equals(0))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 90; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(1))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 0; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(2))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 45; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(3))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 135; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(4))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 270; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(5))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 180; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(6))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 315; }
			else if (this.GradientWnd_Std_linear.SelectedIndex.Equals(7))
			{ this.GradientWnd_Angle.Value = _gradient.Angle = 225; }

			UpdatePreview();
		}

		/// <summary>
		/// Radial presets map index 0-4 to centres (50,50), (0,0), (100,0), (0,100) and (100,100).
		/// The handler does not check bInit, so when the centre handlers select a preset during
		/// Initialize it writes that centre into _gradient.
		/// </summary>
		private void GradientWnd_Std_radial_ValueMemberChanged(object sender, System.EventArgs e)
		{
			if (this.GradientWnd_Std_radial.SelectedIndex.Equals(0))
			{
				// pCenter is set first because the centre handlers raised by the spinner
				// assignments write pCenter into _gradient.Center. In between, the half-updated
				// spinners can briefly match no preset and reset this list to -1 before the second
				// assignment selects it again.
				pCenter.X = 50;
				pCenter.Y = 50;
				this.GradientWnd_CenterX.Value = 50;
				this.GradientWnd_CenterY.Value = 50;
				_gradient.Center = pCenter;
			}
			else if (this.GradientWnd_Std_radial.SelectedIndex.Equals(1))
			{
				pCenter.X = 0;
				pCenter.Y = 0;
				this.GradientWnd_CenterX.Value = 0;
				this.GradientWnd_CenterY.Value = 0;
				_gradient.Center = pCenter;
			}
			else if (this.GradientWnd_Std_radial.SelectedIndex.Equals(2))
			{
				pCenter.X = 100;
				pCenter.Y = 0;
				this.GradientWnd_CenterX.Value = 100;
				this.GradientWnd_CenterY.Value = 0;
				_gradient.Center = pCenter;
			}
			else if (this.GradientWnd_Std_radial.SelectedIndex.Equals(3))
			{
				pCenter.X = 0;
				pCenter.Y = 100;
				this.GradientWnd_CenterX.Value = 0;
				this.GradientWnd_CenterY.Value = 100;
				_gradient.Center = pCenter;
			}
			else if (this.GradientWnd_Std_radial.SelectedIndex.Equals(4))
			{
				pCenter.X = 100;
				pCenter.Y = 100;
				this.GradientWnd_CenterX.Value = 100;
				this.GradientWnd_CenterY.Value = 100;
				_gradient.Center = pCenter;
			}
			
			UpdatePreview();
		}

		/// <summary>
		/// After Initialize, stores the new Y in pCenter and the gradient. In every case it then
		/// re-selects the radial preset matching both spinners, or -1 when none does, e.g. (100,0)
		/// selects 2; selecting an index raises the radial handler.
		/// </summary>
		private void GradientWnd_CenterY_ValueChanged(object sender, System.EventArgs e)
		{
			if (bInit == false)
			{
				pCenter.Y =(int)this.GradientWnd_CenterY.Value;
				_gradient.Center = pCenter;
			}

			if ((GradientWnd_CenterX.Value == 50)&& (GradientWnd_CenterY.Value == 50))
				this.GradientWnd_Std_radial.SelectedIndex = 0;
			else if ((GradientWnd_CenterX.Value == 0)&& (GradientWnd_CenterY.Value == 0))
				this.GradientWnd_Std_radial.SelectedIndex = 1;
			else if ((GradientWnd_CenterX.Value == 100)&& (GradientWnd_CenterY.Value == 0))
				this.GradientWnd_Std_radial.SelectedIndex = 2;
			else if ((GradientWnd_CenterX.Value == 0)&& (GradientWnd_CenterY.Value == 100))
				this.GradientWnd_Std_radial.SelectedIndex = 3;
			else if ((GradientWnd_CenterX.Value == 100)&& (GradientWnd_CenterY.Value == 100))
				this.GradientWnd_Std_radial.SelectedIndex = 4;
			else this.GradientWnd_Std_radial.SelectedIndex = -1;
			
			UpdatePreview();
		}

		/// <summary>
		/// X counterpart of GradientWnd_CenterY_ValueChanged.
		/// </summary>
		private void GradientWnd_CenterX_ValueChanged(object sender, System.EventArgs e)
		{
			if (bInit == false)
			{
				pCenter.X = (int)this.GradientWnd_CenterX.Value;
				_gradient.Center = pCenter;
			}

			if ((GradientWnd_CenterX.Value == 50)&& (GradientWnd_CenterY.Value == 50))
				this.GradientWnd_Std_radial.SelectedIndex = 0;
			else if ((GradientWnd_CenterX.Value == 0)&& (GradientWnd_CenterY.Value == 0))
				this.GradientWnd_Std_radial.SelectedIndex = 1;
			else if ((GradientWnd_CenterX.Value == 100)&& (GradientWnd_CenterY.Value == 0))
				this.GradientWnd_Std_radial.SelectedIndex = 2;
			else if ((GradientWnd_CenterX.Value == 0)&& (GradientWnd_CenterY.Value == 100))
				this.GradientWnd_Std_radial.SelectedIndex = 3;
			else if ((GradientWnd_CenterX.Value == 100)&& (GradientWnd_CenterY.Value == 100))
				this.GradientWnd_Std_radial.SelectedIndex = 4;
			else this.GradientWnd_Std_radial.SelectedIndex = -1;
			
			UpdatePreview();
		}

		/// <summary>
		/// Always writes the angle into _gradient, then re-selects the preset matching it. During
		/// Initialize it updates both lists, the axial list only for 90, 0, 45 and 135. Afterwards
		/// it updates only the list for the current type: linear for index 0, axial for index 2,
		/// and neither for radial. E.g. 270 selects linear index 4, while 30 clears the list to -1.
		/// </summary>
		private void GradientWnd_Angle_ValueChanged(object sender, System.EventArgs e)
		{
			this._gradient.Angle = (int)this.GradientWnd_Angle.Value;

			if (bInit == true)
			{
				if (_gradient.Angle == 90)
				{
					GradientWnd_Std_linear.SelectedIndex = 0;
					GradientWnd_Std_axial.SelectedIndex = 0;
				}
				else if (_gradient.Angle == 0)
				{
					GradientWnd_Std_linear.SelectedIndex = 1;
					GradientWnd_Std_axial.SelectedIndex = 1;
				}
				else if (_gradient.Angle == 45)
				{
					GradientWnd_Std_linear.SelectedIndex = 2;
					GradientWnd_Std_axial.SelectedIndex = 2;
				}
				else if (_gradient.Angle == 135)
				{
					GradientWnd_Std_linear.SelectedIndex = 3;
					GradientWnd_Std_axial.SelectedIndex = 3;
				}
				else if (_gradient.Angle == 270)
				{ this.GradientWnd_Std_linear.SelectedIndex = 4; }
				else if (_gradient.Angle == 180)
				{ this.GradientWnd_Std_linear.SelectedIndex = 5; }
				else if (_gradient.Angle == 315)
				{ this.GradientWnd_Std_linear.SelectedIndex = 6; }
				else if (_gradient.Angle == 225)
				{ this.GradientWnd_Std_linear.SelectedIndex = 7; }
				else 
				{ 
					this.GradientWnd_Std_linear.SelectedIndex = -1; 
					this.GradientWnd_Std_axial.SelectedIndex = -1;
				}
			}
			else if (GradientWnd_Type.SelectedIndex == 0)
			{
				if (_gradient.Angle == 90)
				{ this.GradientWnd_Std_linear.SelectedIndex = 0; }
				else if (_gradient.Angle == 0)
				{ this.GradientWnd_Std_linear.SelectedIndex = 1; }
				else if (_gradient.Angle == 45)
				{ this.GradientWnd_Std_linear.SelectedIndex = 2; }
				else if (_gradient.Angle == 135)
				{ this.GradientWnd_Std_linear.SelectedIndex = 3; }
				else if (_gradient.Angle == 270)
				{ this.GradientWnd_Std_linear.SelectedIndex = 4; }
				else if (_gradient.Angle == 180)
				{ this.GradientWnd_Std_linear.SelectedIndex = 5; }
				else if (_gradient.Angle == 315)
				{ this.GradientWnd_Std_linear.SelectedIndex = 6; }
				else if (_gradient.Angle == 225)
				{ this.GradientWnd_Std_linear.SelectedIndex = 7; }
				else 
				{ this.GradientWnd_Std_linear.SelectedIndex = -1; }
			}
			else if (GradientWnd_Type.SelectedIndex == 2)
			{
				if (_gradient.Angle == 90)
				{ this.GradientWnd_Std_axial.SelectedIndex = 0; }
				else if (_gradient.Angle == 0)
				{ this.GradientWnd_Std_axial.SelectedIndex = 1; }
				else if (_gradient.Angle == 45)
				{ this.GradientWnd_Std_axial.SelectedIndex = 2; }
				else if (_gradient.Angle == 135)
				{ this.GradientWnd_Std_axial.SelectedIndex = 3; }
				else 
				{ this.GradientWnd_Std_axial.SelectedIndex = -1; }
			}
			
			UpdatePreview();
		}

		/// <summary>
		/// Index 0 is linear, 1 radial and 2 axial; each enables the angle or centre spinners and
		/// the preset list that apply to that type and disables the rest. It is not guarded by
		/// bInit, so the type chosen in Initialize also sets the enabled state.
		/// </summary>
		private void GradientWnd_Type_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.GradientWnd_Type.SelectedIndex.Equals(0))
			{
				this._gradient.GradientType = GradientLookType.linear;
				this.GradientWnd_Std_linear.Enabled = true;
				this.GradientWnd_Angle.Enabled = true;
				this.GradientWnd_CenterX.Enabled = false;
				this.GradientWnd_CenterY.Enabled = false;
				this.GradientWnd_Std_radial.Enabled = false;
				this.GradientWnd_Std_axial.Enabled = false;
			}
			else if (this.GradientWnd_Type.SelectedIndex.Equals(1))
			{
				this._gradient.GradientType = GradientLookType.radial;
				this.GradientWnd_Std_linear.Enabled = false;
				this.GradientWnd_Angle.Enabled = false;
				this.GradientWnd_CenterX.Enabled = true;
				this.GradientWnd_CenterY.Enabled = true;
				this.GradientWnd_Std_radial.Enabled = true;
				this.GradientWnd_Std_axial.Enabled = false;
			}
			else if (this.GradientWnd_Type.SelectedIndex.Equals(2))
			{
				this._gradient.GradientType = GradientLookType.axial;
				this.GradientWnd_Std_linear.Enabled = false;
				this.GradientWnd_Angle.Enabled = true;
				this.GradientWnd_CenterX.Enabled = false;
				this.GradientWnd_CenterY.Enabled = false;
				this.GradientWnd_Std_radial.Enabled = false;
				this.GradientWnd_Std_axial.Enabled = true;
			}

			UpdatePreview();
		}

		/// <summary>
		/// Copies every control value into _gradient, including each picker's named colour, which
		/// may be null, and sets retGradient to it. With transparency on, the spinner alphas are
		/// reapplied to both colours and to element 0 of any named colour, and the brightness
		/// colour takes the first spinner's alpha.
		/// </summary>
		private void ChangeSelection()
		{
            this._gradient.Color_1.Color = this.GradientWnd_col1.Color;
            this._gradient.Color_1.NamedColor = this.GradientWnd_col1.SelectedNamedColor;

			this._gradient.Color_2.Color = this.GradientWnd_col2.Color;
			this._gradient.Color_2.NamedColor = this.GradientWnd_col2.SelectedNamedColor;

			if (GradientWnd_Type.SelectedIndex == 0)
				this._gradient.GradientType = GradientLookType.linear;
			else if (GradientWnd_Type.SelectedIndex == 1)
				this._gradient.GradientType =  GradientLookType.radial;
			else if (GradientWnd_Type.SelectedIndex == 2)
				this._gradient.GradientType =  GradientLookType.axial;

			this._gradient.Angle = (int)GradientWnd_Angle.Value;
			
			this.pCenter.X = (int)GradientWnd_CenterX.Value;
			this.pCenter.Y = (int)GradientWnd_CenterY.Value;
			this._gradient.Center = pCenter;

			// Uses the same encoding Initialize reads: 0 for two colours, 1 for one.
			if (bUseTwoColors.Checked == true)
				this._gradient.UseTwoColors = 0;
			else this._gradient.UseTwoColors = 1;
			
			_gradient.Brightness = (int)GradientWnd_ColBright.Value;
			
			_gradient.Color_Brightness.Color = _color_bright.Color;

            if (this._bUseTransparency)
            {
                Color c;
                c = new Color();
                c = Color.FromArgb((int)this._col1_Transparency.Value, this._gradient.Color_1.Color.Value);
                _gradient.Color_1.Color = c;
                if (_gradient.Color_1.NamedColor != null)
                    _gradient.Color_1.NamedColor[0] = c;
                c = Color.FromArgb((int)this._col2_Transparency.Value, this._gradient.Color_2.Color.Value);
                _gradient.Color_2.Color = c;
                if (_gradient.Color_2.NamedColor != null)
                    _gradient.Color_2.NamedColor[0] = c;
                c = Color.FromArgb((int)this._col1_Transparency.Value, this._gradient.Color_Brightness.Color.Value);
                _gradient.Color_Brightness.Color = c;
            }

            this.retGradient = _gradient;
		}

		/// <summary>
		/// Reading has side effects: each get runs ChangeSelection and so rewrites _gradient from
		/// the controls, which requires Initialize to have run.
		/// </summary>
		public GradientView Gradient 
		{
			get 
			{ 
				ChangeSelection();
				return retGradient;
			}
			// Stores a clone of value, not value itself; a null value throws here.
			set { retGradient = (GradientView)value.Clone(); }
		}
		/// <summary>
		/// Does nothing until Initialize has finished. After that it gives _Preview the gradient
		/// plus the three working colours, pushes that to gradientControl1 and repaints it.
		/// </summary>
		private void UpdatePreview()
		{
			if (bInit == false)
			{
				_Preview = _gradient;
                _Preview.Color_1 = _color_1;
                _Preview.Color_2 = _color_2;
                _Preview.Color_Brightness = _color_bright;

                this.gradientControl1.UpdateGradientData(_Preview);
				this.gradientControl1.PaintGradient();
			}
		}
		/// <summary>
		/// Opens the standard colour dialog owned by the button. On OK the chosen colour goes to
		/// the picker and the working colour, and the named colour is cleared so the custom colour
		/// is not tied to a named one. The preview is refreshed even on cancel.
		/// </summary>
		private void GradientWnd_Col_Button1_Click(object sender, System.EventArgs e)
		{
			if (colorDialog1.ShowDialog(GradientWnd_Col_Button1) == DialogResult.OK)
			{
				this.GradientWnd_col1.Color = this.colorDialog1.Color;
                this._color_1.Color = this.GradientWnd_col1.Color;
                this._color_1.NamedColor = null;
			}
			UpdatePreview();
		}

		/// <summary>
		/// Second-colour counterpart of GradientWnd_Col_Button1_Click.
		/// </summary>
		private void GradientWnd_Col_Button2_Click(object sender, System.EventArgs e)
		{
			if (colorDialog1.ShowDialog(GradientWnd_Col_Button2) == DialogResult.OK)
			{
				this.GradientWnd_col2.Color = this.colorDialog1.Color;
                this._color_2.Color = this.GradientWnd_col2.Color;
				this._color_2.NamedColor = null;
			}
			UpdatePreview();
		}
	}
}
