using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// Command-line option with no default value and no validation; it may appear at most once and
	/// is not required. This class itself never reads the value it receives.
	/// </summary>
	[TypeGuid("A6295473-8692-4820-A0B1-E85654F0E3EA")]
	internal class OnlineHelpOptionLogFile : ICommandLineOptionDescription
	{
		#region ICommandLineOptionDescription Members

		/// <summary>
		/// Indicates whether or not the option in question will only be available once per command line.
		/// </summary>
		/// <value>true = unique, false = multiple</value>
		public bool Unique => true;

		/// <summary>
		/// Gets the name which has to follow '/' or '-' to display help in the command line
		/// </summary>
		public string CmdName => "onlinehelplogfile";

		/// <summary>
		/// Gets the description of the entry which will be displayed when the command line 
		/// option "?" is used.
		/// </summary>
		public string CmdDescription => Properties.Resources.OnlineHelpOptionLogFile_Description;

		/// <summary>
		/// Indicates whether or not the option in question is mandatory.
		/// </summary>
		/// <value>true = mandatory, false = nonmandatory</value>
		public bool Mandatory => false;

		/// <summary>
		/// Gets the name of the base option if the option in question is an alias.
		/// </summary>
		/// <value>Name of the base option or string.Empty if the option in question is the base option</value>
		public string AliasFor => string.Empty;

		/// <summary>
		/// Gets the default value of the the option in question.
		/// </summary>
		/// <value>The default value. string.Empty = no default value.</value>
		public string DefaultValue => string.Empty;

		/// <summary>
		/// Method called by the Command line processor to check the value parameter.
		/// </summary>
		/// <param name="value">The value to be checked.</param>
		public void Check(string value)
		{
			//do nothing
		}

		#endregion
	}
}

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// Standard Command object for starting the online help
	/// </summary>
	[TypeGuid("{c77b06ec-960b-41b7-b53a-66fd0b835665}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_content.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/Contents.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.Onlinehelp.help.chm::/Contents....htm")]
	public class HelpCommand : IStandardCommand
	{
		#region ICommand Members

		/// <summary>
		/// Gets the command's category.
		/// </summary>
		public Guid Category => Common.GUID_HELPCOMMANDCATEGORY;

		/// <summary>
		/// Gets the string that will be displayed in the user interface
		/// </summary>
		public string Name => Properties.Resources.HelpCommand_Name;

		/// <summary>
		/// Gets the (one line) description string that will be displayed in the status line
		/// </summary>
		public string Description => Properties.Resources.HelpCommand_Description;

		/// <summary>
		/// Gets the (one line) string that will be displayed as a tool tip when the command is represented as a button.
		/// </summary>
		public string ToolTipText => Name;

		/// <summary>
		/// Gets wether or not the command is enabled.
		/// </summary>
		public bool Enabled => true;

		/// <summary>
		/// Gets the 16x16 icon.
		/// </summary>
		/// <value>The icon.</value>
		public System.Drawing.Icon SmallIcon => Properties.Resources.ContentsSmall;

		/// <summary>
		/// Gets the 32x32 icon.
		/// </summary>
		/// <value>The icon.</value>
		public System.Drawing.Icon LargeIcon => SmallIcon;

		/// <summary>
		/// This command is called after adding it to the user interface.
		/// </summary>
		public void AddedToUI()
		{
			//Do nothing
		}

		/// <summary>
		/// This command is called after remove it from the user interface.
		/// </summary>
		public void RemovedFromUI()
		{
			//Do nothing
		}

		/// <summary>
		/// Creates default Strings to execute the command in batch mode.
		/// </summary>
		/// <returns>An empty array, the command takes no batch arguments.</returns>
		public string[] CreateBatchArguments()
		{
			// Matches ExecuteBatch, which rejects any argument at all.
			return Array.Empty<string>();
		}

		/// <summary>
		/// Batch command to execute a command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "help", "contents" };

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand => BATCH_COMMAND;

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> unless shown in a context menu.</value>
		public bool IsVisible(bool bContextMenu) => !bContextMenu;

		/// <summary>
		/// Executes a command
		/// </summary>
		/// <param name="arguments">Arguments for command</param>
		/// <exception cref="ArgumentNullException">Arguments must not be <c>null</c></exception>
		/// <exception cref="BatchTooManyArgumentsException">Too many arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// A null array is a caller error, which differs from an empty array; an empty array is
			// the one valid call.
			if (arguments == null)
			{
				throw new ArgumentNullException(nameof(arguments));
			}

			// The command takes no batch arguments, so any argument count above zero is rejected.
			// The 0 passed here is the maximum that is allowed.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// The service is created anew on every call, so an OEM "Frame"/"OnlineHelpService"
			// customization is picked up each time.
			Common.CreateOnlineHelpService().ShowContents();
		}

		#endregion
	}
}
