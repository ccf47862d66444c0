/*
 * Holds a command code and a raw string read from the stream. On execution the string is converted
 * through the renderer and, for the start-process code, used as the file name of a new process
 * started without a window. Other codes do nothing. For Win32 errors, only the file-not-found and
 * access-denied codes print a console message; other Win32 errors are caught without output, and
 * other exception types propagate.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{E50FE629-1C20-422b-B4BA-3495F78D9681}")]
	[StorageVersion("3.3.0.0")]
	public class ExecuteCommandCommand : CommandBase
	{
		#region Private/Protected Fields

		private ushort m_wCommand;

		//RawString
		private readonly RawStringHelper m_rawStCommand;

		#endregion Private/Protected Fields


		#region Constructors

		public ExecuteCommandCommand() : base() {}

		public ExecuteCommandCommand(ReadHelper rh) : base()
		{
			// Stream layout: the command word, a length word, then the raw string of that length.
			m_wCommand = rh.ReadWord();

			//RawString
			ushort siLenCommand = rh.ReadWord();
			m_rawStCommand = rh.ReadRawString(siLenCommand, false);
		}

		#endregion Constructors




		#region Pubic Methods

		/// <summary>
		/// Conversion through the renderer happens on every Execute, before the switch reads the
		/// string.
		/// </summary>
		public override void Execute(System.Drawing.Graphics g, PELTELOR.ElreVia.VisualEditor.IVisualEditorRenderer rend)
		{
			//RawString
			m_rawStCommand.convertByteToString(rend);

			switch(m_wCommand)
			{
				case (ushort)ExecuteCommandType.EC_START_PROCESS:
					System.Diagnostics.Process printProcess = new System.Diagnostics.Process();
					try
					{
						printProcess.StartInfo.FileName = m_rawStCommand.String;
						printProcess.StartInfo.CreateNoWindow = true;
						printProcess.Start();					
					}
					catch(System.ComponentModel.Win32Exception se)
					{
						// Matched against NativeErrorCode; any other Win32 error code falls
						// through with no output.
						if(se.NativeErrorCode == ERROR_FILE_NOT_FOUND)
						{
							System.Console.WriteLine(se.Message + ". Check the path.");
						}
						else if(se.NativeErrorCode == ERROR_ACCESS_DENIED)
						{
							System.Console.WriteLine(se.Message + ". You do not have permission to print this file.");
						}
					}
					break;
				default:
					break;
			}
		}		

		public override string ToString()
		{
			StringBuilder _result = new StringBuilder();

			//RawString
			_result.AppendFormat("ExecuteCommandCommand:\r\n\tCommand: {0}, Command string: {1}\r\n\t{2}", m_wCommand, m_rawStCommand.String, base.ToString());

			return _result.ToString();
		}		

		#endregion Public Methods


		#region Private Fields

		/// <summary>
		/// Win32 system error codes compared with Win32Exception.NativeErrorCode.
		/// </summary>
		private const int ERROR_FILE_NOT_FOUND = 2;
		private const int ERROR_ACCESS_DENIED = 5;

		#endregion Private Fields
	};
}
