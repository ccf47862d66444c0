using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// command that updates it's subcommands w.r.t. the output of
    /// VisualCommandHelper.GetAvailableElements()
    /// </summary>
	[TypeGuid("{DB667872-2795-444C-9846-2B4E579026C4}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_add_element.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Add_Visualelement.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Add_Visualelement.htm")]
	public class AddVisualElementCommand : IListCommand
	{
        /// <summary>
        /// Method for event call 'OnAddingToUI'
        /// </summary>
		public void AddedToUI()
        {
        }

        /// <summary>
        /// Method for event call 'OnCommandRemovedFromUI'
        /// </summary>
		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// GUID of category
        /// </summary>
		public static System.Guid Guid
		{
			get
			{
				// Reads the GUID from this class's own TypeGuid attribute, so the two cannot drift
				// apart. Removing the attribute makes the [0] index throw. The attribute is read
				// by reflection on every call.
				TypeGuidAttribute attribute = (TypeGuidAttribute)typeof(AddVisualElementCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
				return attribute.Guid;
			}
		}

        static readonly string[] BATCH_COMMAND = new string[] { "visual", "addelement" };
        /// <summary>
        /// in case 'BatchCommand' is set then BatchCommand will be used instead of the command name
        /// </summary>
		public string[] BatchCommand
        {
            // Scripts call this as "visual addelement" followed by exactly one element argument.
            get { return BATCH_COMMAND; }
		}

        /// <summary>
        /// Method that will be invoked to ask for the category of the command
        /// </summary>
		public System.Guid Category
		{
			get
			{
                return VisualEditorCommandCategory.Guid;
			}
		}

        /// <summary>
        /// Method that will be invoked to ask for a display name with which to start the command
        /// </summary>
		public string Description
		{
			get
			{
				return _resourceMgr.GetString("AddVisualElementDescription", CultureInfo.CurrentUICulture);
			}
		}

        /// <summary>
        /// (De-) allow usage of the command
        /// </summary>
		public bool Enabled
		{
			get
			{
				// Enabled when either a compound screen editor or a plain screen editor is active,
				// not only the plain one.
				return VisualCommandHelper.CompoundVisualEditorActive || VisualCommandHelper.VisualEditorActive;
			}
		}

        /// <summary>
        /// Executes the batch command.
        /// </summary>
        /// <param name="arguments">the batch command arguments</param>
        /// <exception cref="BatchTooFewArgumentsException">if the batch task needs more arguments</exception>
        /// <exception cref="BatchTooManyArgumentsException">if the batch task gets too many arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Null is a caller error. The command needs exactly one argument.
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length < 1)
			{
				// Zero arguments fail here with an expected count of 1.
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			else if (arguments.Length > 1)
			{
				// Two or more arguments fail here, so only a single element name gets through.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			// The single argument is handed to the helper as given. Any check of its value happens
			// there.
			VisualCommandHelper.AddVisualElement(arguments[0]);
		}

        /// <summary>
        ///	In case you need a large image for an alternative representation.
		///	ICON_WIDTH : 32
		///	ICON_HEIGHT : 32
		///	ICON_COLORS : 16
        /// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Neither icon size is supplied. The command appears by name alone.
				return null;
			}
		}

        /// <summary>
        /// Name for command, i.e. used for visualization in commandbar and menu entries
        /// Using a '&' character the next character will be underlined. You can access the
        /// command entriy in the menu per keyboard.
        /// </summary>
		public string Name
		{
			get
			{
				return _resourceMgr.GetString("AddVisualElementName", CultureInfo.CurrentUICulture);
			}
		}

        /// <summary>
        ///	ICON_WIDTH : 16
		/// ICON_HEIGHT : 16
		/// ICON_COLORS : 16
        /// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
        }
        /// <summary>
        /// The tooltiptext
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Controls the visibility of the command must corresponds to isEnabled
        /// If <code>IsEnabled</code> returns <c>false</c> do not throw an <see cref="NotSupportedException"/>,
        /// if this command will not be shown in any command bar or menu
        /// </summary>
        /// <param name="bContextMenu">Shows if this command is displayed in a context menu</param>
        /// <returns><c>true</c> if this command is visible and can be viewed by the user</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// The sub commands calculated by VisualCommandHelper
        /// </summary>
        public string[] Subcommands
        {
            get
            {
                // Recomputed from the helper on every read, so the list follows whatever elements
                // are currently available.
                return VisualCommandHelper.GetAvailableElements();
            }
        }

        /// <summary>
        /// Creates the batch arguments for a parameterized command.
        /// If the command is not parameterized this method shoul return <code>new string[0]</code>.
        /// </summary>
        /// <param name="nIndex">Index within '<see cref="IListCommand.Subcommands"/>'.</param>
        /// <returns>
        /// The batch arguments of the specific parameterized command for their batch representation.
        /// For example a command which is parameterized by a boolean has the '<see cref="IListCommand.BatchCommand"/>'
        /// '\'SomeCommand\''.
        /// This methode should return{ { '\'On\'' }, { '\'Off\'' } }.
        /// </returns>
        public string[] CreateBatchArguments(int nIndex)
        {
            // Reads the list once so the bounds check and the lookup use the same array.
            string[] commands = Subcommands;
            // An index past the end, or a null list, yields an empty argument array instead of
            // throwing. For example, with 3 elements, index 3 returns an empty array.
            if (commands != null && nIndex < commands.Length) {
                return new string[] { commands[nIndex] };
            }
            return new string[] { };
        }

        /// <summary>
        /// Reader over the shared Strings resource table for the name and description.
        /// </summary>
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
	}
}
