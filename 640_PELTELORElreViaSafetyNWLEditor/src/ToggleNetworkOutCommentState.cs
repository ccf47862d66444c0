using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Represents the toggle network out comment state.
	/// </summary>	
	[TypeGuid("{548AA7A9-5004-4c95-BAA9-CCBE49E5C9D7}")]
	[StorageVersion("3.4.4.70")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_comment.htm")]
	public class ToggleNetworkOutCommentState : NetworkCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ToggleNetworkOutCommentState"/> class.
		/// </summary>
		public ToggleNetworkOutCommentState()
		{
		}

		#endregion
		#region IStandardCommand Members

		#region Description

		/// <summary>
		/// Gets the localized command description.
		/// </summary>
		/// <value>The localized command description.</value>
		public string Description
		{
			get
			{
				return Strings.ToggleNetworkOutCommentStateCommand_Description;
			}
		}

		#endregion
		#region SmallIcon

		/// <summary>
		/// Gets the small icon for this command.
		/// </summary>
		/// <value>The icon.</value>
		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return PELTELOR.ElreVia.Safety.Resources.NWLCommentOutSmall;
			}
		}

		#endregion

		#endregion

		#region ICommand Members

		#region Name

		/// <summary>
		/// Gets the localized command name.
		/// </summary>
		/// <value>The localized command name.</value>
		public override string Name
		{
			get
			{
				return Strings.ToggleNetworkOutCommentStateCommand_Name;
			}
		}

		#endregion
		#region Enabled

		/// <summary>
		/// Gets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
		/// </value>
		public override bool Enabled
		{
			get
			{
				// Unlike the insert commands, basic POU objects are not excluded here. The command
				// also works in IL debug mode with any selected cell.
				return base.Enabled
					&& (Cell is NWLNetworkCell || Mode == NWLDisplayMode.IL_Debug);
			}
		}

		#endregion

		#endregion

		#region ICommandBatch Members

		#region ExecuteBatch

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="editor">The editor.</param>
		/// <param name="arguments">The command arguments.</param>
		public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
		{
			// A toggle: each run flips the network's commented-out state, so running it twice
			// restores the original state.
			editor.ToggleNetworkOutCommentState(arguments);
		}

		#endregion
		#region BatchCommand

		/// <summary>
		/// Gets the command for batch execution.
		/// </summary>
		/// <value>The command.</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public string[] BatchCommand
		{
			get
			{
				// Returns the shared static array, so changing its contents alters the batch words
				// of every instance.
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// The batch command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "network", "togglenetworkoutcomment" };

		#endregion

		#endregion
	}
}
