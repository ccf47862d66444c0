/*
 * Maps each DialogType value to a dialog control resolved from the DryIoc container passed to the
 * constructor. Every call resolves again, so whether a caller gets a new or a shared instance
 * depends on how the container registers that interface. Types with no case yield null.
 */
using Lanrovel.Safety.Services;

namespace Lanrovel.SafetyParameterEditor
{
    public class DialogFactory : IDialogFactory
    {
        /// <summary>
        /// Held only to resolve dialogs in GetDialogControl.
        /// </summary>
        private DryIoc.IContainer container;

        public DialogFactory(DryIoc.IContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// For example, DialogType.Muting resolves IMutingDialog, and the result is returned as
        /// IDialogControl.
        /// </summary>
        public IDialogControl GetDialogControl(DialogType dialogType)
        {
            switch (dialogType)
            {
                case DialogType.ChangePassword:
                    return container.Resolve<IChangePasswordDialog>();
                case DialogType.ChangeMutingPassword:
                    return container.Resolve<IChangeMutingPasswordDialog>();
                case DialogType.VerifyMutingPassword:
                    return container.Resolve<IVerifyMutingPasswordDialog>();
                case DialogType.EnterPassword:
                    return container.Resolve<IEnterPasswordDialog>();
                case DialogType.SetServiceState:
                    return container.Resolve<ISetServiceStateDialog>();
                case DialogType.ProgressBar:
                    return container.Resolve<IProgressBarDialog>();
                case DialogType.Muting:
                    return container.Resolve<IMutingDialog>();
                case DialogType.CipSafetyChangePassword:
                    return container.Resolve<IChangeCipSafetyPasswordDialog>();
                case DialogType.CipSafetyVerifyPassword:
                    return container.Resolve<IVerifyCipSafetyPasswordDialog>();
                case DialogType.ResetCipSafetyOutputConnectionOwnership:
                    return container.Resolve<IResetCipSafetyOutputConnectionOwnershipDialog>();
                // Callers must handle null for any DialogType value not listed above.
                default:
                    return null;
            }
        }
    }
}
