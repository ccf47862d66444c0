/*
 * Registers the batch command "object add", which lets the user add an object to the primary
 * project through AddObjectDialog and may then open it for editing. ExecuteBatch takes exactly one
 * argument, a boolean string made by CreateBatchArguments, and hands it to the dialog's
 * Initialize. After the dialog closes, the object is opened for editing only if the dialog
 * returned OK with a non-empty ObjectGuid and did not report the object as completely initialized.
 * Name, description and icons come from the engine's resource manager on every get.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.ProjectSettings;
using PELTELOR.ElreVia.Core.Views;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.ObjectCommands
{
	//=////////////////////////////////////////////////////////////////////////
	// class AddObjectCommand

	[TypeGuid("{C03A1A6F-D66E-4bca-8866-E281F901CCE6}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_object.htm")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/add_object.htm")]
	public class AddObjectCommand : IStandardCommand2
	{
		#region IStandardCommand2 members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		#endregion

		#region IStandardCommand members

		/// <summary>
		/// The same array instance is returned by BatchCommand on every call and is also passed
		/// into the batch exceptions.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "object", "add" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddObjectDescription"); }
		}

		public bool Enabled
		{
			// Enabled only while a primary project exists; ExecuteBatch later dereferences
			// PrimaryProject.Handle.
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
            {
				throw new ArgumentNullException("arguments");
			}
			// Exactly one argument is accepted, the context-menu flag.
			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			}
			if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			}
			bool bInvokedFromContextMenu = false;
			try
			{
				// bool.Parse accepts only "True" or "False", ignoring case and surrounding white
				// space, so a value such as "1" or "yes" ends up as
				// BatchWrongArgumentTypeException.
				bInvokedFromContextMenu = bool.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(bool).FullName);
			}

			// The dialog is modal and is shown over the frame form, so without a frame the command
			// is refused as interactive.
			if (APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}
			AddObjectDialog dlg = new AddObjectDialog();
			dlg.Initialize(bInvokedFromContextMenu);
			// A page that configured the object completely leaves nothing to edit, so the editor
			// is opened only for objects created but not fully configured.
			if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK &&
				dlg.ObjectGuid != Guid.Empty && !dlg.CompletelyInitialized)
			{
				ObjectCommandHelper.EditObject(
					APEnvironment.Engine.Projects.PrimaryProject.Handle,
					dlg.ObjectGuid);
			}
		}

		public Icon LargeIcon
		{
			// The small icon doubles as the large icon.
			get { return SmallIcon; }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddObjectName"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ObjectCommands.Resources.AddObject.ico"); }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		#endregion

		#region IVisibleCommand members

		public bool IsVisible(bool bContextMenu)
		{
			// Shown in menus and toolbars but hidden from context menus.
			return !bContextMenu;
		}

		#endregion

		#region IBatchCommand members

		public string[] CreateBatchArguments()
		{
			return CreateBatchArguments(false);
		}

		/// <summary>
		/// The argument list matches what ExecuteBatch parses: bool.ToString gives "True" or
		/// "False", which bool.Parse reads back unchanged.
		/// </summary>
		public string[] CreateBatchArguments(bool bInvokedFromContextMenu)
		{
			return new string[] { bInvokedFromContextMenu.ToString() };
		}

		#endregion
	}
}
