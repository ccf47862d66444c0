#region

using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

#endregion

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    /// <summary>
    /// A wrapper class for <see cref="SaveFileDialog" />
    /// </summary>
    internal class FileSavePopupDialogWrapper : IFileSavePopupDialog
    {
        /// <summary>
        /// Used only to get the owner window each time the dialog is shown.
        /// </summary>
        private IToolBase ToolBase { get; set; }

        /// <summary>
        /// Starts uncommitted, with an empty filter and file name, so the first ShowPopupDialog
        /// passes no null to SaveFileDialog.
        /// </summary>
        internal FileSavePopupDialogWrapper(IToolBase toolBase)
        {
            ToolBase = toolBase;
            Title = ViewResources.OpenOscillogram;
            IsCommitted = false;
            Filter = string.Empty;
            FileName = string.Empty;
        }

        #region IFileSavePopupDialog Members

        /// <summary>
        /// Title (caption of dialog window).
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Shows popup dialog as flow control process.
        /// </summary>
        public void ShowPopupDialog()
        {
            // A new SaveFileDialog is built on every call, so Title, FileName and Filter are read
            // at show time.
            using (var dialog = new SaveFileDialog
            {
                Title = Title,
                FileName = FileName,
                Filter = Filter,
                AutoUpgradeEnabled = true
            })
            {
                // Only OK commits; any other result leaves IsCommitted false. If the frame window
                // is not an IWin32Window, null is passed as owner.
                IsCommitted = dialog.ShowDialog(ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as IWin32Window) == DialogResult.OK;
                // A cancelled dialog clears FileName, so the preset name is lost after a dismiss.
                FileName = IsCommitted ? dialog.FileName : string.Empty;
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this dialog is committed.
        /// </summary>
        /// <value>
        /// True, if this dialog is committed; otherwise, false.
        /// </value>
        public bool IsCommitted { get; private set; }

        /// <summary>
        /// Commits this dialog.
        /// <para />
        /// (implicit assigns committed state='true')
        /// </summary>
        public void Commit()
        {
            // automatically done in this case (see ShowPopupDialog())
        }

        /// <summary>
        /// Dismisses, cancels and closes the dialog.
        /// <para />
        /// (implicit assigns committed state='false')
        /// </summary>
        public void Dismiss()
        {
            // automatically done in this case (see ShowPopupDialog())
        }

        /// <summary>
        /// Determines filter for file assignments (extensions of file types).
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        public string Filter { get; set; }

        /// <summary>
        /// Determines file name (location of file and file name with file type extension)
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Nothing to release; the SaveFileDialog lives only inside ShowPopupDialog.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
