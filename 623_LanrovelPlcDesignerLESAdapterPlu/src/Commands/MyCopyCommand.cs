/*
 * Wraps the standard command named by OriginalCommandGuid and forwards most queries unchanged,
 * adding two hooks. GetEnabled starts from the original command's enabled flag. It then lets the
 * plugin main object change that flag through a by-reference event before the value is returned.
 * ExecuteBatch passes the primary project's currently selected nodes to the LES adapter's
 * CopyEvent. It does this before the original copy command runs with the same arguments.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
	[TypeGuid("{C4C18563-6E97-4de9-8BAA-772274F84341}")]
	public class MyCopyCommand : ICustomizedStandardCommand
	{
		public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			return originalCommand.CreateBatchArguments();
		}

		// Attributes
		readonly Guid GUID_COPY = new Guid("{e76b8e0b-9247-41e7-93d5-80fe36af9449}");

		#region ICustomizedStandardCommand Members
		public Guid OriginalCommandGuid => this.GUID_COPY;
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
			// The handlers of FireEventOnBeforeCopyCommandEnabled get ret by reference and may
			// overwrite it, and whatever value remains is returned. The cast throws
			// InvalidCastException if APEnvironment.LanrovelLesAdapter is not a PlugInMain.
			var ret = originalCommand.Enabled;
			((PlugInMain)APEnvironment.LanrovelLesAdapter).FireEventOnBeforeCopyCommandEnabled(ref ret);
			return ret;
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
			// The selection is read and reported before the original command executes, so
			// CopyEvent sees the nodes as they were when the copy was started.
			LES_Adapter.Instance.CopyEvent(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes);

			originalCommand.ExecuteBatch(arguments);
		}
		#endregion
	}
}
