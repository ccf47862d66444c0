/*
 * Shows three numeric text boxes for the left, right and length tappet track values, with a unit
 * label beside each, and reports user edits through PropertyChanged. The host writes values in
 * with SetLeft, SetRight and SetLength, and each setter stores the shown text in the box's Tag as
 * the last accepted value. The Validating handlers compare Text against that Tag to detect a
 * change, then raise it synchronously as a ParameterTappetTracksChanged command. A subscriber
 * rejects the value by setting HasError and optionally ErrorMessage, and the control then either
 * restores the Tag text or keeps the text and shows the message. The KeyDown handlers set private
 * flags that decide which of these paths a validation pass takes: Enter commits, Escape reverts,
 * and focus loss commits but silently reverts on rejection.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;

    using Lanrovel.Motion.Gui.GraphControl.Implementation;

    public class TappetPropertyControl : UserControl, IPropertyControl
    {
        /// <summary>
        /// Both are reset at the start of every validation pass, so only a PropertyChanged
        /// subscriber that sets them during the synchronous FireChanged call can mark the edit as
        /// rejected.
        /// </summary>
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Left and right unit labels always show the given unit, while the length unit label shows
        /// a resource text instead when timeBased is true; e.g. value "mm" with timeBased false
        /// puts "[mm]" on all three labels.
        /// </summary>
        public void SetXUnit(string value, bool timeBased)
        {
            label10.Text = string.Format(CultureInfo.CurrentCulture, "[{0}]", value);
            label9.Text = string.Format(CultureInfo.CurrentCulture, "[{0}]", value);
            label5.Text = string.Format(CultureInfo.CurrentCulture, "[{0}]", timeBased
                                                                        ? Motion.Gui.Properties.Resources.TextResource23
                                                                        : value);
        }

        // As a central point for this control's error handling, all txtbox CancelEventHandlers will store the error message by calling this method
        private void SetError(TextBox tTextBox, string sError, Label tLabel)
        {
            // The error icon is anchored to the unit label, not the text box. A non-empty message
            // also pulls focus back and selects the whole text so the user can retype, while an
            // empty one only clears the icon.
            errorProvider1.SetError(tLabel, sError);
            if (!string.IsNullOrEmpty(sError))
            {
                tTextBox.Focus();
                tTextBox.SelectAll();
            }
        }

        /// <summary>
        /// When true (the default, and again after every validation pass), a rejected value is
        /// reverted and its message dropped; Enter and Escape set it false for exactly one pass so
        /// a rejected value stays with its message.
        /// </summary>
        private bool _dontLooseFocus;
        private string _propertyControlName;
        /// <summary>
        /// Set true only by the Escape key and cleared at the end of each validation pass.
        /// </summary>
        private bool _grrr;
        /// <summary>
        /// While true, FireChanged raises nothing, so text written by the setters is not reported
        /// back as a user edit.
        /// </summary>
        private bool _isUpdating;

        public string PropertyControlName
        {
            get { return _propertyControlName; }
        }

        public TappetPropertyControl()
        {
            _dontLooseFocus = true;
            // Fixed name returned by PropertyControlName.
            _propertyControlName = "TappetValuePreview";
            InitializeComponent();
            _isUpdating = false;
        }

        /// <summary>
        /// Applies the shared maximum length and the given number alignment to all three inputs.
        /// </summary>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            // maximum value dimensioning
            tbv_left_input.MaxLength = PropertySettings.TextBoxMaxLength;
            tbv_right_input.MaxLength = PropertySettings.TextBoxMaxLength;
            tbv_length_input.MaxLength = PropertySettings.TextBoxMaxLength;

            tbv_left_input.TextAlign = numberAlignment;
            tbv_right_input.TextAlign = numberAlignment;
            tbv_length_input.TextAlign = numberAlignment;
        }

        public event System.EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        private void FireChanged(TappetTrackField axis, object theValue)
        {
            // Handlers run inside this call, which is why the validation handlers can read
            // HasError and ErrorMessage right after it returns.
            if (PropertyChanged != null && !_isUpdating)
            {
                PropertyChanged(this, new CustomPropertyChangedEventArgs(
                    UserCommand.ParameterTappetTracksChanged,
                                        new TappetTrackPropertyEventArgs
                                            {
                                                Parameter = axis,
                                                Value = theValue
                                            }));
            }
        }


        /// <summary>
        /// Writes a host value without raising PropertyChanged, records it in Tag as the accepted
        /// baseline and clears any shown error. Validation calls Tag.ToString(), so this setter
        /// must run before the user edits the box.
        /// </summary>
        public void SetLeft(string value, bool leftReadOnly)
        {
            _isUpdating = true;
            tbv_left_input.ReadOnly = leftReadOnly;
            tbv_left_input.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.000}", value);
            tbv_left_input.Update(); // pre sovle the async problem
            // Tag is read back from Text after assignment, so it matches exactly what the box
            // shows and an untouched box compares equal during validation.
            tbv_left_input.Tag = tbv_left_input.Text; // store the current text in the tag
            SetError(tbv_left_input, "", label10);
            _isUpdating = false;
        }

        /// <summary>
        /// Same steps as SetLeft for the right input, with label9 as the error anchor.
        /// </summary>
        public void SetRight(string value, bool rightReadOnly)
        {
            _isUpdating = true;
            tbv_right_input.ReadOnly = rightReadOnly;
            tbv_right_input.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.000}", value);
            tbv_right_input.Update(); // pre sovle the async problem
            tbv_right_input.Tag = tbv_right_input.Text; // store the current text in the tag
            SetError(tbv_right_input, "", label9);
            _isUpdating = false;
        }

        /// <summary>
        /// Same steps as SetLeft for the length input, with label5 as the error anchor.
        /// </summary>
        public void SetLength(string value, bool lenghtReadOnly)
        {
            _isUpdating = true;
            tbv_length_input.ReadOnly = lenghtReadOnly;
            tbv_length_input.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.000}", value);
            tbv_length_input.Update(); // pre sovle the async problem
            tbv_length_input.Tag = tbv_length_input.Text; // store the current text in the tag
            SetError(tbv_length_input, "", label5);
            _isUpdating = false;
        }

        /// <summary>
        /// Changes only editability; text, Tag and error state stay as they are.
        /// </summary>
        public void SetTappetValuesReadOnly(bool leftReadOnly, bool rightReadOnly, bool lengthReadOnly)
        {
            tbv_left_input.ReadOnly = leftReadOnly;
            tbv_right_input.ReadOnly = rightReadOnly;
            tbv_length_input.ReadOnly = lengthReadOnly;
        }

        #region Value Validation

        /// <summary>
        /// Runs on focus loss and when called from the KeyDown handler. e.Cancel is never set, so
        /// the framework never holds focus here; a message that remains instead refocuses the box
        /// through SetError.
        /// </summary>
        private void tbv_left_input_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            // Unchanged text fires nothing; the pass only resets the flags and clears the error
            // icon.
            if (!tbv_left_input.Text.Equals(tbv_left_input.Tag.ToString()))
            {
                if (_grrr) // if true, the user have hit the escape key
                {
                    tbv_left_input.Text = tbv_left_input.Tag.ToString();
                    SetError(tbv_left_input, ErrorMessage, label10);
                    return;
                }
                FireChanged(TappetTrackField.Left, tbv_left_input.Text);

                // On acceptance the new text becomes the baseline for later comparisons.
                if (!HasError)
                    tbv_left_input.Tag = tbv_left_input.Text; // store the current text in the tag

                else
                {
                    // Trace: the box shows 3.000, the user types 5 and tabs away, and a subscriber
                    // sets HasError. With _dontLooseFocus true, 3.000 is restored and no message
                    // is shown. After Enter the flag is false, so 5 stays and ErrorMessage is
                    // shown with focus returned.
                    if (_dontLooseFocus)
                    {
                        tbv_left_input.Text = tbv_left_input.Tag.ToString(); // restore the old value
                        ErrorMessage = string.Empty;
                    }
                }
            }
            // Restoring the defaults here limits the Enter and Escape settings to this single
            // pass.
            _dontLooseFocus = true;
            _grrr = false;
            SetError(tbv_left_input, ErrorMessage, label10);
        }

        /// <summary>
        /// Mirrors the left handler for the right input and label9.
        /// </summary>
        private void tbv_right_input_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!tbv_right_input.Text.Equals(tbv_right_input.Tag.ToString()))
            {
                if (_grrr) // if true, the user have hit the escape key
                {
                    tbv_right_input.Text = tbv_right_input.Tag.ToString();
                    SetError(tbv_right_input, ErrorMessage, label9);
                    return;
                }

                FireChanged(TappetTrackField.Right, tbv_right_input.Text);

                if (!HasError)
                    tbv_right_input.Tag = tbv_right_input.Text; // store the current text in the tag

                else
                {
                    if (_dontLooseFocus)
                    {
                        tbv_right_input.Text = tbv_right_input.Tag.ToString(); // restore the old value
                        ErrorMessage = string.Empty;
                    }
                }
            }
            _dontLooseFocus = true;
            _grrr = false;
            SetError(tbv_right_input, ErrorMessage, label9);
        }

        /// <summary>
        /// Mirrors the left handler for the length input and label5.
        /// </summary>
        private void tbv_length_input_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HasError = false;
            ErrorMessage = String.Empty;

            if (!tbv_length_input.Text.Equals(tbv_length_input.Tag.ToString()))
            {
                if (_grrr) // if true, the user have hit the escape key
                {
                    tbv_length_input.Text = tbv_length_input.Tag.ToString();
                    SetError(tbv_length_input, ErrorMessage, label5);
                    return;
                }

                FireChanged(TappetTrackField.Length, tbv_length_input.Text);

                if (!HasError)
                    tbv_length_input.Tag = tbv_length_input.Text; // store the current text in the tag
                else
                {
                    if (_dontLooseFocus)
                    {
                        tbv_length_input.Text = tbv_length_input.Tag.ToString(); // restore the old value
                        ErrorMessage = string.Empty;
                    }
                }
            }
            _dontLooseFocus = true;
            _grrr = false;
            SetError(tbv_length_input, ErrorMessage, label5);
        }

        // handle return key entries to commit the entered value
        private void tbv_left_input_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter validates at once with _dontLooseFocus false, so a rejected value is kept on
            // screen with its message instead of being silently reverted.
            if (e.KeyCode == Keys.Enter)
            {
                _dontLooseFocus = false;
                _grrr = false; // ok -> commit the new value
                tbv_left_input_Validating(sender, new System.ComponentModel.CancelEventArgs()); // now try the entered tappet value 
            }
            // handle the escape key
            else if (e.KeyCode == Keys.Escape)
            {
                // The text is reverted before validating, so the pass sees no change: it fires
                // nothing, resets the flags and clears the error icon.
                tbv_left_input.Text = tbv_left_input.Tag.ToString();
                HasError = false;
                _dontLooseFocus = false;
                _grrr = true; // if true, the user have hit the escape key
                tbv_left_input_Validating(sender, new System.ComponentModel.CancelEventArgs());
            }
        }

        /// <summary>
        /// Same Enter and Escape handling as the left input.
        /// </summary>
        private void tbv_right_input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                _dontLooseFocus = false;
                _grrr = false;
                tbv_right_input_Validating(sender, new System.ComponentModel.CancelEventArgs()); // now try the entered tappet value 
            }
            // handle the escape key
            else if (e.KeyCode == Keys.Escape)
            {
                tbv_right_input.Text = tbv_right_input.Tag.ToString();
                HasError = false;
                _dontLooseFocus = false;
                _grrr = true; // if true, the user have hit the escape key
                tbv_right_input_Validating(sender, new System.ComponentModel.CancelEventArgs());
            }
        }

        /// <summary>
        /// Same Enter and Escape handling as the left input.
        /// </summary>
        private void tbv_length_input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                _dontLooseFocus = false;
                _grrr = false;
                tbv_length_input_Validating(sender, new System.ComponentModel.CancelEventArgs()); // now try the entered tappet value 
            }
            // handle the escape key
            else if (e.KeyCode == Keys.Escape)
            {
                tbv_length_input.Text = tbv_length_input.Tag.ToString();
                HasError = false;
                _dontLooseFocus = false;
                _grrr = true; // if true, the user have hit the escape key
                tbv_length_input_Validating(sender, new System.ComponentModel.CancelEventArgs());
            }
        }

        #endregion

        #region Form Layout

        private void TappetPropertyControl_Resize(object sender, EventArgs e)
        {
            // The host window is kept 50 pixels taller than this panel, once the panel has a
            // Parent.
            if (Parent != null)
                Parent.Height = Height + 50;
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposing the designer container also disposes errorProvider1, which was created inside
        /// it.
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
        /// Layout, text and error-icon placement come from the resource file. Only the length input
        /// starts read-only, and each input gets its KeyDown and Validating handlers wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TappetPropertyControl));
            this.lbl_Left = new System.Windows.Forms.Label();
            this.tbv_left_input = new System.Windows.Forms.TextBox();
            this.lbl_Right = new System.Windows.Forms.Label();
            this.tbv_right_input = new System.Windows.Forms.TextBox();
            this.lbl_Length = new System.Windows.Forms.Label();
            this.tbv_length_input = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.lbl_Left, "lbl_Left");
            this.errorProvider1.SetError(this.lbl_Left, resources.GetString("lbl_Left.Error"));
            this.errorProvider1.SetIconAlignment(this.lbl_Left, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lbl_Left.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.lbl_Left, ((int)(resources.GetObject("lbl_Left.IconPadding"))));
            this.lbl_Left.Name = "lbl_Left";

            resources.ApplyResources(this.tbv_left_input, "tbv_left_input");
            this.errorProvider1.SetError(this.tbv_left_input, resources.GetString("tbv_left_input.Error"));
            this.errorProvider1.SetIconAlignment(this.tbv_left_input, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbv_left_input.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.tbv_left_input, ((int)(resources.GetObject("tbv_left_input.IconPadding"))));
            this.tbv_left_input.Name = "tbv_left_input";
            this.tbv_left_input.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbv_left_input_KeyDown);
            this.tbv_left_input.Validating += new System.ComponentModel.CancelEventHandler(this.tbv_left_input_Validating);

            resources.ApplyResources(this.lbl_Right, "lbl_Right");
            this.errorProvider1.SetError(this.lbl_Right, resources.GetString("lbl_Right.Error"));
            this.errorProvider1.SetIconAlignment(this.lbl_Right, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lbl_Right.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.lbl_Right, ((int)(resources.GetObject("lbl_Right.IconPadding"))));
            this.lbl_Right.Name = "lbl_Right";

            resources.ApplyResources(this.tbv_right_input, "tbv_right_input");
            this.errorProvider1.SetError(this.tbv_right_input, resources.GetString("tbv_right_input.Error"));
            this.errorProvider1.SetIconAlignment(this.tbv_right_input, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbv_right_input.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.tbv_right_input, ((int)(resources.GetObject("tbv_right_input.IconPadding"))));
            this.tbv_right_input.Name = "tbv_right_input";
            this.tbv_right_input.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbv_right_input_KeyDown);
            this.tbv_right_input.Validating += new System.ComponentModel.CancelEventHandler(this.tbv_right_input_Validating);

            resources.ApplyResources(this.lbl_Length, "lbl_Length");
            this.errorProvider1.SetError(this.lbl_Length, resources.GetString("lbl_Length.Error"));
            this.errorProvider1.SetIconAlignment(this.lbl_Length, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lbl_Length.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.lbl_Length, ((int)(resources.GetObject("lbl_Length.IconPadding"))));
            this.lbl_Length.Name = "lbl_Length";

            resources.ApplyResources(this.tbv_length_input, "tbv_length_input");
            this.errorProvider1.SetError(this.tbv_length_input, resources.GetString("tbv_length_input.Error"));
            this.errorProvider1.SetIconAlignment(this.tbv_length_input, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbv_length_input.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.tbv_length_input, ((int)(resources.GetObject("tbv_length_input.IconPadding"))));
            this.tbv_length_input.Name = "tbv_length_input";
            this.tbv_length_input.ReadOnly = true;
            this.tbv_length_input.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbv_length_input_KeyDown);
            this.tbv_length_input.Validating += new System.ComponentModel.CancelEventHandler(this.tbv_length_input_Validating);

            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");

            resources.ApplyResources(this.label10, "label10");
            this.errorProvider1.SetError(this.label10, resources.GetString("label10.Error"));
            this.errorProvider1.SetIconAlignment(this.label10, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label10.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label10, ((int)(resources.GetObject("label10.IconPadding"))));
            this.label10.Name = "label10";

            resources.ApplyResources(this.label9, "label9");
            this.errorProvider1.SetError(this.label9, resources.GetString("label9.Error"));
            this.errorProvider1.SetIconAlignment(this.label9, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label9.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label9, ((int)(resources.GetObject("label9.IconPadding"))));
            this.label9.Name = "label9";

            resources.ApplyResources(this.label5, "label5");
            this.errorProvider1.SetError(this.label5, resources.GetString("label5.Error"));
            this.errorProvider1.SetIconAlignment(this.label5, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label5.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label5, ((int)(resources.GetObject("label5.IconPadding"))));
            this.label5.Name = "label5";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.tbv_length_input);
            this.Controls.Add(this.lbl_Length);
            this.Controls.Add(this.tbv_right_input);
            this.Controls.Add(this.lbl_Right);
            this.Controls.Add(this.tbv_left_input);
            this.Controls.Add(this.lbl_Left);
            this.errorProvider1.SetError(this, resources.GetString("$this.Error"));
            this.errorProvider1.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "TappetPropertyControl";
            this.Resize += new System.EventHandler(this.TappetPropertyControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbl_Left;
        private System.Windows.Forms.TextBox tbv_left_input;
        private System.Windows.Forms.Label lbl_Right;
        private System.Windows.Forms.TextBox tbv_right_input;
        private System.Windows.Forms.Label lbl_Length;
        private System.Windows.Forms.TextBox tbv_length_input;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// label10, label9 and label5 are the unit labels written by SetXUnit for the left, right
        /// and length inputs, and they are also the anchors for each input's error icon.
        /// </summary>
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;

        #endregion
    }
}
