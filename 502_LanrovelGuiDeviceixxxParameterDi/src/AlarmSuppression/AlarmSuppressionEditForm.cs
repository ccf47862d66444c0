/*
 * Shows each alarm suppression slot as a grid row with its number read-only and its alarm picked
 * from a combo box of texts. The constructor builds the text-to-number map numbersByText and the
 * combo items together: first the empty slot, then every device error, then any current slot value
 * the error list lacks. GetUpdatedAlarms reads each row's chosen text back through that same map,
 * pairing grid row i with alarms[i], and yields only the slots whose number differs from the one
 * they were loaded with.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    /// <summary>
    /// Edits which alarm each suppression slot holds: one row per slot, its alarm chosen from the
    /// device's error list or left empty. After OK, GetUpdatedAlarms returns the slots whose alarm
    /// changed, carrying the new number.
    /// </summary>
    internal class AlarmSuppressionEditForm : Form
    {
        private const string EmptySlot = "-";

        private readonly List<SuppressedAlarm> alarms;
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        private readonly Dictionary<string, uint> numbersByText = new Dictionary<string, uint>();

        public AlarmSuppressionEditForm(IDevice device, IEnumerable<SuppressedAlarm> suppressedAlarms, IEnumerable<LXDError> errorList)
        {
            this.alarms = suppressedAlarms.ToList();
            this.Size = new Size(600, 400);
            this.StartPosition = FormStartPosition.CenterParent;

            var alarmColumn = new DataGridViewComboBoxColumn { Name = "Alarm", HeaderText = "Alarm" };
            alarmColumn.Items.Add(EmptySlot);
            // The empty slot stands for alarm number 0, so a slot holding 0 shows "-" and picking
            // "-" later yields 0.
            this.numbersByText[EmptySlot] = 0;
            foreach (LXDError error in errorList ?? Enumerable.Empty<LXDError>())
            {
                string text = this.TextOf((uint)error.Number, error.GetLocalizedCDATA(CultureInfo.CurrentUICulture));
                // Texts already in the map are skipped, so two errors with the same number and
                // message give one combo item.
                if (!this.numbersByText.ContainsKey(text))
                {
                    this.numbersByText[text] = (uint)error.Number;
                    alarmColumn.Items.Add(text);
                }
            }

            this.grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Number", HeaderText = "#", ReadOnly = true, FillWeight = 15 });
            this.grid.Columns.Add(alarmColumn);
            foreach (SuppressedAlarm alarm in this.alarms)
            {
                // When no entry has the slot's number, the default pair's Key is null; that sends
                // the slot into the branch below.
                string current = this.numbersByText.FirstOrDefault(entry => entry.Value == alarm.Value).Key;
                if (current == null)
                {
                    // The slot's own number and fault message become a new item, because a combo
                    // cell whose value is not in the column's items makes the grid raise a data
                    // error.
                    current = this.TextOf(alarm.Value, alarm.FaultMessage);
                    this.numbersByText[current] = alarm.Value;
                    alarmColumn.Items.Add(current);
                }

                this.grid.Rows.Add(alarm.Number.ToString(CultureInfo.InvariantCulture), current);
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);
            this.Controls.Add(this.grid);
            this.Controls.Add(buttons);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        /// <summary>The slots whose alarm was changed, each with its new alarm number.</summary>
        public IEnumerable<SuppressedAlarm> GetUpdatedAlarms()
        {
            for (int row = 0; row < this.alarms.Count; row++)
            {
                // A cell left without a value counts as the empty slot, which maps to 0.
                uint value = this.numbersByText[(string)this.grid.Rows[row].Cells["Alarm"].Value ?? EmptySlot];
                SuppressedAlarm alarm = this.alarms[row];
                if (value != alarm.Value)
                {
                    // Only Number, Address and ParameterId are copied from the loaded slot, so
                    // HexValue and FaultMessage stay unset on the yielded object.
                    yield return new SuppressedAlarm { Number = alarm.Number, Address = alarm.Address, ParameterId = alarm.ParameterId, Value = value };
                }
            }
        }

        private string TextOf(uint number, string message)
        {
            // Number 0x1A with message "Overcurrent" gives "0x0000001A Overcurrent"; the
            // eight-digit hex prefix keeps texts apart when messages match.
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X8} {1}", number, message);
        }
    }
}
