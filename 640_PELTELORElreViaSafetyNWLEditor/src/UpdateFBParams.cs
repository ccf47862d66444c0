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
	/// Represents the update function block parameters command.
	/// </summary>
	[TypeGuid("{B4F6A2CF-49D1-4cb6-99E6-E57B2382BCFD}")]
	[StorageVersion("3.4.4.70")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_updateparam.htm")]
	public class UpdateFBParams : NetworkCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateFBParams"/> class.
		/// </summary>
		public UpdateFBParams()
		{
		}

		#endregion

		public override bool IsVisible(bool bContextMenu)
		{
			// With no NWL editor in front, there is no mode or cell to test, so visibility is left
			// to the base class.
			NWLEditor editor = Common.NWLEditorInFront;
			if (editor == null)
			{ 
				return base.IsVisible(bContextMenu);
			}

			// Always hidden in IL debug mode. Menus other than the context menu show it regardless
			// of Enabled; the context menu shows it only while it is enabled.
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
				return Strings.UpdateFBParamsCommand_Description;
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
				return PELTELOR.ElreVia.Safety.Resources.NWLUpdateParamSmall;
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
				return Strings.UpdateFBParamsCommand_Name;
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
				// Needs a box cell that also reports CanUpdate; the cast is safe because the type
				// test short-circuits first.
				return base.Enabled
					&& (Cell is NWLBoxCell) && ((NWLBoxCell)Cell).CanUpdate;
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
			// Arguments pass unchanged to the editor, which does the update.
			editor.UpdateFBParams(arguments);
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
		private static readonly string[] BATCH_COMMAND = new string[] { "network", "updatefbparams" };

		#endregion

		#endregion
	}
}
