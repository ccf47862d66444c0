/*
 * Wraps a standard command named by OriginalCommandGuid and hands each UI query (batch arguments,
 * name, icons, category, enabled state, visibility) straight to that original command. Execution
 * is the only behavior that differs. ExecuteBatch first tells the LES adapter singleton's online
 * communication adapter to remove all its channels. Only then does it run the original command
 * with the same arguments, so channel removal always comes first.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
	/// <see cref="ICustomizedStandardCommand" />
	[TypeGuid("{FA6A9303-FA74-4CCA-87E4-82B5816617D3}")]
	public class MyCloseAllEditorsCommand : ICustomizedStandardCommand
	{
		/// <summary>
		/// The arguments come unchanged from the original command, so ExecuteBatch receives exactly
		/// what the original would build for itself.
		/// </summary>
		public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			return originalCommand.CreateBatchArguments();
		}

		// Attributes
		readonly Guid GUID_CLOSE_ALL_EDITORS = new Guid("{7053192d-1cfa-40ad-b4b2-6e838c362b6a}");

		#region ICustomizedStandardCommand Members
		/// <summary>
		/// Returns the fixed GUID_CLOSE_ALL_EDITORS value, which names the standard command this
		/// class customizes.
		/// </summary>
		public Guid OriginalCommandGuid => this.GUID_CLOSE_ALL_EDITORS;
		#endregion

		#region ICustomizedCommand Members
		public void AddedToUI(ICommand originalCommand)
		{
			originalCommand.AddedToUI();
		}

		public void RemovedFromUI(ICommand originalCommand)
		{
			originalCommand.RemovedFromUI();
		}

		public Guid GetCategory(ICommand originalCommand)
		{
			return originalCommand.Category;
		}

		public string GetName(ICommand originalCommand)
		{
			return originalCommand.Name;
		}

		public string GetDescription(ICommand originalCommand)
		{
			return originalCommand.Description;
		}

		public string GetToolTipText(ICommand originalCommand)
		{
			return originalCommand.ToolTipText;
		}

		public Icon GetSmallIcon(ICommand originalCommand)
		{
			return originalCommand.SmallIcon;
		}

		public Icon GetLargeIcon(ICommand originalCommand)
		{
			return originalCommand.LargeIcon;
		}

		public bool GetEnabled(ICommand originalCommand)
		{
			return originalCommand.Enabled;
		}

		public bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			return originalCommand.IsVisible(bContextMenu);
		}

		public string[] GetBatchCommand(ICommand originalCommand)
		{
			return originalCommand.BatchCommand;
		}

		public void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			// This runs before the original command, and no check of the channel state is made
			// first.
			LES_Adapter.Instance.lesComAdaptOnline.RemoveAllChannels();

			originalCommand.ExecuteBatch(arguments);
		}
		#endregion
	}
}
