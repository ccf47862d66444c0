using System;
using System.IO;

namespace JalmeNia
{
	/// <summary>
	/// Reads a PDB or FBB file line by line for the segments: lines come trimmed, empty lines are
	/// skipped, and with comments omitted so are lines starting with "//". The line read last can be
	/// given back once (DecrementReaderLinePosition), as the IF segment does after its look ahead.
	/// </summary>
	public class PDBLineScanner
	{
		private readonly bool logLines;
		private StreamReader reader;
		private LogWriter logWriter;
		private string lastLine;
		private int lastLineNumber;
		private bool lastLineGivenBack;

		/// <param name="logLines">true logs each line read (LogInfo level)</param>
		public PDBLineScanner(bool logLines)
		{
			this.logLines = logLines;
		}

		public void Init(Stream stream, LogWriter logWriter)
		{
			reader = new StreamReader(stream, System.Text.Encoding.Default, true);
			this.logWriter = logWriter;
			CurrentLineNumber = 0;
			lastLine = null;
			lastLineGivenBack = false;
		}

		/// <summary>
		/// Gets the number of the line read last (1 is the first line of the file).
		/// </summary>
		public int CurrentLineNumber { get; private set; }

		/// <summary>
		/// Returns the next line, trimmed, or null at the end of the file.
		/// </summary>
		public string ReadLine(bool omitComments)
		{
			if (lastLineGivenBack)
			{
				lastLineGivenBack = false;
				CurrentLineNumber = lastLineNumber;
				return lastLine;
			}

			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				CurrentLineNumber++;
				line = line.Trim();
				if (line.Length == 0 || (omitComments && line.StartsWith("//", StringComparison.Ordinal)))
				{
					continue;
				}

				if (logLines && logWriter != null)
				{
					logWriter.Log((int)LogWriter.Level.LogInfo, CurrentLineNumber, line);
				}

				lastLine = line;
				lastLineNumber = CurrentLineNumber;
				return line;
			}

			return null;
		}

		/// <summary>
		/// Gives the line read last back, so the next ReadLine returns it again.
		/// </summary>
		public void DecrementReaderLinePosition()
		{
			if (lastLine != null)
			{
				lastLineGivenBack = true;
				CurrentLineNumber = lastLineNumber - 1;
			}
		}

		public void Close()
		{
			reader.Close();
		}
	}
}
