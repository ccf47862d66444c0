/*
 * Lists the installed device descriptions by product name and, on insert, adds the selected one to
 * the project as a device named after its product. Selection changes and each insertion step go
 * through SetState, which stores the state that CurrentState returns and raises
 * InsertionStateChanged. InsertionFinished follows once the devices are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.DeviceInsertionControls.Descriptions
{
    /// <summary>
    /// The insertion page of offline devices from the installed description packages (in no part,
    /// written from the insertion form's layout, which shows it as its offline devices from
    /// packages): the description chosen is added to the project as an offline device, named
    /// after its product.
    /// </summary>
    public class SelectDescriptionControl : UserControl, IDeviceInsertionControl
    {
        private readonly ListBox descriptions = new ListBox { Dock = DockStyle.Fill, FormattingEnabled = true };
        /// <summary>
        /// Each insertion replaces this list; it stays empty until the first one.
        /// </summary>
        private List<IProjectElement> insertedDevices = new List<IProjectElement>();
        /// <summary>
        /// Starts disabled because nothing is selected yet.
        /// </summary>
        private DeviceInsertionState currentState = new DeviceInsertionState(DialogState.Disabled);

        public SelectDescriptionControl()
        {
            this.Controls.Add(this.descriptions);
            // The items are the description objects themselves, shown by product name, so
            // SelectedItem casts back to IDeviceDescription on insert.
            this.descriptions.Format += (sender, e) => e.Value = ((IDeviceDescription)e.ListItem).ProductName;
            // The list is filled once here; descriptions installed later do not appear.
            this.descriptions.Items.AddRange(SystemManager.GetService<IDescriptionManager>().DeviceDescriptions.ToArray());
            // Clearing the selection (index -1) reports Disabled.
            this.descriptions.SelectedIndexChanged += (sender, e) => this.SetState(new DeviceInsertionState(this.IsInsertEnabled ? DialogState.DescriptionText : DialogState.Disabled, Resources.DeviceDescriptions));
        }

        public event EventHandler<InsertionFinishedEventArgs> InsertionFinished;

        public event EventHandler<DialogStateChangedEventsArgs> InsertionStateChanged;

        public UserControl Control => this;

        public bool IsInsertEnabled => this.descriptions.SelectedItem != null;

        public IEnumerable<IProjectElement> InsertedDevices => this.insertedDevices;

        public DeviceInsertionState CurrentState => this.currentState;

        public void Abort()
        {
        }

        public void Closing()
        {
        }

        /// <summary>
        /// Nothing runs in the background, so closing is never refused.
        /// </summary>
        public bool DoCancel()
        {
            return true;
        }

        public bool InsertingDevices()
        {
            // True only between the two SetState calls of StartInsertDevices, which run on the
            // caller's thread.
            return this.currentState.InsertionState == InsertionState.IsInserting;
        }

        /// <summary>Adds the chosen description's device to the project's offline devices.</summary>
        public void StartInsertDevices(bool isKeptOpenAfterInsert)
        {
            // Raised before the work so listeners such as the form disable the insert button.
            this.SetState(new DeviceInsertionState(InsertionState.IsInserting, Resources.DeviceDescriptions));
            // Needs a selection; callers check IsInsertEnabled first, since a null description
            // would fail on ProductName.
            var description = (IDeviceDescription)this.descriptions.SelectedItem;
            this.insertedDevices = SystemManager.GetService<IApplicationLogic>().AddDevices(description, description.ProductName).Cast<IProjectElement>().ToList();
            this.SetState(new DeviceInsertionState(InsertionState.InsertionDone, Resources.DeviceDescriptions));
            // Always reports success; an exception from AddDevices propagates before the
            // InsertionDone state and this event.
            this.InsertionFinished?.Invoke(this, new InsertionFinishedEventArgs(false));
        }

        private void SetState(DeviceInsertionState state)
        {
            this.currentState = state;
            this.InsertionStateChanged?.Invoke(this, new DialogStateChangedEventsArgs(state));
        }
    }
}
