namespace Lanrovel.Gui.Wizard
{
    /// <summary>
    /// Moves a wizard between its pages; the wizard's buttons call it.
    /// </summary>
    public interface IWizardController
    {
        IWizard Wizard { get; }

        void Initialize(IWizard wizard);

        void Back();

        void Next();

        void Cancel();

        void Finish();

        void GotoStart();
    }
}
