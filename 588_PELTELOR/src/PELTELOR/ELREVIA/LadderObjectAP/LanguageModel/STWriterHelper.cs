using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
	///<summary>
	/// Holds a complete line of ST-Code
	///</summary>
	public class STCodeLine
	{
		internal STCodeLine()
		{
			this.TokenList = new List<string>();
		}
		internal STCodeLine(string stText)
		{
			this.TokenList = new List<string>();
			this.TokenList.Add(stText);
		}
		internal void AddToken(string stText)
		{
			this.TokenList.Add(stText);
		}
		///<summary>
		/// List of string tokens which represent a complete code line in ST-Code
		///</summary>
		internal List<string> TokenList { get; private set; }
		///<summary>
		/// Get true if the line has no code in it
		///</summary>
		internal bool IsEmpty()
		{
			// A line with no tokens, or only empty tokens, concatenates to an empty string and is
			// empty without checking tokens.
			if (this.ToString() == string.Empty)
				return true;

			// A line is empty only when every token is made of spaces and tabs. A "\r\n" token
			// counts as code, so a line finished by NewLine is never empty.
			foreach (string st in this.TokenList)
			{
				// Check for Empty Line or Line editor - specific Empty Line (only whitespaces)
				if (st != "" && st != " " && st != "\t") {
					foreach (char c in st)
						if (c != ' ' && c != '\t')
							return false;
				}
			}
			return true;
		}
		///<summary>
		/// Clears all tokens in TokenList -> Making this Instance Empty
		///</summary>
		internal void Clear()
		{
			// The list is replaced rather than cleared, so a list read earlier through TokenList
			// keeps its tokens.
			this.TokenList = new List<string>();
		}
		///<summary>
		/// Gets a complete line as a string.
		///</summary>
		public override string ToString()
		{
			StringBuilder resultOfAllTokens = new StringBuilder();
			foreach (string resultOfCurrentToken in this.TokenList) {
				resultOfAllTokens.Append(resultOfCurrentToken);
			}
			return resultOfAllTokens.ToString();
		}
	}
	
	///<summary>
	/// Holds some ST-Code which should be able to provide Editor-specific information
	///</summary>
	public class STWriterHelper
	{
		private readonly List<STCodeLine> _codeLines;
		
		///<summary>
		/// Appends two Lists of STCodeLines and returns a new one. If CodeLinesToBeAppendedTo is null a new list will be created.
		///</summary>
		internal static List<STCodeLine> ApppendCodeLines(List<STCodeLine> CodeLinesToBeAppendedTo, List<STCodeLine> CodeLinesToAppend)
		{
			// A null CodeLinesToAppend returns the first argument unchanged, which may be null.
			// Otherwise lines are added to the list passed in, not to a copy.
			if (CodeLinesToAppend != null)
			{
				if(CodeLinesToBeAppendedTo == null)
					CodeLinesToBeAppendedTo = new List<STCodeLine>();

				foreach (STCodeLine codeLineToAppend in CodeLinesToAppend) {
					CodeLinesToBeAppendedTo.Add(codeLineToAppend);
				}
			}
			return CodeLinesToBeAppendedTo;
		}
		
		///<summary>
		/// Line in Which Text is added
		///</summary>
		internal STCodeLine CurrentCodeLine { get; private set; } = new STCodeLine();

		internal STWriterHelper()
		{
			this._codeLines = new List<STCodeLine>();
			this.CurrentCodeLine = new STCodeLine();
		}
		///<summary>
		/// ST-Code. List of STCodeLines. One item per line.
		///</summary>
		internal List<STCodeLine> CodeLines { get { return _codeLines; } }

		///<summary>
		/// Adds a token for the CurrentCodeLine (without linebreak)
		///</summary>
		internal void AddToken(string stText)
		{
			this.CurrentCodeLine.AddToken(stText);
		}

		/// <summary>
		/// Finish current line and adds it to the _codeLines collection without explicitly adding a new-line-token.
		/// A new line is created for new code.
		/// </summary>
		internal void AddNewCodeLine()
		{
			// No "\r\n" token is added here, so CodeLinesToString joins this line directly to the
			// next one.
			this._codeLines.Add(CurrentCodeLine);
			// A fresh line is started so later AddToken calls do not change the line already
			// stored in _codeLines.
			this.CurrentCodeLine = new STCodeLine();
		}
		
		///<summary>
		/// Adds a token for the new line. Finishes current line and starts a new one.
		///</summary>
		internal void NewLine()
		{
			// The line break is stored as the last token of the finished line, not as the start of
			// the next one.
			this.AddToken("\r\n");
			this._codeLines.Add(CurrentCodeLine);
			this.CurrentCodeLine = new STCodeLine();
		}
		
		///<summary>
		/// Appends an entire STCodeLines object to this objects CodeLines.
		///</summary>
		internal void AppendCodeLines(List<STCodeLine> codeLines)
		{
			foreach (STCodeLine codeLine in codeLines) {
				this._codeLines.Add(codeLine);
			}
		}

		/// <summary>
		/// Appends an entire STCodeLine object to this objects CurrentCodeLine.
		/// </summary>
		/// <param name="codeLine"></param>
		internal void AppendCodeLine(STCodeLine codeLine)
		{
			// Tokens are copied into CurrentCodeLine. The codeLine instance itself is not stored.
			foreach (string token in codeLine.TokenList) {
				this.CurrentCodeLine.AddToken(token);
			}
		}

		///<summary>
		/// Builds ST-Code from a given List of ST-Code-CodeLines.
		///</summary>
		internal static string CodeLinesToString(List<STCodeLine> lines, bool includeEmptyLines)
		{
			// Lines are joined with no separator. Line breaks come only from "\r\n" tokens added
			// by NewLine.
			StringBuilder builder = new StringBuilder();
			foreach (STCodeLine codeLine in lines) {
				string stCodeLine = codeLine.ToString();
				if (string.IsNullOrWhiteSpace(stCodeLine) & includeEmptyLines) {
					builder.Append(stCodeLine);
				} else
					builder.Append(stCodeLine);
			}
			return builder.ToString();
		}
	}
}
