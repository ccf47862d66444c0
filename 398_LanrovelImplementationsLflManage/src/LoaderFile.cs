/*
 * Reads and writes .lfl loader files: encrypted zip archives holding a project export list, a .gdc
 * parameter file, an optional device password in UserPar.xml and a Safety folder of raw files. To
 * write, a caller fills the project list, parameter values and safety data with the Add methods
 * and then calls Save. To read, a caller calls Open and then reads the properties or
 * GetSafetyFile. Safety files are kept in one in-memory dictionary that both directions share. The
 * archive password depends on whether a device password is present, and Open tries both.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.Strings;
using Lanrovel.Model.Device;
using Lanrovel.SystemManagement.Utilities;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Compression.Zip.Exceptions;
using ZipArchive = Lanrovel.Engineering.Compression.Zip.ZipArchive;

namespace Lanrovel.Implementations.LflManagement
{
    /// <summary>
    /// Helps to work with a .lfl file.
    /// </summary>
    internal class LoaderFile : ILoaderFile
    {
        /// <summary>
        /// Set by AddApplication and handed to the parameter file writer in Save; null if
        /// AddApplication was never called.
        /// </summary>
        private IEnumerable<IParameterValue> parameterValues;
        private readonly ITracing tracing;

        private const string ProjectInfoFilename = "ProjectExportList.xml";

        /// <summary>
        /// Keyed by entry name inside the Safety folder; adding the same name twice keeps the last
        /// data.
        /// </summary>
        private readonly Dictionary<string, byte[]> safetyData = new Dictionary<string, byte[]>();

        /// <summary>
        /// Save uses OldPassword for archives without a device password and NewPassword for those
        /// with one; Open tries them in that order.
        /// </summary>
        private string OldPassword = Text.LoaderFileOld;
        private string NewPassword = Text.LoaderFileNew;
        
        public LoaderFile()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #region Properties

        /// <summary>
        /// Gets the project information.
        /// </summary>
        public ProjectExportList ProjectExportList { get; private set; }

        /// <summary>
        /// Gets the information read from the .gdc file.
        /// </summary>
        public IParameterFileInfo ParameterFileInfo { get; private set; }

        /// <summary>
        /// Gets and sets the password used for safety editing.
        /// </summary>
        public string SafetyEditPassword
        {
            // Gives an empty string when no project list has been loaded or created.
            get
            {
                if (ProjectExportList != null)
                {
                    return ProjectExportList.EditPassword;
                }
                return string.Empty;
            }
            // Creates the project list on demand, so the password can be set before any Add method
            // is called.
            set
            {
                if (ProjectExportList == null)
                {
                    ProjectExportList = new ProjectExportList();
                }
                ProjectExportList.EditPassword = value;
            }
        }

        /// <summary>
        /// Gets and sets the password used by the device.
        /// </summary>
        public string DevicePassword
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the safety loader password is available.
        /// </summary>
        public bool HasSafetyLoaderPassword
        {
            get { return safetyData.ContainsKey("Loader.pwd"); }
        }

        /// <summary>
        /// Gets a value indicating whether the safety download password is available.
        /// </summary>
        public bool HasSafetyDownloadPassword
        {
            get
            {
                return safetyData.ContainsKey("SafePWD.pwd");
            }
        }

        #endregion

        public void AddDevice(string encodedType, System.Version version)
        {
            if (ProjectExportList == null)
            {
                ProjectExportList = new ProjectExportList();
            }
            ProjectExportList.DeviceTypeCode = encodedType;
            ProjectExportList.DeviceVersion = version.ToString(3);
        }

        public void AddCommunicationModule(string encodedType, System.Version version)
        {
            if (ProjectExportList == null)
            {
                ProjectExportList = new ProjectExportList();
            }
            ProjectExportList.ModuleTypeCode = encodedType;
            ProjectExportList.ModuleVersion = version.ToString(3);
        }

        public void AddSafetyModule(string encodedType, System.Version version)
        {
            if (ProjectExportList == null)
            {
                ProjectExportList = new ProjectExportList();
            }
            ProjectExportList.SafetyModuleTypeCode = encodedType;
            ProjectExportList.SafetyModuleVersion = version.ToString(3);
        }

        /// <summary>
        /// The file name recorded here matches the name WriteParameterset gives the parameter file
        /// in the archive.
        /// </summary>
        public void AddApplication(IEnumerable<IParameterValue> values, string applicationName)
        {
            parameterValues = values;

            if (ProjectExportList == null)
            {
                ProjectExportList = new ProjectExportList();
            }
            ProjectExportList.ParametersetFileName = "8400_par.gdc";
            ProjectExportList.ApplicationName = applicationName;
        }

        public void AddSafetyFile(byte[] data, string fileName)
        {
            AddSafetyFile(data, fileName, null, null);
        }

        /// <summary>
        /// The data is always kept for writing, but the file is listed in the project list, with
        /// its comment, only when transferFileName is non-null.
        /// </summary>
        public void AddSafetyFile(byte[] data, string fileName, string transferFileName, string comment)
        {
            safetyData[fileName] = data;

            if (transferFileName != null)
            {
                if (ProjectExportList == null)
                {
                    ProjectExportList = new ProjectExportList();
                }
                ProjectExportList.AddSafety(fileName, transferFileName, comment);
            }
        }

        /// <summary>
        /// Saves all device data to a .lfl file.
        /// </summary>
        /// <param name="device">Device which should be saved.</param>
        /// <param name="lflFile">Destination of the data</param>
        public void Save(IDevice device, FileInfo lflFile)
        {
            // An existing file is deleted first, so the archive is built from scratch.
            if (lflFile.Exists)
            {
                lflFile.Delete();
            }

            var archive = new ZipArchive(new DiskFile(lflFile.FullName));
            // This choice must mirror Open, which tries OldPassword first and NewPassword second;
            // a file carrying a device password is encrypted with NewPassword.
            if (!string.IsNullOrEmpty(DevicePassword))
            {
                archive.DefaultEncryptionPassword = NewPassword;
                archive.DefaultDecryptionPassword = NewPassword;
            }
            else
            {
                archive.DefaultEncryptionPassword = OldPassword;
                archive.DefaultDecryptionPassword = OldPassword;    
            }

            // Write project info
            if (ProjectExportList != null)
            {
                // No ProjectExportList.xml is written when nothing has created a project list.
                var file = archive.CreateFile(ProjectInfoFilename, true).OpenWrite(true);
                ProjectExportList.Save(file);
                file.Close();
            }

            // Write parameter file
            WriteParameterset(device, archive);

            // Write device password
            WriteDevicePassword(archive);

            // Write safety files
            WriteSafetyFiles(archive);
        }

        /// <summary>
        /// Opens a .lfl file.
        /// </summary>
        /// <param name="lflFile">LFL file to open.</param>
        public void Open(FileInfo lflFile)
        {
            // Decryption starts with OldPassword and retries with NewPassword on
            // InvalidDecryptionPasswordException. If that also fails, the method returns and
            // leaves all earlier state unchanged.
            var archive = new ZipArchive(new DiskFile(lflFile.FullName))
            {
                DefaultDecryptionPassword = OldPassword
            };

            Stream stream;
            try
            {
                stream = archive.GetFile(ProjectInfoFilename).OpenRead();
            }
            catch (InvalidDecryptionPasswordException)
            {
                archive.DefaultDecryptionPassword = NewPassword;
                try
                {
                    stream = archive.GetFile(ProjectInfoFilename).OpenRead();
                }
                catch (InvalidDecryptionPasswordException)
                {
                    return;
                }
            }

            try
            {
                // A fresh list replaces any earlier one before loading.
                ProjectExportList = new ProjectExportList();
                ProjectExportList.Load(stream);
            }
            finally
            {
                stream.Close();
            }

            // State from an earlier Open is cleared only after the project list has loaded. It is
            // then refilled in order: parameter file, device password, safety files.
            ParameterFileInfo = null;
            DevicePassword = null;
            safetyData.Clear();

            ReadParameterFile(archive);
            ReadDevicePassword(archive);
            ReadSafetyFiles(archive);
        }

        /// <summary>
        /// Returns null for a name that was neither read nor added.
        /// </summary>
        public byte[] GetSafetyFile(string fileName)
        {
            if (safetyData.ContainsKey(fileName))
            {
                return safetyData[fileName];
            }
            return null;
        }

        #region Private methods

        /// <summary>
        /// Reads only the first .gdc file GetFiles returns; when there is none, ParameterFileInfo
        /// stays null.
        /// </summary>
        private void ReadParameterFile(ZipArchive archive)
        {
            var service = SystemManager.GetService<IParameterFileManager>();
            var files = archive.GetFiles(false, "*.gdc");
            if (files.Length > 0)
            {
                var stream = files[0].OpenRead();
                try
                {
                    ParameterFileInfo = service.ReadParameterFile(stream, ParameterSetFileFormat.Gdc);
                }
                finally
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Each file in the Safety folder is read fully into memory under its own name; a missing
        /// folder leaves the dictionary empty.
        /// </summary>
        private void ReadSafetyFiles(ZipArchive archive)
        {
            var folder = archive.GetFolder("Safety");
            if (folder != null && folder.Exists)
            {
                var files = folder.GetFiles(false);
                foreach (var file in files)
                {
                    var stream = file.OpenRead();
                    var data = ReadToEnd(stream);
                    stream.Close();

                    safetyData[file.Name] = data;
                }
            }
        }

        /// <summary>
        /// Takes the text of Security/Password from UserPar.xml, the layout WriteDevicePassword
        /// produces; DevicePassword stays null when the file or node is missing.
        /// </summary>
        private void ReadDevicePassword(ZipArchive archive)
        {
            var file = archive.GetFile("UserPar.xml");
            if (file.Exists)
            {
                var stream = file.OpenRead();
                var xml = new XmlDocument();
                // With no resolver set, the document is loaded without fetching external DTDs or
                // entities.
                xml.XmlResolver = null;
                xml.Load(stream);
                stream.Close();

                var node = xml.SelectSingleNode("Security/Password");
                if (node != null)
                {
                    DevicePassword = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Copies the stream in 1024-byte chunks until Read returns 0 and returns the collected
        /// bytes.
        /// </summary>
        private static byte[] ReadToEnd(Stream input)
        {
            var buffer = new byte[1024];
            using (var temp = new MemoryStream())
            {
                int len;
                while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    temp.Write(buffer, 0, len);
                }

                return temp.ToArray();
            }
        }

        /// <summary>
        /// The Safety folder is created even when there is no safety data; entries with null data
        /// are skipped.
        /// </summary>
        private void WriteSafetyFiles(ZipArchive archive)
        {
            var folder = archive.GetFolder("Safety");
            if (!folder.Exists)
            {
                folder.Create();
            }

            foreach (var entry in this.safetyData)
            {
                if (entry.Value != null)
                {
                    var file = folder.CreateFile(entry.Key, true).OpenWrite(true);
                    file.Write(entry.Value, 0, entry.Value.Length);
                    file.Close();
                }
            }
        }

        /// <summary>
        /// Writes UserPar.xml only for a non-empty DevicePassword, the same condition that made
        /// Save choose NewPassword.
        /// </summary>
        private void WriteDevicePassword(ZipArchive archive)
        {
            if (!string.IsNullOrEmpty(DevicePassword))
            {
                var file = archive.CreateFile("UserPar.xml", true).OpenWrite(true);

                var xml = new XmlDocument();
                xml.InnerXml = "<?xml version=\"1.0\"?><Security FileVersion=\"1\"><Password></Password></Security>";

                var node = xml.SelectSingleNode("Security/Password");
                if (node != null)
                {
                    node.InnerText = DevicePassword;
                }
                xml.Save(file);
                file.Close();
            }
        }

        /// <summary>
        /// Writes the parameter file through the GDC writer into a uniquely named temporary
        /// subdirectory, copies it to the archive root and then deletes the directory. A failure to
        /// delete is traced rather than thrown, so Save goes on.
        /// </summary>
        private void WriteParameterset(IDevice device, ZipArchive archive)
        {
            // Create parameter set in temporary directory
            var temp = SystemManager.TemporaryDirectory.CreateSubdirectory(System.Guid.NewGuid().ToString());
            try
            {
                var temporaryFile = temp.AddFileName("8400_par.gdc");

                var service = SystemManager.GetService<IParameterFileManager>();
                var writer = service.GetParameterSetWriter(ParameterSetFileFormat.Gdc);
                service.WriteParameterFile(writer, temporaryFile, device, parameterValues);

                // Add file to archive
                new DiskFile(temporaryFile.FullName).CopyTo(archive.RootFolder, true);
            }
            finally
            {
                // Remove temporary files
                try
                {
                    temp.Delete(true);
                }
                catch (System.Exception e)
                {
                    tracing.Exception(e);
                }
            }
        }

        #endregion
    }
}
