namespace PELTELOR.ElreVia.LibManEditor
{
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


	using PELTELOR.ElreVia.Views;
	#endregion
	/// <summary>
	/// Offers a context menu entry for trusting a library, which has an untrusted self-signed certificate
	/// </summary>
	[TypeGuid("{8EAF44E7-F2AC-4CBE-BF6C-3FD93388F9D8}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_trust_certificate.htm")]
	[AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Trust_Certificate.htm")]
	public class TrustCertificateCommand : AbstractLibraryCategoryCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IBatchCommand Members

		/// <summary>
		/// The batch path is "libman trustcertificate"; the array is shared, so callers of
		/// BatchCommand must not change it.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new string[] {"libman", "trustcertificate"};

		/// <summary>
		/// Creates the values which should be provided for adding the IBatchCommand instance to the
		/// APEnvironment.BatchCommands list.
		/// </summary>
		/// <returns>
		/// The arguments for the BatchCommand.Create call.
		/// </returns>
		public string[] CreateBatchArguments()
		{
			// No arguments are ever taken, matching the zero-length check in ExecuteBatch.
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
			// Shown only in the context menu, and only while the library tree has focus and the
			// selected library carries a certificate; the main menu never shows it.
			LibManCtrl.LibManControl ctrl = APEnvironment.Engine.Frame.EditorViewInFront as LibManCtrl.LibManControl;
			return ctrl != null
						&& (bContextMenu && (ctrl.IsLibraryTreeFocused
										&& ctrl.LibManViewListener.HasLibraryCertificate));
		}
		/// <summary>
		/// Gets the icon which shall appear to user in large toolbar buttons.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the command text that will be shown on for example a menu item or a toolbar.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.TrustCertificate_Description;
			}
		}

		/// <summary>
		/// The caption of the menu item 
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.TrustCertificate_Name;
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
				LibManCtrl.LibManControl ctrl = APEnvironment.Engine.Frame.EditorViewInFront as LibManCtrl.LibManControl;
				// Enabled is narrower than visible: the entry can appear for any certificate but
				// only acts on an untrusted self-signed one.
				return ctrl != null && ctrl.LibManViewListener.HasLibraryUntrustedSelfSignedCertificate;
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

			// Any argument at all is rejected, because the command works only on the library
			// selected in the editor.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			
			// Without a frame there is no editor to act on, so the command cannot run in a
			// non-interactive batch session.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManCtrl.LibManControl libManCtrl = APEnvironment.Engine.Frame.EditorViewInFront as LibManCtrl.LibManControl;
			// Without a library manager editor in front the command cannot run and reports an error.
			Debug.Assert(libManCtrl != null);
			if (libManCtrl == null)
				throw new BatchInteractiveException(BatchCommand);
			
			libManCtrl.LibManViewListener.TrustSelfSignedCertificate();
		}

		/// <summary>
		/// Gets the small icon for this command.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The icon is looked up through the AddManagedLibraryCommand type, so the resource
				// must stay in that type's assembly.
				return APEnvironment.Engine.ResourceManager.GetIcon(
												typeof(AddManagedLibraryCommand), 
												"PELTELOR.ElreVia.LibManEditor.Resources.TrustCert.ico");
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
