using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Fast.Plugin;


namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Text box that rejects characters not allowed in file names. While the text is invalid it
    /// keeps the last valid value for the Text getter.
    /// </summary>
    public class TextBoxValidFilePath : UserControl
    {
        /// <summary>
        /// Computed once for all instances. The set includes the path separators, so only a plain
        /// file name passes.
        /// </summary>
        private static char[] invPathChars = Path.GetInvalidFileNameChars();

        private string theValue;
        private string oldValue;
        private bool valueValid;
        private bool onEditMode;
        private bool externalError;
        private string externalErrorText;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TextBox textBox;
        private ErrorProvider errorProvider;

        public event System.EventHandler OnEndEdit;
        public delegate void EventHandlerValidateInput(object sender, EventArgsValidateInput e);
        public event EventHandlerValidateInput OnValidateInput;

        public TextBoxValidFilePath()
        {
            InitializeComponent();

            textBox.LostFocus += new EventHandler(textBox_LostFocus);
            textBox.Enter += new EventHandler(textBox_Enter);
        }

        /// <summary>
        /// Sets both stored values without validating them and without changing the displayed text.
        /// </summary>
        public void Init(string startValue)
        {
            oldValue = startValue;
            theValue = oldValue;
        }

        public void ClearExternalErrorProvider()
        {
            // An external error is only shown while the box's own check passes; the
            // invalid-character error takes precedence. The flag is still cleared in every case.
            if (valueValid)
            {
                if (externalError)
                {
                    errorProvider.Clear();
                    textBox.Width = Width;
                }                
            }
            externalError = false;
        }

        public void SetExternalErrorProvider(String errorText)
        {
            // While the text is invalid, the external error is only remembered. ValidateInput
            // shows it once the text becomes valid again.
            if (valueValid)
            {
                if (!externalError || errorText != externalErrorText)
                {
                    // The box is narrowed by the icon width so the error icon has room next to it.
                    textBox.Width = Width - errorProvider.Icon.Width;
                    errorProvider.SetError(textBox, errorText);
                }
            }
            externalError = true;
            externalErrorText = errorText;
        }

        public override string Text
        {
            get
            {
                //If the current content is valid the edit box shows this.
                //Otherwises we return the old value, as long as it was set.
                //In case we return a "0"
                if (valueValid && theValue != null)
                {
                    return theValue.ToString();
                }
                else if (oldValue != null)
                {
                    return oldValue.ToString();
                }
                else
                {
                    // "0" is returned only when neither a valid value nor an old value was ever
                    // set.
                    return "0";
                }
            }
            set
            {                
                //If the the new value is not valid we show it in the box anyway. 
                //Meanwhile the old value still can be written to the output.

                onEditMode = false;
                ValidateInput(value);
                if (valueValid)
                {
                    theValue = value;
                    oldValue = theValue;                    
                }
                textBox.Text = value;
            }
        }

        public bool IsValid
        {
            get
            {
                return valueValid;
            }
        }

        private void textBox_LostFocus(object sender, EventArgs e)
        {
            //This is gitting called, when the focus of the control changes to something else
            //Minor control to abort the edit process is after trying to restore the old content the user aborted anyway, or it wasn't in edit mode
            if (!valueValid)
            {
                // The stored value goes back to the old one, but the box keeps showing the invalid
                // text; Text then returns oldValue.
                if (onEditMode)
                {
                    onEditMode = false;
                    //The content of the edit box is not valid - we try to restore the old value
                    theValue = oldValue;
                }
            }
            else
            {
                EndEdit();
            }
            base.OnLostFocus(e);
        }

        private void textBox_Enter(object sender, EventArgs e)
        {
            //this.Tag may contain a DataGridViewCell to determinte correct backgroudncolor
            DataGridViewCell cell = this.Tag as DataGridViewCell;
            if (cell != null)
            {
                this.textBox.BackColor = cell.Style.BackColor;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (onEditMode)
            {
                ValidateInput(textBox.Text);
                if (valueValid)
                {
                    theValue = textBox.Text;
                }
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            //We've got the position in edit mode, so we know, that the content changed. The original content has to be memorized now.
            if (!onEditMode)
            {
                oldValue = theValue;                
            }
            onEditMode = true;
            
            if (e.KeyCode == Keys.Return)
            {
                //All changes accepted 
                EndEdit();
            }
            else if(e.KeyCode == Keys.Escape && onEditMode)
            {
                //We abort our input and are able to restore the old value, except its no change position
                onEditMode = false;
                // Escape restores only the stored value, not the displayed text.
                theValue = oldValue;
            }
            
            base.OnKeyDown(e);
        }

        private void ValidateInput(string text)
        {
            //Validation - currently only invalid filename characters are checked

            bool oldValueValid = valueValid;
            bool newValueValid = true;
            foreach (char invPathChar in invPathChars)
            {
                // An empty string contains none of the characters and counts as valid.
                if (text.IndexOf(invPathChar) >= 0)
                {
                    newValueValid = false;
                    break;
                }
            }
            EventArgsValidateInput ev = new EventArgsValidateInput(text);
            // The handler is raised only during a user edit.
            if (onEditMode && OnValidateInput != null)
            {
                // allow user to add aditional validation, which is passed over by event parameter
                ev.IsValid = newValueValid; 
                OnValidateInput(this, ev);
                newValueValid = ev.IsValid;
            }         


            // The error provider is only updated when validity changes. valueValid starts false,
            // so the first valid text also counts as a change and shows the remembered external
            // error, if any.
            if (oldValueValid != newValueValid)
            {
                if (!newValueValid)
                {
                    textBox.Width = Width - errorProvider.Icon.Width;
                    errorProvider.SetError(textBox, Lanrovel.PlcDesigner.Fast.Plugin.Properties.Resources.InvalidFileNameCharacters);
                }
                else if (!externalError)
                {
                    errorProvider.Clear();
                    textBox.Width = Width;
                }
                else
                {
                    textBox.Width = Width - errorProvider.Icon.Width;
                    errorProvider.SetError(textBox, externalErrorText);
                }
            }
            valueValid = newValueValid;
        }

        private void EndEdit()
        {
            // OnEndEdit fires once per edit and only for valid text; Return and losing focus both
            // end up here.
            if (onEditMode && valueValid)
            {
                onEditMode = false;

                //Inform the parent about the End of the edit process
                if (this.OnEndEdit != null)
                {
                    OnEndEdit(this, new EventArgs());
                }
            }
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox.Location = new System.Drawing.Point(0, 0);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(241, 20);
            this.textBox.TabIndex = 0;
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // TextBoxValidFilePath
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox);
            this.Name = "TextBoxValidFilePath";
            this.Size = new System.Drawing.Size(241, 21);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region evnet args
        /// <summary>
        /// Carries the text being checked and a validity flag to OnValidateInput handlers.
        /// </summary>
        public class EventArgsValidateInput : EventArgs
        {
            private bool isValid;
            private string newValue;

            public EventArgsValidateInput(string newValue)
            {
                this.newValue = newValue;
            }
            public bool IsValid
            {
                get { return isValid; }
                set { isValid = value; }
            }
            public string NewValue
            {
                get { return newValue; }
            }
        }
        #endregion
    }
}
