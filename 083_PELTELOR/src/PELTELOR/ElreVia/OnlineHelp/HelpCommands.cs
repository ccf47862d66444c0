/*
 * Three commands open the online help at its index, contents or search page, from the help menu or
 * as batch commands. Each class supplies fixed metadata (name, description, icon, tooltip and help
 * category) plus a two-word batch command. ExecuteBatch accepts only an empty argument array, then
 * gets a help service from Common.CreateOnlineHelpService and calls the matching Show method. The
 * classes differ only in GUID, help topics, resource strings, icon file and the Show method they
 * call; they keep no instance state.
 */
namespace PELTELOR.ElreVia.OnlineHelp
{
    using System;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    /// <summary>
    /// The attributes give this command type a fixed GUID and tie it to three help topics, one of
    /// them the page for this command.
    /// </summary>
    [TypeGuid("{fd5aed6e-7f03-49f0-90bb-b6b623bfbc13}"), AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_index.htm"), AssociatedOnlineHelpTopic("elrevia.chm::/Index.htm"), AssociatedOnlineHelpTopic("core.Onlinehelp.help.chm::/Index....htm")]
    public class HelpIndexCommand : IStandardCommand, ICommand
    {
        /// <summary>
        /// The words "help index" form the batch command; BatchCommand returns this one static
        /// array itself, so every caller gets the same instance.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "help", "index" };

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // The command takes no arguments, so the generated list is empty, which is the only
            // input ExecuteBatch accepts.
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // A null array is rejected before its length is read.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Any argument is an error; the exception gets the command words, the count received
            // and the expected count 0, so one extra argument reports 1 against 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Only after both checks pass is the help service asked to show its index.
            Common.CreateOnlineHelpService().ShowIndex();
        }

        /// <summary>
        /// The command shows in ordinary menus but not in context menus: a true bContextMenu gives
        /// false.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// All three help commands report this same category GUID, which groups them together.
        /// </summary>
        public Guid Category
        {
            get
            {
                return Common.GUID_HELPCOMMANDCATEGORY;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.HelpIndexCommand_Description;
            }
        }

        /// <summary>
        /// Nothing in the class ever disables the command.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// No separate large icon exists; both sizes return the same small .ico.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.HelpIndexCommand_Name;
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Each access loads the icon again, passing the runtime type along with the
                // embedded resource name of the index icon.
                return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.OnlineHelp.Resources.IndexSmall.ico");
            }
        }

        /// <summary>
        /// The tooltip repeats the localized name, so both come from one resource string.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return this.Name;
            }
        }
    }

    [TypeGuid("{c77b06ec-960b-41b7-b53a-66fd0b835665}"), AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_content.htm"), AssociatedOnlineHelpTopic("elrevia.chm::/Contents.htm"), AssociatedOnlineHelpTopic("core.Onlinehelp.help.chm::/Contents....htm")]
    public class HelpContentsCommand : IStandardCommand, ICommand
    {
        /// <summary>
        /// The words "help contents" form the batch command, shared as one static array like the
        /// index command's.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "help", "contents" };

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // An empty list matches the zero-argument rule in ExecuteBatch.
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Any argument is an error; two arguments would report 2 against the expected 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Opens the contents view through the same help service call used by the other two
            // commands.
            Common.CreateOnlineHelpService().ShowContents();
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden from context menus, shown elsewhere.
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return Common.GUID_HELPCOMMANDCATEGORY;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.HelpContentsCommand_Description;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.HelpContentsCommand_Name;
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Loads the contents icon by resource name on every access; LargeIcon reuses it.
                return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.OnlineHelp.Resources.ContentsSmall.ico");
            }
        }

        public string ToolTipText
        {
            get
            {
                return this.Name;
            }
        }
    }

    /// <summary>
    /// Unlike the other two commands, this one is tied to only two help topics.
    /// </summary>
    [TypeGuid("{91993a5c-588e-4552-a45e-a4d8a8e1b850}"), AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_search.htm"), AssociatedOnlineHelpTopic("core.Onlinehelp.help.chm::/search.htm")]
    public class HelpSearchCommand : IStandardCommand, ICommand
    {
        /// <summary>
        /// The words "help search" form the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "help", "search" };

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // The search view takes no search term here, so any argument is rejected like in the
            // other commands.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Opens the help search page with no query passed in.
            Common.CreateOnlineHelpService().ShowSearch();
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return Common.GUID_HELPCOMMANDCATEGORY;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.HelpSearchCommand_Description;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.HelpSearchCommand_Name;
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Loads the search icon by resource name on every access; LargeIcon returns the
                // same icon.
                return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.OnlineHelp.Resources.SearchSmall.ico");
            }
        }

        public string ToolTipText
        {
            // The tooltip is the localized name again.
            get
            {
                return this.Name;
            }
        }
    }
}
