using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.Gui.Wizard
{
    /// <summary>
    /// The view of a wizard: navigation list, page area and the buttons its controller drives.
    /// </summary>
    public interface IWizard
    {
        int NavigationIndex { get; set; }

        bool BackEnabled { get; set; }

        bool NextEnabled { get; set; }

        bool CancelEnabled { get; set; }

        bool FinishEnabled { get; set; }

        bool FinishVisible { get; set; }

        bool StartEnabled { get; set; }

        bool StartVisible { get; set; }

        void Initialize(IWizardController controller);

        void SetNavigation(IEnumerable<string> navigation, int index);

        void SetControl(Control control);
    }
}
