using System.Collections.Generic;

namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    using Lanrovel.Engineering.Compression.FileSystem.File;
    using Lanrovel.Engineering.Compression.FileSystem.Folder;
    using Lanrovel.Model.Device;

    /// <summary>
    /// The interface for all kinds of data file types.
    /// </summary>
    public interface IApplicationDataFile
    {
        /// <summary>
        /// The application data file.
        /// </summary>
        string FullFileName
        {
            get;
        }

        /// <summary>
        /// Defines the kind of application data file.
        /// </summary>
        ApplicationDataType DataType
        {
            get;
        }

        /// <summary>
        /// Gets a collection of file data types which are needed to get loaded for this application data file.
        /// </summary>
        IReadOnlyCollection<string> ApplicationDataFiles
        {
            // These are names of data types, distinct from the file contents in
            // ApplicationDataAbstractFiles.
            get;
        }

        /// <summary>
        /// Gets a the <see cref="AbstractFile"/> of the application file content.
        /// </summary>
        IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
        {
            get;
        }

        /// <summary>
        /// Gets a the <see cref="AbstractFile"/> of the I/O link file content.
        /// </summary>
        IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles
        {
            get;
        }

        /// <summary>
        /// Gets a the <see cref="AbstractFile"/> of the safety file content.
        /// </summary>
        IDictionary<AbstractFile, string> SafetyDataAbstractFiles
        {
            // Each safety file is mapped to a string that goes with it.
            get;
        }

        /// <summary>
        /// Gets the number of appearance for this app data type in a <see cref="IApplicationDataSet"/>
        /// </summary>
        int NumberOfAppearance
        {
            get;
        }

        /// <summary>
        /// Determines the number of allowed occurrences of multiple application data files in one set.
        /// </summary>
        /// <param name="applicationDataFiles">The <see cref="IApplicationDataSet"/> wherein the number of
        /// multiple occurrences of knowing one.</param>
        /// <returns>The number of allowed occurrences of an application data file type.</returns>
        IResult<int> Addable(IApplicationDataSet applicationDataFiles);

        /// <summary>
        /// Does something change#
        /// </summary>
        /// <param name="applicationDataFiles"></param>
        /// <returns></returns>
        bool SomethingAddable(IApplicationDataSet applicationDataFiles);

        /// <summary>
        /// Gets a <see cref="IApplicationFileDisplayData"/> collection, <see cref="IApplicationDataFile"/> type specific.
        /// </summary>
        IReadOnlyCollection<IApplicationFileDisplayData> FileInfo
        {
            // ApplicationDataType.GetSingleApplicationDataIndexValue searches this collection by
            // DataIndex and returns the first match.
            get;
        }

        /// <summary>
        /// Gets a <see cref="IApplicationFileDisplayData.DataText"/> with the given <see cref="ApplicationDataIndex"/>, <see cref="IApplicationDataFile"/> type specific.
        /// </summary>
        /// <param name="index">The <see cref="ApplicationDataIndex"/> index.</param>
        /// <returns>A <see cref="IApplicationFileDisplayData.DataText"/> string.</returns>
        string GetDataText(ApplicationDataIndex index);

        /// <summary>
        /// Flag that indicates a successful file check of the given file type.
        /// </summary>
        bool FileState
        {
            get;
        }

        /// <summary>
        /// Error index of the file check process.
        /// </summary>
        int FileStateErrorIndex
        {
            get;
        }

        /// <summary>
        /// Determines if the file has a current password dependency
        /// = is only of use in the current power cycle
        /// </summary>
        bool HasPassword
        {
            get;
        }

        /// <summary>
        /// Password used for file encoding.
        /// </summary>
        string Password
        {
            get;
        }

        /// <summary>
        /// Determines if the file including the path/name string											
        /// </summary>
        bool RequiresLoaderPassword
        {
            get;
        }

        /// <summary>
        /// Determines if the LDA is a safety archiv containing a soc file
        /// </summary>
        bool LdaHasSocSafetyData
        {
            get;
        }

        /// <summary>
        /// Determines if safety files in the sda-Archive are present.
        /// </summary>
        bool SafetyFilesConfigured
        {
            get;
        }

        /// <summary>
        /// Determines if the loader has a File password
        /// The state is depending on the value of the password.
        /// A null pointer as password string indicates a reset of the password
        /// => HasLoaderPassword == false
        /// </summary>
        bool HasLoaderPassword
        {
            // This follows LoaderPassword: a null password means reset, and this is then false.
            get;
        }

        /// <summary>
        /// Password used for file encoding.
        /// </summary>
        byte[] LoaderPassword
        {
            get;
        }

        /// <summary>
        /// Returns a flag if the file cant be loaded due to version incompatibilities
        /// </summary>
        VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload
        {
            get;
        }


        /// <summary>
        /// Delivers the folder instance, which the instance of IApplicationDataFile has instantiated.
        /// </summary>
        DiskFolder TemporaryFolder
        {
            get;
        }

        /// <summary>
        /// Delivers a string, which contains the file folder structure and the encoding of the files contained.
        /// </summary>
        string LdaEncodedType
        {
            get;
        }

        /// <summary>
        /// Set this property to store reloaded LFL application data in the internal cache.
        /// </summary>
        /// <param name="readFilesNow">[OPTIONAL] - Indicates whether the application should be read -> Lazy loading.</param>
        void ActivateFileCaching(bool readFilesNow = false);
    }

    /// <summary>
    /// The interface for bin file type.
    /// </summary>
    public interface IApplicationDataFileBin : IApplicationDataFile
    {
        /// <summary>
        /// Makes from a given application data file ´.lfl, .lc9, .lc7' a bin-embedded one.
        /// </summary>
        /// <param name="applicationDataFileName">The file name to embed.</param>
        /// <param name="resultFileName">The file name to store the result in.</param>
        /// <returns>The bin file name with the embedded application data file on success, otherwise the flag ERROR_FILE_NOT_FOUND.</returns>
        /// <remarks>Uses the DiskNameFactory parts to get the Application PartitionTable; using FileNameFactory.FilePath, plus FileNamefactory.Part(29).Value should result in *.bin + *.lfl.
        /// </remarks>
        string AddApplicationDataToBin(string applicationDataFileName, string resultFileName);

        /// <summary>
        /// Gets the <see cref="IDeviceDescription"/>.
        /// </summary>
        IDeviceDescription DeviceDescription
        {
            get;
        }

        /// <summary>
        /// Sets the base <see cref="IDevice"/> for the given application data file, containing a valid <see cref="IDeviceDescription"/>.
        /// </summary>
        /// <param name="device">The given <see cref="IDevice"/> to be set.</param>
        /// <returns>True on success, otherwise false.</returns>
        bool SetBaseDeviceDescription(IDevice device);

        /// <summary>
        /// Gets a <see cref="Contracts.Model.ITargetInfo"/>, containing:
        /// - Header from components\internals\application_presenter\include\application_data.h
        /// - content of fwname 
        /// </summary>
        ITargetInfo TargetInfo
        {
            get;
        }
    }

    /// <summary>
    /// The interface for GDC file type.
    /// </summary>
    public interface IApplicationDataFileGdc : IApplicationDataFile
    {
        /// <summary>
        /// Datasource for the GDC File. This can either be the Engineer (Starter) or the DriveManager and their EQ versions.
        /// </summary>
        GdcDataSource Source
        {
            get;
        }

        /// <summary>
        /// GDC Files can include an indication if they should be loaded with standard settings or not.
        /// The field contains information if that is true.
        /// </summary>
        bool? LoadLanrovelDefault
        {
            // Null means the file gives no indication either way. This is different from false.
            get;
        }
    }

    /// <summary>
    /// The interface for marking <see cref="IApplicationDataFile"/> file parameters which may changed before downloading or working with.
    /// </summary>
    public interface IApplicationDataParameterChangeable
    {
        /// <summary>
        /// Gets a value which contains the possible changeable parameters.
        /// </summary>
        ParameterChangeTypes ParameterChangeable
        {
            get;
        }

        /// <summary>
        /// Determines if the user has the possibility to exclude communication parameters from download.
        /// </summary>
        bool HasExcludeCommunicationParameter
        {
            get;
        }

        /// <summary>
        /// Determines if the user has the possibility to exclude motor parameters from download.
        /// </summary>
        bool HasExcludeMotorParameter
        {
            get;
        }

        /// <summary>
        /// Determines if the communication parameters will be excluded from download or not.
        /// </summary>
        bool ExcludeCommunicationParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Determines if the motor parameters will be excluded from download or not.
        /// </summary>
        bool ExcludeMotorParameter
        {
            get;
            set;
        }
    }
}
