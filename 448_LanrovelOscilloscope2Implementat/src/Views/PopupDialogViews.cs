/*
 * Builds the WinForms views that the tool shows inside its popup dialog container. A shared base
 * class maps read-only onto Enabled, stacks child controls top to bottom in the order they are
 * added, and focuses the first one. The settings, trigger and sample rate views expose their
 * control state as properties that a presenter can read and set. UserScalingEditDialog loads a
 * private view from a scalable source and shows it in a dialog from the tool's view factory. It
 * keeps the limits and unit only when that dialog is committed and both limits parse.
 * ChannelsRemoveForm is a standalone Form with a list and OK/Cancel buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// What the views shown in the tool's popup dialog share: the tool, the parent dialog and the dialog's size.
    /// </summary>
    public abstract class PopupDialogViewBase : UserControl, IPopupDialogView
    {
        protected PopupDialogViewBase(IToolBase toolBase)
        {
            ToolBase = toolBase;
            // Keeps an 8-pixel margin between the view's edge and every docked child.
            Padding = new Padding(8);
        }

        public IToolBase ToolBase { get; }

        public IPresenter Presenter { get; set; }

        public bool IsReadOnly
        {
            // Disabling the control also disables all of its children, so the whole view becomes
            // read-only at once.
            get => !Enabled;
            set => Enabled = !value;
        }

        public IViewContainerPopupDialog ParentDialog { get; set; }

        public bool IsReloadable => false;

        /// <summary>
        /// The explicit interface members report the control's current pixel size.
        /// </summary>
        int IPopupDialogView.Width => Width;

        int IPopupDialogView.Height => Height;

        public void Reload()
        {
        }

        public virtual void RefreshView()
        {
        }

        public virtual void SetDefaultFocus()
        {
            // An empty view has nothing to focus, so the call does nothing.
            if (Controls.Count > 0)
            {
                // AddControl brings each new control to the front, which moves it to index 0. The
                // last index therefore holds the first control added, for example the load-always
                // check box in ToolSettingsView.
                Controls[Controls.Count - 1].Focus();
            }
        }

        public virtual void CleanUp()
        {
        }

        public void Close()
        {
        }

        /// <summary>
        /// Docking is laid out from the back of the z-order. Bringing each new control to the front
        /// therefore makes Top-docked controls stack downward in the order they are added.
        /// </summary>
        protected T AddControl<T>(T control, DockStyle dock = DockStyle.Top) where T : Control
        {
            control.Dock = dock;
            Controls.Add(control);
            control.BringToFront();
            return control;
        }
    }

    /// <summary>
    /// The tool settings: load a finished recording without asking, start recording again after a stop, and the
    /// summarization of the cursor values (1 = root mean square, 2 = Δy).
    /// </summary>
    public class ToolSettingsView : PopupDialogViewBase, IToolSettingsView
    {
        private readonly CheckBox _loadAlwaysCheckBox;

        private readonly CheckBox _startAfterStopCheckBox;

        private readonly RadioButton _rootMeanSquareRadioButton;

        private readonly RadioButton _deltaYRadioButton;

        public ToolSettingsView(IToolBase toolBase)
            : base(toolBase)
        {
            Name = "ToolSettingsView";
            // The four controls appear top to bottom in this order. The two radio buttons share a
            // parent, so checking one unchecks the other.
            _loadAlwaysCheckBox = AddControl(new CheckBox { Name = "LoadAlwaysCheckBox", Text = ViewResources.UploadedFromDevice, AutoSize = true });
            _startAfterStopCheckBox = AddControl(new CheckBox { Name = "StartAfterStopCheckBox", Text = ViewResources.Start, AutoSize = true });
            _rootMeanSquareRadioButton = AddControl(new RadioButton { Name = "RootMeanSquareRadioButton", Text = ViewResources.RootMeanSquare, AutoSize = true });
            // Δy is checked at the start, so SummarizationMethod reads 2 until it is set.
            _deltaYRadioButton = AddControl(new RadioButton { Name = "DeltaYRadioButton", Text = ViewResources.DeltaY, AutoSize = true, Checked = true });
        }

        public bool LoadAlwaysWithoutRequest
        {
            get => _loadAlwaysCheckBox.Checked;
            set => _loadAlwaysCheckBox.Checked = value;
        }

        public bool StartRecordingAlwaysAfterStop
        {
            get => _startAfterStopCheckBox.Checked;
            set => _startAfterStopCheckBox.Checked = value;
        }

        public int SummarizationMethod
        {
            // Any state where root mean square is unchecked reads as 2, even if neither button is
            // checked.
            get => _rootMeanSquareRadioButton.Checked ? 1 : 2;
            set
            {
                // Every value other than 1, such as 0 or 3, checks Δy, so the getter then returns
                // 2.
                _rootMeanSquareRadioButton.Checked = value == 1;
                _deltaYRadioButton.Checked = value != 1;
            }
        }
    }

    /// <summary>
    /// Picks one trigger of the set the device offers; the list shows each trigger's display text.
    /// </summary>
    public class TriggerSelectionView : PopupDialogViewBase, ITriggerSelectionView
    {
        private readonly ListBox _triggerListBox;

        public TriggerSelectionView(IToolBase toolBase, IEnumerable<ITrigger> triggers)
            : base(toolBase)
        {
            Name = "TriggerSelectionView";
            // A null argument becomes an empty list. ToList takes a snapshot, so later changes to
            // the source do not reach the list box.
            Triggers = triggers?.ToList() ?? new List<ITrigger>();
            // DisplayMember makes each row show the trigger's DisplayText property. Fill gives the
            // list the whole view.
            _triggerListBox = AddControl(new ListBox { Name = "TriggerListBox", DisplayMember = "DisplayText" }, DockStyle.Fill);
            foreach (var trigger in Triggers)
            {
                _triggerListBox.Items.Add(trigger);
            }
        }

        public IEnumerable<ITrigger> Triggers { get; }

        /// <summary>
        /// Setting a trigger that is not in the set selects the set's trigger of the same type, where there is one.
        /// </summary>
        public ITrigger SelectedTrigger
        {
            // With no selection, or an item that is not an ITrigger, this returns null.
            get => _triggerListBox.SelectedItem as ITrigger;
            // A value outside the set selects the first set member with the same runtime type, or
            // null if none matches. A null value also yields null, which clears the selection.
            set => _triggerListBox.SelectedItem = Triggers.Contains(value) ? value : Triggers.FirstOrDefault(t => value != null && t.GetType() == value.GetType());
        }
    }

    /// <summary>
    /// Picks one of the device's sample rates (nanoseconds, shown as time).
    /// </summary>
    public class SampleRateSelectionView : PopupDialogViewBase, ISampleRateSelectionView
    {
        private readonly ListBox _sampleRateListBox;

        /// <summary>
        /// Starts empty so that the getter never returns null.
        /// </summary>
        private IEnumerable<ulong> _sampleRates = Enumerable.Empty<ulong>();

        public SampleRateSelectionView(IToolBase toolBase)
            : base(toolBase)
        {
            Name = "SampleRateSelectionView";
            _sampleRateListBox = AddControl(new ListBox { Name = "SampleRateListBox" }, DockStyle.Fill);
            // Only the display text is formatted. The items stay boxed ulong values, so
            // SelectedItem can be unboxed later.
            _sampleRateListBox.Format += (sender, e) => e.Value = Converter.ToString(CultureInfo.CurrentCulture, (ulong)e.ListItem);
        }

        public IEnumerable<ulong> SampleRates
        {
            get => _sampleRates;
            set
            {
                // A null value is stored as empty. Clearing the items also drops any previous
                // selection.
                _sampleRates = value ?? Enumerable.Empty<ulong>();
                _sampleRateListBox.Items.Clear();
                foreach (ulong sampleRate in _sampleRates)
                {
                    _sampleRateListBox.Items.Add(sampleRate);
                }
            }
        }

        /// <summary>
        /// 0 while nothing is selected.
        /// </summary>
        public ulong SelectedSampleRate
        {
            // A null selection fails the pattern match, so 0 means that nothing is selected.
            get => _sampleRateListBox.SelectedItem is ulong sampleRate ? sampleRate : 0;
            set => _sampleRateListBox.SelectedItem = value;
        }
    }

    /// <summary>
    /// Edits the lower and upper limit and the unit of a user scaled signal source. It only holds the values; the
    /// caller writes them to the signal source once the dialog is committed.
    /// </summary>
    public class UserScalingEditDialog : IUserScalingEditDialog
    {
        private readonly IToolBase _toolBase;

        private readonly ScalingView _view;

        public UserScalingEditDialog(IToolBase toolBase, IUserScalable userScalable)
        {
            _toolBase = toolBase;
            // A single view is created and reused for every showing; Dispose releases it.
            _view = new ScalingView(toolBase);
            UserScalableSignalSource = userScalable;
            Title = ViewResources.Unit;
        }

        public string Title { get; set; }

        public IUserScalable UserScalableSignalSource { get; set; }

        public INumber LowerLimit { get; private set; }

        public INumber UpperLimit { get; private set; }

        public string Unit { get; private set; }

        public bool IsCommitted { get; private set; }

        public void ShowPopupDialog()
        {
            // Show must run before the dialog opens. It fills the text boxes and picks the number
            // set that TryRead parses with.
            _view.Show(UserScalableSignalSource);
            using (var dialog = _toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(_toolBase))
            {
                dialog.Title = Title;
                dialog.View = _view;
                dialog.ShowPopupDialog();
                // Resetting first means a cancelled or invalid entry ends uncommitted. The limits
                // and unit keep their earlier values.
                IsCommitted = false;
                // TryRead runs only when the dialog was committed, because of short-circuit
                // evaluation.
                if (dialog.IsCommitted && _view.TryRead(out INumber lower, out INumber upper))
                {
                    LowerLimit = lower;
                    UpperLimit = upper;
                    // The unit is not checked and may be any text, including empty.
                    Unit = _view.Unit;
                    IsCommitted = true;
                }
            }
        }

        public void Commit()
        {
            // Commit and Dismiss only set the flag; they change no values.
            IsCommitted = true;
        }

        public void Dismiss()
        {
            IsCommitted = false;
        }

        public void Dispose()
        {
            _view.Dispose();
        }

        /// <summary>
        /// The three text boxes of the scaling dialog.
        /// </summary>
        private sealed class ScalingView : PopupDialogViewBase
        {
            private readonly TextBox _lowerLimitTextBox;

            private readonly TextBox _upperLimitTextBox;

            private readonly TextBox _unitTextBox;

            /// <summary>
            /// Set in Show. TryRead depends on it, so TryRead before Show has no number set.
            /// </summary>
            private INumberSet _numberSet;

            public ScalingView(IToolBase toolBase)
                : base(toolBase)
            {
                Name = "ScalingView";
                _lowerLimitTextBox = AddControl(new TextBox { Name = "LowerLimitTextBox" });
                _upperLimitTextBox = AddControl(new TextBox { Name = "UpperLimitTextBox" });
                _unitTextBox = AddControl(new TextBox { Name = "UnitTextBox" });
            }

            public string Unit => _unitTextBox.Text;

            public void Show(IUserScalable scalable)
            {
                // Falls back to the number set named "DOUBLE" when there is no source or no lower
                // limit.
                _numberSet = scalable?.LowerLimit?.NumberSet ?? ToolBase.GetNumberSet("DOUBLE");
                _lowerLimitTextBox.Text = Converter.ToString(scalable?.LowerLimit);
                _upperLimitTextBox.Text = Converter.ToString(scalable?.UpperLimit);
                // A null unit shows as an empty box.
                _unitTextBox.Text = scalable?.Unit ?? string.Empty;
            }

            /// <summary>
            /// Both limits must be numbers of the source's number set, the lower one below the upper one.
            /// </summary>
            public bool TryRead(out INumber lower, out INumber upper)
            {
                // Both outputs are assigned before the try block, so they are defined even when
                // parsing throws.
                lower = upper = null;
                try
                {
                    // Any exception from parsing, for example on text such as "abc", makes the
                    // method return false.
                    lower = _numberSet.CreateNumber(_lowerLimitTextBox.Text, CultureInfo.CurrentCulture);
                    upper = _numberSet.CreateNumber(_upperLimitTextBox.Text, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    return false;
                }

                // The comparison is strict, so equal limits such as 5 and 5 are rejected.
                return lower != null && upper != null && lower.IsLessThan(upper);
            }
        }
    }

    /// <summary>
    /// Lists the channels (number and signal source) that go with the one removed; OK removes them all.
    /// </summary>
    public class ChannelsRemoveForm : Form
    {
        public ChannelsRemoveForm(IDictionary<int, string> dependentChannels)
        {
            Name = "ChannelsRemoveForm";
            Text = ViewResources.ChannelSelection;
            StartPosition = FormStartPosition.CenterParent;
            var list = new ListBox { Name = "ChannelsListBox", Dock = DockStyle.Fill };
            foreach (var channel in dependentChannels)
            {
                // For key 3 and value "Sine", the row reads as the channel abbreviation followed
                // by " 3: Sine".
                list.Items.Add(string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2}", ViewResources.ChannelAbbreviation, channel.Key, channel.Value));
            }

            // With right-to-left flow, Cancel, added first, sits at the right and OK sits to its
            // left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancelButton = new Button { Name = "CancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var okButton = new Button { Name = "OkButton", Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // Docking is applied from the highest index first. The bottom panel, added after the
            // list, is therefore placed first, and the Fill list takes the remaining space.
            Controls.Add(list);
            Controls.Add(buttons);
            // Enter clicks OK and Escape clicks Cancel. The buttons' DialogResult values close the
            // form when it is shown modally.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }
    }
}
