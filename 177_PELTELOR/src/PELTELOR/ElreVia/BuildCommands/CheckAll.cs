/*
 * Runs project checks as batch commands. CheckAll is for library projects. It forces a full
 * rebuild and switches on the pool-object check configuration for the whole run. When the library
 * development options and device properties are available, the compiler is 3.5.15 or later, and
 * the pointer-size option is "All", it builds twice, with 32-bit and then 64-bit pointers. It
 * copies the messages of one category, found by its TypeGuid, into separate 32- and 64-bit
 * categories and posts a summary line for each. Otherwise it drops those two categories and builds
 * once. CheckAllApplicationObjects completes the language model and then checks the active
 * application; the last two types are a message category and a text-only message.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.ComponentModel;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
    /// <summary>
    /// Command shown only for projects saved with a ".library" extension; ExecuteBatch reruns the
    /// build under the pool-object check configuration and can split its results by pointer size.
    /// </summary>
    [TypeGuid("{b2948d00-e68d-4a5e-a0f2-fa9b53753969}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_check_all_pool_objects.htm")]
    [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Check_All_Pool_Objects.htm")]
    public class CheckAll : IStandardCommand
    {
        #region IStandardCommand and ICommandextensions
        ///<summary>Called when command has been added to UI.</summary>
        public void AddedToUI()
        {
        }

        ///<summary>Called when command has been removed from UI.</summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>Creates a command line batch mode argument that corresponds to this command.</summary>
        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so nothing is produced here; ExecuteBatch
            // rejects any argument it is given.
            return new string[] { };
        }
        #endregion //IStandardCommand and ICommandextensions
        #region IStandardCommand

        ///<summary>Returns the tool tip text shown for the command in the toolbar..</summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        ///<summary>Returns the large (32x32 pixel) icon for the command.</summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        ///<summary>Returns a description of the command.</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckPoolObjects_Description"); }
        }

        ///<summary>Return true, if command is visible in UI.</summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Hidden in context menus and when no primary project is open; the null test
            // short-circuits before Path is read. The extension compare ignores case, so
            // "Lib.LIBRARY" qualifies but "Lib.project" does not.
            return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null && string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);
        }

        ///<summary>Returns the name of the command.</summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckPoolObjects_Name"); }
        }

        ///<summary>Return true, if command is enabled.</summary>
        public bool Enabled
        {
            // Enabling is decided by the helper alone, separately from the extension test used for
            // visibility.
            get { return BuildCommandHelper.PrimaryProjectIsLibrary; }
        }

        /// <summary>
        /// Executes the command in batch mode based on the provided arguments.
        /// </summary>
        /// <param name="arguments">Command parameters. These are the arguments after the first argument that was returned by BatchCommand and were specified with the /command option.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Any argument count other than zero fails; for example, one extra argument reports 1
            // given and 0 expected.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

            // Forces a complete rebuild before the configuration flag is set, so the builds below
            // start from scratch.
            BuildCommandHelper.ForceRebuildAll(Guid.Empty);

            // The provider is cast with "as": if it is not this concrete type, the flag is neither
            // set here nor reset in the finally block.
            CheckAllPoolObjectsConfigurationProvider configurationProvider = APEnvironment.CheckAllPoolObjectsConfigurationProvider as CheckAllPoolObjectsConfigurationProvider;
            configurationProvider?.SetProvideCheckAllPoolObjectsConfiguration(true);

            try
            {
                ILMLibraryDevelopmentOptions2 developmentOptionsInterface = APEnvironment.LMServiceProvider.ConfigurationService.LibraryDevelopmentOptions as ILMLibraryDevelopmentOptions2;
                CheckAllPoolObjectsDeviceSpecificProperties deviceSpecificProperties = APEnvironment.CheckAllPoolObjectsConfigurationProvider.DeviceSpecificProperties as CheckAllPoolObjectsDeviceSpecificProperties;
                // All three conditions must hold for pointer-size handling; if any fails, control
                // goes to the plain build at the end.
                if ((developmentOptionsInterface != null) && (deviceSpecificProperties != null) && (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15)))
                {
                    ECheckAllPoolObjectsTargetPointerSize ePointerSize = developmentOptionsInterface.CheckAllPoolObjectsTargetPointerSize;
                    // "All" means one build per pointer size; any other value is applied directly
                    // in the else branch.
                    if (ECheckAllPoolObjectsTargetPointerSize.TargetCheckAllPoolObjectsPointerSizeAll == ePointerSize)
                    {
                        // The 32-bit pass runs first, and its messages are read before anything
                        // else is built.
                        deviceSpecificProperties.SetPointerSize((int)ECheckAllPoolObjectsTargetPointerSize.TargetCheckAllPoolObjectsPointerSize32);
                        BuildCommandHelper.Build(Guid.Empty);

                        IMessageCategory messageCategoryInteresting = null;
                        Guid messageCategoryInterestingGuid = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
                        // Finds the category whose type's first TypeGuid attribute matches the
                        // GUID above; the first match ends the scan.
                        foreach (IMessageCategory messageCategory in APEnvironment.MessageStorage.Categories)
                        {
                            object[] attribute = messageCategory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
                            if(((TypeGuidAttribute)attribute[0]).Guid == messageCategoryInterestingGuid)
                            {
                                messageCategoryInteresting = messageCategory;
                                break;
                            }
                        }
                            
                        // Both stay null if no category matched; in that case the builds still
                        // run, but nothing is copied or summarized.
                        IMessage[] messages32 = null;
                        IMessage[] messages64 = null;
                        if (messageCategoryInteresting != null)
                        {
                            // Snapshot taken right after the 32-bit build, before the rebuild and
                            // 64-bit build, so the 32-bit results are held apart.
                            messages32 = APEnvironment.MessageStorage.GetMessages(messageCategoryInteresting);
                        }

                        // Repeats the forced rebuild before switching to 64-bit pointers and
                        // building again.
                        BuildCommandHelper.ForceRebuildAll(Guid.Empty);
                        deviceSpecificProperties.SetPointerSize((int)ECheckAllPoolObjectsTargetPointerSize.TargetCheckAllPoolObjectsPointerSize64);

                        BuildCommandHelper.Build(Guid.Empty);

                        if (messageCategoryInteresting != null)
                        {
                            messages64 = APEnvironment.MessageStorage.GetMessages(messageCategoryInteresting);

                            // Keeps the smallest Severity value seen, starting at Log, so with no
                            // messages the summary severity stays Log. Errors and exceptions share
                            // one counter and warnings have their own; all other severities are
                            // only copied.
                            Severity severity32 = Severity.Log;
                            int iMessageCount32 = 0;
                            int iWarningCount32 = 0;
                            // Cleared first so that running the command again does not leave
                            // earlier copies in the 32-bit category.
                            APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory32.Singleton);
                            foreach (IMessage message in messages32)
                            {
                                if (message.Severity < severity32)
                                {
                                    severity32 = message.Severity;
                                }
                                
                                if ((message.Severity == Severity.Error) || (message.Severity == Severity.Exception))
                                {
                                    ++iMessageCount32;
                                }
                                else if (message.Severity == Severity.Warning)
                                {
                                    ++iWarningCount32;
                                }

                                // Every message is copied whatever its severity; the counters
                                // above only feed the summary text.
                                APEnvironment.MessageStorage.AddMessage(CheckAllPoolObjectsMessageCategory32.Singleton, message);
                            }
                            
                            Severity severity64 = Severity.Log;
                            int iMessageCount64 = 0;
                            int iWarningCount64 = 0;
                            // Same aggregation as the 32-bit pass. messages64 is non-null here
                            // because it was fetched under the same category check.
                            APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory64.Singleton);
                            foreach (IMessage message in messages64)
                            {
                                if (message.Severity < severity64)
                                {
                                    severity64 = message.Severity;
                                }

                                if ((message.Severity == Severity.Error) || (message.Severity == Severity.Exception))
                                {
                                    ++iMessageCount64;
                                }
                                else if (message.Severity == Severity.Warning)
                                {
                                    ++iWarningCount64;
                                }

                                APEnvironment.MessageStorage.AddMessage(CheckAllPoolObjectsMessageCategory64.Singleton, message);
                            }

                            // The source category is emptied only after both copies exist; it then
                            // receives just the two summary messages.
                            APEnvironment.MessageStorage.ClearMessages(messageCategoryInteresting);
                            string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllPoolObjectsPerformed_Message");
                            // Pointer size in bytes (4) and the 32-bit category name fill the base
                            // text, then the counts are appended. For example, 2 errors, 1
                            // exception and 3 warnings give MessageCount arguments 3 and 3. The
                            // summary carries severity32 and points at the 32-bit category.
                            IMessage infoMessage32 = new CheckAllPoolObjectsMessage(string.Format(stMessage, 4, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllPoolObjects32MessageCategory")) + ": " + string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageCount"), iMessageCount32, iWarningCount32), severity32, CheckAllPoolObjectsMessageCategory32.Singleton);
                            APEnvironment.MessageStorage.AddMessage(messageCategoryInteresting, infoMessage32);
                            // Same summary for the 64-bit pass, passing 8 bytes and its own counts
                            // and severity.
                            IMessage infoMessage64 = new CheckAllPoolObjectsMessage(string.Format(stMessage, 8, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllPoolObjects64MessageCategory")) + ": " + string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageCount"), iMessageCount64, iWarningCount64), severity64, CheckAllPoolObjectsMessageCategory64.Singleton);
                            APEnvironment.MessageStorage.AddMessage(messageCategoryInteresting, infoMessage64);
                        }
                    }
                    else
                    {
                        // A single fixed pointer size leaves no split results, so both split
                        // categories are emptied and removed before the one build.
                        APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory32.Singleton);
                        APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory64.Singleton);
                        APEnvironment.MessageStorage.RemoveCategory(CheckAllPoolObjectsMessageCategory32.Singleton);
                        APEnvironment.MessageStorage.RemoveCategory(CheckAllPoolObjectsMessageCategory64.Singleton);
                        // The chosen enum value is passed straight through as the int pointer
                        // size.
                        deviceSpecificProperties.SetPointerSize((int)ePointerSize);
                        BuildCommandHelper.Build(Guid.Empty);
                    }
                }
                else
                {
                    // Without the options, the device properties or a new enough compiler, the
                    // pointer size is left untouched and a normal build runs after the split
                    // categories are removed.
                    APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory32.Singleton);
                    APEnvironment.MessageStorage.ClearMessages(CheckAllPoolObjectsMessageCategory64.Singleton);
                    APEnvironment.MessageStorage.RemoveCategory(CheckAllPoolObjectsMessageCategory32.Singleton);
                    APEnvironment.MessageStorage.RemoveCategory(CheckAllPoolObjectsMessageCategory64.Singleton);
                    BuildCommandHelper.Build(Guid.Empty);
                }
            }
            finally
            {
                // Runs even if a build throws, so the check configuration is not left switched on.
                configurationProvider?.SetProvideCheckAllPoolObjectsConfiguration(false);
            }
        }

        ///<summary>Returns the small (16x16 pixel) icon for the command.</summary>
        public Icon SmallIcon
        {
            // Loaded from an embedded resource of this assembly; LargeIcon returns this same 16x16
            // icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.BuildCommands.Resources.Build.ico"); }
        }

        /// <summary>Category of the command. Identical to the message category it writes to.</summary>
        public Guid Category
        {
            get { return BuildCommandCategory.Guid; }
        }

        ///<summary>Returns the command in batch mode, such as "Project"</summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Invoked in batch mode as "project checkall".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "project", "checkall" };

        #endregion //IStandardCommand
    }

    /// <summary>
    /// Command shown only for ".project" files; it runs the design-time check over the active
    /// application's objects without building.
    /// </summary>
    [TypeGuid("{F165BF3D-E77A-4AB8-B1BD-3B6AA9233459}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_check_all_application_objects.htm")]
    [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Check_All_Application_Objects.htm")]
    public class CheckAllApplicationObjects : IStandardCommand
    {
        #region IStandardCommand and ICommandextensions
        ///<summary>Called when command has been added to UI.</summary>
        public void AddedToUI()
        {
        }

        ///<summary>Called when command has been removed from UI.</summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>Creates a command line batch mode argument that corresponds to this command.</summary>
        public string[] CreateBatchArguments()
        {
            // No arguments are produced because ExecuteBatch accepts none.
            return new string[] { };
        }
        #endregion //IStandardCommand and ICommandextensions
        #region IStandardCommand

        ///<summary>Returns the tool tip text shown for the command in the toolbar..</summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        ///<summary>Returns the large (32x32 pixel) icon for the command.</summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        ///<summary>Returns a description of the command.</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllApplicationObjects_Description"); }
        }

        ///<summary>Return true, if command is visible in UI.</summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Same rule as CheckAll but for the ".project" extension, compared ignoring case;
            // hidden in context menus.
            return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null && string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".project", StringComparison.OrdinalIgnoreCase);
        }

        ///<summary>Returns the name of the command.</summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CheckAllApplicationObjects_Name"); }
        }

        ///<summary>Return true, if command is enabled.</summary>
        public bool Enabled
        {
            // Needs both an open primary project and an active application; an empty application
            // GUID disables the command.
            get { return APEnvironment.Engine.Projects.PrimaryProject != null && BuildCommandHelper.ActiveApplicationGuid != Guid.Empty; }
        }

        /// <summary>
        /// Executes the command in batch mode based on the provided arguments.
        /// </summary>
        /// <param name="arguments">Command parameters. These are the arguments after the first argument that was returned by BatchCommand and were specified with the /command option.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Exactly zero arguments are allowed; any other count throws, reporting 0 as the
            // expected count.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

            // Complete to give the design time check better results
            BuildCommandHelper.CompleteLanguageModel();

            // The check is limited to the active application and runs only after the language
            // model has been completed.
            APEnvironment.LanguageModelMgr.CheckAllApplicationObjects(BuildCommandHelper.ActiveApplicationGuid);
        }

        ///<summary>Returns the small (16x16 pixel) icon for the command.</summary>
        public Icon SmallIcon
        {
            // No icon, so LargeIcon is null as well.
            get { return null; }
        }

        /// <summary>Category of the command. Identical to the message category it writes to.</summary>
        public Guid Category
        {
            get { return BuildCommandCategory.Guid; }
        }

        ///<summary>Returns the command in batch mode, such as "Project"</summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Invoked in batch mode as "project checkallapplicationobjects".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "project", "checkallapplicationobjects" };

        #endregion //IStandardCommand
    }

    /// <summary>
    /// Message category whose display text comes from the localized resources; it has no icon.
    /// </summary>
    [TypeGuid("{73BF67B0-1AEC-42F2-9E9C-5678B8D76085}")]
    public class LibraryCompatibilityMessageCategory : IMessageCategory
    {
        #region IMessageCategory Members

        public string Text
        {
            // Looked up on each read rather than cached, so it follows the current resource
            // strings.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryCompatibilityCategory_Text"); }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// Message carrying only text: project handle 0, an empty object GUID, position 0, offset -1
    /// and length 0, so it points at no object or source location.
    /// </summary>
    public class CheckLibraryCompatibilityMessage : IMessage
    {
        /// <summary>
        /// Set once by the constructor and returned unchanged by Text.
        /// </summary>
        private string _stMessage;

        public CheckLibraryCompatibilityMessage(string stMessage)
        {
            _stMessage = stMessage;
        }

        public int ProjectHandle
        {
            get { return 0; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            // Unlike the other location fields, the offset is -1 rather than 0.
            get { return -1; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            // Every instance reports Severity.Text, whatever its message says.
            get { return Severity.Text; }
        }
    }
}
