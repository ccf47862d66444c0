using System.Windows.Forms;

namespace Lanrovel.Gui.Wizard
{
    /// <summary>
    /// A page of a wizard: its navigation text, its control and the steps around showing and
    /// hiding it.
    /// </summary>
    public interface IDefaultWizardEntry
    {
        string NavigationText { get; }

        Control WizardControl { get; }

        void BeforeShow();

        void AfterShow();

        void BeforeHide();

        void AfterHide();

        void Cancel();

        void Finish();
    }
}
