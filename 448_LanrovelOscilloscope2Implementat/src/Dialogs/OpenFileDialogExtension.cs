/*
 * Adds a checkbox panel below a file dialog and reports whether the user ticked it.
 */
using FileDialogExtenders;

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    public partial class OpenFileDialogExtension : FileDialogControlBase
    {
        public OpenFileDialogExtension()
        {
            // Creates the checkbox, so it must run before OpenFileAsSettings is read.
            InitializeComponent();
        }

        public bool OpenFileAsSettings
        {
            get { return OpenAsSettingsCheckBox.Checked; }
        }
    }
}
