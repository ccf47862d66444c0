/*
 * Keeps a list of safety errors and exports them as a tab-separated text file. AddErrorList
 * refills the same list instance that ErrorList exposes. ShowExportWindowCommand asks the dialog
 * service for a path, then writes a header row and one row per error.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.View;

namespace Lanrovel.Safety.ErrorTextDialog
{
    public class ErrorListViewModel
    {
        /// <summary>
        /// Readonly, so the list object exposed by ErrorList never changes; only its contents are
        /// replaced.
        /// </summary>
        private readonly List<SafetyError> errorLists = new List<SafetyError>();

        public List<SafetyError> ErrorList {
            get { return this.errorLists; }
        }

        public ErrorListViewModel(IDialogService dialogservice)
        {
            this.DialogService = dialogservice;
            this.ShowExportWindowCommand = new RelayCommand(OpenExportWindowAndWriteToFile);
        }

        public IDialogService DialogService { get; set; }
        public ICommand ShowExportWindowCommand { get; private set; }

        private void OpenExportWindowAndWriteToFile(object obj)
        {
            // With no dialog service set, the command does nothing.
            if (DialogService != null)
            {
                var filePath = DialogService.OpenSaveDialog("Text File (.txt) | *.txt");
                // An empty path is taken as a cancelled dialog, so no file is created.
                if (filePath != string.Empty)
                {
                    using (var writer = new StreamWriter(filePath))
                    {
                        writer.WriteLine("ErrorCode\tIndex\t\tSubIndex\tDescription");
                        foreach (var errortext in errorLists)
                        {
                            // Each error becomes one line with its code, index, subindex and
                            // description separated by tabs.
                            writer.WriteLine(errortext.ErrorCode + "\t\t" + errortext.Index + "\t\t" + errortext.SubIndex + "\t\t" +
                                             errortext.Description);
                        }
                    }
                }
            }
        }

        public void AddErrorList(IEnumerable<SafetyError> errorTexts)
        {
            // Clearing first makes each call replace the earlier errors rather than append to
            // them.
            this.errorLists.Clear();

            foreach (var errortext in errorTexts)
            {
                this.errorLists.Add(errortext);
            }
        }
    }
}
