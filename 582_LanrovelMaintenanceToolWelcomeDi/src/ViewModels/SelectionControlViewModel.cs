/*
 * Wraps one device-insertion control as a selectable entry and mirrors that control's state onto
 * the parent welcome window's buttons. The constructor subscribes to the control's state-changed
 * and finished events. Each state goes through UpdateControlButtons and its browsing and insertion
 * helpers, which pick a caption and an enabled flag for the action button and the close button,
 * and SetParentDialogState writes them to the parent view model. Initialize replays the control's
 * current state the same way. Insertion progress also sets the parent's Inserting flag, and a
 * finished insertion reports its outcome to the parent.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls;
using Lanrovel.Gui.DeviceInsertionControls.Files;
using Resources = Lanrovel.MaintenanceTool.WelcomeDialog.Properties.Resources;

namespace Lanrovel.MaintenanceTool.WelcomeDialog.ViewModels
{
    public class SelectionControlViewModel : BindableObject
    {
        private bool isSelected;
        private bool isVisible;
        /// <summary>
        /// Starts true so a new entry is enabled until told otherwise, while the selected and
        /// visible flags start false.
        /// </summary>
        private bool isEnabled = true;

        public SelectionControlViewModel(IDeviceInsertionControl deviceInsertionControl, string text, WelcomeWindowViewModel parentViewModel)
        {
            Text = text;
            ParentViewModel = parentViewModel;
            DeviceInsertionControl = deviceInsertionControl;
            // ParentViewModel is assigned above because both handlers write to it.
            DeviceInsertionControl.InsertionStateChanged += DeviceInsertionControlOnInsertionStateChanged;
            DeviceInsertionControl.InsertionFinished += DeviceInsertionControlOnInsertionFinished;
        }

        public DeviceInsertionState CurrentState => DeviceInsertionControl.CurrentState;

        private void DeviceInsertionControlOnInsertionFinished(object sender, InsertionFinishedEventArgs e)
        {
            // Success is the inverse of HasError, so HasError false gives NotifyFinished(true).
            ParentViewModel.Inserting = false;
            ParentViewModel.NotifyFinished(!e.HasError);
        }

        private void DeviceInsertionControlOnInsertionStateChanged(object sender, DialogStateChangedEventsArgs e)
        {
            UpdateControlButtons(e.DeviceInsertionState);
        }

        /// <summary>
        /// DescriptionText and Disabled enable the action button, and Disabled always uses the
        /// Browse caption; Error disables it but keeps Close enabled; any other dialog state leaves
        /// the parent's buttons unchanged.
        /// </summary>
        private void UpdateControlButtons(DeviceInsertionState state)
        {
            switch (state.DialogState)
            {
                case DialogState.DescriptionText:
                    SetParentDialogState(state.ActionText, true, Resources.Close, true);
                    break;
                case DialogState.Disabled:
                    SetParentDialogState(Resources.Browse, true, Resources.Close, true);
                    break;
                case DialogState.Error:
                    SetParentDialogState(state.ActionText, false, Resources.Close, true);
                    break;
                case DialogState.BrowsingConnection:
                    SetBrowsingState(state.BrowsingState, state.ActionText);
                    break;
                case DialogState.InsertingDevice:
                    SetInsertionState(state.InsertionState, state.ActionText);
                    break;
                default:
                    break;
            }
        }

        private void SetBrowsingState(BrowsingState browsingState, string actionText)
        {
            switch (browsingState)
            {
                // While browsing runs, both buttons are disabled, so the user can neither act nor
                // close.
                case BrowsingState.Working:
                    SetParentDialogState(actionText, false, Resources.Close, false);
                    break;
                // After a browsing error the action can be retried and the close button reads
                // Back.
                case BrowsingState.BrowsingError:
                    SetParentDialogState(actionText, true, Resources.Back, true);
                    break;
                case BrowsingState.BrowsingFinished:
                    SetParentDialogState(actionText, false, Resources.Back, true);
                    break;
                default:
                    break;
            }
        }

        private void SetInsertionState(InsertionState insertionState, string actionText)
        {
            // For a file-selection control the action caption is Open and the finished cancel
            // caption is Close; any other control keeps the state's text and uses Back.
            var localActionText = DeviceInsertionControl is SelectFileControl ? Resources.Open : actionText;
            var localCancelText = DeviceInsertionControl is SelectFileControl ? Resources.Close : Resources.Back;

            switch (insertionState)
            {
                case InsertionState.IsInserting:
                    // During insertion the close button becomes an enabled Cancel and the parent
                    // is flagged as inserting.
                    SetParentDialogState(localActionText, false, Resources.Cancel, true);
                    ParentViewModel.Inserting = true;
                    break;
                // Done and error end the same way: buttons reset, Inserting cleared, and any open
                // StoppingForm closed.
                case InsertionState.InsertionDone:
                case InsertionState.InsertionError:
                    SetParentDialogState(localActionText, false, localCancelText, true);
                    ParentViewModel.Inserting = false;
                    ParentViewModel.StoppingForm?.Close();
                    break;
                default:
                    break;
            }
        }

        private void SetParentDialogState(string actionText, bool insertEnabled, string cancelText, bool cancelEnabled)
        {
            // The cancelText argument lands in the parent's CloseText.
            ParentViewModel.ActionText = actionText;
            ParentViewModel.InsertEnabled = insertEnabled;
            ParentViewModel.CloseText = cancelText;
            ParentViewModel.CancelEnabled = cancelEnabled;
        }

        public string Text { get; }
        public WelcomeWindowViewModel ParentViewModel { get; }
        public IDeviceInsertionControl DeviceInsertionControl { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // The flag setters raise a change notification only when the value actually
                // changes.
                if (value.Equals(isSelected)) return;
                isSelected = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (value.Equals(isVisible)) return;
                isVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called when the tab is first shown to give the control button a chance to reset properly 
        /// and to update buttons back to the correct state (eg. if they moved to another tab, and reset them)
        /// </summary>
        public void Initialize()
        {
            UpdateControlButtons(DeviceInsertionControl.CurrentState);
        }
    }
}
