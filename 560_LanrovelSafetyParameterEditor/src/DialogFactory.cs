/*
 * Maps each dialog kind to a dialog control by resolving the matching interface from the DryIoc
 * container passed to the constructor. The factory holds only that container and asks it anew on
 * every call, so whether a caller gets a fresh or a shared instance depends on how the container
 * registers each interface.
 */
using DryIoc;
using Lanrovel.Safety.Services;

namespace Lanrovel.SafetyParameterEditor
{
    public class DialogFactory : IDialogFactory
    {
        private IContainer container;

        public DialogFactory(IContainer container)
        {
            this.container = container;
        }

        public IDialogControl GetDialogControl(DialogType dialogType)
        {
            switch(dialogType)
            {
                case DialogType.ChangePassword:
                    return container.Resolve<IChangePasswordDialog>();
                // Both monitoring-password kinds resolve the muting-password dialog interfaces.
                case DialogType.ChangeMonitoringPassword:
                    return container.Resolve<IChangeMutingPasswordDialog>();
                case DialogType.VerifyMonitoringPassword:
                    return container.Resolve<IVerifyMutingPasswordDialog>();
                case DialogType.EnterPassword:
                    return container.Resolve<IEnterPasswordDialog>();
                case DialogType.SetServiceState:
                    return container.Resolve<ISetServiceStateDialog>();
                case DialogType.ProgressBar:
                    return container.Resolve<IProgressBarDialog>();
                case DialogType.Muting:
                    return container.Resolve<IMutingDialog>();
                case DialogType.ChangeCipSafetyPassword:
                    return container.Resolve<IChangeCipSafetyPasswordDialog>();
                case DialogType.VerifyCipSafetyPassword:
                    return container.Resolve<IVerifyCipSafetyPasswordDialog>();
                case DialogType.ResetOutputConnectionOwnershipCipSafety:
                    return container.Resolve<IResetCipSafetyOutputConnectionOwnershipDialog>();
                // Kinds with no case here yield null rather than throwing, so callers must check
                // the result.
                default:
                    return null;
            }
        }
    }
}
