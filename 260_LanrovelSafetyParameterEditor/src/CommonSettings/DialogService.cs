using System.Windows;
using Lanrovel.Safety.View;
using Microsoft.Win32;
using Prism.Ioc;

namespace Lanrovel.Safety.CommonSettings
{
    /// <summary>
    /// The editor's file dialogs and message boxes; its windows come from the editor's container.
    /// </summary>
    public class DialogService : IDialogService
    {
        public int FilterIndex { get; private set; }

        public string Filter { get; private set; }

        public string OpenSaveDialog(string filter) => OpenSaveDialog(filter, null, null);

        /// <summary>
        /// The file the user chose to save to, or null when cancelled.
        /// </summary>
        public string OpenSaveDialog(string filter, string defaultExtension, string defaultFileName)
        {
            var dialog = new SaveFileDialog { Filter = filter, DefaultExt = defaultExtension, FileName = defaultFileName ?? string.Empty };
            return Show(dialog);
        }

        /// <summary>
        /// The file the user chose to open, or null when cancelled.
        /// </summary>
        public string OpenLoadDialog(string filter) => Show(new OpenFileDialog { Filter = filter, CheckFileExists = true });

        public MessageBoxResult ShowMessage(string message, string title, MessageBoxButton buttonTypes, MessageBoxImage imageType) =>
            MessageBox.Show(message, title, buttonTypes, imageType);

        public T GetWindow<T>()
            where T : IWindow
            => (T)ContainerLocator.Container.Resolve(typeof(T));

        private string Show(FileDialog dialog)
        {
            Filter = dialog.Filter;
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            FilterIndex = dialog.FilterIndex;
            return dialog.FileName;
        }
    }
}
