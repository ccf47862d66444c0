using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FileCommands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectArchive.Properties;
using PELTELOR.ElreVia.PInvoke;

namespace _3S.ElreVia.ProjectArchive
{
	/// <summary>
	/// Command to save a project archive into a file and fire an E-Mail with this file.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_send_archive.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Save_Send_Archive.htm")]
	[TypeGuid("{8184767E-1AE4-4071-A04D-A7E9D5A678F1}")]
	public class SaveSendArchiveCommand : IStandardCommand
	{
		#region ICommand members

		static readonly string[] BATCH_COMMAND = 
		{ 
			"file", "archive", "save" 
		};

		/// <summary>
		/// Returns the batch arguments.
		/// <para>The command takes no batch arguments, so the result is empty.</para>
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// The command is added to a useroberflaeche or a container.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// The command is removed from a useroberflaeche or a container.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// The category of the command in the useroberflaeche.
		/// <para>The commands are sorted by category</para>
		/// </summary>
		public Guid Category
		{
			get { return Common.GUID_FILECOMMANDCATEGORY; }
		}

		/// <summary>
		/// The name of the command in the useroberflaeche.
		/// </summary>
		public string Name
		{
			get
			{
				// With a 4-byte pointer (32-bit process) the save-and-send name is shown, and a
				// 64-bit process shows the save-only name. Description follows the same rule.
				if (IntPtr.Size != 8)
					return PELTELOR.ElreVia.ProjectArchive.Properties.Resources.SaveSendArchiveCommandName;

				return PELTELOR.ElreVia.ProjectArchive.Properties.Resources.SaveArchiveCommandName;
			}
		}

		/// <summary>
		/// The description of the command in the useroberflaeche.
		/// </summary>
		public string Description
		{
			get
			{
				if (IntPtr.Size != 8)
					return PELTELOR.ElreVia.ProjectArchive.Properties.Resources.SaveSendArchiveCommandDescription;

				return PELTELOR.ElreVia.ProjectArchive.Properties.Resources.SaveArchiveCommandDescription;
			}
		}

		/// <summary>
		/// The tooltip of the command in the uerberflaeche.
		/// </summary>
		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// The small icon of the command in the useroberflaeche.
		/// </summary>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The large icon of the command in the useroberflaeche.
		/// </summary>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// The command is enabled, if a project is open.
		/// </summary>
		public bool Enabled
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		/// <summary>
		/// The command is visible everywhere except in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <summary>
		/// The batch command.
		/// <para>Overriden to execute a batch row.</para> 
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Overriden to execute a batch command.
		/// <remarks>Since batch commands are not allowed to have options, the arguments parameter is expected to be empty.
		/// Otherwise, BatchParameterException is thrown.</remarks>
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			// The archive content dialog is owned by the main frame, so without an interactive
			// frame the command fails instead.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			var service = new ProjectArchiveService();

			var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			bool bIncludeSource;
			IEnumerable<IProjectArchiveItem> includedObjects;
			IEnumerable<string> additionalFiles;
			string stArchiveVersionInformation, stArchiveFileName;
			bool bSendArchive;
			// Cancelling the content dialog raises Cancelled and writes nothing.
			if (service.SelectArchiveContentsToSave(APEnvironment.FrameForm, nProjectHandle, Common.GUID_PERSISTENCE, out bIncludeSource, out includedObjects, out additionalFiles, out stArchiveVersionInformation, out stArchiveFileName, out bSendArchive) != DialogResult.OK)
			{
				APEnvironment.ProjectArchiveEventProvider.RaiseProjectArchiveCreated (ProjectArchiveCreationStatus.Canceled, null);
				return;
			}
			AuthFileStream fileStream = null;
			bool bSaved = false;

			Exception exception = null;
			try
			{
				// When sending, the chosen file name is replaced by a temp file named after the
				// project. For example "Motor.project" gives "Motor.projectarchive" in the temp
				// folder, and "A.B.project" gives "A.projectarchive" because ChangeExtension drops
				// the inner part. If the handle resolves no project, the name is "UNTITLED".
				if (bSendArchive)
				{
					var projArchive = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
					string stName = projArchive != null ? Path.GetFileNameWithoutExtension(projArchive.Path) : "UNTITLED";
					stName = Path.ChangeExtension(stName, ".projectarchive");
					stArchiveFileName = Path.Combine(Path.GetTempPath(), stName);
				}
				fileStream = AuthFile.Create(stArchiveFileName);
				bSaved = service.CreateArchiveFile(nProjectHandle, bIncludeSource, includedObjects, additionalFiles, stArchiveVersionInformation, fileStream);
			}
			catch (Exception e)
			{
				exception = e;
				if (!(e is SilentOperationCancelledException))
					APEnvironment.MessageService.Error(e.Message, "SaveArchiveError", e);
			}
			finally
			{
				// The stream is closed before the file is deleted or attached below.
				if (fileStream != null)
					fileStream.Close();
			}

