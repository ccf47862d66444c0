/*
 * A WinForms user control that edits the communication settings of a SlaveParameterModel: send
 * clock, reduction ratio, phase, RT class, VLAN ID and the watchdog. Init must run first to attach
 * the model and wire the change handlers. DisplayModelValues then fills each combo from the
 * model's value lists and selects the current values, while the updateGui flag stops the handlers
 * from writing back. User edits flow back into the model through handlers that cast each selected
 * key/value pair to the model's property type. ApplyValidation and TrySelect both use GetControl
 * to turn a ValidationPos into a control, either to show an error icon or to move focus.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ProfinetIO.Config;

    /// <summary>
    /// Control for editing communication cycle time and VLAN ID
    /// </summary>
    public partial class CommunicationControl : UserControl
    {
        /// <summary>
        /// Shared with the watchdog control and read by every handler; stays null until Init, which
        /// is why EnableControls tests it for null.
        /// </summary>
        private SlaveParameterModel slaveModel;

        /// <summary>
        /// Backing field for IsOnline; while it is true, EnableControls turns every editing control
        /// off.
        /// </summary>
        private bool _IsOnline = false;

        /// <summary>
        /// Flag to indicate that the GUI is being updated from the model
        /// </summary>
        private bool updateGui = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationControl()
        {
            // The designer code wires only the phase handler; the other handlers are attached
            // later in InitEvents, once a model exists.
            this.InitializeComponent();
            
            // Initialize VLANID update range.
            this._numVLANID.Minimum = 0;
            // 4095 is 0xFFF, the largest 12-bit value; DisplayModelValues copies only model values
            // within this range, because a NumericUpDown throws when Value is outside
            // Minimum..Maximum.
            this._numVLANID.Maximum = 4095;
            this._numVLANID.Increment = 1;
        }

        /// <summary>
        /// Must run before DisplayModelValues. A second call would attach every handler in
        /// InitEvents again, so each edit would be written to the model twice.
        /// </summary>
        internal void Init(SlaveParameterModel slaveModel)
        {
            this.slaveModel = slaveModel;
            this.watchdogUpDown.SlaveModel = this.slaveModel;
            this.InitEvents();
        }

        /// <summary>
        /// True, if project is online
        /// </summary>
        public bool IsOnline
        {
            get { return _IsOnline; }
            set 
            {
                _IsOnline = value;             
                // Recomputes enable state at once, so switching online locks the controls without
                // a refresh.
                EnableControls(!_IsOnline);
            }
        }

        internal void DisplayModelValues()
        {
            // Binding a DataSource and setting SelectedIndex both raise the change events; with
            // this flag set, the handlers ignore them, so the model is not overwritten with the
            // first list entry.
            this.updateGui = true;
            this._comboSendClock.DataSource = this.slaveModel.SendClockValues;
            this._comboSendClock.DisplayMember = "Key";
            this._comboSendClock.ValueMember = "Value";

            this._comboReductionRatio.DataSource = this.slaveModel.ReductionRatioValues;
            this._comboReductionRatio.DisplayMember = "Key";
            this._comboReductionRatio.ValueMember = "Value";

            this._comboPhase.DataSource = this.slaveModel.PhaseValues;
            this._comboPhase.DisplayMember = "Key";
            this._comboPhase.ValueMember = "Value";

            this._comboRTClass.DataSource = this.slaveModel.RTClassValues;
            this._comboRTClass.DisplayMember = "Key";
            this._comboRTClass.ValueMember = "Value";
            
            // The index found in the model list is valid in the combo because the combo is bound
            // to that same list. If the value is missing, the first entry is only shown: the
            // handlers are muted, so the model keeps its value. Example: ReductionRatio 3 with
            // values {1,2,4} shows the entry for 1 while the model still holds 3.
            int index = this.slaveModel.ReductionRatioValues.FindIndex(pair => pair.Value == this.slaveModel.ReductionRatio);
            if (index < 0)
            {
                if (this._comboReductionRatio.Items.Count > 0)
                {
                    this._comboReductionRatio.SelectedIndex = 0;
                }
            }
            else
            {
                this._comboReductionRatio.SelectedIndex = index;
            }

            index = this.slaveModel.PhaseValues.FindIndex(pair => pair.Value == this.slaveModel.Phase);
            if (index < 0)
            {
                if (this._comboPhase.Items.Count > 0)
                {
                    this._comboPhase.SelectedIndex = 0;
                }
            }
            else
            {
                this._comboPhase.SelectedIndex = index;
            }

            index = this.slaveModel.SendClockValues.FindIndex(pair => pair.Value == this.slaveModel.SendClock);
            if (index < 0)
            {
                if (this._comboSendClock.Items.Count > 0)
                {
                    this._comboSendClock.SelectedIndex = 0;
                }
            }
            else
            {
                this._comboSendClock.SelectedIndex = index;
            }

            index = this.slaveModel.RTClassValues.FindIndex(pair => pair.Value == this.slaveModel.RTClass);
            if (index < 0)
            {
                if (this._comboRTClass.Items.Count > 0)
                {
                    this._comboRTClass.SelectedIndex = 0;
                }
            }
            else
            {
                this._comboRTClass.SelectedIndex = index;
            }
            
            // A VLANID above 0xFFF is not copied, so the spinner keeps whatever value it showed
            // before.
            if (this.slaveModel.VLANID <= 0xFFF)
            {
                this._numVLANID.Value = this.slaveModel.VLANID;
            }

            this.watchdogUpDown.DisplayModelValues();

            // Re-evaluated here because the item counts used by EnableControls have just changed.
            EnableControls(!this.IsOnline);

            this.updateGui = false;
        }

        /// <summary>
        /// A combo with at most one choice stays disabled. Phase is locked while the model is in
        /// bulk update, and VLAN ID is editable only when VLAN is enabled or a nonzero ID is
        /// already set. When enable is false, every control is off.
        /// </summary>
        private void EnableControls(bool enable)
        {
            this._comboSendClock.Enabled = (this._comboSendClock.Items.Count > 1) && enable;
            this._comboReductionRatio.Enabled = (this._comboReductionRatio.Items.Count > 1) && enable;
            this._comboPhase.Enabled = ((this.slaveModel != null) && !this.slaveModel.IsBulkUpdate) && enable;
            this.watchdogUpDown.Enabled = enable;
            this._comboRTClass.Enabled = enable;
            this._numVLANID.Enabled =
                (this.slaveModel != null && (this.slaveModel.IsVlanEnabled || this.slaveModel.VLANID > 0))
                && enable;
        }
        
        private void InitEvents()
        {
            this._comboRTClass.SelectedIndexChanged += this._comboRTClass_SelectedIndexChanged;
            this._numVLANID.ValueChanged += this._numVLANID_ValueChanged;
            this._comboReductionRatio.SelectedValueChanged += this._comboReductionRatio_SelectedValueChanged;
            this._comboSendClock.SelectedValueChanged += this._comboSendClock_SelectedValueChanged;
        }

        private void _comboSendClock_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((this.updateGui == false) && (this._comboSendClock.SelectedItem is KeyValuePair<string, uint>))
            {
                KeyValuePair<string, uint> pair = (KeyValuePair<string, uint>)this._comboSendClock.SelectedItem;
                // The pair holds a uint, but the model takes a ushort, so only the low 16 bits are
                // kept.
                this.slaveModel.SendClock = (ushort)pair.Value;
            }
        }

        private void _comboReductionRatio_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((this.updateGui == false) && (this._comboReductionRatio.SelectedItem is KeyValuePair<string, uint>))
            {
                KeyValuePair<string, uint> pair = (KeyValuePair<string, uint>)this._comboReductionRatio.SelectedItem;
                this.slaveModel.ReductionRatio = (ushort)pair.Value;
            }
        }

        private void _comboPhase_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((this.updateGui == false) && (this._comboPhase.SelectedItem is KeyValuePair<string, uint>))
            {
                KeyValuePair<string, uint> pair = (KeyValuePair<string, uint>)this._comboPhase.SelectedItem;
                this.slaveModel.Phase = (ushort)pair.Value;
            }
        }

        private void _numVLANID_ValueChanged(object sender, EventArgs e)
        {
            if (this.updateGui == false)
            {
                // The spinner range 0..4095 always fits in a ushort.
                this.slaveModel.VLANID = (ushort)this._numVLANID.Value;
            }
        }

        private void _comboRTClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // RT class pairs are KeyValuePair<string, ushort>, unlike the uint pairs in the other
            // combos; a selected item of any other type is ignored without error.
            if ((this.updateGui == false) && (this._comboRTClass.SelectedItem is KeyValuePair<string, ushort>))
            {
                KeyValuePair<string, ushort> pair = (KeyValuePair<string, ushort>)this._comboRTClass.SelectedItem;
                this.slaveModel.RTClass = pair.Value;
            }
        }

        /// <summary>
        /// Each result's message is attached to the control that GetControl maps its position to.
        /// When two results map to the same control, the later message wins. Results at unmapped
        /// positions are dropped. The five mapped controls that got no result have their error
        /// cleared; the VLAN ID spinner is never part of this list.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {
            List<Control> withResults = new List<Control>();

            foreach (ValidationResult result in results)
            {
                Control affected = this.GetControl(result.position);
                if (affected != null)
                {
                    withResults.Add(affected);
                    // only set error on provider if the text has changed
                    if (this.errorProvider.GetError(affected) != result.message)
                    {
                        this.errorProvider.SetError(affected, result.message);
                    }
                }
            }

            // clear error for all other controls
            foreach (Control control in new Control[]
                                            {
                                                this._comboSendClock,
                                                this._comboReductionRatio,
                                                this._comboPhase,
                                                this._comboRTClass,
                                                this.watchdogUpDown
                                            })
            {
                // A control in withResults already holds a current message, so clearing it here
                // would remove that message.
                if (!withResults.Contains(control))
                {
                    this.errorProvider.SetError(control, string.Empty);
                }
            }
        }

        internal bool TrySelect(long lPosition, int nLength)
        {
            // The long is cast straight to ValidationPos. A value that matches no mapped case
            // gives null, and the method returns false.
            ValidationPos position = (ValidationPos)lPosition;
            Control affected = this.GetControl(position);
            if (affected != null)
            {
                // Returns true as soon as a control is mapped, even if that control cannot take
                // focus.
                affected.Focus();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only five positions have a control; VLAN ID has none, so every other position returns
        /// null.
        /// </summary>
        internal Control GetControl(ValidationPos position)
        {
            switch (position)
            {
                case ValidationPos.RTClass:
                    return this._comboRTClass;
                case ValidationPos.SendClock:
                    return this._comboSendClock;
                case ValidationPos.RatioClock:
                    return this._comboReductionRatio;
                case ValidationPos.Phase:
                    return this._comboPhase;
                case ValidationPos.Watchdog:
                    return this.watchdogUpDown;
                default:
                    return null;
            }
        }
    }
}
