/*
 * Keeps a running line number for text written to a StringWriter: each overridden Write passes the
 * text to the base writer, then adds one per '\n' it contains.
 */
using System.IO;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
	//############################################################
	// class LineCountingStringWriter
	/// <summary>
	/// A string writer that counts the lines written so far (starting with line 1).
	/// </summary>
	internal sealed class LineCountingStringWriter : StringWriter
	{
		/// <summary>
		/// Starts at 1, so this is the number of the line being written; after writing "a\nb" it is
		/// 2.
		/// </summary>
		private uint _lineCount = 1u;

		public LineCountingStringWriter()
		{ }

		internal uint LineCount
		{
			get { return _lineCount; }
		}

		public override void Write(char value)
		{
			base.Write(value);
			if(value == '\n')
				_lineCount++;
		}

		public override void Write(char[] buffer, int index, int count)
		{
			base.Write(buffer, index, count);
			for(int i = 0; i < count; i++)
			{
				if(buffer[index + i] == '\n')
					_lineCount++;
			}
		}

		public override void Write(string value)
		{
			base.Write(value);
			// A null string leaves the count unchanged.
			if(value == null)
				return;
			for(int i = 0; i < value.Length; i++)
			{
				if(value[i] == '\n')
					_lineCount++;
			}
		}
	}
}
