using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    /// <summary>
    /// A wrapper class for <see cref="OpenFileDialog" />; where the option is visible, the dialog goes with the
    /// extension that asks whether the file is opened as settings only.
    /// </summary>
    internal class FileOpenPopupDialogWrapper : IFileOpenPopupDialog
    {
        private IToolBase ToolBase { get; }

        internal FileOpenPopupDialogWrapper(IToolBase toolBase)
        {
            ToolBase = toolBase;
            Title = ViewResources.OpenOscillogram;
            Filter = string.Empty;
            FileName = string.Empty;
        }

        public string Title { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        public bool IsOptionVisible { get; set; }

        public bool OpenFileAsSettings { get; private set; }

        public bool IsCommitted { get; private set; }

        public void ShowPopupDialog()
        {
            using (var dialog = new OpenFileDialog { Title = Title, FileName = FileName, Filter = Filter, CheckFileExists = true })
            using (var extension = new OpenFileDialogExtension())
            {
                var owner = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as IWin32Window;
                DialogResult result = IsOptionVisible ? extension.ShowDialog(dialog, owner) : dialog.ShowDialog(owner);
                IsCommitted = result == DialogResult.OK;
                FileName = IsCommitted ? dialog.FileName : string.Empty;
                OpenFileAsSettings = IsCommitted && IsOptionVisible && extension.OpenFileAsSettings;
            }
        }

        /// <summary>
        /// Done by the dialog itself (see ShowPopupDialog()).
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// Done by the dialog itself (see ShowPopupDialog()).
        /// </summary>
        public void Dismiss()
        {
        }

        public void Dispose()
        {
        }
    }
}
