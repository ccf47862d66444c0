/*
 * A Windows Forms user control that shows a gradient preview inside a panel and lets the user
 * change the gradient through a modal editor dialog. The constructor lays out the child controls,
 * gets the preview control from APEnvironment, seeds it with a default black-to-white linear
 * gradient and places it in the panel. The current gradient lives in _gradientView: SetGradient
 * replaces it and re-initializes the preview, GadientEdit replaces it only when the dialog returns
 * OK, and Gradient reads it back. The owner supplies the edit button's click handler through
 * RegisterBtnGradientEditEvent, and the panel's SizeChanged event keeps the preview sized to the
 * panel.
 */
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	public class GradientSetting : UserControl
	{
		private IGradientControl2 _gradientControl  = APEnvironment.CreateGradientControl(); 
        private GradientView _gradientView;
        /// <summary>
        /// Kept apart from _gradientView so that SetGradient(null) can fall back to the same
        /// black-to-white gradient the constructor starts with.
        /// </summary>
        private GradientView _gradientViewDefault;

        private System.ComponentModel.IContainer components;
        private Panel _panelGradient;
        private Label _lbColor;
        private Button _btnGradientEdit;

		public GradientSetting()
		{
			InitializeComponent();

            _gradientControl = APEnvironment.CreateGradientControl();

            // The preview is hosted only if it is a UserControl; otherwise the cast yields null
            // and the block below neither initializes nor adds it.
            var gradientPanel = _gradientControl as UserControl;
            APEnvironment.DpiAdapter.AdaptControl(gradientPanel);
          
            ColorOrNamedColor color1 = new ColorOrNamedColor(System.Drawing.Color.Black);
            ColorOrNamedColor color2 = new ColorOrNamedColor(System.Drawing.Color.White);
            ColorOrNamedColor brightness = new ColorOrNamedColor(System.Drawing.Color.Black);
            // Default gradient: Black to White, angle 0, center at (0,0), linear look,
            // UseTwoColors 0, brightness 0, black brightness color and no extra named colors.
            _gradientViewDefault = new GradientView(color1, color2, 0, new System.Drawing.Point(), GradientLookType.linear, 0, 0, brightness, null);
            _gradientView = _gradientViewDefault;

            if (_gradientControl != null && gradientPanel != null)
            {
                _gradientControl.Initialize(_gradientView);

                // Sizes the preview to the panel before adding it; later panel resizes reach it
                // through OnGradientPanelSizeChanged.
                UpdateGradientSize();

                this._panelGradient.Controls.Clear();
                this._panelGradient.Controls.Add(gradientPanel);
            }
        }

        public void SetGradient(GradientView gradient)
        {
            // A null argument restores the default gradient.
            _gradientView = gradient != null ? gradient : _gradientViewDefault;

            if (_gradientControl != null)
            {
                _gradientControl.Initialize(_gradientView);

                UserControl gradientPanel = _gradientControl as UserControl;
                if (gradientPanel != null)
                {
                    // Invalidate forces a repaint so the newly initialized gradient becomes
                    // visible.
                    gradientPanel.Invalidate();
                }
            }
        }

        public void RegisterBtnGradientEditEvent(EventHandler eventH)
        {
            // Each call adds another subscription, so registering the same handler twice runs it
            // twice per click.
            this._btnGradientEdit.Click += eventH;
        }

        public DialogResult GadientEdit()
        {
            // Returned unchanged when the created dialog is not a Form and so is never shown.
            DialogResult dr = DialogResult.Ignore;

            GradientView gradientView = _gradientView;

            var gradientDialog = APEnvironment.CreateGradientEditorDialog();
            gradientDialog.Initialize(gradientView, true);
            // The using block disposes the dialog form after it closes; when the cast yields null,
            // using simply skips the dispose.
            using (var form = gradientDialog as Form)
            {
                if (form != null)
                {
                    dr = form.ShowDialog();
                    if (dr == DialogResult.OK)
                    {
                        // Only OK adopts the dialog's gradient; any other result keeps the
                        // previous one.
                        _gradientView = gradientDialog.Gradient;
                    }
                }  
            } 

            return dr;
        }

        private void UpdateGradientSize()
        {
            System.Diagnostics.Debug.Assert(_gradientControl != null, "_gradientControl != null");
            _gradientControl.SetSize(_panelGradient.Size);
        }

        private void OnGradientPanelSizeChanged(object sender, EventArgs e)
        {
            UpdateGradientSize();
        }

        public GradientView Gradient
        {
            get { return _gradientView; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientSetting));
            this._panelGradient = new Panel();
            this._lbColor = new Label();
            this._btnGradientEdit = new Button();
            this.SuspendLayout();
            // 
            // _panelGradient
            // 
            resources.ApplyResources(this._panelGradient, "_panelGradient");
            this._panelGradient.BackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            this._panelGradient.Name = "_panelGradient";
            this._panelGradient.SizeChanged += new EventHandler(this.OnGradientPanelSizeChanged);
            // 
            // _lbColor
            // 
            resources.ApplyResources(this._lbColor, "_lbColor");
            this._lbColor.Name = "_lbColor";
            // 
            // _btnGradientEdit
            // 
            resources.ApplyResources(this._btnGradientEdit, "_btnGradientEdit");
            this._btnGradientEdit.Name = "_btnGradientEdit";
            this._btnGradientEdit.UseVisualStyleBackColor = true;
            // 
            // GradientSetting
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._btnGradientEdit);
            this.Controls.Add(this._lbColor);
            this.Controls.Add(this._panelGradient);
            this.Name = "GradientSetting";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
