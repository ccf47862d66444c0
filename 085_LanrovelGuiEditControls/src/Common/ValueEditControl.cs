using System;
using System.Windows.Forms;
using Lanrovel.Gui.EditControls;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Edit control for one parameter value: hosts a value text box as its first child and hands
    /// on its confirm and cancel, with itself as the sender.
    /// </summary>
    public class ValueEditControl : UserControl
    {
        private readonly ValueTextBoxControl valueTextBox;

        public ValueEditControl()
        {
            this.valueTextBox = new ValueTextBoxControl { Dock = DockStyle.Fill };
            this.valueTextBox.ValueConfirmed += (sender, e) => this.ValueConfirmed?.Invoke(this, e);
            this.valueTextBox.EditCanceled += (sender, e) => this.EditCanceled?.Invoke(this, e);
            this.Controls.Add(this.valueTextBox);
            this.Height = this.valueTextBox.Height;
        }

        public event EventHandler<EventArgs> ValueConfirmed;

        public event EventHandler<EventArgs> EditCanceled;

        public bool IsValueValid => this.valueTextBox.IsValueValid;

        public bool IsValueChanged => this.valueTextBox.IsValueChanged;

        /// <summary>The value parsed from the text box.</summary>
        public IParameterValue ParameterValue => this.valueTextBox.ParameterValue;

        public void Initialize(IParameter parameter, IParameterValue initialValue)
        {
            this.valueTextBox.Initialize(parameter, initialValue);
        }

        /// <summary>
        /// With useParameterModelExtension the text box shows the parameter's value text replacements.
        /// </summary>
        public void Initialize(IParameter parameter, IParameterValue initialValue, bool useParameterModelExtension)
        {
            this.valueTextBox.Initialize(parameter, initialValue, new EditControlOptions { UseParameterModelExtension = useParameterModelExtension });
        }

        /// <summary>
        /// A value can be edited unless the edit mode makes it read-only for all, or the parameter
        /// has no write access. Without a parameter only the edit mode decides.
        /// </summary>
        public static bool IsEditable(EditMode editMode, IParameter parameter)
        {
            if (editMode == EditMode.ReadOnlyFromAll)
            {
                return false;
            }

            return parameter == null || parameter.Attributes.HasWriteAccess();
        }
    }
}
