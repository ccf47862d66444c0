/*
 * Reads file listings from a device's storage and copies single device files to the local disk.
 * DeviceFileBrowser gets its GciManager from SystemManager.InjectServices when it is constructed.
 * Each public call opens its own connection and closes it in a finally block. The read methods
 * move to the top of the tree, enter a fixed folder, and parse the text listing into DeviceFile
 * entries inside a DeviceDirectory. Each file keeps a link back to its directory, so UploadFile
 * can take the device and the full device path from the file alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device9400.DeviceFiles
{
    /// <summary>
    /// Collects the files of one device folder together with the device they belong to. Files can
    /// only be added, never removed, and duplicates are not rejected.
    /// </summary>
    public class DeviceDirectory
    {
        private readonly List<DeviceFile> files = new List<DeviceFile>();

        public DeviceDirectory(IDevice device, string devicePath)
        {
            Device = device;
            DevicePath = devicePath;
        }

        public IDevice Device { get; }

        public string DevicePath { get; }

        public IEnumerable<DeviceFile> Files => files;

        public void Add(DeviceFile file)
        {
            files.Add(file);
        }

        /// <summary>
        /// Makes a linear scan with a culture-invariant, case-insensitive comparison, so "CAM.XML"
        /// matches "cam.xml". An empty directory always returns false.
        /// </summary>
        public bool Contains(string filename)
        {
            foreach (var deviceFile in files)
            {
                if (string.Compare(deviceFile.Name, filename, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class DeviceFile
    {


        public DeviceFile(DeviceDirectory directory, string name, int size)
        {
            // Fix compiled file name of cam profile files
            if (name.EndsWith(".xm", StringComparison.InvariantCultureIgnoreCase))
            {
                // For example, "Curve1.xm" is stored as "Curve1.xml". The check ignores case, so
                // "A.XM" becomes "A.XMl".
                name += "l";
            }
            Directory = directory;
            Name = name;
            Size = size;
        }

        public DeviceDirectory Directory { get; }

        public string Name { get; }

        public int Size { get; }

        /// <summary>
        /// Path.Combine adds a separator only when the directory path lacks one. The project path
        /// gets one added; the safety path already ends with one, so "x.bin" there gives
        /// "Device:\NVM\safety\x.bin".
        /// </summary>
        public string DeviceFilePath => Path.Combine(Directory.DevicePath, Name);

    }

    public class DeviceFileBrowser
    {
        public DeviceFileBrowser()
        {
            SystemManager.InjectServices(this);
        }

        [Dependency]
        public IGciManager GciManager { get; set; }

        /// <summary>
        /// Issues ".." ten times so that the relative ChangeDir calls that follow start from the
        /// top, provided the current folder is no more than ten levels deep. The results of these
        /// calls are not used.
        /// </summary>
        private void GotoRoot(IGciConnection gciConnection)
        {
            for (var i = 0; i < 10; i++)
                GciManager.ChangeDir(gciConnection, @"..");
        }


        /// <summary>
        /// Lists the files of the project folder for one application number on the device.
        /// Subfolders and summary lines are left out.
        /// </summary>
        public DeviceDirectory ReadProjectDirectory(IDevice device, int applicationNumber)
        {
            DeviceDirectory directory;
            IGciConnection gciConnection = GciManager.GetGciConnection(device);
            try
            {
                GotoRoot(gciConnection);
                // The number is zero-padded to at least five digits, so 12 gives "AP00012"; 123456
                // is not truncated and gives "AP123456".
                string projectName = @"AP" + applicationNumber.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0');
                GciManager.ChangeDir(gciConnection, @"Projects");
                GciManager.ChangeDir(gciConnection, projectName);
                // The stored path is built from fixed text and the project name. It does not
                // depend on whether the ChangeDir calls above succeeded.
                directory = new DeviceDirectory(device, @"Device:\NVM\Projects\" + projectName);

                // A null listing leaves the directory empty but still returns it.
                var dirResult = GciManager.ReadDir(gciConnection);
                if (dirResult != null)
                {
                    StringReader sr = new StringReader(dirResult.DirText);
                    string line = sr.ReadLine();
                    // Parsing stops at the first empty line, so entries after a blank line are not
                    // read.
                    while (!string.IsNullOrEmpty(line))
                    {
                        // Lines marked "<DIR>" (subfolders) and lines containing "Bytes" are not
                        // file entries and are skipped.
                        if (!line.Contains("<DIR>") && !line.Contains("Bytes"))
                        {
                            // The split uses single spaces, so runs of spaces give empty tokens
                            // that count toward the length. The first token is the name, and the
                            // third token from the end is the size. For
                            // ["a.bin","p","512","q","r"], the name is "a.bin" and the size is
                            // 512. If int.Parse throws on a non-numeric token, the exception
                            // leaves the method after the connection is closed.
                            var split = line.Split(' ');
                            if (split.Length >= 4)
                            {
                                directory.Add(new DeviceFile(directory, split[0], int.Parse(split[split.Length - 3], CultureInfo.InvariantCulture)));
                            }
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            finally
            {
                GciManager.CloseConnection(gciConnection);
            }

            return directory;
        }

        /// <summary>
        /// Same listing logic as ReadProjectDirectory, but for the fixed "safety" folder, without
        /// an application number.
        /// </summary>
        public DeviceDirectory ReadSafetyDirectory(IDevice device)
        {
            DeviceDirectory directory;
            IGciConnection gciConnection = GciManager.GetGciConnection(device);
            try
            {
                GotoRoot(gciConnection);
                GciManager.ChangeDir(gciConnection, @"safety");
                directory = new DeviceDirectory(device, @"Device:\NVM\safety\");

                var dirResult = GciManager.ReadDir(gciConnection);
                if (dirResult != null)
                {
                    StringReader sr = new StringReader(dirResult.DirText);
                    string line = sr.ReadLine();
                    while (!string.IsNullOrEmpty(line))
                    {
                        if (!line.Contains("<DIR>") && !line.Contains("Bytes"))
                        {
                            var split = line.Split(' ');
                            if (split.Length >= 4)
                            {
                                directory.Add(new DeviceFile(directory, split[0], int.Parse(split[split.Length - 3], CultureInfo.InvariantCulture)));
                            }
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            finally
            {
                GciManager.CloseConnection(gciConnection);
            }

            return directory;
        }

        /// <summary>
        /// Creates or overwrites the local target file, then streams the device file into it. It
        /// returns ReadFile's result. The writer is disposed before the connection closes. If
        /// ReadFile returns false, the local file still exists.
        /// </summary>
        public bool UploadFile(DeviceFile deviceFile, FileInfo targetFile)
        {
            IGciConnection gciConnection = GciManager.GetGciConnection(deviceFile.Directory.Device);
            try
            {
                using (var writer = new BinaryWriter(File.Open(targetFile.FullName, FileMode.Create)))
                {
                    return GciManager.ReadFile(gciConnection, deviceFile.DeviceFilePath, writer);
                }
            }
            finally
            {
                GciManager.CloseConnection(gciConnection);
            }
        }
    }
}
