/*
 * Smart tag whose action runs the AutoDeclare command for the word it marks. If the command
 * manager offers the batch interface, that manager builds the arguments, checks the command and
 * runs it. Otherwise the command object does each of these steps itself. In both paths a tag
 * placed after the word replaces the standard arguments with the after-word ones. The command runs
 * only when the arguments are non-null and the command is visible and enabled.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Smart tag to open the AutoDeclare-Dialog.
	/// </summary>
	internal class AutoDeclareSmartTag : AbstractSmartTag, ISmartTag
	{
		/// <summary>
		/// Create a new instance of <see cref="AutoDeclareSmartTag"/>.
		/// </summary>
		public AutoDeclareSmartTag(SmartTagCreationParameters creationParameters) :
			base(creationParameters.Context, creationParameters.Position, creationParameters.Offset, creationParameters.Length)
		{ }

		/// <summary>
		/// Returning null leaves the tag without an icon.
		/// </summary>
		public override Icon Icon { get { return null; } }

		public override string Text { get { return Strings.AutoDeclareSmartTagName; } }

		public override void ExecuteAction()
		{
			if (APEnvironment.Engine.CommandManager is ICommandManager3 batchCommandManager)
			{
				// V3 way
				string[] arBatchArgs = batchCommandManager.CreateStandardCommandBatchArguments(
					AutoDeclareCommand.TypeGuid,
					false);
				AutoDeclareCommand autoDeclareCommand = APEnvironment.Engine.CommandManager.GetCommand(AutoDeclareCommand.TypeGuid) as AutoDeclareCommand;
				System.Diagnostics.Debug.Assert(autoDeclareCommand != null);
				// For an after-word tag, the standard arguments built above are discarded, not
				// merged.
				if (SmartTagPosition.AfterWord == Position)
				{
					arBatchArgs = autoDeclareCommand.ConsiderAfterWordBatchArguments();
				}
				// A null argument array makes the action do nothing, with no message.
				if (arBatchArgs != null
					&& batchCommandManager.IsCommandVisible(AutoDeclareCommand.TypeGuid, false)
					&& batchCommandManager.GetCommandEnabled(AutoDeclareCommand.TypeGuid))
				{
					batchCommandManager.ExecuteCommand(AutoDeclareCommand.TypeGuid, arBatchArgs);
				}
			}
			else
			{
				// V2 Way
				// Query for batch arguments.
				string[] arBatchArgs = null;
				AutoDeclareCommand autoDeclareCommand = APEnvironment.Engine.CommandManager.GetCommand(AutoDeclareCommand.TypeGuid) as AutoDeclareCommand;
				System.Diagnostics.Debug.Assert(autoDeclareCommand != null);
				// In this path the command object itself supplies the arguments and runs the
				// batch.
				arBatchArgs = autoDeclareCommand.CreateBatchArguments();
				if (SmartTagPosition.AfterWord == Position)
				{
					arBatchArgs = autoDeclareCommand.ConsiderAfterWordBatchArguments();
				}
				if (arBatchArgs != null && autoDeclareCommand.IsVisible(false) && autoDeclareCommand.Enabled)
				{
					autoDeclareCommand.ExecuteBatch(arBatchArgs);
				}
			}
		}
	}
}
