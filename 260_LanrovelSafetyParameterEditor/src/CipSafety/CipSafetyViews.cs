/*
 * View models and windows for the CIP Safety dialogs, each working through the ICipSafety service.
 * The two commands open their dialogs through the dialog factory, and the ownership reset command
 * does so only for a CIP Safety device that is online. The reset dialog runs the reset in three
 * steps: start, a modal wait, then confirm or cancel, all through
 * ResetCipSafetyOwnershipViewModel, which passes the host's engineering device to each call. The
 * settings window shows the signature text taken when the window is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.SafetyParameterEditor.CipSafety.ViewModels;
using Lanrovel.SafetyParameterEditor.Views;

namespace Lanrovel.SafetyParameterEditor.CipSafety.ViewModels
{
    /// <summary>
    /// The CIP Safety settings of the edited device, with its safety configuration signature.
    /// </summary>
    public class CipSettingsDialogViewModel : Observable<CipSettingsDialogViewModel>
    {
        public CipSettingsDialogViewModel(ICipSafety cipSafety)
        {
            CipSafety = cipSafety;
        }

        public ICipSafety CipSafety { get; }

        /// <summary>
        /// Asks for a new signature on every read, so its time part is the time of that read.
        /// </summary>
        public string SafetyConfigurationSignature => CipSafety.GetSafetyConfigurationSignature().Text;
    }

    public class ChangeCipSafetyPasswordViewModel : Observable<ChangeCipSafetyPasswordViewModel>
    {
        public ChangeCipSafetyPasswordViewModel(ICipSafety cipSafety)
        {
            CipSafety = cipSafety;
        }

        public ICipSafety CipSafety { get; }
    }

    public class VerifyCipSafetyPasswordViewModel : Observable<VerifyCipSafetyPasswordViewModel>
    {
        public VerifyCipSafetyPasswordViewModel(ICipSafety cipSafety)
        {
            CipSafety = cipSafety;
        }

        public ICipSafety CipSafety { get; }
    }

    /// <summary>
    /// Resets the owner of the device's CIP Safety output connections: starts the reset, and
    /// confirms it with the parameters the device reports, or cancels it.
    /// </summary>
    public class ResetCipSafetyOwnershipViewModel : Observable<ResetCipSafetyOwnershipViewModel>
    {
        private readonly ICipSafety cipSafety;
        private readonly ICommonSettings commonSettings;

        public ResetCipSafetyOwnershipViewModel(ICipSafety cipSafety, ICommonSettings commonSettings)
        {
            this.cipSafety = cipSafety;
            this.commonSettings = commonSettings;
        }

        /// <summary>
        /// Null when the host gave no device information; each call below then passes null on to
        /// the CIP Safety strategy.
        /// </summary>
        private object Device => commonSettings.DeviceInformation?.EngineeringDevice;

        public OperationResult Start(Action cancelCallback) => cipSafety.StartResetCipSafetyConnectionOwnership(Device, cancelCallback);

        /// <summary>
        /// The verification parameters are fetched through ICipSafety at confirm time, just before
        /// confirming; nothing from Start is kept.
        /// </summary>
        public OperationResult Confirm() =>
            cipSafety.ConfirmResetCipSafetyConnectionOwnership(Device, cipSafety.GetResetCipSafetyConnectionOwnershipVerificationParameters(Device));

        public OperationResult Cancel() => cipSafety.CancelResetCipSafetyConnectionOwnership(Device);
    }

    /// <summary>
    /// Opens the dialog that changes the CIP Safety password.
    /// </summary>
    public class ChangeCipSafetyPasswordCommand : ICommand
    {
        private readonly IDialogFactory dialogFactory;

        public ChangeCipSafetyPasswordCommand(IDialogFactory dialogFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Checks only that a factory was given; Execute then does nothing when the factory returns
        /// no control for this dialog type.
        /// </summary>
        public bool CanExecute(object parameter) => dialogFactory != null;

        public void Execute(object parameter) => dialogFactory.GetDialogControl(DialogType.ChangeCipSafetyPassword)?.ShowControl();
    }

    /// <summary>
    /// Opens the dialog that resets the owner of the output connections, for a CIP Safety device
    /// that is online.
    /// </summary>
    public class ResetCipSafetyOutputConnectionOwnershipCommand : ICommand
    {
        private readonly object device;
        private readonly IDialogFactory dialogFactory;
        private readonly IDeviceCommunication deviceCommunication;
        private readonly ICipSafety cipSafety;
        private readonly IDialogService dialogService;

        public ResetCipSafetyOutputConnectionOwnershipCommand(object device, IDialogFactory dialogFactory, IDeviceCommunication deviceCommunication, ICipSafety cipSafety, IDialogService dialogService)
        {
            this.device = device;
            this.dialogFactory = dialogFactory;
            this.deviceCommunication = deviceCommunication;
            this.cipSafety = cipSafety;
            this.dialogService = dialogService;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Evaluated left to right, so cipSafety is checked for null before IsCipSafety is read. A
        /// missing deviceCommunication counts as not online.
        /// </summary>
        public bool CanExecute(object parameter) =>
            device != null && cipSafety != null && cipSafety.IsCipSafety && deviceCommunication?.ConnectionState == ConnectionState.Online;

        /// <summary>
        /// Unlike the password command, this one also tolerates a null factory.
        /// </summary>
        public void Execute(object parameter) => dialogFactory?.GetDialogControl(DialogType.ResetCipSafetyOutputConnectionOwnership)?.ShowControl();
    }
}

namespace Lanrovel.SafetyParameterEditor.CipSafety.Views
{
    public class CipSettingsDialog : Window
    {
        public CipSettingsDialog(ICipSafety cipSafety)
        {
            var viewModel = new CipSettingsDialogViewModel(cipSafety);
            DataContext = viewModel;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The signature text is read once, here, and the window does not refresh it while it
            // is open.
            Content = new TextBlock { Text = viewModel.SafetyConfigurationSignature, Margin = new Thickness(10) };
            Lanrovel.Safety.Common.WindowExtensions.SetOwner(this);
        }
    }

    public class ChangeCipSafetyPasswordWindow : EditorDialog, IChangeCipSafetyPasswordDialog
    {
        public ChangeCipSafetyPasswordWindow(ChangeCipSafetyPasswordViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    public class VerifyCipSafetyPasswordWindow : EditorDialog, IVerifyCipSafetyPasswordDialog
    {
        public VerifyCipSafetyPasswordWindow(VerifyCipSafetyPasswordViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    public class ResetCipSafetyOutputConnectionOwnershipDialog : EditorDialog, IResetCipSafetyOutputConnectionOwnershipDialog
    {
        private readonly ResetCipSafetyOwnershipViewModel viewModel;

        public ResetCipSafetyOutputConnectionOwnershipDialog(ResetCipSafetyOwnershipViewModel viewModel)
            : base(viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Starts the reset; the dialog's OK confirms it, anything else cancels it.
        /// </summary>
        public override void ShowControl()
        {
            // Close goes through the dispatcher so the strategy may call the cancel callback from
            // a thread other than the UI thread. If Start fails, the dialog is never shown and
            // neither Confirm nor Cancel runs.
            if (!viewModel.Start(() => Dispatcher.Invoke(Close)).Success)
            {
                return;
            }

            // ShowDialog blocks until the window closes. A close from the cancel callback returns
            // false and so leads to Cancel.
            if (ShowDialog() == true)
            {
                viewModel.Confirm();
            }
            else
            {
                viewModel.Cancel();
            }
        }
    }
}
