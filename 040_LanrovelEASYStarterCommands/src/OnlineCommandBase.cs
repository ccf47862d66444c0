using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.WpfDialogService.Contracts.Services;
using Lanrovel.Model.Device;
using MessageBoxButton = Lanrovel.Engineering.WpfDialogService.Contracts.Services.MessageBoxButton;
using MessageBoxResult = Lanrovel.Engineering.WpfDialogService.Contracts.Services.MessageBoxResult;
using MessageBoxImage = Lanrovel.Engineering.WpfDialogService.Contracts.Services.MessageBoxImage;

namespace Lanrovel.EASYStarter.Commands
{
    /// <summary>
    /// Abstract base class for <see cref="ICommand"/>s which should be executed on devices only if they are online.
    /// </summary>
    public abstract class OnlineCommandBase : CommandBase
    {
        /// <summary>
        /// Controller State Service 
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IControllerState ControllerState { get; set; }

        /// <summary>
        /// Application Service 
        /// </summary>
        /// <value>
        /// The application state.
        /// </value>
        [Microsoft.Practices.Unity.Dependency]
        public IApplicationState ApplicationState { get; set; }

        /// <summary>
        /// Sets the state of the controller in embedded and external controllers. First check for devices in the current project which 
        /// has different controller state. Checking in the current project avoids unnecessary communication for getting the controller state.  
        /// Then show a confirmation dialog to the user for the state change from the current state to the new state. 
        /// </summary>
        /// <param name="controllerState"> The state of the controller to set.</param>
        protected void SetControllerState(ControllerState controllerState)
        {
            // Stays false unless at least one selected online device reports a state other than
            // the target, so no dialog is shown and nothing is written when every device already
            // matches.
            bool isChangedStateRequired = false;
            // Without the controller state service there is nothing to query or set, so the
            // command does nothing.
            if (ControllerState == null)
            {
                return;
            }

            foreach (IDevice device in Navigator.SelectedOnlineDevices)
            {
                // Blocks on the query; the false argument is passed through as given. The state
                // comes from the device, not from a cached flag.
                ControllerState currentState = ControllerState.GetControllerState(device, false).Result;
                // Static devices cannot change state, so they never count as needing a change. One
                // mismatch is enough to ask, so the loop stops early.
                if (currentState != controllerState && currentState != Model.Device.ControllerState.Static)
                {
                    isChangedStateRequired = true;
                    break;
                }
            }

            if (isChangedStateRequired)
            {
                IDialogService dialogService = SystemManager.GetService<IDialogService>();
                // Picks singular or plural wording; exactly one selected device gives the
                // single-device text.
                DialogResources dialogResources = new DialogResources(controllerState, Navigator.SelectedOnlineDevices.Count == 1);
                if (dialogService != null)
                {
                    // No is the default button, so dismissing or pressing Enter leaves the
                    // controllers untouched.
                    MessageBoxResult messageBoxResult = dialogService.ShowModalMessage(dialogResources.Message, dialogResources.Title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    if (MessageBoxResult.Yes == messageBoxResult)
                    {
                        // Applies the new state to every selected device that supports it,
                        // including those already in that state.
                        SetStateInController(controllerState);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the state of the application in embedded and external controllers. First check for devices in the current project which 
        /// has different application state. Checking in the current project avoids unnecessary communication for getting the controller state.
        /// Then show a confirmation dialog to the user for the state change from the current state to the new state. 
        /// </summary>
        /// <param name="applicationState">The state of the application to set.</param>
        protected void SetApplicationState(ApplicationState applicationState)
        {
            // appln control service is not available if an offline project opened 
            if (ApplicationState == null)
            {
                return;
            }

            // Same early check as for controllers, but devices reporting Unknown are also ignored,
            // so an unreadable state never triggers the dialog.
            bool isChangedStateRequired = false;
            foreach (IDevice device in Navigator.SelectedOnlineDevices)
            {
                ApplicationState currentApplicationState = ApplicationState.GetApplicationState(device, false).Result;
                if (currentApplicationState != applicationState && currentApplicationState != Model.Device.ApplicationState.Static && currentApplicationState != Model.Device.ApplicationState.Unknown)
                {
                    isChangedStateRequired = true;
                    break;
                }
            }

            if (isChangedStateRequired)
            {
                IDialogService dialogService = SystemManager.GetService<IDialogService>();
                DialogResources dialogResources = new DialogResources(applicationState, Navigator.SelectedOnlineDevices.Count == 1);
                if (dialogService != null)
                {
                    MessageBoxResult messageBoxResult = dialogService.ShowModalMessage(dialogResources.Message, dialogResources.Title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    if (MessageBoxResult.Yes == messageBoxResult)
                    {
                        // Stopping an application inhibits the controllers first, before any
                        // application is stopped; starting leaves the controller state as it is.
                        if (applicationState.Equals(Model.Device.ApplicationState.Stopped))
                        {
                            SetStateInController(Model.Device.ControllerState.Inhibit);
                        }
                        foreach (IDevice device in Navigator.SelectedOnlineDevices)
                        {
                            // Only devices with read-write access are written; read-only devices
                            // stay selected but are skipped silently.
                            if (ApplicationState.HasApplicationState(device) == Model.Device.ApplicationStateAccess.ReadWrite)
                            {
                                ApplicationState.SetApplicationState(device, applicationState);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [can execute application state commands].
        /// </summary>
        /// <returns></returns>
        protected bool CanExecuteApplicationStateCommands()
        {
            // View-only mode disables start and stop regardless of the devices.
            if (IsViewOnly)
            {
                return false;
            }

            bool isApplicationStateAccessAvailable = false;
            // Enabled as soon as one selected device allows writing; with no selected devices it
            // returns false. ApplicationState is dereferenced here without a null check.
            foreach (IDevice device in Navigator.SelectedOnlineDevices)
            {
                if (ApplicationState.HasApplicationState(device) == Model.Device.ApplicationStateAccess.ReadWrite)
                {
                    isApplicationStateAccessAvailable = true;
                    break;
                }
            }

            return isApplicationStateAccessAvailable;
        }

        /// <summary>
        /// Sets the state in controller.
        /// </summary>
        /// <param name="controllerState">State of the controller.</param>
        private void SetStateInController(ControllerState controllerState)
        {
            // Devices without a controller state are skipped, so a mixed selection only changes
            // the devices that support it.
            foreach (IDevice device in Navigator.SelectedOnlineDevices)
            {
                if (ControllerState.HasControllerState(device))
                {
                    ControllerState.SetControllerState(device, controllerState);
                }
            }   
        }
    }

    /// <summary>
    /// Gets the title and message for the online commands.  
    /// </summary>
    internal class DialogResources
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogResources"/> class.
        /// </summary>
        /// <param name="controllerState">State of the controller.</param>
        /// <param name="isSingleDevice">if set to <c>true</c> [is single device].</param>
        internal DialogResources(ControllerState controllerState, bool isSingleDevice)
        {
            if (controllerState == Model.Device.ControllerState.Enabled)
            {
                Title = Properties.Resources.Title_EnableController;
                Message = isSingleDevice ? Properties.Resources.EnableSingleController : Properties.Resources.EnableMultipleController;
            }
            else
            {
                Title = Properties.Resources.Title_InhibitController;
                Message = isSingleDevice ? Properties.Resources.InhibitSingleController : Properties.Resources.InhibitMultipleController;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogResources"/> class.
        /// </summary>
        /// <param name="applicationState">State of the application.</param>
        /// <param name="isSingleDevice">if set to <c>true</c> [is single device].</param>
        internal DialogResources(ApplicationState applicationState, bool isSingleDevice)
        {
            if (applicationState == Model.Device.ApplicationState.Running)
            {
                Title = Properties.Resources.Title_StartApplication;
                Message = isSingleDevice ? Properties.Resources.StartApplicationSingle : Properties.Resources.StartApplicationMultiple;
            }
            else
            {
                Title = Properties.Resources.Title_StopApplication;
                Message = isSingleDevice ? Properties.Resources.StopApplicationSingle : Properties.Resources.StopApplicationMultiple;
            }
        }
    }
}
