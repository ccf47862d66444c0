using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;

namespace Lanrovel.Gui.EditControls
{
    /// <summary>
    /// Dialog editor for a bit-field parameter: one check box per bit, titled with the bit's text.
    /// OK writes the value of the checked bits through the parameter manager, and the result goes
    /// to <see cref="ParameterResultNotification"/>. A read-only form only shows the bits.
    /// </summary>
    public class BitListForm : Form, IParameterEditor
    {
        private readonly CheckedListBox bitList = new CheckedListBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        private IParameter parameter;
        private IBitField bitField;
        private BitArray bits;
        private bool isReadOnly;

        public BitListForm()
        {
            this.Text = string.Empty;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(320, 360);
            this.bitList.CheckOnClick = true;
            this.bitList.Dock = DockStyle.Fill;
            this.okButton.Text = "OK";
            this.okButton.Dock = DockStyle.Bottom;
            this.okButton.Click += this.OkButtonClick;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Dock = DockStyle.Bottom;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.bitList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
        }

        /// <summary>
        /// Gets or sets whether the bits can be changed; a read-only form writes nothing.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            set
            {
                this.isReadOnly = value;
                this.bitList.SelectionMode = value ? SelectionMode.None : SelectionMode.One;
                this.okButton.Visible = !value;
            }
        }

        public IParameterResultNotification ParameterResultNotification { get; set; }

        public IParameterValue EditedParameterValue { get; private set; }

        private IParameter valueParameter;

        public void Initialize(IParameter parameter, IParameter valueParameter, IParameterValue parameterValue)
        {
            this.Initialize(parameter, parameterValue);
            this.valueParameter = valueParameter;
        }

        /// <summary>
        /// Lists the bits of the parameter's bit field, checked as they are set in the value.
        /// </summary>
        public void Initialize(IParameter parameter, IParameterValue parameterValue)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            this.bitField = parameter.Option as IBitField;
            if (this.bitField == null)
            {
                throw new ArgumentException("The parameter has no bit field option.", nameof(parameter));
            }

            this.parameter = parameter;
            this.Text = parameter.DisplayName;
            object value = parameterValue?.Value;
            this.bits = (value != null ? this.bitField.GetBitArray(value) : null) ?? new BitArray(this.bitField.BitCount);
            this.bitList.Items.Clear();
            for (int bitIndex = 0; bitIndex < this.bitField.BitCount && bitIndex < this.bits.Count; bitIndex++)
            {
                this.bitList.Items.Add(bitIndex + ": " + this.bitField.GetBitText(bitIndex), this.bits[bitIndex]);
            }
        }

        /// <summary>
        /// Gets the value of the bits as they are checked now; bits the list does not show keep
        /// their value.
        /// </summary>
        private object GetValue()
        {
            var edited = new BitArray(this.bits);
            for (int bitIndex = 0; bitIndex < this.bitList.Items.Count; bitIndex++)
            {
                edited[bitIndex] = this.bitList.GetItemChecked(bitIndex);
            }

            return this.bitField.GetValue(edited);
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            if (!this.IsReadOnly && this.parameter != null)
            {
                var parameterManager = SystemManager.GetService<IParameterManager>();
                object value = this.GetValue();
                if (this.valueParameter != null)
                {
                    this.EditedParameterValue = parameterManager.CreateParameterValue(this.valueParameter, value, value);
                }
                else
                {
                    parameterManager.StartWrite(this.ParameterResultNotification, parameterManager.CreateParameterValue(this.parameter, value, value));
                }
            }

            this.DialogResult = DialogResult.OK;
        }
    }
}
