using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
    /// <summary>
    /// Command that opens the project information editor for the primary project, creating the
    /// project information object first if the project has none.
    /// </summary>
    [TypeGuid("{4581A3AE-8888-4afa-8C65-4DB81CB66597}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_information.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Information.htm")]
    public class ProjectInfoCommand : IStandardCommand
    {
        #region Felder
        /// <summary>
        /// Places the command among the File menu commands.
        /// </summary>
        private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        /// <summary>
        /// Batch files invoke this command as the "file" command followed by the "projectinfo" sub
        /// command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "file", "projectinfo" };
        #endregion

        #region ICommand Member
        #region IStandardCommand Member

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
        /// <summary>
        /// Returns the tool tip text used for toolbar buttons of the command.
        /// This may return the same text as the Name property.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.ToolTipText"/>.
        /// </remarks>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Returns, whether the command is visible in dependence of the execution-context.
        /// </summary>
        /// <param name="bContextMenu">
        /// <source>command is executed within a context menu</source>
        /// Command execution is within a context menu
        /// </param>
        /// <returns>
        /// <source>true, if command is visible in context menu, false, if the command has to be hidden</source>
        /// true, if command is visible in context menu, false, if the command has to be hidden
        /// </returns>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.IsVisible"/>.
        /// </remarks>
        public bool IsVisible(bool bContextMenu)
        {
            // This command is invisible in context menus
            return !bContextMenu;
        }

        /// <summary>
        /// Returns an icon object to be used in the user interface.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.LargeIcon"/>.
        /// Returns the same icon as the SmallIcon property of this class.
        /// </remarks>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Returns a description of the command, which might be displayed as ToolTip or in the status bar.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.Description"/>.
        /// </remarks>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectInfoCommand_Description");
            }
        }

        /// <summary>
        /// Returns the text used as label for command buttons and menu items.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.Name"/>.
        /// </remarks>
        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectInfoCommand_Name");
            }
        }

        /// <summary>
        /// Determine whether the command is for example enabled or disabled.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.Enabled"/>.
        /// </remarks>
        public bool Enabled
        {
            get
            {
                // Only enable this command if a primary project is open
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Execution of the command in the context of a batch file.
        /// </summary>
        /// <include file='../doc/include/ICommand.xml' path='docs/method[@name="ExecuteBatch"]/param[@name="arguments"]/*' />
        /// <include file='../doc/include/ICommand.xml' path='docs/method[@name="ExecuteBatch"]/exception[@cref="_3S.ElreVia.Core.Commands.BatchException"]/*' />
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.ExecuteBatch"/>
        /// </remarks>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // The command takes no batch arguments; CreateBatchArguments returns an empty array to
            // match.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Without a main frame there is no window to show the editor in, so batch runs without
            // a user interface are refused.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }

            // A handle of -1 stands for no primary project; Enabled normally keeps the command
            // from running in that state, so the assert only flags a caller that bypassed it.
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            Debug.Assert(nHandle >= 0);

            // The project information object is created on demand with a fixed GUID, so every
            // later run finds the same object instead of adding a second one.
            if (!APEnvironment.ObjectMgr.ExistsObject(nHandle, GUID_PROJECTINFOOBJECT))
            {
                // Any failure while creating or adding the object is reported to the user as an
                // error message and ends the command without opening an editor.
                try
                {
                    IProjectInfoObject pio = APEnvironment.CreateProjectInfoObject();
                    APEnvironment.ObjectMgr.AddObject(nHandle, Guid.Empty, GUID_PROJECTINFOOBJECT,
                                                      pio, "Project Information", -1);
                }
                catch
                {
                    string msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectInfoNotAvailable");
                    APEnvironment.MessageService.Error(msg, "ProjectInfoNotAvailable");
                    return;
                }
            }

            // At this point the object either existed already or was just added, so the stub
            // lookup by the fixed GUID is expected to succeed.
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, GUID_PROJECTINFOOBJECT);
            Debug.Assert(mos != null);

            // Opening the editor view is the only effect of the command; the values are edited and
            // stored by the editor itself.
            APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, null);

        }

        /// <summary>
        /// Called after the command has been added to the framework.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Returns a small icon object to be used in the user interface,
        /// e.g. as small button with 16x16 pixels.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.SmallIcon"/>.
        /// </remarks>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ProjectInfoEditor.Resources.ProjectInfoSmall.ico");
            }
        }

        /// <summary>
        /// Called before the command is removed from the framework.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Category which is responsible for arranging commands.
        /// </summary>
        /// <remarks>
        /// Implements <see cref="_3S.ElreVia.Core.Commands.IStandardCommand.Category"/>.
        /// </remarks>
        public Guid Category
        {
            get
            {
                return GUID_FILECOMMANDCATEGORY;
            }
        }

        /// <summary>
        /// Returns the identifier of this command used in batch files.<br></br>
        /// This property returns an array with the settings: "file" and "projectinfo" in consecutive order.
        /// The "projectinfo" is a sub command of the "file" batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }


        #endregion

        #endregion

    }
}
