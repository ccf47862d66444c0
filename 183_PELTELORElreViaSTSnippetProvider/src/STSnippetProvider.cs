/*
 * Builds a snippet string from a text document by copying each line plus a separator, prefixing a
 * "{p lineId}" marker to lines that start outside an unfinished token. Each line is scanned in
 * turn, and the scanner context carries over to the next line's marker decision.
 */
using System;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.STSnippetProvider
{
	/// <summary>
	/// Object Snippet Provider.
	/// </summary>
	[TypeGuidAttribute("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}")] 
	public class STSnippetProvider : ISTSnippetProvider
	{
		#region [ISTSnippetProvider]

		/// <summary>
		/// Retrieves the snippet representing the language-model objects (POUs, Methods, Properties) in the specified text document.
		/// </summary>
		public string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner)
		{
			if (textDocument == null)
				throw new ArgumentNullException("textDocument");
			if (scanner == null)
				throw new ArgumentNullException("scanner");

			ILineScanner lineScanner = APEnvironment.CreateLineScanner();
			Debug.Assert(lineScanner != null);

			StringBuilder bldr = new StringBuilder(textDocument.Length);
			ILineScannerContext ctx = null;
			string lineSeparator = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) ? "\n" : Environment.NewLine;
			for (int i = 0; i < textDocument.LineCount; i++)
			{
				string line = textDocument.GetLineText(i);
				long lineId = textDocument.GetLineId(i);
				// The first line always gets a marker, and a line that continues a token left open
				// by the previous line gets none.
				if ((ctx == null) || (ctx.IncompleteTokenType == TokenType.None))
				{
					bldr.Append("{p ");
					bldr.Append(lineId);
					bldr.Append("}");
				}
				bldr.Append(line);
				bldr.Append(lineSeparator);
				// Scanning runs after appending, so the context judged at the next iteration
				// reflects this line's end state.
				ctx = lineScanner.ScanLine(scanner, line, ctx, false, out var _);
			}

			return bldr.ToString();
		}
		#endregion //[ISTSnippetProvider]
	}
}
