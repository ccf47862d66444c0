/*
 * Manages the primary project's file lifecycle: creating, opening, converting, saving, saving
 * under another profile, auto-saving and closing, plus the open and save-as dialogs that feed
 * those steps. Creating and opening first call CloseProject, which asks views to commit pending
 * edits and prompts about unsaved work. The regular saves go through CreateBackupFile and then
 * RawProjectSave, which handles read-only files, incomplete library data and profile changes
 * before the project's own Save. Auto-save writes a sibling .autosave file that HandleAutoSaveFile
 * offers on the next open, and a successful save, a close or a project switch deletes it. The
 * static constructor hooks engine, compiler, online and login events on first use, and the only
 * shared mutable state is the compound-login flag and the auto-save reentrancy flag.
 */
using ELREVIA.InstallerIntegration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.FileCommands
{
    #region Class FileCommandHelper
    /// <summary>
    /// Provides a set of static methods for file related commands.
    /// </summary>
    internal abstract class FileCommandHelper
    {
        #region Constants
        /// <summary>The section of the OEM customization that the file commands read (the other parts read "FileCommands" too).</summary>
        public const string OEM_CUST_AREA = "FileCommands";
        /// <summary>
        /// The "project" option is read by GetEffectiveAtStartup and also serves as the default
        /// extension of the native open dialog.
        /// </summary>
        public const string CMDLINE_OPTION_PROJECT = "project";
        public const string CMDLINE_OPTION_PROJECTARCHIVE = "projectarchive";

        /// <summary>
        /// Key of the project-info value that decides whether the save-as dialog preselects the
        /// profile stored in the project instead of the first entry.
        /// </summary>
        private const string IsStorageFormatPinned_CONSTANT = "IsStorageFormatPinned";
        /// <summary>
        /// Type GUID whose owning plug-in version selects which installer profiles
        /// LoadInstallerProfiles requests.
        /// </summary>
        private const string GUID_FRAME = "F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6";
        /// <summary>
        /// Name of the auxiliary file entry in the primary project that holds the profile label
        /// from the last save-as dialog. DisplayStandardSaveFileAsDialog writes it and
        /// GetIndexFromSavedProfileAuxFile reads it.
        /// </summary>
        private const string AUX_FILE_SAVED_PROFILE_NAME = "SAVED_PROFILE_NAME";
        
        /// <summary>
        /// Key of the version constraint that SupportsNewStorageFormat looks up in a profile.
        /// </summary>
        private static readonly Guid GUID_OBJECTMANAGERPLUGIN = new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}");
        /// <summary>
        /// If an object of this type exists in a new project, NewProject selects the compiler
        /// version and stores the option data there.
        /// </summary>
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        /// <summary>
        /// Object type read by GetProjectInfoObject; its values drive the library-information check
        /// and the storage-format pin.
        /// </summary>
        internal static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        public static readonly Guid GUID_EXTRACTARCHIVECOMMAND = new Guid("{82CFEC92-88B8-4c43-803D-839D2905E589}");
        /// <summary>
        /// Command GUIDs run through the command manager: save-as when closing a write-protected
        /// project, and project information when library data is incomplete.
        /// </summary>
        public static readonly Guid GUID_FILESAVEASCOMMAND = new Guid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}");
        public static readonly Guid GUID_PROJECTINFOCOMMAND = new Guid("{4581A3AE-8888-4afa-8C65-4DB81CB66597}");

        /// <summary>
        /// The service is created on the first read of CustomInformationalProfileService, so it is
        /// built only when custom informational profiles are needed. Lazy's default mode makes that
        /// creation thread-safe.
        /// </summary>
        private static readonly Lazy<ICustomInformationalProfileService> cips = new Lazy<ICustomInformationalProfileService>(() => APEnvironment.CreateCustomInformationalProfileService());
        private static readonly Version V3_3_0_0 = new Version("3.3.0.0");
        #endregion

        #region static attributes

        /// <summary>
        /// Indicates wether logins are to be treated as a compound login
        /// </summary>
        private static bool _bInCompoundLogin = false;

        /// <summary>
        /// The flag indicates if we are in the middle of an auto save process.
        /// It's to prevent from possible endless recursive call of FileCommandHelper.AutoSaveProjec().
        /// </summary>
        private static bool s_bDuringAutoSave = false;
        #endregion

        #region DLL imports
        #region Constants
        /// <summary>
        /// Win32 open-dialog flag bits. OFN_READONLY is read back from Flags after the dialog to
        /// learn whether the user asked for read-only opening, and the other two make the dialog
        /// reject folders and files that do not exist.
        /// </summary>
        const int OFN_READONLY = 0x00000001;
        const int OFN_PATHMUSTEXIST = 0x00000800;
        const int OFN_FILEMUSTEXIST = 0x00001000;
        #endregion

        #region Classes
        /// <summary>
        /// Managed mirror of the Win32 OPENFILENAME structure. It is declared as a class so it is
        /// passed by reference, and sequential layout keeps the field order of the native struct;
        /// CharSet.Auto selects the wide-character form on current Windows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class OPENFILENAME
        {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public String lpstrFilter;
            public String lpstrCustomFilter;
            public int nMaxCustomFilter;
            public int nFilterIndex;
            /// <summary>
            /// Receives the chosen path. It must be pre-filled with nMaxFile characters so the
            /// dialog has room to write, and the marshaller copies the result back into it.
            /// </summary>
            public String lpstrFile;
            public int nMaxFile;
            public String lpstrFileTitle;
            public int nMaxFileTitle;
            public String lpstrInitialDir;
            public String lpstrTitle;
            public Int32 Flags;
            public UInt16 nFileOffset;
            public UInt16 nFileExtension;
            public String lpstrDefExt;
            public Int32 lCustData;
            public IntPtr lpfnHook;
            public IntPtr lpTemplateName;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The native dialog is called directly. The [In, Out] parameter makes the marshaller copy
        /// lpstrFile, Flags and nFilterIndex back after the call, and the function returns false
        /// when the user cancels or the dialog fails.
        /// </summary>
        [DllImport("comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetOpenFileName([In, Out] OPENFILENAME ofn);
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// True between a compound login's start event and its finish or abort event, as set by the
        /// handlers below.
        /// </summary>
        public static bool InCompoundLogin
        {
            get { return _bInCompoundLogin; }
        }

        /// <summary>
        /// The first read of this property constructs the lazily created service.
        /// </summary>
        public static ICustomInformationalProfileService CustomInformationalProfileService
        {
            get { return cips.Value; }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Runs once before the first use of any static member, so every entry point of this class
        /// has these subscriptions in place. The concurrent-use handler is attached only when the
        /// project collection implements IProjects5.
        /// </summary>
        static FileCommandHelper()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            if(APEnvironment.Engine.Projects is IProjects5 projects5)
                projects5.QueryProjectConcurrentlyUsed += OnQueryProjectConcurrentlyUsed;
            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += OnBeforeCompile;
            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;

            // The login wrapper only feeds the compound-login flag; the three handlers below are
            // its only consumers here.
            ILoginService2 loginService = APEnvironment.CreateLoginServiceWrapper();
            loginService.CompoundLoginStarted += CompoundLoginStarted;
            loginService.CompoundLoginAborted += CompoundLoginAborted;
            loginService.CompoundLoginFinished += CompoundLoginFinished;
        }

        /// <summary>
        /// A started compound login sets the flag, and both abort and finish clear it, so the flag
        /// does not stay set once the sequence ends either way.
        /// </summary>
        private static void CompoundLoginStarted(object sender, LoginServiceEventArgs e)
        {
            _bInCompoundLogin = true;
        }
        private static void CompoundLoginAborted(object sender, LoginServiceEventArgs e)
        {
            _bInCompoundLogin = false;
        }
       
        private static void CompoundLoginFinished(object sender, LoginServiceEventArgs e)
        {
            _bInCompoundLogin = false;
        }
        #endregion

        #region General project commands
        /// <summary>
        /// Returns true only when the new project was created and saved; every path that returns
        /// false closes the half-built project in finally. A null template creates an empty
        /// project, while a null name or location throws before anything else happens. Null
        /// versionUpdateFlags means a fixed default mask is used.
        /// </summary>
        public static bool NewProject(string stTemplate, string stProjectName, string stProjectLocation, VersionUpdateFlags? versionUpdateFlags)
        {
            if (stProjectName == null)
                throw new ArgumentNullException(nameof(stProjectName));

            if (stProjectLocation == null)
                throw new ArgumentNullException(nameof(stProjectLocation));

            // The current primary project must close first; a user cancel or a failed save there
            // aborts creation before anything is created.
            if (!CloseProject(true))
                return false;

            IProject project             = null;
            bool     bNewProjectCreated  = false;
            try
            {
                if (stTemplate == null)
                {
                    // dont create a project template --> start a empty project
                    project = APEnvironment.Engine.Projects.CreateProject(stProjectLocation, stProjectName, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
                    System.Diagnostics.Debug.Assert(project != null);

                    // If a file already exists at the new project's path, the user is asked
                    // whether to go on. Answering No returns false, and finally closes the project
                    // object that was just created.
                    if (AuthFile.Exists(project.Path))
                    {
                        string stMessage = Properties.Resources.ProjectAlreadyExists;
                        PromptResult result = APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No, "ProjectAlreadyExists");
                        if (result == PromptResult.No)
                            return false;
                    }
                }
                else
                {
                    // A non-null template name is resolved to a template that builds the project
                    // itself and may show its own UI.
                    ProjectTemplate template = ProjectTemplate.CreateProjectTemplate(stTemplate);
                    System.Diagnostics.Debug.Assert(template != null);

                    // returns null if the user canceled creation of the project
                    project = template.Execute(stProjectName, stProjectLocation);
                    // A null result means the user cancelled inside the template; no project
                    // exists, so finally has nothing to close.
                    if (project == null)
                    {
                        return false;
                    }
                }

                System.Diagnostics.Debug.Assert(project != null);

                IVersionCompatibilityManager2 versionCompManager = APEnvironment.VersionCompatibilityMgrOrNull;
                if (versionCompManager != null)
                {
                    // Caller flags are used with NotifyProjectIsUpdated added, so for example
                    // flags of None become just NotifyProjectIsUpdated.
                    if (versionUpdateFlags.HasValue)
                    {
                        versionUpdateFlags |= VersionUpdateFlags.NotifyProjectIsUpdated;
                        versionCompManager.SetVersionUpdateFlags(versionUpdateFlags.Value);
                    }
                    else
                    {
                        // Without caller flags a fixed mask is used: 0xfffe with bit 0x10 cleared,
                        // that is 0xfffe & ~0x10 = 0xffee.
                        VersionUpdateFlags updateFlags = (VersionUpdateFlags)0xfffe;
                        updateFlags &= ~(VersionUpdateFlags)0x10;
                        versionCompManager.SetVersionUpdateFlags(updateFlags);
                    }
                }

                // Projects that the object manager knows and that provide a language model get
                // their loading finished before the workspace is set up.
                foreach (IProject otherProject in APEnvironment.Engine.Projects.Projects)
                {
                    if(APEnvironment.ObjectMgr.ExistsProject(otherProject.Handle) && otherProject.HasAttribute(ProjectAttributes.ProvidesLanguageModel) )
                        APEnvironment.ObjectMgr.FinishLoadProject(otherProject.Handle);
                }

                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, GUID_WORKSPACEOBJECT))
                {
                    Version version = null;
                    // Picks the highest version from the filtered list, for example 3.5.1, 3.5.4
                    // and 3.4.9 give 3.5.4. With an empty list the version stays null and is
                    // passed on as null.
                    foreach (var item in APEnvironment.CompilerVersionMgr.AvailableCompilerVersionsOEMFilteredNotReplaced)
                    {
                        if (version == null || item > version)
                            version = item;
                    }
                    APEnvironment.CompilerVersionMgr.SetCompilerVersion(version);

                    // Each registered workspace setup provider gets the new project handle before
                    // the framework options are copied into the workspace.
                    foreach (var provider in APEnvironment.CreateNewProjectWorkspaceSetupProviders())
                        provider.PrepareWorkspaceObject(project.Handle);

                    IMetaObject workspaceObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, GUID_WORKSPACEOBJECT);
                    // The framework option tree is serialized into memory and stored as the
                    // workspace's option data, so the new project carries the current option
                    // settings. MemoryStream.ToArray still returns the bytes after Close.
                    MemoryStream stream = new MemoryStream();
                    APEnvironment.OptionStorage.Save(OptionRoot.Framework, stream);
                    stream.Close();

                    // The workspace is modified through the copy from GetObjectToModify and then
                    // written back with SetObject.
                    IWorkspaceObject workspace = (workspaceObject.Object as IWorkspaceObject);
                    System.Diagnostics.Debug.Assert(workspace != null);
                    workspace.OptionData = stream.ToArray();
                    APEnvironment.ObjectMgr.SetObject(workspaceObject, true);

                    // Forces a clean-all once the workspace and compiler version are set.
                    ClearLanguageModel();
                }

                // A new project is saved under the running environment's profile, without the
                // profile-difference or library-information checks. Only after a successful backup
                // and save is it added to the pick list and marked as created, which keeps finally
                // from closing it.
                if (CreateBackupFile(project.Path) &&
                    RawProjectSave(project, APEnvironment.Profile, APEnvironment.ProfileName, false, false))
                {
                    OptionsHelper.PickList.Add(project.Path, false);
                    bNewProjectCreated = true;
                    return true;
                }

                return false;
            }
            catch (SilentOperationCancelledException)
            {
                // A silent cancel returns false without a message, while any other exception is
                // reported with its text.
                return false;
            }
            catch (Exception ex)
            {
                string stMessage = String.Format(Properties.Resources.CreateProjectFailed, ex.Message);

                APEnvironment.MessageService.Error(stMessage, "CreateProjectFailed", ex);
                return false;
            }
            finally
            {
                // Closes the project object on every unsuccessful path, including a refused
                // overwrite and a failed save, so no half-created primary project stays open.
                if (!bNewProjectCreated && project != null)
                    project.Close();
            }
        }

        /// <summary>
        /// Runs clean-all with "--force" as a regular command when the command manager supports
        /// ICommandManager2. Otherwise it creates the command directly, and the null-conditional
        /// skips execution when no command is available.
        /// </summary>
        internal static void ClearLanguageModel()
        {
            if (APEnvironment.Engine.CommandManager is ICommandManager2 commandManager2)
            {
                commandManager2.ExecuteCommand(APEnvironment.CleanAllCommandTypeGuid, "--force");
            }
            else
            {
                IStandardCommand cleanAllCommand = APEnvironment.CreateCleanAllCommand();
                cleanAllCommand?.ExecuteBatch("--force");
            }
        }

        /// <summary>
        /// Opens stPath as the new primary project by one of three routes: Guid.Empty means a
        /// native project file, a known converter GUID imports it, and any other GUID is tried as
        /// an additional open-dialog filter. Returns false on cancel or on errors already shown to
        /// the user. File-access errors and user cancellation propagate to the caller.
        /// </summary>
        public static bool OpenProject(string stPath, bool readOnly, Guid converterOrFilterGuid)
        {
            if (!CloseProject(true))
                return false;

            try
            {
                IProject project = null;

                bool autoSaveFileUsed = false;
                bool openedByName = false;

                // Read-only opening adds the ReadOnly attribute to the two attributes that every
                // primary project gets.
                Guid[] attributes;
                if (readOnly)
                    attributes = new Guid[3] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly };
                else
                    attributes = new Guid[2] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel };

                if (converterOrFilterGuid == Guid.Empty)
                {
                    // May return the .autosave path instead of stPath, or null when the user
                    // cancels the backup dialog.
                    string stFileToOpen = HandleAutoSaveFile(stPath);
                    if (stFileToOpen != null)
                    {
                        project = APEnvironment.Engine.Projects.OpenProject(stFileToOpen, attributes);
                        // Remembers whether the auto-save copy was chosen, so the project can be
                        // marked dirty below.
                        autoSaveFileUsed = (stFileToOpen != stPath);
                        System.Diagnostics.Debug.Assert(project != null);
                        // Resetting Path to stPath makes a project loaded from the auto-save copy
                        // save back to the original file rather than to .autosave.
                        project.Path = stPath;
                        openedByName = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // For an import, the project gets a name next to the source with an extension
                    // chosen by the factory's project type. For example Old.pro becomes
                    // Old.project, Old.library or Old.~project.
                    IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(converterOrFilterGuid);

                    if (factory != null)
                    {
                        string stTempPath = stPath;
                        if (factory.ProjectType == ProjectType.PROJECT)
                            stTempPath = Path.ChangeExtension(stTempPath, ".project");
                        else if (factory.ProjectType == ProjectType.LIBRARY)
                            stTempPath = Path.ChangeExtension(stTempPath, ".library");
                        else
                            stTempPath = Path.ChangeExtension(stTempPath, ".~project");

                        project = APEnvironment.Engine.Projects.ImportProject(stPath, stTempPath, converterOrFilterGuid, attributes);
                    }
                    else
                    {
                        try
                        {
                            // try if it's an other supported file type
                            IAdditionalFileOpenDialogFilter filter = APEnvironment.CreateAdditionalFileOpenDialogFilter(converterOrFilterGuid);
                            // A filter without a converter opens the file itself, and the result
                            // is whatever project is primary afterwards. Any failure, including
                            // the lack of a primary project, returns false without a message.
                            filter.Open(stPath);
                            project = APEnvironment.Engine.Projects.PrimaryProject;

                            if (project == null)
                                return false;

                            // Read-only is applied afterwards here because the filter opened the
                            // project without the attribute list.
                            if (readOnly && project is IProject6 project6)
                                project6.SetReadOnlyAttribute();
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }

                System.Diagnostics.Debug.Assert(project != null);

                // A project restored from its auto-save copy is marked dirty, so the user is later
                // prompted to save it over the original.
                if (autoSaveFileUsed)
                {
                    project.SetDirty();
                }
                // Only native-file opens are added to the pick list; imported and filter-opened
                // files are not.
                if (openedByName)
                {
                    OptionsHelper.PickList.Add(stPath, readOnly);
                }

                return true;
            }
            catch (CancelledByUserException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // File-access failures such as locks, missing paths, denied access or a wrong
                // encryption password go back to the caller, which can handle them specially.
                if (ex is FileNotFoundException || ex is PathTooLongException || ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException || ex is NotSupportedException || ex is WrongEncryptionPasswordException || 
                    ex is System.IO.IOException)
                {
                    // e.g. for file locking by other application rethrow so that caller can do special handling
                    throw ex;
                }

                if (ex is ProjectSaveException)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ProjectSaveException");
                    return false;
                }

                // A dongle-protected project shows a dialog about the required encryption instead
                // of an error message.
                if (ex is DongleRequiredException dre)
                {
                    DongleRequiredDialog dialog = new DongleRequiredDialog();
                    dialog.Initialize(stPath, dre.DongleEncryption);
                    dialog.ShowDialog(APEnvironment.FrameForm);
                    return false;
                }

                if (ex is X509UsageException)
                {
                    APEnvironment.MessageService.Error(Properties.Resources.OpenProjectFailedSimple + Environment.NewLine + ex.Message, "OpenProjectFailed_X509UsageException");
                    return false;
                }

                // A concurrent-use refusal shows an error only if the concurrent-use prompt did
                // not already handle it.
                if(ex is ProjectConcurrentlyInUseException cex)
                {
                    if(!cex.Handled)
                        APEnvironment.MessageService.Error(ex.Message, "ProjectConcurrentlyInUse");
                    return false;
                }

                // Every remaining failure except a silent cancel shows the generic open-failed
                // message, and the result is false either way.
                if (!(ex is SilentOperationCancelledException))
                {
                    APEnvironment.MessageService.Error(Properties.Resources.OpenProjectFailed2, "OpenProjectFailed");
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the file to open. That is stPath when no auto-save copy exists or there is no
        /// frame to ask in, the .autosave path when the user picks the backup, stPath when they
        /// keep the original, and null when they cancel. The dialog shows the last-write times of
        /// both files for comparison.
        /// </summary>
        private static string HandleAutoSaveFile(string stPath)
        {
            string stAutoSavePath = GetAutoSaveFileName(stPath);

            if (AuthFile.Exists(stAutoSavePath) && APEnvironment.Engine.Frame != null)
            {
                string stFileName = Path.GetFileName(stPath);
                string stDirectory = Path.GetDirectoryName(stPath);

                DateTime sourceWriteTime = AuthFile.GetLastWriteTime(stPath);
                DateTime backupWriteTime = AuthFile.GetLastWriteTime(stAutoSavePath);

                AutoSaveBackupDialog dialog = new AutoSaveBackupDialog();
                dialog.Initialize(stFileName, stDirectory, sourceWriteTime, backupWriteTime);
                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    if (dialog.OpenBackup)
                        return stAutoSavePath;

                    return stPath;
                }

                return null;
            }

            return stPath;
        }

        /// <summary>
        /// Replaces the extension, so Plant.project maps to Plant.autosave in the same folder.
        /// </summary>
        private static string GetAutoSaveFileName(string stPath)
        {
            System.Diagnostics.Debug.Assert(stPath != null);
            return Path.ChangeExtension(stPath, ".autosave");
        }

        /// <summary>
        /// Deletes the auto-save copy of the given project path; it is called after successful
        /// saves and closes and on a project switch.
        /// </summary>
        private static void RemoveAutoSaveFile(string stPath)
        {
            string stAutoSavePath = GetAutoSaveFileName(stPath);
            AuthFile.Delete(stAutoSavePath);
        }

        /// <summary>
        /// Shows the conversion dialog and imports the old file under a new extension chosen by the
        /// factory's project type. Returns the new path, or null when the dialog is cancelled or
        /// the import is cancelled or fails; a partially failed conversion still returns the path
        /// after the error is shown. bPrimary decides whether the import becomes the primary,
        /// language-model-providing project.
        /// </summary>
        public static string ConvertOldProjectFormat(string stPath, bool bEnable23Device, bool bPrimary)
        {
            ConvertDialog convertDialog = new ConvertDialog();
            convertDialog.Initialize(stPath, bEnable23Device);
            if (convertDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                if (convertDialog.Convert)
                {
                    IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(convertDialog.FactoryGuid);
                    System.Diagnostics.Debug.Assert(factory != null);

                    string stNewPath = stPath;
                    if (factory.ProjectType == ProjectType.PROJECT)
                        stNewPath = Path.ChangeExtension(stNewPath, ".project");
                    else if (factory.ProjectType == ProjectType.LIBRARY)
                        stNewPath = Path.ChangeExtension(stNewPath, ".library");
                    else
                        stNewPath = Path.ChangeExtension(stNewPath, ".~project");

                    try
                    {
                        if (bPrimary)
                        {
                            APEnvironment.Engine.Projects.ImportProject(stPath, stNewPath, convertDialog.FactoryGuid, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
                        }
                        else
                        {
                            APEnvironment.Engine.Projects.ImportProject(stPath, stNewPath, convertDialog.FactoryGuid);
                        }

                        return stNewPath;
                    }
                    catch (SilentOperationCancelledException)
                    {
                        return null;
                    }
                    catch (Exception ex)
                    {
                        string stMessage;

                        // The message with a reason is used only when the exception carries
                        // non-empty text.
                        if (ex.Message != null && ex.Message.Length > 0)
                            stMessage = String.Format(Properties.Resources.ConvertProjectFailedWithReason, ex.Message);
                        else
                            stMessage = Properties.Resources.ConvertProjectFailed;

                        APEnvironment.MessageService.Error(stMessage, "ConvertOldProjectFormatError", ex);

                        if (ex is ProjectConversionFailedException conversionFailedException && conversionFailedException.Partially)
                            return stNewPath;

                        return null;
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error("Not implemented yet.", "NotImplementedYet");

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when there is no primary project or it closed, and false when the user
        /// cancels, a save fails or Close refuses. With bAllowCancel false the prompt offers only
        /// Yes and No, and GetDirtyState cannot report Cancelled.
        /// </summary>
        public static bool CloseProject(bool bAllowCancel)
        {
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject != null)
            {
                // Views are asked to commit pending edits before the dirty flag is read, so
                // uncommitted editor changes count as unsaved.
                DirtyState state = GetDirtyState(currentProject, true, bAllowCancel);
                if (state == DirtyState.Cancelled)
                {
                    return false;
                }

                if (state == DirtyState.Dirty)
                {
                    string stMessage = Properties.Resources.ProjectUnsavedChanges;
                    PromptChoice promptChoice = bAllowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo;
                    PromptResult result = APEnvironment.MessageService.Prompt(stMessage, promptChoice, PromptResult.Yes, "ProjectUnsavedChanges");
                    switch (result)
                    {
                        // No discards the changes and goes straight on to Close.
                        case PromptResult.No:
                            break;
                        case PromptResult.Yes:
                            IProject6 project6 = currentProject as IProject6;
                            // A write-protected project cannot be saved in place, so Yes runs the
                            // save-as command with generated batch arguments. Null arguments, a
                            // missing ICommandManager3 or any exception aborts the close.
                            if (project6 != null && project6.GetWriteProtectionMode() != ProjectWriteProtectionMode.None)
                            {
                                ICommandManager3 commandManager3 = APEnvironment.Engine.CommandManager as ICommandManager3;
                                if (commandManager3 == null)
                                {
                                    return false;
                                }

                                try
                                {
                                    string[] arguments = commandManager3.CreateStandardCommandBatchArguments(GUID_FILESAVEASCOMMAND, false);
                                    if (arguments == null)
                                    {
                                        return false;
                                    }
                                    commandManager3.ExecuteCommand(GUID_FILESAVEASCOMMAND, arguments);
                                }
                                catch (Exception ex)
                                {
                                    APEnvironment.MessageService.Error(ex.Message, "FileSaveAsError", ex);
                                    return false;
                                }

                            }
                            else
                            {
                                // Unprotected projects get the usual backup and full save; on
                                // success ExplicitlySaved is set when the project implements
                                // IProject5.
                                if (!CreateBackupFile(currentProject.Path) ||
                                    !RawProjectSave(currentProject, null, null, true, true))
                                {
                                    return false;
                                }
                                else
                                {
                                    IProject5 project5 = currentProject as IProject5;
                                    if (project5 != null)
                                        project5.ExplicitlySaved = true;
                                }
                            }
                            break;
                        // Cancel, or any other prompt result, keeps the project open.
                        default:
                            return false;
                    }
                }

                // The auto-save copy is deleted only after a successful close, so a refused close
                // keeps it for recovery.
                if (currentProject.Close())
                {
                    RemoveAutoSaveFile(currentProject.Path);
                    return true;
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>Saves the primary project under its own profile.</summary>
        public static bool SaveProject()
        {
            return SaveProject(null, null);
        }

        /// <summary>
        /// Saves the primary project with a backup, the profile-difference check and the
        /// library-information check; a null profile keeps the current one. Returns true with no
        /// primary project and true after a successful save, which also removes the auto-save copy.
        /// Returns false on cancel or on a reported error.
        /// </summary>
        public static bool SaveProject(Profile profile, string stProfileName)
        {
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject != null)
            {
                try
                {
                    if (CreateBackupFile(currentProject.Path) && RawProjectSave(currentProject, profile, stProfileName, true, true))
                    {
                        RemoveAutoSaveFile(currentProject.Path);
                        return true;
                    }

                    return false;
                }
                catch (SilentOperationCancelledException)
                {
                    return false;
                }
                catch (X509UsageException ex)
                {
                    // An X509UsageException is shown only as a warning, and the method still
                    // returns true.
                    string message = Properties.Resources.SaveProjectOkButSignatureFailed + Environment.NewLine + ex.Message;
                    APEnvironment.MessageService.Warning(message, "SaveProjectOkButSignatureFailed");
                    return true;
                }
                catch (Exception ex)
                {
                    string stMessage = String.Format(Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Core save used by the other save paths. It checks save permission first, then, when a UI
        /// frame exists, handles the read-only-file dialog and the library-information loop, and
        /// finally calls Save with or without a profile change. Returns false when permission is
        /// denied or the user cancels.
        /// </summary>
        private static bool RawProjectSave(IProject project, Profile profile, string stProfileName, bool bCheckDifferentProfile, bool checkSufficientLibraryInfo)
        {
            ICommandManager4 commandManager = APEnvironment.Engine.CommandManager as ICommandManager4;
            // A denied save permission stops the save without a message; without ICommandManager4
            // the check is skipped.
            if (commandManager != null && !commandManager.CheckPermission(FileSaveCommand.TypeGuid, false))
                return false;

            if (APEnvironment.Engine.Frame != null)
            {
                // Only an existing file with the ReadOnly attribute triggers the dialog; runs
                // without a frame skip all of this and go straight to Save.
                if (AuthFile.Exists(project.Path) && (AuthFile.GetAttributes(project.Path) & FileAttributes.ReadOnly) != 0)
                {
                    SaveOfReadOnlyFileDialog dialog = new SaveOfReadOnlyFileDialog();
                    dialog.Initialize(project.Path);

                    if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        if (dialog.Overwrite)
                        {
                            // Overwrite clears just the ReadOnly bit, keeps the other attributes,
                            // and continues with the normal save.
                            AuthFile.SetAttributes(project.Path, AuthFile.GetAttributes(project.Path) & ~FileAttributes.ReadOnly);
                        }
                        else
                        {
                            // save a copy of the read-only project

                            string stTitle = Properties.Resources.FileSaveTitle;
                            // Save-a-copy starts from the primary project's path. If the save-as
                            // dialog succeeds, the result of SaveProjectAs with the chosen profile
                            // becomes the result of this save.
                            string stPath = APEnvironment.Engine.Projects.PrimaryProject.Path;

                            if (DisplayStandardSaveFileAsDialog(stTitle, ref stPath, out stProfileName))
                            {
                                profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                                return SaveProjectAs(stPath, profile, stProfileName);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                // Traced: sufficient information or no ICommandManager2 leaves the loop at once.
                // Yes runs the project-information command, and because bAgain stays false the
                // check repeats. No sets bAgain and ends the loop, so the library is saved with
                // incomplete data. Cancel returns false.
                bool bAgain;
                do
                {
                    bAgain = false;
                    if ((!checkSufficientLibraryInfo) || HasSufficientLibraryInformation(project))
                        break;

                    if (!(APEnvironment.Engine.CommandManager is ICommandManager2 commandManager2))
                        break;

                    switch (APEnvironment.MessageService.Prompt(Properties.Resources.IncompleteLibraryInformation, PromptChoice.YesNoCancel, PromptResult.Yes, "IncompleteLibraryInformation"))
                    {
                        case PromptResult.Yes:
                            commandManager2.ExecuteCommand(GUID_PROJECTINFOCOMMAND, new string[0]);
                            break;
                        case PromptResult.No:
                            bAgain = true;
                            break;
                        default:
                        case PromptResult.Cancel:
                            return false;
                    }
                }
                while (!bAgain);
            }

            // A profile change applies only when checking is requested, the project implements
            // IProject4, and both the new and the old profile exist and differ; otherwise a plain
            // Save keeps the current profile.
            if (bCheckDifferentProfile && project is IProject4 project4)
            {
                project.GetProfile(out Profile oldProfile, out _);

                if (profile == null || oldProfile == null || profile.Equals(oldProfile))
                    return project.Save();

                return project4.Save(profile, stProfileName);
            }

            return project.Save();
        }

        /// <summary>
        /// Writes a dirty primary project to its .autosave sibling without backup or checks, then
        /// restores the real path. Returns true when nothing needs saving or an auto-save is
        /// already running.
        /// </summary>
        public static bool AutoSaveProject()
        {
            // Reentrancy guard: a call made while an auto-save runs returns at once instead of
            // starting another one.
            if (s_bDuringAutoSave)
                return true;

            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;

            // In case of the project is not dirty then no auto save is needed.
            if (currentProject != null && currentProject.Dirty)
            {
                string stPath = currentProject.Path;
                try
                {
                    s_bDuringAutoSave = true;

                    // The wait cursor appears only when a UI frame exists and is reset in finally.
                    if (APEnvironment.Engine.Frame != null)
                        APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;

                    // The path is swapped only for this save: RawProjectSave writes under the
                    // auto-save name, and finally restores the original.
                    currentProject.Path = GetAutoSaveFileName(currentProject.Path);
                    return RawProjectSave(currentProject, null, null,false, false);
                }
                catch (SilentOperationCancelledException)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    string stMessage = String.Format(Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    return false;
                }
                finally
                {
                    // Restores the path and marks the project dirty again on every outcome, so the
                    // auto-save never counts as a real save and the user is still asked to save
                    // later.
                    currentProject.Path = stPath;
                    currentProject.SetDirty();

                    if (APEnvironment.Engine.Frame != null)
                        APEnvironment.FrameForm.Cursor = Cursors.Default;

                    s_bDuringAutoSave = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves the primary project to stPath and saves it there; on failure or cancel, finally
        /// restores the old path. Returns true when there is no primary project.
        /// </summary>
        public static bool SaveProjectAs(string stPath, Profile profile, string stProfileName)
        {
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject != null)
            {
                string stOldPath = currentProject.Path;
                bool bSaveAsFailed = false;

                try
                {
                    currentProject.Path = stPath;

                    // The backup is taken of the target file when it already exists, not of the
                    // file at the old path.
                    bool bResult = CreateBackupFile(stPath) && RawProjectSave(currentProject, profile, stProfileName, true, true);

                    // The language model manager is told about the path change whether or not the
                    // save succeeded.
                    APEnvironment.LanguageModelMgr.OnSaveProjectAs(stOldPath, stPath);

                    if (bResult)
                    {
                        OptionsHelper.PickList.Add(stPath, false);
                        // Removes the auto-save file belonging to the new path; one beside the old
                        // path remains.
                        RemoveAutoSaveFile(stPath);
                        return true;
                    }
                    else
                    {
                        bSaveAsFailed = true;
                        return false;
                    }
                }
                catch (SilentOperationCancelledException)
                {
                    bSaveAsFailed = true;
                    return false;
                }
                catch (Exception ex)
                {
                    string stMessage = String.Format(Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    bSaveAsFailed = true;
                    return false;
                }
                finally
                {
                    if (bSaveAsFailed)
                    {
                        // saveas not ok: restore old filename
                        currentProject.Path = stOldPath;
                    }
                }
            }

            return true;
        }
        #endregion

        #region File dialogs
        /// <summary>
        /// Copies an existing project file to a .backup sibling when backups are enabled, for
        /// example Plant.project to Plant.backup. Returns true when no backup is needed or it was
        /// made, and false on cancel or a reported error, which stops the caller's save.
        /// </summary>
        private static bool CreateBackupFile(string stPath)
        {
            System.Diagnostics.Debug.Assert(stPath != null);

            try
            {
                // backups only if enabled, and only if the original file does exist
                if (OptionsHelper.CreateBackup && AuthFile.Exists(stPath))
                {
                    string stPathBack = Path.ChangeExtension(stPath, ".backup");
                    // An old backup is deleted first because Copy is called with overwrite false
                    // and would otherwise throw.
                    if (AuthFile.Exists(stPathBack))
                        AuthFile.Delete(stPathBack);
                    AuthFile.Copy(stPath, stPathBack, false);
                }

                return true;
            }
            catch (SilentOperationCancelledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                string stMessage = String.Format(Properties.Resources.BackupFileCreationFailed, ex.Message);
                APEnvironment.MessageService.Error(stMessage, "BackupFileCreationFailed", ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the native open dialog with project, optional library, additional-filter and
        /// converter entries. On OK it returns the file, the read-only choice and the GUID that
        /// OpenProject uses to pick its route, and a file it cannot map shows an error and returns
        /// false. On cancel all outputs get empty values.
        /// </summary>
        public static bool DisplayStandardOpenFileDialog(
                                string stTitle, out string stFileName,
                                out Guid converterFactoryOrFilterGuid, out bool readOnly)
        {
            FileOpenFilterCollection filters = new FileOpenFilterCollection();

            filters.AddProject();
            // Simplified library handling leaves out the separate library entry.
            if(!SimplifiedLibraryHandling)
                filters.AddLibrary();            

            foreach (IAdditionalFileOpenDialogFilter filter in APEnvironment.CreateAdditionalFileOpenDialogFilters())
            {
                filters.AddFilter(filter);
            }

            foreach (IProjectConverterFactory factory in APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories)
            {
                try
                {
                    // A converter that fails to produce a filter entry is left out of the list.
                    filters.AddConverter(factory);
                }
                catch
                {
                }
            }

            OPENFILENAME ofn = new OPENFILENAME();
            // The native API checks lStructSize, so it is computed from the marshalled layout.
            ofn.lStructSize = Marshal.SizeOf(ofn);
            ofn.hwndOwner = APEnvironment.FrameForm.Handle;
            ofn.lpstrFilter = filters.GetFilterText();
            // The last filter and folder are restored from options, and they are saved again only
            // after a successful, supported choice.
            ofn.nFilterIndex = OptionsHelper.OpenProjectFilterIndex;
            // A 4096-character buffer of nulls gives the dialog room for the path, and nMaxFile
            // states the same size.
            ofn.lpstrFile = new String('\0', 4096);
            ofn.nMaxFile = 4096;
            ofn.lpstrInitialDir = OptionsHelper.OpenProjectInitialDirectory;
            ofn.lpstrTitle = stTitle;
            ofn.Flags = OFN_PATHMUSTEXIST | OFN_FILEMUSTEXIST;
            ofn.lpstrDefExt = CMDLINE_OPTION_PROJECT;

            if (GetOpenFileName(ofn))
            {
                stFileName = ofn.lpstrFile;
                readOnly = ((ofn.Flags & OFN_READONLY) != 0);

                // nFilterIndex is 1-based and the collection is 0-based, hence the -1; for example
                // dialog index 3 looks up entry 2.
                if (!filters.GetConverterFactoryOrFilterGuid(stFileName, ofn.nFilterIndex - 1, out converterFactoryOrFilterGuid))
                {
                    APEnvironment.MessageService.Error(
                        Properties.Resources.UnsupportedFileType, "UnsupportedFileType");
                    return false;
                }

                OptionsHelper.OpenProjectFilterIndex = ofn.nFilterIndex;
                OptionsHelper.OpenProjectInitialDirectory = Path.GetDirectoryName(stFileName);

                return true;
            }
            else
            {
                stFileName = null;
                readOnly = false;
                converterFactoryOrFilterGuid = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Builds save-as filters for the running profile and every compatible installer, local,
        /// informational and custom profile, then shows the dialog. It records the chosen label in
        /// the project's auxiliary file and maps the chosen filter back to a profile name.
        /// profileNameList is filled in the same order as the filters are appended, which keeps
        /// filter positions and list indexes aligned.
        /// </summary>
        public static bool DisplayStandardSaveFileAsDialog(string stTitle, ref string stPath, out string stProfileName)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = Path.GetExtension(stPath);
            System.Text.StringBuilder sbFilters = new System.Text.StringBuilder(
                SimplifiedLibraryHandling ? Properties.Resources.FileSaveFilterSimple : Properties.Resources.FileSaveFilter);
            List<string> profileNameList = new List<string>();

            profileNameList.Add(APEnvironment.ProfileName);
            CollectInstallerProfiles(profileNameList, sbFilters, out IDictionary<string, string> profileToPath);
            CollectLocalProfiles(profileNameList, sbFilters);
            CollectLocalInformationalProfiles(profileNameList, sbFilters);
            CollectCustomInformationalProfiles(profileNameList, sbFilters);
            var isLibrary = string.Equals(dialog.DefaultExt, "library", StringComparison.OrdinalIgnoreCase); // because that's the extension set outside
            dialog.Filter = sbFilters.ToString();
            // Without a pinned format the first filter is preselected for projects and the second
            // for libraries.
            dialog.FilterIndex = (isLibrary ? 2 : 1);
            var storageFormatPinned = IsStorageFormatPinned();
            // A pinned storage format preselects the profile saved in the project instead.
            if (storageFormatPinned)
                dialog.FilterIndex = GetIndexFromSavedProfileAuxFile(profileNameList, isLibrary);
            dialog.Title = stTitle;
            dialog.FileName = Path.GetFileNameWithoutExtension(stPath);
            dialog.InitialDirectory = Path.GetDirectoryName(stPath);

            if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
            {
                stPath = null;
                stProfileName = null;
                return false;
            }

            stPath = dialog.FileName;
            // Recomputed from the chosen file name, case-sensitively, to decide which half of the
            // filter names to search.
            isLibrary = stPath.EndsWith("library");

            var memoryStream = new MemoryStream();
            var streamWriter = new StreamWriter(memoryStream);
            // The split alternates display names and patterns. The first Where keeps the names at
            // even positions, and the second keeps every other name: even positions for projects,
            // odd for libraries. For example names [P0, L0, P1, L1] give [P0, P1] for a project
            // and [L0, L1] for a library.
            var filters = dialog.Filter.Split('|');

            var searchPattern = filters
                .Where((x, i) => i % 2 == 0)                    // because the even entries are the names
                .Where((x, i) => i % 2 == (isLibrary ? 1 : 0)); // because project filters are even and libraries are odd

            string filterPattern;
            // Filter 1 or 2 maps to the first name, and any other filter to (FilterIndex - 1) / 2,
            // so index 5 selects position 2, the third name.
            if (dialog.FilterIndex is 1 or 2)
                filterPattern = searchPattern.ToList()[0];      // because the first occurance is the default version with magnitude -1
            else
                filterPattern = searchPattern.ToList()[(dialog.FilterIndex - 1) / 2];

            // Strips the "Project files (" or "Library files (" prefix and the closing
            // parenthesis, so "Project files (P1)" becomes "P1". GetIndexFromSavedProfileAuxFile
            // later looks up that text in the profile list.
            var selectedExtension = filterPattern.Replace("Library files (", "").Replace("Project files (", "");
            selectedExtension = selectedExtension.Substring(0, selectedExtension.Length - 1); // because of the closing bracket

            streamWriter.Write(selectedExtension);
            streamWriter.Flush();
            memoryStream.Position = 0;

            // The stream is rewound before it is stored so the entry is written from its start,
            // and the writer and stream are disposed only after PutAuxiliaryFileEntry has used
            // them.
            APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, AUX_FILE_SAVED_PROFILE_NAME, memoryStream);

            streamWriter.Dispose();
            memoryStream.Dispose();

            // Maps the filter index to the profile list. Normally there are two filters per
            // profile, so index 4 gives (4 - 1) / 2 = 1; with simplified handling there is one per
            // profile, so index 4 gives 3.
            stProfileName = (!SimplifiedLibraryHandling) ? profileNameList[(dialog.FilterIndex - 1) / 2] : profileNameList[dialog.FilterIndex - 1];

            // check if there is an install-description for this profile
            if (profileToPath.TryGetValue(stProfileName, out string path))
                stProfileName = path;

            return true;
        }

        /// <summary>
        /// Reads the pin flag from the primary project's info object and writes false into it first
        /// when the value is missing. Without an info object the format counts as unpinned.
        /// </summary>
        private static bool IsStorageFormatPinned()
        {
            IProjectInfoObject projectInfoObject = GetProjectInfoObject(APEnvironment.Engine.Projects.PrimaryProject);

            if (projectInfoObject != null)
            {
                var result = projectInfoObject.GetValue(IsStorageFormatPinned_CONSTANT);
                if (result == null)
                {
                    projectInfoObject.PutValue(IsStorageFormatPinned_CONSTANT, false);
                    result = false;
                }
                return (bool)result;
            }
            return false;
        }

        /// <summary>
        /// Turns a profile into a 1-based filter index: position × 2, then + 1, and + 1 more for
        /// libraries. A saved non-empty label overrides the current profile. For example, list [A,
        /// B, C] with saved "C" gives 2 × 2 = 4, then 5 for a project or 6 for a library.
        /// </summary>
        private static int GetIndexFromSavedProfileAuxFile(List<string> profileNameList, bool isLibrary)
        {
            APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out _, out string actualProfileName);

            int actualValue = profileNameList.IndexOf(actualProfileName) * 2;

            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, AUX_FILE_SAVED_PROFILE_NAME))
            {
                using (Stream stream = new MemoryStream())
                {
                    APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, AUX_FILE_SAVED_PROFILE_NAME, stream);

                    if (stream.Length > 0)
                    {
                        stream.Position = 0;

                        var file = new StreamReader(stream);

                        var text = file.ReadToEnd();
                        if (!string.IsNullOrEmpty(text))
                        {
                            // IndexOf gives -1 for an unknown label, which doubles to -2 and is
                            // clamped to 0 on the next line.
                            int valueSaved = profileNameList.IndexOf(text) * 2;

                            actualValue = (valueSaved > 0) ? valueSaved : 0;
                        }
                    }
                }
            }

            actualValue++;                          // because the first index of the dialog starts with 1
            if (isLibrary) 
                actualValue++;                      // because the odd entries of the dialog are the libraries
            return actualValue;
        }

        /// <summary>
        /// Each profile adds one formatted entry, separated from the earlier text by '|'; the
        /// compat resource differs between simplified and normal handling.
        /// </summary>
        private static void AppendFilter(string profileName, System.Text.StringBuilder sbFilters)
        {
            string baseFilter = SimplifiedLibraryHandling ? Properties.Resources.FileSaveFilterCompatSimple : Properties.Resources.FileSaveFilterCompat;

            sbFilters.Append("|");
            sbFilters.AppendFormat(baseFilter, profileName);
        }

        /// <summary>
        /// Custom informational profiles that are already listed or fail the compatibility check
        /// are skipped, and one that throws is skipped silently.
        /// </summary>
        private static void CollectCustomInformationalProfiles(List<string> profileNameList, System.Text.StringBuilder sbFilters)
        {
            foreach (string stProfile in CustomInformationalProfileService.ProfileNames)
            {
                try
                {
                    if (!profileNameList.Contains(stProfile) &&
                        ConsiderCompatibilityProfile(stProfile, true))
                    {
                        AppendFilter(stProfile, sbFilters);

                        // save profile path
                        profileNameList.Add(stProfile);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Informational profiles from the component manager follow the same pattern, and their
        /// lookup in ConsiderCompatibilityProfile falls back to the custom service.
        /// </summary>
        private static void CollectLocalInformationalProfiles(List<string> profileNameList, System.Text.StringBuilder sbFilters)
        {
            foreach (string stProfile in ComponentManager.Singleton.InformationalProfileList.GetProfiles())
            {
                try
                {
                    if (!profileNameList.Contains(stProfile) &&
                        ConsiderCompatibilityProfile(stProfile, true))
                    {
                        AppendFilter(stProfile, sbFilters);

                        // save profile path
                        profileNameList.Add(stProfile);
                    }
                }
                catch { }
            }
        }

        private static IEnumerable<IInstallationProfile> LoadInstallerProfiles()
        {
            if (APEnvironment.InstallerServiceOrNull == null
                || APEnvironment.InstallerServiceOrNull.InstallerVersion < new Version(1, 3, 0, 0)) // GetAllProfiles should be in 1.3.0
                return Enumerable.Empty<IInstallationProfile>();

            TypeInformation frame = APEnvironment.TryGetTypeInformation(new Guid(GUID_FRAME));
            // Profiles are requested for the plug-in version that owns the GUID_FRAME type, and
            // only when that owner is a plug-in component.
            if (frame.OwningComponent is OwningPlugInComponent owningComp)
                return APEnvironment.InstallerServiceOrNull.GetAllProfiles(owningComp.PlugInName.Version);
            else
                return Enumerable.Empty<IInstallationProfile>();
        }

        /// <summary>
        /// profileToPath maps each installer label to its profile path, and the save-as dialog
        /// returns that path in place of the label.
        /// </summary>
        private static void CollectInstallerProfiles(List<string> profileNameList, System.Text.StringBuilder sbFilters, out IDictionary<string, string> profileToPath)
        {
            profileToPath = new Dictionary<string, string>();
            IEnumerable<IInstallationProfile> installedProfile = LoadInstallerProfiles();
            foreach (var installation in installedProfile)
            {
                try
                {
                    // This uses the Profile overload, so the running profile is not excluded here.
                    if (ConsiderCompatibilityProfile(installation.Profile))
                    {
                        // The label is the installation description plus " - " and the profile
                        // name, unless the description already contains the name. For example
                        // description "Runtime" with profile "P1" gives "Runtime - P1", while "P1
                        // Runtime" stays unchanged.
                        var name = $"{installation.InstallationDescription}{(installation.InstallationDescription.Contains(installation.ProfileName) ? "" : " - " + installation.ProfileName)}";
                        AppendFilter(name, sbFilters);

                        // save profile path
                        profileNameList.Add(name);
                        profileToPath[name] = installation.ProfilePath;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Local profiles are not checked for duplicates in profileNameList;
        /// ConsiderCompatibilityProfile only excludes the running profile's name.
        /// </summary>
        private static void CollectLocalProfiles(List<string> profileNameList, System.Text.StringBuilder sbFilters)
        {
            foreach (string stProfile in ComponentManager.Singleton.ProfileList.GetProfiles())
            {
                try
                {
                    if (ConsiderCompatibilityProfile(stProfile, false))
                    {
                        AppendFilter(stProfile, sbFilters);

                        // save profile path
                        profileNameList.Add(stProfile);
                    }
                } 
                catch { }
            }
        }

        /// <summary>
        /// Checks if profile supports at least the new storage format.
        /// </summary>
        /// <param name="profile">Profile to check.</param>
        /// <returns>True if profile supports new storage</returns>
        internal static bool ConsiderCompatibilityProfile(Profile profile)
        {
            if (profile == null)
                return false;

            return SupportsNewStorageFormat(profile);
        }

        /// <summary>
        /// Checks if profile supports at least the new storage format.
        /// The profile of the running environment is not considered.
        /// </summary>
        /// <param name="stProfileName"> Name of profile to check.</param>
        /// <param name="bInformationalProfile"> Is informational profile</param>
        /// <returns>True if profile supports new storage and is not the profile of the running environment</returns>
        internal static bool ConsiderCompatibilityProfile(string stProfileName, bool bInformationalProfile)
        {
            // The running environment's profile is excluded because the save-as dialog already
            // adds it as the first entry.
            if (stProfileName == APEnvironment.ProfileName)
                return false;

            Profile profile;
            if (bInformationalProfile)
            {
                // An informational lookup that throws or returns null is retried with the custom
                // informational service.
                try
                {
                    profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
                }
                catch
                {
                    profile = CustomInformationalProfileService.GetProfile(stProfileName);
                }
                if (profile == null) profile = CustomInformationalProfileService.GetProfile(stProfileName);
            }
            else
            {
                profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
            }

            return SupportsNewStorageFormat(profile);
        }

        /// <summary>
        /// Checks for a given profile if it uses a newer version of the object manager than the new file format was introduced. 
        /// </summary>
        /// <param name="profile">The profile that shall be checked.</param>
        /// <returns>True, if the profile uses a compatible version, false otherwise.</returns>
        internal static bool SupportsNewStorageFormat(Profile profile)
        {
            VersionConstraint vc = profile?.GetVersionConstraint(GUID_OBJECTMANAGERPLUGIN);
            if (vc == null)
                return false;

            if (vc is ExactVersionConstraint evc)
                return evc.Version >= V3_3_0_0;

            return true;
        }

        /// <summary>
        /// A project given on the command line overrides the startup option with an empty
        /// environment.
        /// </summary>
        public static AtStartup2 GetEffectiveAtStartup()
        {
            string stPath = APEnvironment.Engine.CommandLineManager.GetOption(CMDLINE_OPTION_PROJECT);

            if (stPath != null)
                return AtStartup2.ShowEmptyEnvironment;
            else
                return OptionsHelper.AtStartup;
        }
        #endregion

        #region Commands in menus and toolbars

        /// <summary>
        /// On a switch, the previous primary project's auto-save file is deleted, and errors are
        /// ignored so the switch goes on.
        /// </summary>
        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                try
                {
                    RemoveAutoSaveFile(oldProject.Path);
                } 
                catch { }
            }
        }

        /// <summary>
        /// The default answer is No. Yes lets the open continue despite the other user, and No
        /// cancels it; the event args supply the other user and machine names for the message.
        /// </summary>
        private static void OnQueryProjectConcurrentlyUsed(object sender, QueryProjectConcurrentlyUsedEventArgs e)
        {
            string stMessage = string.Format(Properties.Resources.ProjectConcurrentlyUsed, e.UserName, e.MachineName);
            if(APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No, "ProjectConcurrentlyUsed", e) == PromptResult.Yes)
            {
                e.ContinueOpen();
            }
            else
            {
                e.CancelOpen();
            }
        }

        /// <summary>
        /// With save-before-build enabled, a dirty primary project is saved before compiling; the
        /// save result does not stop the compile.
        /// </summary>
        private static void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            if (OptionsHelper.SaveBeforeBuild && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Dirty)
            {
                SaveProject(null, null);
            }
        }

        /// <summary>
        /// The same rule applies before an application download, and the cancel args are left
        /// untouched.
        /// </summary>
        private static void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            if (OptionsHelper.SaveBeforeBuild && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Dirty)
            {
                SaveProject(null, null);
            }
        }
        #endregion

        #region Public methods
        public static bool IsPathInLibraryRepository(string stPath)
        {
            try
            {
                string stDir = Path.GetDirectoryName(stPath);
                string stVersdir = Path.GetFileName(stDir);
                string stDependenciesDir = Path.Combine(stDir, "dependencies");
                string stProjInfoDir = Path.Combine(stDir, "projectinfo");

                Version ver;
                if (APEnvironment.CompiledLibraryCreator.IsLibraryPath(stPath) &&
                    AuthFile.Exists(stDependenciesDir) &&
                    AuthFile.Exists(stProjInfoDir) &&
                    Version.TryParse(stVersdir, out ver))
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Project creation commands can mostly not retrieve the location where a project is created from the name of the project.
        /// This is a mitigation that can ensure that constraints that OEMs enforce for all locations are respected at project creation
        /// time as well. (like automatically appending "-->" to the project name)
        /// </summary>
        /// <param name="stLocation">The project location.</param>
        /// <param name="stName">The project name.</param>
        /// <param name="stTemplate">The project template name.</param>
        /// <returns>The string that is to be used as project name or <c>null</c> if this information has not been provided within OEMConfigurations.</returns>
        public static string AssertNamingConventions(string stLocation, string stName, string stTemplate)
        {
            // Reads the "FileCommands" section, the same text as OEM_CUST_AREA. The name comes
            // from the delegate only when the OEM registered one of the expected type; otherwise
            // the result is null.
            IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
            bool bHasCustomizerMethod = oem.HasValue("FileCommands", "ProjectNamingConvention");
            if (bHasCustomizerMethod && oem.GetValue("FileCommands", "ProjectNamingConvention") is ProjectNamingConventionDelegate del)
                return del(stLocation, stName, stTemplate);
            return null;
        }

        /// <summary>
        /// Defaults to false when there is no OEM customization or no
        /// Security/DisableProjectFileIntegrity value.
        /// </summary>
        internal static bool IsProjectFileIntegrityDisabled()
        {
            bool disabled = false;

            if (APEnvironment.Engine.OEMCustomization != null && APEnvironment.Engine.OEMCustomization.HasValue("Security","DisableProjectFileIntegrity"))
            {
                disabled = APEnvironment.Engine.OEMCustomization.GetBoolValue("Security","DisableProjectFileIntegrity");
            }

            return disabled;
        }

        /// <summary>
        /// Reads the project-info object; any failure yields null, including a missing object, a
        /// wrong type or a null project.
        /// </summary>
        internal static IProjectInfoObject GetProjectInfoObject(IProject project)
        {
            try
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, GUID_PROJECTINFOOBJECT);
                System.Diagnostics.Debug.Assert(metaObject != null);
                IProjectInfoObject projectInfo = (IProjectInfoObject)metaObject.Object;
                System.Diagnostics.Debug.Assert(projectInfo != null);
                return projectInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only .library files are checked, case-insensitively. They need a non-blank Title, a
        /// Version and a non-blank Company, and a missing info object counts as insufficient.
        /// </summary>
        private static bool HasSufficientLibraryInformation(IProject project)
        {
            string extension = Path.GetExtension(project.Path).ToLowerInvariant();

            if (extension != ".library")
                return true;

            IProjectInfoObject projectInfo = GetProjectInfoObject(project);
            if (projectInfo == null)
                return false;

            string title = projectInfo.GetValue("Title") as string;
            if (title == null || title.Trim().Length == 0)
                return false;

            IVersion version = projectInfo.GetValue("Version") as IVersion;
            if (version == null)
                return false;

            string company = projectInfo.GetValue("Company") as string;
            if (company == null || company.Trim().Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Off when the feature settings manager is absent; otherwise the library-management
        /// setting decides, with false as its default.
        /// </summary>
        internal static bool SimplifiedLibraryHandling
        {
            get
            {
                var featureSettings = APEnvironment.FeatureSettingsMgrOrNull;
                return featureSettings != null && featureSettings.GetFeatureSettingValue("library-management", "enable-simplified-library-handling", false);
            }
        }

        /// <summary>
        /// Checks if the project would handle the knowledge of unsaved changes not considering the library repository fragmentation
        /// </summary>
        /// <param name="project">The project in question, can be <c>null</c></param>
        /// <param name="duringProjectClose"><c>true</c> if we are asking during a project close operation. This will influence the commit routine <seealso cref="IHasCommittableChanges.CommitChanges(Guid, bool, bool)"/></param>
        /// <param name="allowCancel"><c>true</c> if cancel has to be an avaiable answer, <c>false</c> if only project dirtiness truly matters</param>
        /// <returns>A <see cref="DirtyState"/></returns>
        internal static DirtyState GetDirtyState(IProject project, bool duringProjectClose, bool allowCancel)
        {
            if (project == null)
                return DirtyState.Clean;

            bool cancelled = false;

            if (APEnvironment.Engine.Frame != null)
            {
                // Each view with committable changes is asked in turn, even after another has
                // reported a cancel, so every view gets to commit.
                foreach (IView view in APEnvironment.Engine.Frame.GetViews())
                {
                    if (view is IHasCommittableChanges hasCommittableChanges && !hasCommittableChanges.CommitChanges(project.Handle, duringProjectClose, allowCancel))
                        cancelled = true;
                }
            }

            // A cancel counts only when cancelling is allowed; otherwise the project's dirty flag
            // decides.
            if (cancelled && allowCancel)
                return DirtyState.Cancelled;

            if (project.Dirty)
                return DirtyState.Dirty;

            return DirtyState.Clean;
        }
        #endregion
    }
    #endregion
}
