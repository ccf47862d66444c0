/*
 * Launches a program on the client machine from a path string and an argument string read from the
 * stream. Both strings are decoded with the renderer's settings when the command runs. If no
 * arguments came, the path is split into an executable and its arguments. Any failure to start the
 * process is turned into an InvalidOperationException that names the path.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{1FFA8F46-E437-421B-9081-A6B1C986729A}")]
	[StorageVersion("3.3.0.0")]
	public class ExecuteClientProgramCommand : CommandBase
	{
		[System.Flags]
		private enum Flags : uint
		{
			Nothing = 0,
			BringToFront = 0x1,
		}

        private readonly RawStringHelper _rawStPath;
        private readonly RawStringHelper _rawStArgs;
        private Flags _Flags;

        public ExecuteClientProgramCommand()
		{
			
		}

		public ExecuteClientProgramCommand(ReadHelper rh)
		{
			ushort usLengthPath = rh.ReadWord();
			_rawStPath = rh.ReadRawString(usLengthPath, false);
			
			ushort usLengthArgs = rh.ReadWord();
			_rawStArgs = rh.ReadRawString(usLengthArgs, false);

			// Only bit 0x1 (BringToFront) is checked; any other bits are ignored.
			_Flags = (Flags)rh.ReadDWord();
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// convert byte-string to Unicode string.
			_rawStPath.convertByteToString(rend);
			_rawStArgs.convertByteToString(rend);

            if (string.IsNullOrEmpty(_rawStArgs.String))
            {
                // Splitting is skipped when arguments are present, so a path sent together with
                // arguments is used as it stands.
                SplitPathInExecutableAndArguments();
            }

            try
            {
				// Trim drops spaces around the path, such as the ones that remain after a split.
				ProcessStartInfo prInfo = new ProcessStartInfo(_rawStPath.String.Trim(), _rawStArgs.String);

				if ((_Flags & Flags.BringToFront) == 0) {
					// The program starts minimized unless BringToFront is set.
					prInfo.WindowStyle = ProcessWindowStyle.Minimized;
				}

                System.Diagnostics.Process.Start(prInfo);
            }
            catch (Exception ex)
            {
                // The original exception is kept only as its message inside the new one.
                throw new System.InvalidOperationException(string.Format(Strings.CannotExecuteProgram, _rawStPath.String, ex.Message));
            }
		}
		
		private void SplitPathInExecutableAndArguments()
		{
			if (string.IsNullOrEmpty(_rawStPath.String)) {
				return;
			}
			
			// The scanner reads only the first token, to find out whether the path begins with a
			// quoted string.
			PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_rawStPath.String, false, false, false, false);
			PELTELOR.ElreVia.Core.LanguageModel.IToken token;
			scanner.GetNext(out token);
			
			string filepath = null;
			if (token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.SingleByteString) {
				filepath = scanner.GetSingleByteString(token);
			} else if (token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.DoubleByteString) {
				filepath = scanner.GetDoubleByteString(token);
			}
			
			if (filepath != null) {
				// The arguments keep everything after the token, including the leading space, so
				// the path "\"C:\\a b\\x.exe\" -v" becomes the path C:\a b\x.exe with the
				// arguments " -v".
				_rawStArgs.String = _rawStPath.String.Substring(token.SourceOffset + token.Length);
				_rawStPath.String = filepath;
				return;
			}
			
			string strExe = ".exe";
			// Fallback for an unquoted path. "tool.exe -v" splits into "tool.exe" and " -v". If
			// there is no ".exe" the whole string stays as the path.
			int iExe = _rawStPath.String.IndexOf(strExe);
			if (iExe >= 0) {
				_rawStArgs.String = _rawStPath.String.Substring(iExe + strExe.Length);
				_rawStPath.String = _rawStPath.String.Substring(0, iExe + strExe.Length);
				return;
			}
		}
	}
}
