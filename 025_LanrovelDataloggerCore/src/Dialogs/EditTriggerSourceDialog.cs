/*
 * Lets the user pick a trigger source in one of three ways: forced, a channel of the data set, or
 * a variable. InitializeControls fills the channel list, then checks the radio button that matches
 * the data set's current trigger source. The variable button opens an InsertChannelDialog and
 * keeps the variable picked there. After the dialog closes, callers read SelectedTriggerType
 * together with SelectedChannel or SelectedVariable. SelectedTriggerType returns None both for a
 * forced trigger and for a radio button whose channel or variable was never chosen.
 */
namespace Lanrovel.Datalogger.Core.Dialogs
{
    using System;
    using System.Windows.Forms;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;

    /// <summary>
    /// Dialog to choose the source of a trigger: forced, a channel of the data set or a variable.
    /// </summary>
    public class EditTriggerSourceDialog : Form
    {
        private readonly ISession session;
        private readonly RadioButton radioForced = new RadioButton { Text = Strings.ForcedTrigger, Top = 10, Left = 10, Width = 200 };
        private readonly RadioButton radioChannel = new RadioButton { Text = Strings.Channel, Top = 40, Left = 10, Width = 100 };
        private readonly ComboBox comboChannel = new ComboBox { Top = 40, Left = 120, Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RadioButton radioVariable = new RadioButton { Text = Strings.Variable, Top = 70, Left = 10, Width = 100 };
        private readonly Button buttonVariable = new Button { Top = 70, Left = 120, Width = 220 };
        private readonly Button buttonOk = new Button { Text = Strings.ButtonTextOk, Top = 110, Left = 180, DialogResult = DialogResult.OK };
        private readonly Button buttonCancel = new Button { Text = "Cancel", Top = 110, Left = 265, DialogResult = DialogResult.Cancel };

        public EditTriggerSourceDialog(ISession session)
        {
            this.session = session;
            this.Text = Strings.Trend;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(350, 145);
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.Controls.AddRange(new Control[] { this.radioForced, this.radioChannel, this.comboChannel, this.radioVariable, this.buttonVariable, this.buttonOk, this.buttonCancel });
            this.buttonVariable.Click += this.OnButtonVariableClick;
        }

        /// <summary>
        /// Gets the chosen kind of trigger source.
        /// </summary>
        public TriggerType SelectedTriggerType
        {
            get
            {
                // A radio button only counts when its choice exists. For example, if the channel
                // button is checked but the list has no selection, the variable test is tried
                // next, and the result falls through to None.
                if (this.radioChannel.Checked && this.SelectedChannel != null)
                {
                    return TriggerType.Channel;
                }

                if (this.radioVariable.Checked && this.SelectedVariable != null)
                {
                    return TriggerType.Variable;
                }

                return TriggerType.None;
            }
        }

        /// <summary>
        /// Gets the chosen channel.
        /// </summary>
        public IChannel SelectedChannel => this.comboChannel.SelectedItem as IChannel;

        /// <summary>
        /// Gets the chosen variable.
        /// </summary>
        public IVariable SelectedVariable { get; private set; }

        /// <summary>
        /// Fills the channel list from the data set and selects the current trigger source.
        /// </summary>
        public void InitializeControls(IDataSet dataSet, int triggerSourceNumber)
        {
            this.comboChannel.Items.Clear();
            this.comboChannel.DisplayMember = "ChannelNumber";
            foreach (IChannel channel in dataSet.Channels.ToList())
            {
                this.comboChannel.Items.Add(channel);
            }

            // In the default unchecked context, a number above 255 wraps when cast to byte, so 256
            // looks up source 0.
            ITriggerSource triggerSource = dataSet.TriggerSpecifications.GetTriggerSource((byte)triggerSourceNumber);
            // Forced is the fallback. With no trigger source, the method returns here, and the
            // variable button keeps whatever text it had before.
            this.radioForced.Checked = true;
            if (triggerSource == null)
            {
                return;
            }

            if (triggerSource.TriggerType == TriggerType.Channel)
            {
                this.radioChannel.Checked = true;
                this.comboChannel.SelectedItem = dataSet.Channels.GetChannel(triggerSource.ChannelNumber, false);
            }
            else if (triggerSource.TriggerType == TriggerType.Variable)
            {
                this.radioVariable.Checked = true;
                // The variable is only assigned in this branch. A variable kept from an earlier
                // call or click stays set in the other cases, so the button text below may still
                // show its name.
                this.SelectedVariable = triggerSource.Variable;
            }

            this.buttonVariable.Text = this.SelectedVariable != null ? this.SelectedVariable.DisplayName : Strings.SelectParameter;
        }

        private void OnButtonVariableClick(object sender, EventArgs e)
        {
            using (InsertChannelDialog dialog = new InsertChannelDialog(this.session, false))
            {
                // Cancelling, or confirming without a variable, leaves the previous variable,
                // button text and radio state unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.Variable != null)
                {
                    this.SelectedVariable = dialog.Variable;
                    this.buttonVariable.Text = dialog.Variable.DisplayName;
                    // Choosing a variable checks its radio button, so SelectedTriggerType reports
                    // Variable without a further click.
                    this.radioVariable.Checked = true;
                }
            }
        }
    }
}
