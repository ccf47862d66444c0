/*
 * Wraps the host's standard project-compare command, picked out by a fixed GUID, so that every UI
 * query and call passes straight through to the original command except batch execution. Before
 * running the original, batch execution may show a modal form from the host's main window. The
 * form's checkbox state is copied into an instance field, and once it is set, later executions on
 * the same instance skip the form. With or without the form, the original command then runs with
 * the same arguments.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UndoManager;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
	[TypeGuid("{F813E646-F73B-4E56-B1A3-8E076B63192A}")]
	public class CommandProjectCompareOverride : ICustomizedStandardCommand
	{
		/// <summary>
		/// The host uses this value to choose which standard command this override replaces, so
		/// changing it attaches the override to a different command.
		/// </summary>
		private readonly Guid GUID_PROJECT_COMPARE = new Guid("{2aca1cfd-c5b0-420f-904e-96ee3754d8f4}");
		/// <summary>
		/// Kept only in memory on this instance and starts false, so the first batch execution on a
		/// new instance always shows the form.
		/// </summary>
		private bool stateDontShowMessageAgain = false;

		public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			return originalCommand.CreateBatchArguments();
		}

		public Guid OriginalCommandGuid
		{
			get
			{
				return GUID_PROJECT_COMPARE;
			}
		}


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

			// Init always receives false here, because this branch runs only while the flag is
			// still false.
			if (!stateDontShowMessageAgain)
			{
				CommandProjectCompareForm reCompileAllLesGlobalVarListForm = new CommandProjectCompareForm();
				reCompileAllLesGlobalVarListForm.Init(stateDontShowMessageAgain);
				reCompileAllLesGlobalVarListForm.ShowDialog(SystemInstances.FrameForm);
				// The flag is read after ShowDialog returns, however the form was closed, and the
				// dialog result is not checked.
				stateDontShowMessageAgain = reCompileAllLesGlobalVarListForm.StateCheckBoxDontShowMessage;
			}
			// Runs whether or not the form was shown.
			originalCommand.ExecuteBatch(arguments);
		}

	}
}
