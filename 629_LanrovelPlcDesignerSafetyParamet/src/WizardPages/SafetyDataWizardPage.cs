/*
 * A user control whose designer-built layout holds one read-only text box, which it exposes to
 * callers and whose designer components it disposes along with itself.
 */
namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.WizardPages
{
    using System.Windows.Forms;

    public partial class SafetyDataWizardPage : UserControl
    {
        public SafetyDataWizardPage()
        {
            InitializeComponent();
        }

        // Expose controls for tweaking.
        public Control NameControl
        {
            get
            {
                // Typed as Control, so callers can adjust the text box without reaching the
                // private field.
                return textBoxName;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container starts as null, so the check guards its disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