			// Any failure, including a thrown exception, is reported as Cancelled and the target
			// file is deleted, even when it is the path the user chose.
			if (!bSaved)
			{
				APEnvironment.ProjectArchiveEventProvider.RaiseProjectArchiveCreated (ProjectArchiveCreationStatus.Canceled, null);
				AuthFile.Delete(stArchiveFileName);
				return;
			}
			if (exception != null)
				APEnvironment.ProjectArchiveEventProvider.RaiseProjectArchiveCreated (
				ProjectArchiveCreationStatus.Failed, exception);
			else
				APEnvironment.ProjectArchiveEventProvider.RaiseProjectArchiveCreated (ProjectArchiveCreationStatus.Succeeded, null);

			#region Send archive file
			// Only a saved archive is mailed, and SendMail deletes the temp file afterwards.
			if (bSendArchive)
				SendMail(stArchiveFileName);
			#endregion
		}

		/// <summary>
		/// Attaches the archive to a new message in the system mail client. The file is deleted
		/// once MAPISendMail returns or anything fails.
		/// </summary>
		private void SendMail(string stArchiveFileName)
		{
			bool bMAPIInitialized = false;
			IntPtr pOriginatorDescItem = IntPtr.Zero;
			IntPtr pFileIntPtr = IntPtr.Zero;
			IntPtr pMAPIMessage = IntPtr.Zero;
			try
			{
				// Initialize MAPI
				uint nMAPIReturn = Mapi32.MAPIInitialize(IntPtr.Zero);
				// A nonzero result aborts before anything is allocated, and no uninitialize is
				// needed.
				if (nMAPIReturn != 0u)
					throw new ApplicationException(String.Format("Could not initialize the MAPI subsystem. (Reason: {0})", nMAPIReturn));

				// From here on the finally block must call MAPIUninitialize to balance the
				// successful MAPIInitialize.
				bMAPIInitialized = true;

				// Create and initialize the message structures.
				MapiRecipDesc originatorDescItem = new MapiRecipDesc();
				originatorDescItem.ulRecipClass = 0u;
				pOriginatorDescItem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
				Marshal.StructureToPtr(originatorDescItem, pOriginatorDescItem, false);

				MapiFileDesc fileItem = new MapiFileDesc();
				// 0xFFFFFFFF tells Simple MAPI not to place the attachment inside the body text.
				fileItem.nPosition = 0xFFFFFFFF;
				fileItem.lpszFileName = Path.GetFileName(stArchiveFileName);
				fileItem.lpszPathName = stArchiveFileName;
				pFileIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
				Marshal.StructureToPtr(fileItem, pFileIntPtr, false);

				MapiMessage mapiMessage = new MapiMessage();
				mapiMessage.lpszSubject = String.Empty;
				mapiMessage.lpszNoteText = String.Empty;
				mapiMessage.lpOriginator = pOriginatorDescItem;
				mapiMessage.nFileCount = 1;
				mapiMessage.lpFiles = pFileIntPtr;
				pMAPIMessage = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiMessage)));
				Marshal.StructureToPtr(mapiMessage, pMAPIMessage, false);

				// Send mail with dialog and logon UI
				nMAPIReturn = Mapi32.MAPISendMail(0, 0, pMAPIMessage, 9u, 0);
				// Flags 9 are MAPI_LOGON_UI (1) plus MAPI_DIALOG (8). A result of 1 is
				// MAPI_USER_ABORT, the user closing the mail form, which is not treated as an
				// error.
				if (nMAPIReturn != 0u && nMAPIReturn != 1u)
					throw new ApplicationException(String.Format("Could not send the mail using MAPI. (Reason: {0})", nMAPIReturn));
			}
			finally
			{
				if (pFileIntPtr != IntPtr.Zero)
				{
					// DestroyStructure frees the strings marshalled into the block before the
					// block itself is freed. The message holds only raw pointers to the other
					// blocks, so each block is released separately.
					Marshal.DestroyStructure(pFileIntPtr, typeof(MapiFileDesc));
					Marshal.FreeHGlobal(pFileIntPtr);
				}

				if (pOriginatorDescItem != IntPtr.Zero)
				{
					Marshal.DestroyStructure(pOriginatorDescItem, typeof(MapiRecipDesc));
					Marshal.FreeHGlobal(pOriginatorDescItem);
				}
				if (pMAPIMessage != IntPtr.Zero)
				{
					Marshal.DestroyStructure(pMAPIMessage, typeof(MapiMessage));
					Marshal.FreeHGlobal(pMAPIMessage);
				}
				if (bMAPIInitialized)
				{
					Mapi32.MAPIUninitialize();
				}

				// Runs after success, user cancel and MAPI errors alike, so the temp archive is
				// removed in every outcome.
				if (AuthFile.Exists(stArchiveFileName))
					AuthFile.Delete(stArchiveFileName);

			}
		}

		#endregion
	}
}
