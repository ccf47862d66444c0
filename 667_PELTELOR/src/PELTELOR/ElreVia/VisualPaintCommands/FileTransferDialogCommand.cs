using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
    /// Obsolete: Command to start file down-/upload for visualization
	/// </summary>
	[TypeGuid("{704C304C-F99F-483D-B237-1952D5BC6DC8}")]
	[StorageVersion("3.5.11.0")] // version of file storage subsystem where this command was introduced
	public class FileTransferDialogCommand : CommandBase
	{
		/// <remarks>
		/// New in 3.5.11.0
		/// We need to distinguish between upload/download and streaming, as upload has its own
		/// menu command, but the execution of code is the same
		/// </remarks>
		private bool	_bCommandForStreaming;

		/// <summary>
		/// Default constructor 
		/// </summary>
		public FileTransferDialogCommand()
		{
		}

		/// <summary>
		/// Constructor for streaming usage only
		/// </summary>
		/// <param name="bStreaming"></param>
		public FileTransferDialogCommand(bool bStreaming)
		{
			// The streaming flag only chooses which warning is shown. Both cases run the same
			// code.
			_bCommandForStreaming = bStreaming;
		}

		/// <summary>
		/// Overridden from CommandBase: Executes the command
		/// </summary>
		public override void Execute(System.Drawing.Graphics g, IVisualEditorRenderer rend)
		{
			string strMessage;
			if (_bCommandForStreaming)
			{
				strMessage = Strings.FileStreamingNotSupported;
			}
			else
			{
				strMessage = Strings.FileTransferNotSupported;
			}
			// This command only reports that the feature is unsupported. No transfer is ever
			// started.
			APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
				new VisualMessage(Guid.Empty, -1, strMessage,
				Severity.Warning));

			// Offline renderers get only the warning. Online renderers are additionally sent an
			// event with the shown code and arguments.
			if (rend is IOnlineEditorRenderer)
			{
				((IOnlineEditorRenderer)rend).PostEvent(529, 0, 1, System.Drawing.Rectangle.Empty, null);
			}
		}
	}
}
