/*
 * Shows in-window dialogs through MaterialDesign's DialogHost, plus WinForms folder and save-file
 * pickers. Dialog controls are resolved from the IResolver, filled with caller data and passed to
 * Open, which closes any still-open session before showing the next dialog. Controls that
 * implement ICloseable get a callback that closes their own session. The picker methods are
 * synchronous and return the choice through a ref parameter, which keeps its old value on cancel.
 */
using Lanrovel.Setup.Frame.Gui.Contracts;
using Lanrovel.Setup.Frame.Gui.Content.Dialogs.ConfirmationDialog;
using Lanrovel.Setup.Frame.Contracts;
using MaterialDesignThemes.Wpf;
using System;
using System.IO;
using System.Threading.Tasks;
using WinForms = System.Windows.Forms;
using Lanrovel.Setup.Frame.Gui.Content.Dialogs.ErrorDialog;

namespace Lanrovel.Setup.Frame.Gui.Common.Services
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Holds the last opened session weakly and starts empty, so the first Open skips the close
        /// step.
        /// </summary>
        private readonly WeakReference<DialogSession> session = new WeakReference<DialogSession>(null);
        private readonly IResolver resolver;

        public DialogService(IResolver resolver)
        {
            this.resolver = resolver;
        }

        private async Task<object> Open(object ctrl)
        {
            // A new dialog replaces a session that is still open; sessions that have ended or been
            // collected are left alone.
            if (this.session.TryGetTarget(out DialogSession ses) && !ses.IsEnded)
            {
                ses.Close();
            }

            return await DialogHost.Show(ctrl, (sender, e) =>
            {
                // Runs when the dialog opens: it records the session for the next Open and lets
                // closeable controls close themselves.
                this.session.SetTarget(e.Session);
                if(ctrl is ICloseable closeable)
                {
                    closeable.SetCloseCallback(() => e.Session.Close());
                }
            });
        }

        public async Task<DialogResult> ShowConfirmationAsync(string caption, string question, DialogIcon icon, DialogButtons buttons)
        {
            var ctrl = this.resolver.Resolve<ConfirmationDialogControl>();
            ctrl.Caption = caption;
            ctrl.Message = question;
            ctrl.IconType = icon;
            ctrl.ButtonMode = buttons;

            var result = await this.Open(ctrl);
            // Only a boolean true close parameter counts as OK; null, false or any other value,
            // including a plain dismissal, maps to Cancel.
            return (result is bool && (bool)result) ? DialogResult.OK : DialogResult.Cancel;
        }

        public async Task ShowDialogAsync<T>() where T : class
        {
            var ctrl = this.resolver.Resolve<T>();
            await this.Open(ctrl);
        }

        public async Task ShowErrorAsync(Exception error)
        {
            // Closes any open dialog through the routed command before the error is shown, on top
            // of the session check inside Open.
            DialogHost.CloseDialogCommand.Execute(null, null);
            var ctrl = this.resolver.Resolve<ErrorDialogControl>();
            ctrl.Error = error;

            await this.Open(ctrl);
        }

        public DialogResult ShowOpenFolderDialogModal(ref string path, string description = null)
        {
            using (var folderDlg = new WinForms.FolderBrowserDialog())
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    // A blank or missing folder is ignored, so the picker opens at its default
                    // location.
                    if (Directory.Exists(path))
                    {
                        folderDlg.SelectedPath = path;
                    }
                }

                if (!string.IsNullOrWhiteSpace(description))
                {
                    folderDlg.Description = description;
                }

                // Any result other than OK, such as closing the window, is reported as Cancel and
                // leaves path unchanged.
                var result = folderDlg.ShowDialog() == WinForms.DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
                if (result == DialogResult.OK)
                {
                    path = folderDlg.SelectedPath;
                }

                return result;
            }
        }

        public DialogResult ShowSaveFileDialog(ref string filePath, string filter)
        {
            using (var fileDlg = new WinForms.SaveFileDialog())
            {
                fileDlg.RestoreDirectory = true;
                fileDlg.OverwritePrompt = true;
                fileDlg.Filter = filter;
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    var directory = Path.GetDirectoryName(filePath);
                    if (Directory.Exists(directory))
                    {
                        fileDlg.InitialDirectory = directory;
                        // The start folder and file name are set only when the directory of the
                        // given path exists; for example, C:\temp\a.xml seeds both only if C:\temp
                        // exists.
                        fileDlg.FileName = filePath;
                    }
                }

                var result = fileDlg.ShowDialog() == WinForms.DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
                if (result == DialogResult.OK)
                {
                    filePath = fileDlg.FileName;
                }

                return result;
            }
        }
    }
}
