namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Lanrovel.Motion.Common;
    using System.Windows.Forms;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;

    public class VerticalScaling : UserControl, IPropertyControl
    {
        private bool txtUpperBoundLeave = false;
        private bool txtLowerBoundLeave = false;
        private Label lbUpperBoundSymbol;
        private Label lbLowerBoundSymbol;
        private Label lbUpperBound;
        private TextBox txtUpperBound;
        private TextBox txtLowerBound;
        private Label lbLowerBound;
        private ErrorProvider errorProvider;
        private ToolTip toolTip;
        private IContainer components;

        private string propertyName;

        public VerticalScaling()
        {
            this.propertyName = Constants.ParameterListGUIGraphDisplayPropertyNameVerticalScaling;
            this.txtLowerBoundLeave = true;
            this.InitializeComponent();
        }

        public string PropertyControlName
        {
            get
            {
                return this.propertyName;
            }
        }

        public void SetYUnit(string value)
        {
            this.lbUpperBoundSymbol.Text = value;
            this.lbLowerBoundSymbol.Text = value;
        }

        public void SetUpperBound(string upperBound)
        {
            this.txtUpperBound.Text = upperBound;
            this.txtUpperBound.Tag = upperBound;
        }

        public void SetLowerBound(string lowerBound)
        {
            this.txtLowerBound.Text = lowerBound;
            this.txtLowerBound.Tag = lowerBound;
        }

        public void SetUpperLowerBoundReadOnly(bool readOnly)
        {
            this.txtLowerBound.ReadOnly = readOnly;
            this.txtUpperBound.ReadOnly = readOnly;
        }

        public bool HasError
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }

        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            this.txtLowerBound.MaxLength = PropertySettings.TextBoxMaxLength;
            this.txtUpperBound.MaxLength = PropertySettings.TextBoxMaxLength;

            this.txtLowerBound.TextAlign = numberAlignment;
            this.txtUpperBound.TextAlign = numberAlignment;
        }

        private void TxtUpperBound_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            if (!this.txtUpperBound.Text.Equals(this.txtUpperBound.Tag.ToString()))
            {
                if (this.txtUpperBoundLeave)
                {
                    this.txtUpperBound.Text = this.txtUpperBound.Tag.ToString();
                    this.txtUpperBoundLeave = false;
                    this.txtLowerBoundLeave = true;
                    this.DisplayListError(this.txtUpperBound, this.ErrorMessage, this.lbUpperBoundSymbol);
                    return;
                }
                else
                {
                    this.InternalPropertyChanged(VerticalScalingParameter.UpperBound, this.txtUpperBound.Text);

                    if (!this.HasError)
                    {
                        // Change the tag if update is successful
                        this.txtUpperBound.Tag = this.txtUpperBound.Text;
                    }
                    else
                    {
                        if (this.txtLowerBoundLeave)
                        {
                            this.txtUpperBound.Text = this.txtUpperBound.Tag.ToString();
                            this.ErrorMessage = string.Empty;
                        }
                    }
                }
            }

            this.txtLowerBoundLeave = true;
            this.txtUpperBoundLeave = false;
            this.DisplayListError(this.txtUpperBound, this.ErrorMessage, this.lbUpperBoundSymbol);
        }

        private void TxtLowerBound_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.HasError = false;
            this.ErrorMessage = string.Empty;

            if (!this.txtLowerBound.Text.Equals(this.txtLowerBound.Tag.ToString()))
            {
                if (this.txtUpperBoundLeave)
                {
                    this.txtLowerBound.Text = this.txtLowerBound.Tag.ToString();
                    this.txtUpperBoundLeave = false;
                    this.txtLowerBoundLeave = true;
                    this.DisplayListError(this.txtLowerBound, this.ErrorMessage, this.lbLowerBoundSymbol);
                    return;
                }
                else
                {
                    this.InternalPropertyChanged(VerticalScalingParameter.LowerBound, this.txtLowerBound.Text);

                    if (!this.HasError)
                    {
                        // Change the tag if update is successful
                        this.txtLowerBound.Tag = this.txtLowerBound.Text;
                    }
                    else
                    {
                        if (this.txtLowerBoundLeave)
                        {
                            this.txtLowerBound.Text = this.txtLowerBound.Tag.ToString();
                            this.ErrorMessage = string.Empty;
                        }
                    }
                }
            }
            this.txtLowerBoundLeave = true;
            this.txtUpperBoundLeave = false;
            this.DisplayListError(this.txtLowerBound, this.ErrorMessage, this.lbLowerBoundSymbol);
        }

        private void TextBox_MultilineChanged(object sender, EventArgs e)
        {
            // reset the tool tip
            this.toolTip.RemoveAll();
        }

        private void TextBox_OnKeyUpDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys)((Int32)Keys.Tab | (Int32)Keys.Shift))
            {
                this.txtLowerBoundLeave = false;
                this.txtUpperBoundLeave = false;
                this.lbUpperBound.Focus();
            }
            else if (e.KeyCode == (Keys)Keys.Tab)
            {
                this.txtLowerBoundLeave = false;
                this.txtUpperBoundLeave = true;
                this.lbUpperBound.Focus();
            }
        }

        private void InternalPropertyChanged(VerticalScalingParameter parameter, string value)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new CustomPropertyChangedEventArgs(this.propertyName, new VerticalScalingEventArgs() { Parameter = parameter, Value = value }));
            }
        }

        private void DisplayListError(TextBox textBox, string errorMessage, Label symbol)
        {
            this.errorProvider.SetError(symbol, errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void TxtUpperBound_HovertText(object sender, EventArgs e)
        {
            // show the full value as tool tip
            this.toolTip.SetToolTip(this.txtUpperBound, this.txtUpperBound.Text);
        }

        private void TxtLowerBound_HovertText(object sender, EventArgs e)
        {
            // show the full value as tool tip
            this.toolTip.SetToolTip(this.txtLowerBound, this.txtLowerBound.Text);
        }

        private void TextBox_MouseLeave(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerticalScaling));
            this.lbUpperBoundSymbol = new System.Windows.Forms.Label();
            this.lbLowerBoundSymbol = new System.Windows.Forms.Label();
            this.txtUpperBound = new System.Windows.Forms.TextBox();
            this.txtLowerBound = new System.Windows.Forms.TextBox();
            this.lbUpperBound = new System.Windows.Forms.Label();
            this.lbLowerBound = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lbUpperBoundSymbol
            // 
            resources.ApplyResources(this.lbUpperBoundSymbol, "lbUpperBoundSymbol");
            this.lbUpperBoundSymbol.Name = "lbUpperBoundSymbol";
            // 
            // lbLowerBoundSymbol
            // 
            resources.ApplyResources(this.lbLowerBoundSymbol, "lbLowerBoundSymbol");
            this.lbLowerBoundSymbol.Name = "lbLowerBoundSymbol";
            // 
            // txtUpperBound
            // 
            resources.ApplyResources(this.txtUpperBound, "txtUpperBound");
            this.txtUpperBound.Name = "txtUpperBound";
            this.txtUpperBound.MultilineChanged += new System.EventHandler(this.TextBox_MultilineChanged);
            this.txtUpperBound.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_OnKeyUpDown);
            this.txtUpperBound.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            this.txtUpperBound.MouseHover += new System.EventHandler(this.TxtUpperBound_HovertText);
            this.txtUpperBound.Validating += new System.ComponentModel.CancelEventHandler(this.TxtUpperBound_Validating);
            // 
            // txtLowerBound
            // 
            resources.ApplyResources(this.txtLowerBound, "txtLowerBound");
            this.txtLowerBound.Name = "txtLowerBound";
            this.txtLowerBound.MultilineChanged += new System.EventHandler(this.TextBox_MultilineChanged);
            this.txtLowerBound.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_OnKeyUpDown);
            this.txtLowerBound.MouseLeave += new System.EventHandler(this.TextBox_MouseLeave);
            this.txtLowerBound.MouseHover += new System.EventHandler(this.TxtLowerBound_HovertText);
            this.txtLowerBound.Validating += new System.ComponentModel.CancelEventHandler(this.TxtLowerBound_Validating);
            // 
            // lbUpperBound
            // 
            resources.ApplyResources(this.lbUpperBound, "lbUpperBound");
            this.lbUpperBound.Name = "lbUpperBound";
            // 
            // lbLowerBound
            // 
            resources.ApplyResources(this.lbLowerBound, "lbLowerBound");
            this.lbLowerBound.Name = "lbLowerBound";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // VerticalScaling
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbUpperBoundSymbol);
            this.Controls.Add(this.lbLowerBoundSymbol);
            this.Controls.Add(this.txtLowerBound);
            this.Controls.Add(this.txtUpperBound);
            this.Controls.Add(this.lbLowerBound);
            this.Controls.Add(this.lbUpperBound);
            this.Name = "VerticalScaling";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
