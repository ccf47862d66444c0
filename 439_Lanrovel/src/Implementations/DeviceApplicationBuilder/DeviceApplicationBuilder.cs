/*
 * Wraps archive objects of type LDA in device-application models and gives callers one place to
 * create, open, fill, query and save them. Every public operation first checks that the interface
 * argument is this assembly's concrete model type, then works directly on the wrapped LDA through
 * file areas chosen from a FileType. Parameter sets and loader configurations are kept on the
 * model. The loader configuration is written into the archive only when Save runs. Saving stamps
 * creation or modification data, sorts parameter values and embeds the loader configuration before
 * the archive is written. Connection data, with its password passed through a password provider,
 * lives under the XML tooling element.
 */
namespace Lanrovel.Implementations.DeviceApplicationBuilder
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using ElviLia;
    using ElviLia.Model;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using Properties;

    #endregion

    /// <summary>
    /// Stateless apart from the tracing handle and the two builders made in the constructor, so one
    /// instance can serve many device applications; each call reaches the archive only through the
    /// model passed in.
    /// </summary>
    [Component]
    internal class DeviceApplicationBuilder : IDeviceApplicationBuilder
    {

        #region Fields

        /// <summary>
        /// Obtained once from SystemManager; every use goes through the null-conditional operator,
        /// so a null tracing object only disables tracing.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Name under which the serialized loader configuration is stored in the General area on
        /// every save that has a loader configuration.
        /// </summary>
        private const string LoaderConfigurationFileName = "ProjectExportList.xml";


        #endregion

        #region Constructors

        /// <summary>
        /// Each builder instance owns its own parameter-set and loader-configuration builders; the
        /// properties are get-only, so these objects stay the same for the builder's lifetime.
        /// </summary>
        public DeviceApplicationBuilder()
        {
            this.tracing = SystemManager.GetTracing(this);

            this.ParametersetBuilder = new ParametersetBuilder();

            this.LoaderConfigurationBuilder = new LoaderConfigurationFileBuilder();
        }
        
        #endregion

        #region Methods

        #region IDeviceApplicationBuilder

        #region Properties

        public IParametersetBuilder ParametersetBuilder { get; }

        public ILoaderConfigurationBuilder LoaderConfigurationBuilder { get; }

        #endregion

        #region Public

        #region Files

        /// <summary>
        /// Starts from an empty archive and passes true as the second model argument, where Open
        /// passes false. Save branches on the model's Created flag to either fill in creation data
        /// or append a modification record.
        /// </summary>
        public IDeviceApplication CreateDeviceApplication()
        {
            this.tracing?.EnterService();

            var deviceApplicationFile = new Model.DeviceApplication(LDA.Create(), true);

            this.tracing?.LeaveService(deviceApplicationFile);

            return deviceApplicationFile;
        }

        /// <summary>
        /// Returns null rather than throwing when the archive cannot be opened or has no XML part;
        /// in both cases an error naming the file is traced.
        /// </summary>
        public IDeviceApplication Open(FileInfo file)
        {
            this.tracing?.EnterService(file);

            Model.DeviceApplication deviceApplicationFile = null;

            var result = LDA.Open(file);
            if (!result.Success)
            {
                this.tracing?.Error("Error opening a device application file: {0}", file.Name);
            }
            else
            {
                var lda = result.ResultObject;

                if (lda?.LDAXml == null)
                {
                    this.tracing?.Error("Error opening a device application file (LDAXml missing): {0}", file.Name);
                }
                else
                {
                    // Archives whose parameter values contain any code values are addressed
                    // symbolically; otherwise parameters are addressed by index.
                    var addressType = lda.LDAXml.ParameterValues.CodeValues.Any() ? AddressType.SymCode : AddressType.Index;
                    // File is set here so the model remembers where it came from; Save later
                    // replaces it only for non-temporary saves.
                    deviceApplicationFile = new Model.DeviceApplication(lda, false)
                    {
                        File = file,
                        Parameterset = new Model.Parameterset(lda.LDAXml, addressType),
                        LoaderConfiguration = LoaderConfigurationFileBuilder.Open(lda)
                    };
                }
            }

            this.tracing?.LeaveService(deviceApplicationFile);

            return deviceApplicationFile;
        }

        /// <summary>
        /// Both replaces the model's parameter set and adds its XML to the archive, so the archive
        /// content follows the new parameter set immediately.
        /// </summary>
        public void AddParametersetFile(IDeviceApplication deviceApplicationFile, IParameterset parametersetFile)
        {
            this.tracing?.EnterService(deviceApplicationFile, parametersetFile);

            if (deviceApplicationFile == null)
            {
                throw new ArgumentNullException(nameof(deviceApplicationFile));
            }

            if (parametersetFile == null)
            {
                throw new ArgumentNullException(nameof(parametersetFile));
            }

            // The cast result is used only after the following type check has passed.
            Model.DeviceApplication application = (deviceApplicationFile as Model.DeviceApplication);

            if (!(deviceApplicationFile is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplicationFile));
            }
            Model.Parameterset parameterset = (parametersetFile as Model.Parameterset);
            if (parameterset == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(parametersetFile));
            }

            application.Parameterset = parameterset;
            application.Lda.AddLdaXml(parameterset.LDAXml);

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Only stores the configuration on the model; nothing reaches the archive until Save calls
        /// WriteToDeviceApplication.
        /// </summary>
        public void AddLoaderConfigurationFile(IDeviceApplication deviceApplicationFile,
            ILoaderConfiguration loaderConfigurationFile)
        {
            this.tracing?.EnterService(deviceApplicationFile, loaderConfigurationFile);

            if (deviceApplicationFile == null)
            {
                throw new ArgumentNullException(nameof(deviceApplicationFile));
            }

            if (loaderConfigurationFile == null)
            {
                throw new ArgumentNullException(nameof(loaderConfigurationFile));
            }

            Model.DeviceApplication application = (deviceApplicationFile as Model.DeviceApplication);

            if (!(deviceApplicationFile is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplicationFile));
            }

            if (!(loaderConfigurationFile is Model.LoaderConfiguration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(loaderConfigurationFile));
            }

            application.LoaderConfiguration = loaderConfigurationFile;

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// The returned information holds the archive, the file's short name and the type, not the
        /// source path. Later lookups go by that name within the area derived from the type.
        /// </summary>
        public IFileInformation AddFile(IDeviceApplication deviceApplication, FileInfo file, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, file, fileType);
            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }
            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            // An unmapped FileType yields FileArea.None from GetFileArea.
            FileArea filearea = GetFileArea(fileType);
            application.Lda.AddFile(file, filearea);
            Model.FileInformation fileInformation = new Model.FileInformation(application.Lda, file.Name, fileType);

            this.tracing?.LeaveService(fileInformation);
            return fileInformation;
        }

        /// <summary>
        /// Used both by callers and by Save to store the loader configuration. The archive receives
        /// its content from an in-memory stream.
        /// </summary>
        public IFileInformation AddFile(IDeviceApplication deviceApplication, byte[] buffer, FileType fileType, string fileName)
        {
            this.tracing?.EnterService(deviceApplication, buffer, fileType, fileName);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }
            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (application == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            var filearea = GetFileArea(fileType);
            // The memory stream is disposed as soon as the archive's AddFile returns, so the
            // content must be taken in during that call.
            using (var stream = new MemoryStream(buffer))
            {
                application.Lda.AddFile(stream, fileName, filearea);
            }
            Model.FileInformation fileInformation = new Model.FileInformation(application.Lda, fileName, fileType);

            this.tracing?.LeaveService(fileInformation);
            return fileInformation;
        }

        /// <summary>
        /// Builds a list eagerly, one entry per name in the area; an area with no files gives an
        /// empty list, not null.
        /// </summary>
        public IEnumerable<IFileInformation> GetFiles(IDeviceApplication deviceApplication, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, fileType);
            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            LDA lda = application.Lda;
            List<IFileInformation> fileNames = new List<IFileInformation>();
            foreach (string fileName in lda.GetFileNames(GetFileArea(fileType)))
            {
                fileNames.Add(new Model.FileInformation(lda, fileName, fileType));
            }

            this.tracing?.LeaveService(fileNames);

            return fileNames;
        }

        /// <summary>
        /// Compares names ordinally and case-sensitively against every file in the area; the loop
        /// does not stop early, but one match is enough to return true.
        /// </summary>
        public bool FileExists(IDeviceApplication deviceApplication, string fileName, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, fileName, fileType);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            LDA lda = application.Lda;
            bool fileExists = false;
            foreach (string file in lda.GetFileNames(GetFileArea(fileType)))
            {
                if (file.Equals(fileName))
                {
                    fileExists = true;
                }
            }
            this.tracing?.LeaveService(fileExists);

            return fileExists;
        }

        /// <summary>
        /// Unlike FileExists, this asks the archive directly whether the area holds anything.
        /// </summary>
        public bool ContainsFiles(IDeviceApplication deviceApplication, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, fileType);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            bool check = application.Lda.ContainsFiles(GetFileArea(fileType));

            this.tracing?.LeaveService(check);

            return check;
        }

        /// <summary>
        /// The stream comes from the archive's OpenFile for the given name and area.
        /// </summary>
        public Stream OpenFile(IDeviceApplication deviceApplication, string fileName, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, fileName, fileType);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            Stream file = application.Lda.OpenFile(fileName, GetFileArea(fileType));
            this.tracing?.LeaveService(file);

            return file;
        }

        /// <summary>
        /// Only the name and type are taken from the file information. The stream is opened from
        /// deviceApplication's archive, not from the archive the information was created with, so
        /// both must refer to the same archive for the expected file.
        /// </summary>
        public Stream OpenFile(IDeviceApplication deviceApplication, IFileInformation fileInformation)
        {
            this.tracing?.EnterService(deviceApplication, fileInformation);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            if (fileInformation == null)
            {
                throw new ArgumentNullException(nameof(fileInformation));
            }

            Model.FileInformation fileInfo = (fileInformation as Model.FileInformation);
            if (fileInfo == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(fileInformation));
            }

            // Goes through the name-based overload, which repeats the null and type checks and
            // traces its own enter and leave.
            Stream file = OpenFile(deviceApplication, fileInfo.FileName, fileInfo.FileType);
            this.tracing?.LeaveService(file);

            return file;
        }

        /// <summary>
        /// Copies every file of one area from the source archive to the target, then carries over
        /// that file's supplement properties. Files in other areas and supplements of other files
        /// are not touched.
        /// </summary>
        public void CopyFiles(IDeviceApplication sourceDeviceApplication, IDeviceApplication targetDeviceApplication,
            FileType fileType)
        {
            this.tracing?.EnterService(sourceDeviceApplication, targetDeviceApplication, fileType);

            if (sourceDeviceApplication == null)
            {
                throw new ArgumentNullException(nameof(sourceDeviceApplication));
            }

            if (targetDeviceApplication == null)
            {
                throw new ArgumentNullException(nameof(targetDeviceApplication));
            }

            Model.DeviceApplication applicationFileSource = (sourceDeviceApplication as Model.DeviceApplication);
            if (applicationFileSource == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(sourceDeviceApplication));
            }

            Model.DeviceApplication application = (targetDeviceApplication as Model.DeviceApplication);
            if (application == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(targetDeviceApplication));
            }

            FileArea area = GetFileArea(fileType);

            foreach (string fileName in applicationFileSource.Lda.GetFileNames(area))
            {
                applicationFileSource.Lda.CopyFile(application.Lda, fileName, area);
                // Must follow CopyFile for each name so the target's supplement is updated for a
                // file that now exists there.
                CopySupplementProperties(applicationFileSource.Lda, application.Lda, fileName, area);
            }

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Copies each program description property of the source archive into the given parameter
        /// set through the parameter-set builder. When the source has no program description,
        /// nothing is added.
        /// </summary>
        public void CopyProgramDescription(IDeviceApplication sourceDeviceApplication, IParameterset parameterset)
        {
            this.tracing?.EnterService(sourceDeviceApplication, parameterset);

            if (sourceDeviceApplication == null)
            {
                throw new ArgumentNullException(nameof(sourceDeviceApplication));
            }

            Model.DeviceApplication applicationFileSource = (sourceDeviceApplication as Model.DeviceApplication);
            if (!(sourceDeviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(sourceDeviceApplication));
            }

            LDA sourceLDA = applicationFileSource.Lda;
            if (sourceLDA.LDAXml.Description.Program != null)
                foreach (LDAProperty programDescriptionProperty in sourceLDA.LDAXml.Description.Program.Properties)
                    ParametersetBuilder.AddProgramDescriptionProperty(parameterset, programDescriptionProperty.Name, programDescriptionProperty.Value);

            this.tracing?.LeaveService();
        }

        #endregion

        #region Supplements

        /// <summary>
        /// Stores one named string on the supplement of a file, creating the supplement and then
        /// the property when they do not exist yet. The archive written to is the one held by the
        /// file information, not a device application.
        /// </summary>
        public void SetSupplement(IFileInformation file, string name, string value)
        {
            this.tracing?.EnterService(file, name, value);

            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Model.FileInformation fileInfo = (file as Model.FileInformation);
            if (!(file is Model.FileInformation))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(file));
            }

            LDAArchive archive = fileInfo.Lda.LDAArchive;
            string fileName = fileInfo.FileName;
            FileType fileType = fileInfo.FileType;
            // Supplement paths are the area's folder name, a backslash and the file name. For a
            // file "a.pdf" this gives "<folder>\a.pdf", which is matched against existing
            // supplements without regard to case.
            string path = String.Format(CultureInfo.InvariantCulture, "{0}\\{1}", LDAPreview.GetFolderName(GetFileArea(fileType)), fileName);

            LDASupplement supplement = null;
            foreach (LDASupplement archiveSupplement in archive.Supplements)
            {
                if (String.Compare(archiveSupplement.Path, path, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    supplement = archiveSupplement;
                    break;
                }
            }

            if (supplement == null)
            {
                supplement = archive.CreateChild<LDASupplement>();
                // A new supplement gets its path from the file name and area, so the next call
                // with the same file finds it instead of adding a second one.
                supplement.SetPath(fileName, GetFileArea(fileType));
            }

            LDAProperty property = supplement.GetProperty(name);
            if (property == null)
            {
                property = supplement.CreateChild<LDAProperty>();
                property.Name = name;
            }

            // The value is not checked, so null is passed through to the property as given.
            property.Value = value;

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Reads a property of the first supplement whose path matches the file name.
        /// </summary>
        public string GetSupplement(IDeviceApplication deviceApplication, string fileName, string propertyName)
        {
            this.tracing?.EnterService(deviceApplication, fileName, propertyName);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);

            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            LDAArchive archive = application.Lda.LDAArchive;
            string value = string.Empty;
            foreach (LDASupplement supplement in archive.Supplements)
            {
                // This lookup matches the whole path or its last segment, since no area is given
                // here as SetSupplement has.
                // The first match wins, and an empty string is returned when nothing matches.
                if (supplement.Path.Equals(fileName, StringComparison.Ordinal) ||
                    supplement.Path.EndsWith("\\" + fileName, StringComparison.Ordinal))
                {
                    // When the matching supplement lacks the property, the result is whatever
                    // GetPropertyValue returns for a missing name, not necessarily the empty
                    // default.
                    value = supplement.GetPropertyValue(propertyName);
                    break;
                }
            }

            this.tracing?.LeaveService(value);

            return value;
        }

        #endregion

        #region Save

        /// <summary>
        /// Permanent save in the current archive format with no new identifier. Afterwards the
        /// model's File points to the target file.
        /// </summary>
        public void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData)
        {
            this.tracing?.EnterService(deviceApplication, file, modificationToolData);

            Save(deviceApplication, file, modificationToolData, false, null, false);

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Permanent save that can also change the archive format and, when tool data is given,
        /// assign a new archive identifier.
        /// </summary>
        public void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, 
            Version archiveFormat, bool createNewGuid = false)
        {
            this.tracing?.EnterService(deviceApplication, file, modificationToolData, archiveFormat, createNewGuid);

            Save(deviceApplication, file, modificationToolData, false, archiveFormat, createNewGuid);

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Writes to a new unique file in the system temporary directory and returns it. The
        /// model's File stays unchanged, so a later normal save still targets the earlier location.
        /// </summary>
        public FileInfo SaveTemporary(IDeviceApplication deviceApplication, ModificationToolData modificationToolData)
        {
            this.tracing?.EnterService(deviceApplication, modificationToolData);

            // A fresh GUID plus ".lda" keeps temporary files from overwriting each other.
            FileInfo file = new FileInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid() + ".lda"));
            Save(deviceApplication, file, modificationToolData, true, null, false);

            this.tracing?.LeaveService(file);

            return file;
        }

        /// <summary>
        /// Temporary save to a caller-chosen file; as with the other temporary save, the model's
        /// File is not updated.
        /// </summary>
        public void SaveTemporary(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, Version archiveFormat, bool createNewGuid = false)
        {
            this.tracing?.EnterService(deviceApplication, file, modificationToolData, archiveFormat, createNewGuid);

            Save(deviceApplication, file, modificationToolData, true, archiveFormat, createNewGuid);

            this.tracing?.LeaveService();
        }

        #endregion

        #region Communication

        /// <summary>
        /// Returns null when the archive has no communication path. A null argument fails the type
        /// check and raises ArgumentException rather than ArgumentNullException.
        /// </summary>
        public ConnectionInformation GetConnection(IDeviceApplication deviceApplication)
        {
            this.tracing?.EnterService(deviceApplication);

            ConnectionInformation connectionInformation = null;


            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            LDACommunicationPath communicationPath = application.Lda?.LDAXml?.Tooling?.CommunicationPath;
            if (communicationPath != null)
            {
                string userName = null;
                string password = null;
                // User name and password stay null when no authentication element exists. A stored
                // password is passed through Decrypt before it is handed out.
                if (communicationPath.Authentication != null)
                {
                    userName = communicationPath.Authentication.UserName;
                    password = Decrypt(communicationPath.Authentication.Password);
                }
                connectionInformation = new ConnectionInformation(communicationPath.Connection,
                    communicationPath.Channel,
                    userName,
                    password);
            }

            this.tracing?.LeaveService(connectionInformation);

            return connectionInformation;
        }

        /// <summary>
        /// Writes channel and connection IDs into the communication path. Credentials are stored
        /// when at least one of user name and password is non-empty, and any existing
        /// authentication is removed when both are empty. An archive without XML is left unchanged.
        /// </summary>
        public void SetConnection(IDeviceApplication deviceApplication, ConnectionInformation connection)
        {
            this.tracing?.EnterService(deviceApplication, connection);

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }
            LDAXml ldaXml = application.Lda?.LDAXml;
            if (ldaXml == null)
            {
                return;
            }

            // The tooling child is created when absent. The communication path is then taken from
            // ldaXml.Tooling or created under it.
            LDACommunicationPath communicationPath = (ldaXml.Tooling ?? ldaXml.CreateChild<LDATooling>())
                .CommunicationPath ?? ldaXml.Tooling.CreateChild<LDACommunicationPath>();
            communicationPath.Channel = connection.ChannelId;
            communicationPath.Connection = connection.ConnectionId;
            LDAAuthentication authentication = communicationPath.Authentication;
            if (!String.IsNullOrEmpty(connection.UserName) || !String.IsNullOrEmpty(connection.Password))
            {
                if (authentication == null)
                {
                    authentication = communicationPath.CreateChild<LDAAuthentication>();
                }
                authentication.UserName = connection.UserName;
                // Only the encrypted form of the password is written to the archive; GetConnection
                // reverses it with Decrypt.
                authentication.Password = Encrypt(connection.Password);
            }
            else if (authentication != null)
            {
                communicationPath.RemoveChild(authentication);
            }

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Removes the whole communication path, including any authentication, when one exists. An
        /// archive without XML or without tooling is left as it is.
        /// </summary>
        public void RemoveConnection(IDeviceApplication deviceApplication)
        {
            this.tracing?.EnterService(deviceApplication);

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (!(deviceApplication is Model.DeviceApplication))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }
            LDAXml ldaXml = application.Lda?.LDAXml;
            if (ldaXml == null)
            {
                return;
            }

            if (ldaXml.Tooling?.CommunicationPath != null)
            {
                ldaXml.Tooling.RemoveChild(ldaXml.Tooling.CommunicationPath);
            }

            this.tracing?.LeaveService();
        }

        #endregion

        #region PasswordEncryption

        /// <summary>
        /// A new provider is made per call; Encrypt and Decrypt share no state beyond what the
        /// provider itself holds.
        /// </summary>
        public string Encrypt(string value)
        {
            PasswordProvider provider = new PasswordProvider();
            return provider.Encrypt(value);
        }

        public string Decrypt(string value)
        {
            PasswordProvider provider = new PasswordProvider();
            return provider.Decrypt(value);
        }

        #endregion

        #region Delete

        /// <summary>
        /// Removes a whole area from the archive. Any exception from the deletion is caught and
        /// discarded, so the call returns normally either way.
        /// </summary>
        public void DeleteFiles(IDeviceApplication deviceApplication, FileType fileType)
        {
            this.tracing?.EnterService(deviceApplication, fileType);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (application == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            var fileArea = GetFileArea(fileType);

            try
            {
                application.Lda?.DeleteArea(fileArea);
            }
            catch
            {
            }

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Deletes the files of one area whose names match at least one of the regular expressions.
        /// With null or empty patterns, or no archive, nothing is deleted.
        /// </summary>
        public void DeleteFiles(IDeviceApplication deviceApplication, FileType fileType, IList<string> patterns)
        {
            this.tracing?.EnterService(deviceApplication, fileType);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }

            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (application == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }
        
            if (patterns != null && 0 < patterns.Count && application.Lda != null)
            {
                try
                {
                    var fileArea = GetFileArea(fileType);
                    var fileNames = application.Lda?.GetFileNames(fileArea);
                    if (fileNames != null)
                    {
                        var regexes = new List<Regex>();
                        foreach (var pattern in patterns)
                        {
                            // Patterns are compiled as given, so they match anywhere in the name
                            // unless anchored, and case matters. For example "\.pdf$" selects
                            // "manual.pdf" but not "manual.PDF".
                            var regex = new Regex(pattern);
                            regexes.Add(regex);
                        }
                        var list = new List<string>();
                        foreach (string fileName in fileNames)
                        {
                            foreach (var regex in regexes)
                            {
                                if (regex.IsMatch(fileName))
                                {
                                    list.Add(fileName);
                                    // Stopping at the first matching pattern adds each file name
                                    // to the list at most once.
                                    break;
                                }
                            }
                        }
                        // All selected names are deleted in one call after the scan, so the name
                        // sequence is not changed while it is still being read.
                        application.Lda?.DeleteFiles(fileArea, list);
                    }
                }
                catch
                {
                }
            }

            this.tracing?.LeaveService();
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Shared by every save overload. The order is: check the arguments, stamp tool data, set
        /// the format, sort parameter values, embed the loader configuration, write the file, then
        /// record the target file when the save is not temporary.
        /// </summary>
        private void Save(IDeviceApplication deviceApplication, FileInfo file,
            ModificationToolData modificationToolData, bool saveTemporary, Version archiveFormat, bool newGuid = false)
        {
            tracing?.EnterMethod(deviceApplication, file, modificationToolData, saveTemporary, archiveFormat, newGuid);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException(nameof(deviceApplication));
            }
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            Model.DeviceApplication application = (deviceApplication as Model.DeviceApplication);
            if (application == null)
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));
            }

            LDA lda = application.Lda;

            // Without tool data, no creation or modification information is written and no new
            // identifier is assigned, even when newGuid is true.
            if (modificationToolData != null)
            {
                // A newly created archive gets its creation tool, version and, if non-empty, text
                // in both the archive and the XML document information. No versions are bumped in
                // this branch.
                if (application.Created)
                {
                    lda.LDAArchive.ArchiveInformation.Creation.Tool = modificationToolData.ToolName;
                    lda.LDAArchive.ArchiveInformation.Creation.ToolVersion = modificationToolData.ToolVersion.ToString();
                    if (!String.IsNullOrEmpty(modificationToolData.ToolInformation))
                    {
                        lda.LDAArchive.ArchiveInformation.Creation.Text = modificationToolData.ToolInformation;
                    }

                    if (lda.LDAXml != null)
                    {
                        lda.LDAXml.DocumentInformation.Creation.Tool = modificationToolData.ToolName;
                        lda.LDAXml.DocumentInformation.Creation.ToolVersion = modificationToolData.ToolVersion.ToString();
                        if (!String.IsNullOrEmpty(modificationToolData.ToolInformation))
                        {
                            lda.LDAXml.DocumentInformation.Creation.Text = modificationToolData.ToolInformation;
                        }
                    }
                }
                else
                {
                    // An existing archive instead gets a new modification record with the local
                    // time in the sortable pattern (no offset), the current OS user name and the
                    // tool data.
                    LDADocumentModification archiveModification = lda.LDAArchive.ArchiveInformation.CreateChild<LDADocumentModification>("Modification");
                    archiveModification.DateTime = DateTime.Now.ToString(new DateTimeFormatInfo().SortableDateTimePattern, CultureSettings.InvariantSettings);
                    archiveModification.Author = System.Environment.UserName;
                    SetModificationData(archiveModification, modificationToolData);

                    var archiveVersion = lda.LDAArchive.ArchiveInformation.ArchiveVersion;
                    lda.LDAArchive.ArchiveInformation.ArchiveVersion = new Version(archiveVersion.Major, archiveVersion.Minor, archiveVersion.Build, archiveVersion.Revision + 1);

                    LDADocumentModification ldaDocumentIModification = lda.LDAXml.DocumentInformation.CreateChild<LDADocumentModification>("Modification");
                    ldaDocumentIModification.DateTime = DateTime.Now.ToString(new DateTimeFormatInfo().SortableDateTimePattern, CultureSettings.InvariantSettings);
                    ldaDocumentIModification.Author = System.Environment.UserName;
                    SetModificationData(ldaDocumentIModification, modificationToolData);

                    var xmlVersion = lda.LDAXml.DocumentInformation.DocumentVersion;
                    lda.LDAXml.DocumentInformation.DocumentVersion = new Version(xmlVersion.Major, xmlVersion.Minor, xmlVersion.Build, xmlVersion.Revision + 1);
                }
                if (newGuid)
                {
                    // Inside the tool-data block, so a new identifier is given only on saves that
                    // also record tool data.
                    lda.LDAArchive.UniqueIdentifierGuid = Guid.NewGuid();
                }
            }

            if (archiveFormat != null)
            {
                // Applied whether or not tool data was given; a null format keeps the archive's
                // current format.
                application.Lda.LDAArchive.ArchiveInformation.ArchiveFormat = archiveFormat;
            }

            // Parameter values are put in order before every save, so the written XML has its
            // child elements sorted.
            application.Lda?.LDAXml?.ParameterValues?.SortChildElements();

            if (application.LoaderConfiguration != null)
            {
                // Writing the configuration before lda.Save places the serialized configuration
                // file in the General area of the saved archive on every save.
                WriteToDeviceApplication(application.LoaderConfiguration, application);
            }

            lda.Save(file);

            if (!saveTemporary)
            {
                // Only permanent saves move the model to the new file, so temporary copies do not
                // change where the application is considered stored.
                application.File = file;
            }

            tracing?.LeaveMethod();
        }

        /// <summary>
        /// Does nothing for null tool data. Unlike the creation branch, Cdata is set even when
        /// ToolInformation is null or empty.
        /// </summary>
        private static void SetModificationData(LDADocumentModification ldaDocumentIModification,
            ModificationToolData toolData)
        {
            if (toolData == null)
            {
                return;
            }

            ldaDocumentIModification.Tool = toolData.ToolName;
            ldaDocumentIModification.ToolVersion = toolData.ToolVersion.ToString();
            ldaDocumentIModification.Cdata = toolData.ToolInformation;
        }

        /// <summary>
        /// Finds the source supplement whose path is the area folder plus the file name, compared
        /// without regard to case. Each of its properties is written to the target through
        /// UpdateSupplement.
        /// </summary>
        private static void CopySupplementProperties(LDA source, LDA target, string fileName, FileArea fileArea)
        {
            foreach (LDASupplement supplement in source.LDAArchive.Supplements)
            {
                // The path depends only on the area and file name, so it is the same in every
                // iteration; for example "<folder>\report.txt".
                string path = String.Format(CultureSettings.InvariantSettings, "{0}\\{1}",
                    LDAPreview.GetFolderName(fileArea), fileName);
                if (supplement.Path.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (LDAProperty property in supplement.Properties)
                    {
                        target.LDAArchive.UpdateSupplement(fileName, fileArea, property.Name, property.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the configuration through the builder and stores it as a General file. When
        /// the builder returns null, nothing is added and any copy already in the archive stays as
        /// it is.
        /// </summary>
        private void WriteToDeviceApplication(ILoaderConfiguration loaderConfigurationFile, IDeviceApplication deviceApplicationFile)
        {
            var buffer = LoaderConfigurationFileBuilder.ToArray(
                loaderConfigurationFile as Model.LoaderConfiguration);
            if (buffer != null)
            {
                AddFile(deviceApplicationFile, buffer, FileType.General, LoaderConfigurationFileName);
            }
        }

        /// <summary>
        /// One-to-one map from the public FileType to the archive's FileArea. Any value not listed,
        /// including future additions, falls to FileArea.None.
        /// </summary>
        private static FileArea GetFileArea(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.General:
                    return FileArea.General;
                case FileType.Parametersets:
                    return FileArea.Parameterset;
                case FileType.Documentation:
                    return FileArea.Documents;
                case FileType.Modules:
                    return FileArea.Modules;
                case FileType.LoadFile:
                    return FileArea.Load;
                case FileType.SafetyFile:
                    return FileArea.Safety;
                case FileType.DescriptionFile:
                    return FileArea.Description;
                case FileType.IoLinkFile:
                    return FileArea.IoLink;
                case FileType.CopyOfSafetyApplicationFile:
                    return FileArea.CopyOfSafetyFileArea;
                case FileType.IoLinkProcessDataFile:
                    return FileArea.IoLinkProcessDataArea;
                case FileType.HistoryFile:
                    return FileArea.HistoryFileArea;
                case FileType.ArchiveComment:
                    return FileArea.ArchiveCommentArea;
                default:
                    return FileArea.None;
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
