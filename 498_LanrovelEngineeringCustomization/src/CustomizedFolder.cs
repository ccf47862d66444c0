using System;
using System.IO;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// Describes special folders for different types of data.
    /// </summary>
    internal class CustomizedFolder : ICustomizedFolder
    {
        #region Ctor
        private readonly string title;

        /// <summary>
        /// The constructor used to define the title of the easy Starter App.
        /// </summary>
        public CustomizedFolder(string title)
        {
            this.title = title;
        }
        #endregion

        /// <summary>
        /// Machine-wide data folder, for example ProgramData\Lanrovel\&lt;title&gt;; the title may
        /// itself contain subfolders.
        /// </summary>
        public DirectoryInfo CommonApplicationDirectory => new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel\\" + title));

        /// <summary>
        /// Per-user roaming data folder, for example AppData\Roaming\Lanrovel\&lt;title&gt;.
        /// </summary>
        public DirectoryInfo ApplicationDirectory => new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lanrovel\\" + title));
    }
}
