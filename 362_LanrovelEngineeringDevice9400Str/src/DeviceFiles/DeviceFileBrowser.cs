namespace Lanrovel.Engineering.Device9400.Strategies.DeviceFiles
{
    using System.Globalization;
    using System.IO;
    using GciManager.Contracts.Model;
    using GciManager.Contracts.Services;
    using Microsoft.Practices.Unity;
    using Model.Device;

    /// <summary>
    /// Enables accessing on files stored on a device.
    /// </summary>
    public class DeviceFileBrowser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFileBrowser"/> class.
        /// </summary>
        public DeviceFileBrowser()
        {
            SystemManager.InjectServices(this);
        }

        /// <summary>
        /// The <see cref="IGciManager"/> providing access to the device files.
        /// </summary>
        [Dependency]
        public IGciManager GciManager { get; set; }

        /// <summary>
        /// Changes the device directory until root is reached.
        /// </summary>
        /// <param name="gciConnection">The gci connection.</param>
        private void GotoRoot(IGciConnection gciConnection)
        {
            // Moves up ten levels so that paths starting from root can be used; this assumes the
            // current folder is no more than ten levels deep.
            for (int i = 0; i < 10; i++)
            {
                this.GciManager.ChangeDir(gciConnection, "..");
            }
        }

        /// <summary>
        /// Reads the files in the XML data directory (project directory) of <paramref name="device"/>.
        /// </summary>
        /// <remarks>
        /// Searches in <c>Device:\NVM\Projects\APxxxxx</c> where <c>xxxxx</c> is the application number with leading zeros.
        /// </remarks>
        /// <param name="device">The device to read from.</param>
        /// <param name="applicationNumber">The application number to access.</param>
        /// <returns>Directory containing all files found.</returns>
        public DeviceDirectory ReadProjectDirectory(IDevice device, int applicationNumber)
        {
            DeviceDirectory deviceDirectory;
            IGciConnection gciConnection = this.GciManager.GetGciConnection(device);
            try
            {
                this.GotoRoot(gciConnection);
                // The application number is padded with zeros to five digits, for example 42 gives
                // "AP00042".
                string path = "AP" + applicationNumber.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0');
                this.GciManager.ChangeDir(gciConnection, "Projects");
                this.GciManager.ChangeDir(gciConnection, path);
                deviceDirectory = new DeviceDirectory(device, "Device:\\NVM\\Projects\\" + path);
                var readDirResult = this.GciManager.ReadDir(gciConnection);
                if (readDirResult != null)
                {
                    StringReader sr = new StringReader(readDirResult.DirText);
                    string line = sr.ReadLine();
                    // Reading stops at the first empty line, not only at the end of the text.
                    while (!string.IsNullOrEmpty(line))
                    {
                        // Lines for subfolders and the summary line with "Bytes" are skipped.
                        if (!line.Contains("<DIR>") && !line.Contains("Bytes"))
                        {
                            var splittedLine = line.Split(' ');
                            if (splittedLine.Length >= 4)
                            {
                                // The first field is taken as the name and the third field from
                                // the end as the size; int.Parse throws on a non-numeric field,
                                // and the connection is still closed by finally.
                                deviceDirectory.Add(new DeviceFile(deviceDirectory, splittedLine[0], int.Parse(splittedLine[splittedLine.Length - 3], CultureInfo.InvariantCulture)));
                            }
                        }

                        line = sr.ReadLine();
                    }
                }
            }
            finally
            {
                // The connection is closed even when changing folder or parsing fails.
                this.GciManager.CloseConnection(gciConnection);
            }

            return deviceDirectory;
        }

        /// <summary>
        /// Reads the files in the safety directory (<c>Device:\NVM\safety</c>) of <paramref name="device"/>.
        /// </summary>
        /// <param name="device">The device to read from.</param>
        /// <returns>Directory containing all files found.</returns>
        public DeviceDirectory ReadSafetyDirectory(IDevice device)
        {
            DeviceDirectory deviceDirectory;
            IGciConnection gciConnection = this.GciManager.GetGciConnection(device);
            try
            {
                this.GotoRoot(gciConnection);
                this.GciManager.ChangeDir(gciConnection, "safety");
                // Unlike the project folder path, this path ends in a backslash.
                deviceDirectory = new DeviceDirectory(device, "Device:\\NVM\\safety\\");
                var readDirResult = this.GciManager.ReadDir(gciConnection);
                if( readDirResult != null)
                {
                    StringReader sr = new StringReader(readDirResult.DirText);
                    string line = sr.ReadLine();
                    while (!string.IsNullOrEmpty(line))
                    {
                        if (!line.Contains("<DIR>") && !line.Contains("Bytes"))
                        {
                            var splittedLine = line.Split(' ');
                            if (splittedLine.Length >= 4)
                            {
                                deviceDirectory.Add(new DeviceFile(deviceDirectory, splittedLine[0], int.Parse(splittedLine[splittedLine.Length - 3], CultureInfo.InvariantCulture)));
                            }
                        }

                        line = sr.ReadLine();
                    }
                }
            }
            finally
            {
                this.GciManager.CloseConnection(gciConnection);
            }

            return deviceDirectory;
        }

        /// <summary>
        /// Download a file from device to pc.
        /// </summary>
        /// <param name="deviceFile">Source file.</param>
        /// <param name="targetFile">Target file to put data into.</param>
        /// <returns></returns>
        public bool UploadFile(DeviceFile deviceFile, FileInfo targetFile)
        {
            var gciConnection = this.GciManager.GetGciConnection(deviceFile.Directory.Device);
            try
            {
                // FileMode.Create overwrites an existing target file; an exception while opening
                // it is passed on to the caller.
                using (BinaryWriter bw = new BinaryWriter(File.Open(targetFile.FullName, FileMode.Create)))
                {
                    return this.GciManager.ReadFile(gciConnection, deviceFile.DeviceFilePath, bw);
                }
            }
            finally
            {
                this.GciManager.CloseConnection(gciConnection);
            }
        }
    }
}
