using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ProjectInfoObject;

using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
    /// A command for 'Set As Active Application'. BatchCommand is "project setactiveappl".
    /// </summary>
    [TypeGuid("{7E8C3A96-BBF1-441a-B6A2-AA0A08954A76}")]
    [AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/_fenvavel_cmd_set_active_application.htm")]
    [AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/set_active_application.htm")]
	public class SetActiveApplicationCommand : IStandardCommand
	{
        #region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// Returns the static name of the this command, that is 'project setactiveappl'. 
        /// The caller must not change or overwrite the content of the string array.
        /// </summary>
        public String[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

        /// <summary>
        /// Returns the GUID of the command category the command belongs to.
        /// </summary>
        public Guid Category
		{
            get { return ObjectCommandCategory.Guid; }
		}

        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        public String Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetActiveApplicationDescription"); }
		}

        /// <summary>
        /// Returns whether the command is enabled depending on the current selection.
        /// </summary>
        public bool Enabled
		{
			get
			{
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                // The command applies only when exactly one node is selected; an empty or multiple
                // selection disables it.
                if (proj != null && proj.SelectedSVNodes != null && proj.SelectedSVNodes.Length == 1)
                {
                    ISVNode node = proj.SelectedSVNodes[0];
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
                    Debug.Assert(mos != null);
                    Type objType = mos.ObjectType;
                    Debug.Assert(objType != null);

                    // Disabled when the selected application is already the active one, so the
                    // menu never offers a no-op.
                    return typeof(IApplicationObject).IsAssignableFrom(objType) && proj.ActiveApplication != node.ObjectGuid;
                }

                return false;
			}
		}

        /// <summary>
        /// Performs the command for the given arguments.
        /// </summary>
        /// <exception cref="BatchTooManyArgumentsException"> if any argument is given.</exception>
        /// <param name="arguments">list of arguments, which must be empty</param>
        public void ExecuteBatch(String[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // The batch form takes no arguments; any argument count above zero is rejected with
            // the expected count of zero.
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            Debug.Assert(proj != null);
            // Relies on Enabled having been checked first; the selection is not re-validated here,
            // only asserted in debug builds.
            Debug.Assert(proj.SelectedSVNodes != null && proj.SelectedSVNodes.Length == 1);

            // Setting the GUID of the single selected node makes that application the active one
            // in the primary project.
            proj.ActiveApplication = proj.SelectedSVNodes[0].ObjectGuid;
        }

        /// <summary>
        /// Returns a large icon for UI access.
        /// </summary>
        /// <returns>an icon or null if no icon is available</returns>
        public Icon LargeIcon
		{
            // Both icons are currently null, since the large icon just forwards to the small one.
            get { return this.SmallIcon; }
		}

        /// <summary>
        /// Returns the name of the command.
        /// </summary>
        public String Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetActiveApplicationName"); }
		}

        /// <summary>
        /// Returns a small icon for UI access.
        /// </summary>
        /// <returns>an icon or null if no icon is available</returns>
        public Icon SmallIcon
		{
			get { return null; }
		}

        /// <summary>
        /// Returns the string to be shown when a tool-tip is requested.
        /// </summary>
        public String ToolTipText
		{
            get { return this.Name; }
		}

        /// <summary>
        /// Returns whether the command will be visible. If it returns false, a
        /// disabled command will not construct a toolbar or menu item.
        /// </summary>
        /// <param name="bContextMenu">true if the command is shown in a context menu, false
        /// if it is shown in a clear new menu or in a clear new tool bar
        /// </param>
        /// <returns>true, or false if it should not be visible in small contexts. </returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Outside context menus the command is always shown; in a context menu it appears only
            // when it could run.
            if (bContextMenu == false)
                return true;

            return this.Enabled;
        }

        #endregion

        #region IActionCommand Members

        /// <summary>
        /// Returns an array of command arguments of a command request for the command that can be
        /// sent to BatchProcessor.Execute. In the particular case of the command, no arguments are
        /// returned.
        /// </summary>
        /// <returns>An array of command arguments for BatchProcessor.Execute.</returns>
        public String[] CreateBatchArguments()
        {
            // Returns an empty array to match ExecuteBatch, which rejects any argument.
            return new String[] { };
        }

        #endregion

        /// <summary>
        /// Shared array handed out by BatchCommand; callers must not modify its elements, or every
        /// later caller sees the change.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "project", "setactiveappl" };
	}

    /// <summary>
    /// Represents the command category of the object commands.
    /// </summary>
    [TypeGuid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}")]
    public class ObjectCommandCategory : ICommandCategory
    {
        static public Guid Guid
        {
            // Reads the GUID from this class's own TypeGuid attribute, so the attribute and the
            // category GUID cannot drift apart; indexing [0] throws if the attribute is removed.
            get { return ((TypeGuidAttribute)typeof(ObjectCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        #region ICommandCategory Members

        /// <summary>
        /// Returns the Category description.
        /// </summary>
        public String Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCategoryDescription"); }
        }

        /// <summary>
        /// Returns the character string to display the category to the user.
        /// </summary>
        /// <returns>Screen text of the category</returns>
        public String Text
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCategoryText"); }
        }

        #endregion
    }
}
