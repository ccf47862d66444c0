#region Using Directives

using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

using TestLibManCtrl = PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.Views;

#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Offers a context menu entry for reloading a library, which usually additionally triggers trusting a library, 
	/// which has an untrusted self-signed certificate
	/// </summary>
	[TypeGuid("{73D6EA58-232C-47dd-AD9E-7F608518EC27}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_reload_library.htm")]
	[AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Try_to_Reload_Library.htm")]
	public class TryToReloadLibraryCommand : AbstractLibraryCategoryCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IBatchCommand Members


		/// <summary>
		/// The batch path is "libman reload"; the array is shared and must not be changed by
		/// callers.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new string[] {"libman", "reload"};

		/// <summary>
		/// Creates the values which should be provided for adding the IBatchCommand instance to the
		/// APEnvironment.BatchCommands list.
		/// </summary>
		/// <returns>
		/// The arguments for the BatchCommand.Create call.
		/// </returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		#endregion

		#region IStandardCommand Members

		/// <summary>
		/// Gets the ToolTip for this Command (e.g.: for a ToolStripButton which uses this Command)
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Returns true if the command is visible.
		/// If the command is not visible, it will not appear in menus or toolbars.
		/// </summary>
		/// <param name="bContextMenu">True if visibility is requested for context menu, false if queried for main menu</param>
		/// <returns>True if the command is visible.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			LibManCtrl.LibManControl ctrl = APEnvironment.Engine.Frame.EditorViewInFront as LibManCtrl.LibManControl;
			// In the context menu it needs the library tree focused; in the main menu any library
			// manager editor in front is enough.
			return bContextMenu ? (ctrl != null && ctrl.IsLibraryTreeFocused) : (ctrl != null);
		}

		/// <summary>
		/// Gets the icon which shall appear to user in large toolbar buttons.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Gets the command text that will be shown on for example a menu item or a toolbar.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TryToReloadLibrary_Description");
			}
		}

		/// <summary>
		/// The caption of the menu item 
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TryToReloadLibrary_Name");
			}
		}

		/// <summary>
		/// Gets a value indicating if the command is enabled.<br></br>
		/// If the command is not enabled (grayed), however, it will be shown in the command bars.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// The null-conditional on Frame lets this run with no frame, unlike IsVisible,
				// which reads Frame directly.
				var libManEditor = APEnvironment.Engine.Frame?.EditorViewInFront as LibManCtrl.LibManControl;
				// The listener decides whether a reload is possible for the current selection.
				return libManEditor != null &&
					   libManEditor.LibManViewListener.IsEnabled(TestLibManCtrl.EEditorPosition.TryToReload);
			}
		}


		/// <summary>
		/// Executes the IBatchCommand.
		/// </summary>
		/// <param name="arguments">The provided list of arguments</param>
		/// <remarks>Thrown if a null-argument is passed.</remarks>
		/// <exception cref="ArgumentNullException">Thrown if a null-argument is passed.</exception>
		/// <exception cref="BatchCommandException">Various type of exceptions for different hancling by batch command processor</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Reload takes no arguments; it acts on the library selected in the front editor.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// Reload needs an open editor, so it fails at once in a session without a frame.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManCtrl.LibManControl libManCtrl = APEnvironment.Engine.Frame.EditorViewInFront as LibManCtrl.LibManControl;
			// Without a library manager in front the command cannot run and reports an error.
			Debug.Assert(libManCtrl != null);
			if (libManCtrl == null)
				throw new BatchInteractiveException(BatchCommand);

			libManCtrl.LibManViewListener.TryToReloadLibrary();
		}

		/// <summary>
		/// Gets the small icon for this command.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The icon is resolved through the AddManagedLibraryCommand type, like the other
				// library manager commands.
				return APEnvironment.Engine.ResourceManager.GetIcon(
												typeof(AddManagedLibraryCommand),
												"PELTELOR.ElreVia.LibManEditor.Resources.TryToReload.ico");
			}
		}

		/// <summary>
		/// The list of arguments used for the batch command
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion
	}
}
