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
	/// Represents the remove unused function block parameters command.
	/// </summary>
	[TypeGuid("{9B9F3827-B5F1-4729-8E41-E8B6A577B987}")]
	[StorageVersion("3.4.4.70")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_removeparam.htm")]
	public class RemoveUnusedFBParams : NetworkCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveUnusedFBParams"/> class.
		/// </summary>
		public RemoveUnusedFBParams()
		{
		}

		#endregion

		public override bool IsVisible(bool bContextMenu)
		{
			// With no NWL editor in front, visibility is left to the base class.
			NWLEditor editor = Common.NWLEditorInFront;
			if (editor == null)
			{ 
				return base.IsVisible(bContextMenu);
			}

			// Always hidden in IL debug mode. In the context menu it is also hidden unless
			// enabled, so it appears only on box cells.
			return Mode != NWLDisplayMode.IL_Debug
				&& (!bContextMenu || this.Enabled);
		}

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
				return Strings.RemoveUnusedFBParamsCommand_Description;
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
				return PELTELOR.ElreVia.Safety.Resources.NWLRemoveUnusedParamSmall;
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
				return Strings.RemoveUnusedFBParamsCommand_Name;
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
				// Any box cell qualifies. Unlike UpdateFBParams there is no CanUpdate test, so a
				// box with no unused parameters still enables it.
				return base.Enabled
					&& (Cell is NWLBoxCell);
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
			// Arguments pass unchanged to the editor, which finds and removes the unused
			// parameters.
			editor.RemoveUnusedFBParams(arguments);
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
				// Returns the shared static array, so changing it alters the batch words for all
				// instances.
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// The batch command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "network", "removeunusedfbparams" };

		#endregion

		#endregion
	}
}
