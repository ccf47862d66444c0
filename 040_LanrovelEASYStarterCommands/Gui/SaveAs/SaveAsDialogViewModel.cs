namespace Lanrovel.Frame.EASYStarter.Gui.Wpf.SaveAs
{
    using System;
    using System.IO;
    using System.Windows.Input;

    using Lanrovel.EASYStarter.Gui;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Saves one offline device under a new file name. The file lies in the directory of the
    /// device's folder; a project never saved before takes the chosen directory first.
    /// </summary>
    public class SaveAsDialogViewModel : BindableObject
    {
        private readonly IDevice device;
        private readonly Action close;
        private string directoryName;
        private string fileName;

        public SaveAsDialogViewModel(IDevice device, Action close)
        {
            this.device = device;
            this.close = close;
            var file = OfflineFrameFacade.GetFile(device);
            directoryName = (file?.Directory ?? OfflineFrameFacade.GetSourceDirectory(device))?.FullName
                ?? SystemManager.GetService<IConfiguration>().GetValue("LastOfflineSelectedDirectory", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            fileName = file?.Name ?? OfflineFrameFacade.GetDefaultFilename(device, "lda");
            SaveCommand = new DelegateCommand(Save, () => !string.IsNullOrWhiteSpace(FileName) && Directory.Exists(DirectoryName));
            CancelCommand = new DelegateCommand(close);
        }

        public string DirectoryName
        {
            get { return directoryName; }
            set { directoryName = value; OnPropertyChanged(); }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; OnPropertyChanged(); }
        }

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>Gets a value indicating whether the device was saved.</summary>
        public bool Success { get; private set; }

        private static IOfflineFrameFacade OfflineFrameFacade => SystemManager.GetService<IOfflineFrameFacade>();

        private void Save()
        {
            if (OfflineFrameFacade.GetSourceDirectory(OfflineFrameFacade.OfflineFolderRoot) == null)
            {
                OfflineFrameFacade.SetTargetDirectory(new DirectoryInfo(DirectoryName));
            }

            OfflineFrameFacade.SetTargetFileName(device, Path.GetFileName(FileName));
            using (var form = new SaveForm())
            {
                form.Initialize(handler => OfflineFrameFacade.SaveOfflineData(device, false, handler));
                form.ShowDialog();
                Success = form.Success;
            }

            close();
        }
    }
}
