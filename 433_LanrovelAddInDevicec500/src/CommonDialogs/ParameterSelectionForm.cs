/*
 * A dialog that moves a device's parameters from an available list to a selected list, up to a
 * limit, and reports the selection as numbered slots. Initialize has to come first, since it sets
 * the limit, the title and the offered entries. After that, ParameterConfiguration fills or reads
 * the selected list, and the > and < buttons move entries between the two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.CommonDialogs
{
    /// <summary>
    /// Declared by no part (its namespace is 410's, which does not build): a dialog that picks up to a
    /// maximum number of a device's parameters. The selection is kept as slot (1, 2, ...) to parameter,
    /// in the order shown in the selected list.
    /// </summary>
    public class ParameterSelectionForm : Form
    {
        private readonly ListBox availableList = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
        private readonly ListBox selectedList = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
        /// <summary>
        /// This is 0 until Initialize runs, and Add stops once the selected count reaches it, so
        /// setting ParameterConfiguration before Initialize selects nothing.
        /// </summary>
        private int maximumCount;

        public ParameterSelectionForm()
        {
            var addButton = new Button { Text = ">", Dock = DockStyle.Top };
            var removeButton = new Button { Text = "<", Dock = DockStyle.Top };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            // The entries stay in the available list, so adding one that is already selected puts
            // a second copy into the selected list.
            addButton.Click += (sender, e) => this.Add(this.availableList.SelectedItems.Cast<ParameterItem>().ToList());
            // The selection is copied first because removing entries changes the SelectedItems
            // collection being walked.
            removeButton.Click += (sender, e) => this.Remove(this.selectedList.SelectedItems.Cast<ParameterItem>().ToList());

            var buttons = new Panel { Dock = DockStyle.Fill };
            buttons.Controls.Add(removeButton);
            // Top-docked controls added later are laid out first, so > ends up above <.
            buttons.Controls.Add(addButton);
            var lists = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            lists.Controls.Add(this.availableList, 0, 0);
            lists.Controls.Add(buttons, 1, 0);
            lists.Controls.Add(this.selectedList, 2, 0);
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottom.Controls.Add(okButton);
            bottom.Controls.Add(cancelButton);

            // The later-added bottom strip is laid out first, and the list panel then fills only
            // the space that is left.
            this.Controls.Add(lists);
            this.Controls.Add(bottom);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Width = 700;
            this.Height = 500;
        }

        /// <summary>
        /// Offers the given parameters, or all of the device's when none are given, and allows at most
        /// maximumCount of them to be selected.
        /// </summary>
        public void Initialize(IDevice device, int maximumCount, IEnumerable<IParameter> parameters, string title)
        {
            this.maximumCount = maximumCount;
            this.Text = title;
            // Only null falls back to all of the device's parameters; an empty sequence offers
            // nothing. The selected list is not cleared here, so earlier picks survive a second
            // Initialize.
            var offered = parameters ?? SystemManager.GetService<IParameterManager>().GetParameters(device);
            this.availableList.Items.Clear();
            foreach (var parameter in offered.Where(p => p != null))
            {
                this.availableList.Items.Add(new ParameterItem(parameter));
            }
        }

        /// <summary>
        /// Slot (from 1) to parameter. Setting it shows the parameters in slot order.
        /// </summary>
        public Dictionary<int, IParameter> ParameterConfiguration
        {
            get
            {
                // The dictionary is built anew on each read, with the Nth selected entry under key
                // N: [A, B] reads back as {1: A, 2: B}, and an empty list gives an empty
                // dictionary.
                var configuration = new Dictionary<int, IParameter>();
                for (int i = 0; i < this.selectedList.Items.Count; i++)
                {
                    configuration.Add(i + 1, ((ParameterItem)this.selectedList.Items[i]).Parameter);
                }

                return configuration;
            }

            set
            {
                this.selectedList.Items.Clear();
                if (value != null)
                {
                    // Slots are sorted and gaps dropped, so {5: X, 2: Y} shows Y then X and reads
                    // back as {1: Y, 2: X}. Null parameters are skipped, and past the limit the
                    // lowest slots are kept.
                    this.Add(value.OrderBy(entry => entry.Key).Where(entry => entry.Value != null).Select(entry => new ParameterItem(entry.Value)).ToList());
                }
            }
        }

        private void Add(IEnumerable<ParameterItem> items)
        {
            foreach (var item in items)
            {
                // Items are taken in order until the limit: with a limit of 3 and 2 already
                // selected, picking four adds only the first, and a limit of 0 or less adds
                // nothing.
                if (this.selectedList.Items.Count >= this.maximumCount)
                {
                    break;
                }

                this.selectedList.Items.Add(item);
            }
        }

        private void Remove(IEnumerable<ParameterItem> items)
        {
            foreach (var item in items)
            {
                this.selectedList.Items.Remove(item);
            }
        }

        private sealed class ParameterItem
        {
            public ParameterItem(IParameter parameter)
            {
                this.Parameter = parameter;
            }

            public IParameter Parameter { get; private set; }

            public override string ToString()
            {
                // Only a null FullName falls back to DisplayName; an empty FullName is shown as
                // empty text.
                return this.Parameter.FullName ?? this.Parameter.DisplayName;
            }
        }
    }
}
