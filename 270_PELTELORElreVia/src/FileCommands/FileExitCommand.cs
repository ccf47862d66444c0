#region using

using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// Provides the implementation of 'Exit' command.
    /// </summary>
    [TypeGuid("{CAA0EF1F-6563-49ae-B0E0-80095FB233EF}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_exit.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Exit.htm")]
    public class FileExitCommand : IStandardCommand
    {
        private static string[] BATCH_COMMAND = new string[]
        {
            "file",
            "exit"
        };


		#region IStandardCommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        #region IBatchableCommand Members

        /// <summary>
        /// Gets the full name of the command. The array elements are separated with a '/' character.
        /// E.g. if <b>BatchCommand</b> is defined as "Build/Build All", you can run the command in a batch file by calling "Build/Build All".
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Gets a <see cref="System.Guid"/> that specifies the category of the command.
        /// </summary>
        public Guid Category
        {
            get { return FileCommandCategory.Guid; }
        }

        /// <summary>
        /// Gets a short description of the command.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.FileExitDescription; }
        }

        /// <summary>
        ///  Gets a value that indicates whether the command is enabled.
        /// </summary>
        /// <returns></returns>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Executes the command in batch.
        /// </summary>
        /// <param name="arguments">Arguments from the command line</param>
        /// <exception cref="System.ArgumentNullException"><c>arguments</c> is <c>null</c>.</exception>
        /// <exception cref="BatchTooManyArgumentsException"><c>arguments</c> contains at least 1 argument.</exception>
        /// <exception cref="CommandFailedException">Command failed. More information in the inner exception.</exception>
        public void ExecuteBatch(string[] arguments)
        {
            // Exit takes no arguments, so any argument at all is rejected before the application
            // closes.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // With a main window, closing the frame lets the normal shutdown path run, including
            // any prompts for unsaved work.
            if (APEnvironment.Engine.Frame != null)
            {
                APEnvironment.FrameForm.Close();
            }
            else
            {
                // in non-interactive mode the Exit Code 0 is returned. this must be a special case, because there is no frame
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// Gets an <see cref="System.Drawing.Icon"/> that represents the command.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets a title that represents the command.
        /// </summary>
        public string Name
        {
            get { return Properties.Resources.FileExitName; }
        }

        /// <summary>
        /// Gets an <see cref="System.Drawing.Icon"/> that represents the command.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a text that appears when the cursor hovers over the command.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets a value that indicates whether the command is visible.
        /// </summary>
        /// <param name="bContextMenu">
        /// <b>true</b> if the command is to be shown in a context menu, otherwise <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if the command is to be shown, otherwise <b>false</b>.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        #endregion

        /// <summary>
        /// An empty array matches the zero-argument rule in ExecuteBatch.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
    }
}
