/*
 * Contract for one page of a basic commissioning wizard. The page supplies its control and
 * navigation text, reports whether its navigation buttons are enabled or visible, and receives
 * initialize, next, show and hide calls.
 */
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.BasicCommissioningWizard
{
    public interface IBasicCommissioningWizard
    {
        string NavigationText{ get;}
        Control WizardControl { get; }
        bool NextEnabled { get;}
        bool NextVisible { get;}
        bool BackEnable { get;}
        
        bool CloseEnable { get; }

        bool OnNext();
        bool Initialize();
        void BeforeShow();
        void BeforeHide();
    }
}
