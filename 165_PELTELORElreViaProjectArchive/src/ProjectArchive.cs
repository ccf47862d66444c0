using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// Result of prompting user if an existing file or a project item should be overwritten.
    /// </summary>
    public enum PromptOverwriteResult
    {
        /// <summary>
        /// The file/item should be overwritten.
        /// </summary>
        [ReleasedEnumMember]
        Yes,

        /// <summary>
        /// The file/item should not be overwritten.
        /// </summary>
        [ReleasedEnumMember]
        No,

        /// <summary>
        /// Cancel the complete extraction.
        /// </summary>
        [ReleasedEnumMember]
        Cancel,

        /// <summary>
        /// The file/item and all that follow should be overwritten.
        /// </summary>
        ApplyToAll,

        /// <summary>
        /// The names the style archive category (668) uses: Overwrite is Yes; Abort stops the complete extraction.
        /// </summary>
        Overwrite = Yes,
        Abort,
    }

    /// <summary>
    /// Result of prompting user after an error has occurred while extracting a project archive.
    /// </summary>
    public enum PromptErrorResult
    {
        /// <summary>
        /// Continue pretending as if nothing would have happened at all.
        /// </summary>
        [ReleasedEnumMember]
        OK,
        
        /// <summary>
        /// Cancel the complete extraction.
        /// </summary>
        [ReleasedEnumMember]
        Cancel,
    }

    /// <summary>
    /// This is the base contract for creating and extracting project archives. Later capabilities
    /// are added as the numbered derived interfaces IProjectArchiveService2 to
    /// IProjectArchiveService5, and members here are never changed. Callers should cast to the
    /// highest level they need, and fall back to this one when the cast fails. Creation runs in
    /// three steps: SelectArchiveContentsToSave, then CreateArchiveFile with its out values.
    /// Extraction runs LoadArchiveFile, then SelectArchiveContentsToExtract, then
    /// ExtractArchiveFile. The items passed to extraction must come from the earlier load and
    /// select calls on the same archive. The example opens the archive stream separately for
    /// loading and for extracting, so an implementation need not assume that one stream stays open
    /// across calls. The dialog methods return DialogResult.Cancel to stop the sequence, and in
    /// that case their out values should not be used.
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveService
    {
        /// <summary>
        /// Lets the user select the contents of a project archive file, and select a path for the archive file.
        /// The information obtained in this function can be used as input to the functions <see cref="IProjectArchiveService.CreateArchiveFile(int,bool,IEnumerable{IProjectArchiveItem},IEnumerable{string},string,Stream)"/>
        /// and <see cref="IProjectArchiveService2.CreateCompactPlcArchiveFile"/>.
        /// </summary>
        /// <remarks>
        /// Some settings e.g. if mails should be sent after creating a project archive are stored locally for the session.
        /// In clients where the user explicitly triggers the creation of a project archive it may be appropriate to ignore the
        /// settings stored for the session and use some default behaviour.
        /// </remarks>
        /// <param name="owner">Owner for a modal dialog.</param>
        /// <param name="nProjectHandle">Project for which a project archive file should be created.</param>
        /// <param name="persistenceGuid">A guid used to store information about the user's selection
        /// in the project archive selection dialog.
        /// </param>
        /// <param name="bIncludeProjectFile">Whether the project file should be included in the project archive.
        /// Returns <c>true</c> if the document of the project has unsaved changes.</param>
        /// <param name="items">Content items the user selected for inclusion in the project archive.</param>
        /// <param name="additionalFiles"> Additional files the user selected for inclusion in the project archive.</param>
        /// <param name="stComment">Comment entered by the user.</param>
        /// <param name="stArchiveFileName">The file name to use for creating the project archive, as selected by the user.
        /// The returned file name is typically automatically derived from the project name, but the user may change it.
        /// </param>
        /// <param name="bSendMail">Whether mails should be sent by client after creation of the archive file.
        /// Creating mails is a feature that is provided by <see cref="IProjectArchivingUtilities"/>,
        /// use them as needed.
        /// </param>
        /// <returns>The result from the project archive selection dialog. Return <see cref="DialogResult.Cancel"/>
        /// in order to prevent further actions.
        /// </returns>
        DialogResult SelectArchiveContentsToSave(IWin32Window owner, int nProjectHandle, Guid persistenceGuid, out bool bIncludeProjectFile, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment, out string stArchiveFileName, out bool bSendMail);

        /// <summary>
        /// Creates a project archive file with the selection of contents given as input in <c>items</c>.
        /// </summary>
        /// <param name="nProjectHandle">Project for which a project archive file should be created.</param>
        /// <param name="bIncludeProjectFile">Whether the project file should be included in the project archive.</param>
        /// <param name="items">Content items the user selected for inclusion in the project archive.</param>
        /// <param name="additionalFiles">Additional files from other product parts. </param>
        /// <param name="stComment">Comment to include in the project archive file.</param>
        /// <param name="archiveStream">Stream that receives the project archive file.</param>
        /// <returns>Whether the project archive file was successfully created.</returns>
        bool CreateArchiveFile(int nProjectHandle, bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, Stream archiveStream);

        /// <summary>
        /// Loads meta data from a project archive file.
        /// </summary>
        /// <param name="archiveStream">Stream of a project archive file to extract.</param>
        /// <param name="stProjectName">The name of the project contained in the archive, or <c>null</c>.</param>
        /// <param name="items">The project items contained in the archive.</param>
        /// <param name="additionalFiles">Exported files that are not project items without a device. </param>
        /// <param name="stComment">The comment stored in the project archive, or <c>null</c>.</param>
        void LoadArchiveFile(Stream archiveStream, out string stProjectName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment);

        /// <summary>
        /// Let's the user select the contents to extract from the project archive.
        /// </summary>
        /// <example>
        /// Example code sequence:
        /// <code>
        /// string stProjectName;
        /// IEnumerable&lt;IProjectArchiveItem&gt; items;
        /// IEnumerable&lt;string&gt; additionalFiles;
        /// string stComment;
        /// using (Stream archiveStream = new FileStream(stFilePath, FileMode.Open, FileAccess.Read))
        /// {
        ///     projectArchiveService.LoadArchiveFile(archiveStream, out stProjectName, out items, out additionalFiles, out stComment);
        /// }
        /// if (stProjectName != null || items != null || stComment != null || additionalFiles != null)
        /// {
        ///     string stProjectFilePathToExtract;
        ///     IEnumerable&lt;IProjectArchiveItem&gt; itemsToExtract;
        ///     IDictionary&lt;string, string&gt; additionalFilesToExtract;
        ///
        ///     if (projectArchiveService.SelectArchiveContentsToExtract(this, stProjectName, items, additionalFiles, stComment, out stProjectFilePathToExtract, out itemsToExtract, out additionalFilesToExtract) == DialogResult.OK)
        ///     {
        ///         using (Stream archiveStream = new FileStream(stFilePath, FileMode.Open, FileAccess.Read))
        ///         {
        ///             projectArchiveService.ExtractArchiveFile(archiveStream, stProjectFilePathToExtract, itemsToExtract, additionalFilesToExtract, this);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <param name="owner">Owner for a modal dialog.</param>
        /// <param name="stProjectName">Name of the project contained in the archive, or <c>null</c>.</param>
        /// <param name="items">The project items contained in the archive.</param>
        /// <param name="additionalFiles">Exported files that are not project items with a device. </param>
        /// <param name="stComment">The comment stored in the project archive, or <c>null</c>.</param>
        /// <param name="stProjectFilePathToExtract">Path to extract the project to, selected by the user.
        /// Returns <c>null</c> if the project file should not be extracted from the archive.
        /// Normally all projects have to go to a separate directory during the extraction process.
        /// </param>
        /// <param name="itemsToExtract">Project links selected by the user.</param>
        /// <param name="additionalFilesToExtract">Additional files selected by the user, key: path in the archive, item: file path to export to.</param>
        /// <returns>The result from the project archive selection dialog. Return <see cref="DialogResult.Cancel"/>
        /// in order to prevent further actions.
        /// </returns>
        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract);

        /// <summary>
        /// Extracts a project archive file to the project file and project links, according to the selection of project links given as input in <c>items</c>.
        /// The objects in <c>items</c> shall have been obtained from the previously called <see cref="IProjectArchiveService.LoadArchiveFile(Stream,out string,out IEnumerable{IProjectArchiveItem},out IEnumerable{string},out string)"/>
        /// and <see cref="IProjectArchiveService.SelectArchiveContentsToExtract(IWin32Window,string,IEnumerable{IProjectArchiveItem},IEnumerable{string},string,out string,out IEnumerable{IProjectArchiveItem},out IDictionary{string,string})"/> functions.
        /// </summary>
        /// <param name="archiveStream">Stream of a project archive file to extract.</param>
        /// <param name="stProjectFilePath">Project file to extract the project archive to.
        /// Use <c>null</c> if the project file should not be extracted from the archive.</param>
        /// <param name="items">Project links to the device contained in the project archive.</param>
        /// <param name="additionalFiles">Additional files selected by the user, key: path in the archive, item: file path to export to.</param>
        /// <param name="notifyHandler">Object the code in this function can call to get notifications of the extracting process. This object has to stay alive
        /// for the whole duration of the call to this function.
        /// Notifications are callbacks e.g. to prompt the user for confirmation of tasks.
        /// The code in this function ensures that the notifyHandler is only used during the run of the function.</param>
        /// <returns>Whether the project file and project links were successfully extracted from the archive file.</returns>
        bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler);
    }

    /// <summary>
    /// 2nd patch level of the interface  <see cref="IProjectArchiveService"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveService2 : IProjectArchiveService
    {
        /// <summary>
        /// Creates a compact PLC archive file with the selection of contents given as input in <c>items</c>.
        /// This archive file is intended to be used for sending the selected PLC to the supplier.
        /// It provides support for eliminating the objects in <c>objectsToRemoveList</c> from the PLC tree.
        /// </summary>
        /// 
        /// <param name="nProjectHandle">Project for which a project archive file should be created.</param>
        /// <param name="guidPlcToArchive">Guid of device which will be the pertinent device of the project archive to be created (selected PLC).</param>
        /// <param name="objectsToRemoveList">Object list containing the objects to be eliminated from the PLC tree in the compact archive.</param>
        /// <param name="bIncludeProjectFile">Whether the project file should be included in the project archive.</param>
        /// <param name="items">Content items the user selected for inclusion in the project archive.</param>
        /// <param name="stComment">Comment to include in the project archive file.</param>
        /// <param name="archiveStream">Stream that receives the project archive file.</param>
        /// <returns>Whether the project archive file was successfully created.</returns>
        bool CreateCompactPlcArchiveFile(int nProjectHandle, Guid guidPlcToArchive, List<Guid> objectsToRemoveList,
                                         bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, string stComment, Stream archiveStream);
    }

    /// <summary>
    /// 3rd patch level of the interface  <see cref="IProjectArchiveService"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveService3 : IProjectArchiveService2
    {
        /// <summary>
        /// Let's the user select the contents to extract from the project archive.
        /// </summary>
        /// <param name="owner">Owner for a modal dialog.</param>
        /// <param name="stProjectName">Name of the project contained in the archive, or <c>null</c>.</param>
        /// <param name="items">The project items contained in the archive.</param>
        /// <param name="additionalFiles">Exported files that are not project items with a device. </param>
        /// <param name="stComment">The comment stored in the project archive, or <c>null</c>.</param>
        /// <param name="stProjectFilePathToExtract">Path to extract the project to, selected by the user.
        /// Returns <c>null</c> if the project file should not be extracted from the archive.
        /// Normally all projects have to go to a separate directory during the extraction process.
        /// </param>
        /// <param name="stDeviceRepositoryPath">Optional path to the device repository for the extracted project.</param>
        /// <param name="stLibraryRepositoryPath">Optional path to the library repository for the extracted project.</param>
        /// <param name="itemsToExtract">Project links selected by the user.</param>
        /// <param name="additionalFilesToExtract">Additional files selected by the user, key: path in the archive, item: file path to export to.</param>
        /// <returns>The result from the project archive selection dialog. Return <see cref="DialogResult.Cancel"/>
        /// in order to prevent further actions.
        /// </returns>
        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, 
                                                    string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, 
                                                    out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract,
                                                    out IDictionary<string, string> additionalFilesToExtract);

        /// <summary>
        /// Extracts a project archive file to the project file and project links, according to the selection of project links given as input in <c>items</c>.
        /// The objects in <c>items</c> shall have been obtained from the previously called <see cref="IProjectArchiveService.LoadArchiveFile(Stream,out string,out IEnumerable{IProjectArchiveItem},out IEnumerable{string},out string)"/>
        /// and <see cref="IProjectArchiveService3.SelectArchiveContentsToExtract(IWin32Window,string,IEnumerable{IProjectArchiveItem},IEnumerable{string},string,out string,out string,out string,out IEnumerable{IProjectArchiveItem},out IDictionary{string,string})"/> functions.
        /// </summary>
        /// <param name="archiveStream">Stream of a project archive file to extract.</param>
        /// <param name="stProjectFilePath">Project file to extract the project archive to.
        /// Use <c>null</c> if the project file should not be extracted from the archive.</param>
        /// <param name="stDeviceRepositoryPath">Optional path to the device repository for the extracted project.</param>
        /// <param name="stLibraryRepositoryPath">Optional path to the library repository for the extracted project.</param>
        /// <param name="items">Project links to the device contained in the project archive.</param>
        /// <param name="additionalFiles">Additional files selected by the user, key: path in the archive, item: file path to export to.</param>
        /// <param name="notifyHandler">Object the code in this function can call to get notifications of the extracting process. This object has to stay alive
        /// for the whole duration of the call to this function.
        /// Notifications are callbacks e.g. to prompt the user for confirmation of tasks.
        /// The code in this function ensures that the notifyHandler is only used during the run of the function.</param>
        /// <returns>Whether the project file and project links were successfully extracted from the archive file.</returns>
        bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, 
                                IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler);
    }

    /// <summary>
    /// 4th patch level of the interface  <see cref="IProjectArchiveService"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveService4 : IProjectArchiveService3
    {
        /// <summary>
        /// Gets access to the data of a project item in the project archive.
        /// The returned stream has to be disposed by the caller.
        /// </summary>
        /// <param name="item">A project items contained in the project archive. (This item is obtained e.g. by <see cref="IProjectArchiveService.LoadArchiveFile"/>)</param>
        /// <param name="archiveStream">Stream of a project archive file to extract.</param>
        /// <param name="dataStream">Access to the stream of binary data.</param>
        void GetArchiveItemContent(IProjectArchiveItem item, Stream archiveStream, out Stream dataStream);
    }

    /// <summary>
    /// 5th patch level of the interface  <see cref="IProjectArchiveService"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveService5 : IProjectArchiveService4
    {
        /// <summary>
        /// Let's the user select the contents to extract from the project archive.
        /// </summary>
        /// <param name="owner">Owner for a modal dialog.</param>
        /// <param name="archiveFile">File path of the project archive.</param>
        /// <param name="stProjectName">Name of the project contained in the archive, or <c>null</c>.</param>
        /// <param name="items">The project items contained in the archive.</param>
        /// <param name="additionalFiles">Exported files that are not project items with a device. </param>
        /// <param name="stComment">The comment stored in the project archive, or <c>null</c>.</param>
        /// <param name="stProjectFilePathToExtract">Path to extract the project to, selected by the user.
        /// Returns <c>null</c> if the project file should not be extracted from the archive.
        /// Normally all projects have to go to a separate directory during the extraction process.
        /// </param>
        /// <param name="stDeviceRepositoryPath">Optional path to the device repository for the extracted project.</param>
        /// <param name="stLibraryRepositoryPath">Optional path to the library repository for the extracted project.</param>
        /// <param name="itemsToExtract">Project links selected by the user.</param>
        /// <param name="additionalFilesToExtract">Additional files selected by the user, key: path in the archive, item: file path to export to.</param>
        /// <returns>The result from the project archive selection dialog. Return <see cref="DialogResult.Cancel"/>
        /// in order to prevent further actions.
        /// </returns>
        DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string archiveFile, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles,
                                                    string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath,
                                                    out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract,
                                                    out IDictionary<string, string> additionalFilesToExtract);
    }

    /// <summary>
    /// This is the callback object supplied to extraction. It is used only while ExtractArchiveFile
    /// runs, so it must not be stored for use afterwards. The prompts return enum values instead of
    /// throwing. Cancel from either prompt ends the whole extraction, No skips a single file or
    /// item, and OK after an error continues as if it had not happened. Extended behaviour lives in
    /// IExtractProjectArchiveNotifyHandler2 and IExtractProjectArchiveNotifyHandler3. A caller
    /// holding only this base type must type-check before using the category announcements or the
    /// absolute-path prompt.
    /// </summary>
    [ReleasedInterface]
    public interface IExtractProjectArchiveNotifyHandler
    {
        /// <summary>
        /// Called to prompt the user for a file or project item which exists already and can be overwritten.
        /// </summary>
        /// <param name="stItemOrFile">A string representation of the item, or a file name.</param>
        /// <param name="stAdditionalText">Optional additional text to be shown when asking the user
        /// whether to overwrite the item.</param>
        PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText);

        /// <summary>
        /// Called in case of an error, to decide how to continue with the extraction process.
        /// </summary>
        /// <param name="stItemOrFile">A string representation of the item, or a file name.</param>
        /// <param name="stReason">Reason for the error.</param>
        /// <returns>How to continue the extracting process.</returns>
        PromptErrorResult PromptError(string stItemOrFile, string stReason);
    }

    /// <summary>
    /// 2nd patch level of the interface <see cref="IExtractProjectArchiveNotifyHandler"/>
    /// </summary>
    [ReleasedInterface]
    public interface IExtractProjectArchiveNotifyHandler2 : IExtractProjectArchiveNotifyHandler
    {
        /// <summary>
        /// Called to announce the beginning of the extraction of the project archive items
        /// of a specific category.
        /// </summary>
        /// <param name="pac">A project archive item category.</param>
        void SetCurrentCategory(IProjectArchiveCategory pac);

        /// <summary>
        /// Called to announce the beginning of the extraction of the project file.
        /// </summary>
        void SetProjectAsCurrentCategory();

        /// <summary>
        /// Called to announce the beginning of the extraction of the additional files.
        /// </summary>
        void SetAdditionalFilesAsCurrentCategory();

        /// <summary>
        /// Called to announce the end of the extraction of project archive items.
        /// </summary>
        void Finish();
    }

    /// <summary>
    /// 3rd patch level of the interface <see cref="IExtractProjectArchiveNotifyHandler"/>
    /// </summary>
    [ReleasedInterface]
    public interface IExtractProjectArchiveNotifyHandler3 : IExtractProjectArchiveNotifyHandler2
    {
        /// <summary>
        /// Called to prompt the user for an absolute folder path or file before extracting a project/library/repository from an archive.
        /// </summary>
        /// <param name="stFile">An absolute folder path or file</param>
        /// <returns>How to continue the extracting process.</returns>
        PromptOverwriteResult PromptAbsolutePath(string stFile);
    }

    /// <summary>
    /// A category of a project archive.
    /// It can be used to extend a project archive,
    /// e.g. with particular features relevant for some part of the
    /// products connected with the product that this interface is part of.
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveCategory
    {
        /// <summary>
        /// Gets the name of the project archive content category.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a description for the project archive content category.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Whether the project archive category should be selected by default.
        /// </summary>
        bool SelectByDefault { get; }

        /// <summary>
        /// Returns the archive item identifiers for a project
        /// that are used by this category.
        /// </summary>
        /// <param name="nProjectHandle">Project for which an archive item identifier should be obtained.</param>
        /// <returns>Enumerable of archive item identifiers.</returns>
        IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

        /// <summary>
        /// Returns a human understandable debug/display name for a project archive item by Id
        /// of this category.
        /// </summary>
        /// <param name="stArchiveItemId">The archive item identifier.</param>
        /// <returns>A string with information about a project archive item.</returns>
        string GetArchiveItemDisplayName(string stArchiveItemId);

        /// <summary>
        /// Saves the content of a project archive item, which is required to be added to a project archive,
        /// obtained with a specific archive item identifier for a project.
        /// </summary>
        /// <param name="nProjectHandle">Project which contains the archive item to be stored in a project archive.</param>
        /// <param name="stArchiveItemId">Identification of the item in the project.</param>
        /// <param name="stream">Stream that receives the data of the project archive item.</param>
        void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream);

        /// <summary>
        /// Extracts the content, obtained in a specific archive item identifier,
        /// of a project archive item that has been obtained from an archive.
        /// </summary>
        /// <param name="stProjectFilePath">The project file path for which the archive item should be extracted.</param>
        /// <param name="stArchiveItemId">The identifier for the project archive item (which is to be extracted from the archive file) in the project.</param>
        /// <param name="stream">The stream that represents the data of the project archive item.</param>
        /// <param name="notifyHandler">Object in charge of notifications to the user, in this case: prompts to overwrite files.</param>
        bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        /// <summary>
        /// Overrides the default behaviour on saving the project archive to specifically save
        /// the project archive items at the end, e.g. store temporary files to the project archive.
        /// </summary>
        /// <param name="stProjectFilePath">The project file path for which the Project Archive should be generated.</param>
        /// <param name="stArchiveItemIds">The archive item identifiers of the project archive items</param>
        void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds);
    }

    /// <summary>
    /// 2nd patch level of the interface <see cref="IProjectArchiveCategory"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveCategory2 : IProjectArchiveCategory
    {
        /// <summary>
        /// Extracts the content of a project archive item into a project using information about
        /// the device repository name and the library repository name with which this project has been created.
        /// </summary>
        /// <param name="stProjectFilePath">The project file path for which the archive item should be extracted.</param>
        /// <param name="stDeviceRepositoryPath">Path to device repository with which the project has been created.</param>
        /// <param name="stLibraryRepositoryPath">Path to library repository with which the project has been created.</param>
        /// <param name="stArchiveItemId">The identifier for the project archive item (which is to be extracted from the archive file) in the project.</param>
        /// <param name="stream">The stream that represents the data of the project archive item.</param>
        /// <param name="notifyHandler">Object in charge of notifications to the user, in this case: prompts to overwrite files.</param>
        bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        /// <summary>
        /// Overrides the default behaviour on saving the project archive to specifically save the project archive items at the end,
        /// e.g. store temporary files to the project archive, and allows to use information about
        /// the device repository name and the library repository name with which this project has been created.
        /// </summary>
        /// <param name="stProjectFilePath">The project file path for which the Project Archive should be generated.</param>
        /// <param name="stDeviceRepositoryPath">Path to device repository with which the project has been created.</param>
        /// <param name="stLibraryRepositoryPath">Path to library repository with which the project has been created.</param>
        /// <param name="stArchiveItemIds">The archive item identifiers for the project archive items</param>
        void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds);
    }

    /// <summary>
    /// 3rd patch level of the interface <see cref="IProjectArchiveCategory"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveCategory3 : IProjectArchiveCategory2
    {
        /// <summary>
        /// Determines whether the project archive item is selected by default.
        /// </summary>
        /// <param name="archiveItemId">The identifier for the project archive item in the project</param>
        /// <param name="saveArchive">Determines whether items are for saving or for extracting</param>
        /// <returns><c>true</c> if the project archive item has to be selected by default</returns>
        bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive);

        /// <summary>
        /// Called when the selection state of a project archive item is about to change.
        /// Enables the project archive category to prevent the operation, e.g. because
        /// the corresponding item type can't handle archiving.
        /// </summary>
        /// <param name="archiveItemId">The identifier for the project archive item in the project</param>
        /// <param name="selecting">The new selection state of the project archive item, i.e. if the item is about to be selected/deselected.</param>
        /// <param name="saveArchive">Determines whether items are for saving or for extracting</param>
        /// <returns>Whether the operation is allowed (<c>true</c>), or not (<c>false</c>).</returns>
        bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive);

        /// <summary>
        /// Called after the selection state of a project archive item has changed already.
        /// Can be used to implicitly select/deselect other items, the project archive category.
        /// </summary>
        /// <param name="archiveItemId">The identifier for the project archive item in the project</param>
        /// <param name="selected">The new selection state of the project archive item in the project, i.e. if it is selected/deselected.</param>
        /// <param name="saveArchive">Determines whether items are for saving or for extracting</param>
        void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive);
    }

    /// <summary>
    /// 4th patch level of the interface <see cref="IProjectArchiveCategory"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveCategory4 : IProjectArchiveCategory3
    {
        /// <summary>
        /// Gets the required user attention notification for this project archive item.
        /// </summary>
        /// <param name="archiveItemId">The identifier for the project archive item in the project</param>
        /// <param name="selected">The new selection state of the project archive item i.e. if it is selected/deselected.</param>
        /// <param name="saveArchive">Determines whether items are for saving or for extracting</param>
        /// <returns>The required user attention notification as string, or null if no user attention is required.</returns>
        string GetRequiredUserAttention(string archiveItemId, bool selected, bool saveArchive);
    }

    /// <summary>
    /// An item in a project archive.
    /// A project item is used to manage a supplemental file respective a file link to a project within an archive.
    /// </summary>
    /// <remarks>An object of this interface doesn't carry the name of content itself.</remarks>
    [ReleasedInterface]
    public interface IProjectArchiveItem
    {
        /// <summary>
        /// Gets the project archive category to which this item belongs to.
        /// </summary>
        IProjectArchiveCategory Category { get; }

        /// <summary>
        /// Gets the identifier of this <see cref="IProjectArchiveItem"/> within a project archive category.
        /// </summary>
        string Id { get; }
    }

    /// <summary>
    /// 2nd patch level of the interface  <see cref="IProjectArchiveEventProvider"/>
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveEventProvider2 : IProjectArchiveEventProvider
    {
        /// <summary>
        /// Event that is fired in order to inform clients about the result of the creation of a project archive.
        /// </summary>
        event EventHandler<ProjectArchiveCreatedEventArgs> ProjectArchiveCreated;
    }

    /// <summary>
    /// Provides events regarding the events of a <see cref="IProjectArchiveService"/> implementation.
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveEventProvider
    {
        /// <summary>
        /// Event that is fired when a project archive has been extracted successfully
        /// (in order to notify other clients so that they know what was extracted, and/or can open the extracted project).
        /// </summary>
        event EventHandler<ProjectArchiveExtractedEventArgs> ProjectArchiveExtracted;
    }

    /// <summary>
    /// Status of the creation of a project archive.
    /// </summary>
    public enum ProjectArchiveCreationStatus
    {
        /// <summary>
        /// The archive was created completely. Under this status Exception is normally left null by
        /// the default argument of ProjectArchiveCreatedEventArgs. Member order fixes the
        /// underlying values: Succeeded is 0, Failed is 1 and Canceled is 2. The members carry the
        /// released marker, so reordering or inserting members would change the numbers already
        /// used by compiled clients.
        /// </summary>
        [ReleasedEnumMember]
        Succeeded,
        /// <summary>
        /// Creation stopped because of an error. The event args may carry the causing exception,
        /// but the constructor does not require one, so a Failed event can still have a null
        /// Exception.
        /// </summary>
        [ReleasedEnumMember]
        Failed,
        /// <summary>
        /// Creation was stopped on request rather than by an error. This is kept separate from
        /// Failed so that subscribers can tell a user cancellation apart from a fault. The
        /// underlying value is 2, so new members must be appended after it to keep existing values
        /// stable.
        /// </summary>
        [ReleasedEnumMember]
        Canceled
    }
    /// <summary>
    /// Event args that used when project archive creation process occured
    /// </summary>
    [ReleasedClass]
    public class ProjectArchiveCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// The exception defaults to null, so a Succeeded or Canceled result can be raised with the
        /// status alone. Nothing here ties the status to the exception. A Failed status may arrive
        /// without an exception, and a non-null exception may come with any status. Subscribers
        /// should branch on Status and treat Exception only as optional detail.
        /// </summary>
        public ProjectArchiveCreatedEventArgs(ProjectArchiveCreationStatus status, Exception ex = null)
        {
            // Status is a get-only auto-property, so it can be assigned only in this constructor.
            // That keeps the reported result fixed for every subscriber of ProjectArchiveCreated.
            Status = status;
            // The exception object is stored as passed, without wrapping it or capturing it anew.
            // Its stack trace and inner exceptions are the ones the raiser supplied. It is null
            // whenever the caller did not provide one.
            Exception = ex;
        }

        /// <summary>
        ///   Process status for project archive creation
        /// </summary>
        public ProjectArchiveCreationStatus Status { get; }

        /// <summary>
        /// Exception if there is an error happened during the process
        /// </summary>
        public Exception Exception { get; }
    }

    /// <summary>
    /// Event args that are used while extracting a project archive e.g to transport information about
    /// the extraction.
    /// </summary>
    [ReleasedClass]
    public class ProjectArchiveExtractedEventArgs : EventArgs
    {
        /// <summary>
        /// The archive file comes first and the project file second, and both are plain strings.
        /// Swapping them at a call site still compiles. A swap is caught only when the value in the
        /// archive position is null or empty.
        /// </summary>
        public ProjectArchiveExtractedEventArgs(string archiveFile, string projectFile)
        {
            // Both a null and an empty archive path are rejected here, and both raise
            // ArgumentNullException with the parameter name "archiveFile". Callers that catch
            // ArgumentException to handle an empty path will still catch this, because
            // ArgumentNullException derives from it. A handler of ProjectArchiveExtracted can
            // therefore rely on ArchiveFile never being null or empty. A whitespace-only path such
            // as "   " still passes this check, because only null and length zero are tested.
            if (String.IsNullOrEmpty(archiveFile)) throw new ArgumentNullException("archiveFile");
            // The value is stored as given, with no normalization or existence check. Whatever
            // path form the raiser passes, relative or absolute, reaches subscribers unchanged.
            // Both properties are get-only and set once here, so the args object cannot change
            // while it is passed between several handlers.
            ArchiveFile = archiveFile;
            // The project file is not checked and may be null. Per the property documentation,
            // null means only items and additional files were extracted, not the project file.
            // This matches passing null as stProjectFilePath to ExtractArchiveFile. Subscribers
            // must test for null before opening or combining this path.
            ProjectFile = projectFile;
        }

        /// <summary>
        /// File that was extracted.
        /// </summary>
        public string ArchiveFile { get; }

        /// <summary>
        /// Name of a project file that was extracted from the given archive file, or <c>null</c> if only items were extracted.
        /// </summary>
        public string ProjectFile { get; }
    }
}
