namespace Lanrovel.EASYStarter.Gui
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Saves offline data through the offline frame while it shows the progress. It closes by
    /// itself when the save went through; otherwise it lists the errors until the user closes it.
    /// <see cref="Success"/> tells whether no error was reported.
    /// </summary>
    public class SaveForm : Form, IProjectNotificationHandler
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label labelMessage = new Label { Dock = DockStyle.Top };
        private readonly ListBox listErrors = new ListBox { Dock = DockStyle.Fill };
        private readonly Button buttonClose = new Button { Text = "Close", Dock = DockStyle.Bottom, Enabled = false, DialogResult = DialogResult.Cancel };
        private Action<IProjectNotificationHandler> save;

        public SaveForm()
        {
            Text = "Save";
            Width = 450;
            Height = 250;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(listErrors);
            Controls.Add(labelMessage);
            Controls.Add(progressBar);
            Controls.Add(buttonClose);
        }

        /// <summary>Gets a value indicating whether the save reported no error.</summary>
        public bool Success { get; private set; }

        /// <summary>Gets the errors reported while saving.</summary>
        public IEnumerable<string> Errors => listErrors.Items.Cast<string>();

        private static IOfflineFrameFacade OfflineFrameFacade => SystemManager.GetService<IOfflineFrameFacade>();

        /// <summary>Saves the project elements.</summary>
        public void Initialize(IEnumerable<IProjectElement> projectElements, bool saveModifiedOnly)
        {
            var elements = projectElements.ToList();
            save = handler => elements.ForEach(element => OfflineFrameFacade.SaveOfflineData(element, saveModifiedOnly, handler));
        }

        /// <summary>Saves the whole offline data into the target directory.</summary>
        public void Initialize(DirectoryInfo targetDirectory, bool saveModifiedOnly)
        {
            save = handler =>
            {
                OfflineFrameFacade.SetTargetDirectory(targetDirectory);
                OfflineFrameFacade.SaveOfflineData(OfflineFrameFacade.OfflineFolderRoot, saveModifiedOnly, handler);
            };
        }

        /// <summary>Runs the save the caller gives.</summary>
        public void Initialize(Action<IProjectNotificationHandler> save)
        {
            this.save = save;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                save?.Invoke(this);
            }
            catch (Exception exception)
            {
                NotifyError(exception.Message);
            }

            Success = listErrors.Items.Count == 0;
            if (Success)
            {
                Close();
            }
            else
            {
                buttonClose.Enabled = true;
            }
        }

        public void NotifyProgress(int current, int max, string message)
        {
            progressBar.Maximum = Math.Max(max, 1);
            progressBar.Value = Math.Max(0, Math.Min(current, progressBar.Maximum));
            labelMessage.Text = message;
        }

        public void NotifyError(string message)
        {
            listErrors.Items.Add(message);
        }

        public void NotifyFinished()
        {
        }
    }
}
