using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Page control of the file selection: the data file(s) to download, the loader password and
    /// whether the device is restarted afterwards. The files are read by the application data
    /// provider into the page's data set; Next is offered once the set holds data.
    /// </summary>
    internal class FileSelectionControl : UserControl
    {
        private readonly FileSelection entry;
        private readonly TextBox fileBox = new TextBox();
        private readonly Button browseButton = new Button();
        private readonly TextBox passwordBox = new TextBox();
        private readonly CheckBox rebootBox = new CheckBox();
        private readonly ListBox contentList = new ListBox();

        public FileSelectionControl(FileSelection fileSelection)
        {
            entry = fileSelection;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = "File", AutoSize = true }, 0, 0);
            fileBox.Dock = DockStyle.Fill;
            fileBox.Leave += (s, e) => LoadFiles(fileBox.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            layout.Controls.Add(fileBox, 1, 0);
            browseButton.Text = "...";
            browseButton.Click += BrowseClick;
            layout.Controls.Add(browseButton, 2, 0);
            layout.Controls.Add(new Label { Text = "Loader password", AutoSize = true }, 0, 1);
            passwordBox.UseSystemPasswordChar = true;
            passwordBox.Dock = DockStyle.Fill;
            layout.Controls.Add(passwordBox, 1, 1);
            rebootBox.Text = "Restart the device after the download";
            rebootBox.AutoSize = true;
            layout.Controls.Add(rebootBox, 1, 2);
            contentList.Dock = DockStyle.Fill;
            layout.Controls.Add(contentList, 1, 3);
            Controls.Add(layout);
        }

        /// <summary>The loader password entered or handed over on the command line.</summary>
        public string LoaderPassword => passwordBox.Text;

        /// <summary>
        /// Shows the page; with "File" (list of file names) and "LoaderPwd" from the command line
        /// these are taken over.
        /// </summary>
        public void Init(Dictionary<string, object> parameter)
        {
            entry.ShowNextButton = entry.ApplicationData != null && entry.ApplicationData.Content.Count > 0;
            if (parameter == null)
            {
                return;
            }

            if (parameter.TryGetValue("LoaderPwd", out object password))
            {
                passwordBox.Text = password as string;
            }

            if (parameter.TryGetValue("File", out object files) && files is List<string> fileList)
            {
                fileBox.Text = string.Join(";", fileList);
                LoadFiles(fileList);
            }
        }

        /// <summary>Hands the chosen data and options to the page.</summary>
        public void PersistDataByNext()
        {
            entry.RebootDeviceAfterDownload = rebootBox.Checked;
        }

        /// <summary>Reads the files into a new data set of the page.</summary>
        public void LoadFiles(IEnumerable<string> files)
        {
            contentList.Items.Clear();
            var provider = SystemManager.GetService<IApplicationDataProvider>();
            if (provider == null)
            {
                return;
            }

            IApplicationDataSet dataSet = provider.CreateDataSet();
            foreach (string file in files)
            {
                IApplicationDataFile dataFile = provider.DetermineApplicationDataType(file.Trim());
                if (dataFile != null && dataSet.Extendable && dataSet.AddDataFile(dataFile))
                {
                    contentList.Items.Add(dataFile.FullFileName);
                }
            }

            entry.ApplicationData = dataSet;
            entry.ShowNextButton = dataSet.Content.Count > 0;
            Main.Controller?.RefreshNavigationButtons();
        }

        private void BrowseClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    fileBox.Text = string.Join(";", dialog.FileNames);
                    LoadFiles(dialog.FileNames);
                }
            }
        }
    }
}
