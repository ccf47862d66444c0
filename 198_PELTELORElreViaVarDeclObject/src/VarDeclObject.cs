using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// The declaration part of a programming object (its header line and variable blocks), held as
	/// text and embedded in its owner. It hands the language model the declaration snippet and keeps
	/// the header's name in step with the owner's name.
	/// </summary>
	[TypeGuid("{c20b2cc6-4b3a-4c5c-b3d1-7e6b6f1d2a10}")]
	[StorageVersion("3.3.0.0")]
	public class VarDeclObject : GenericObject2, ITextVarDeclObject, IVarDeclObject2
	{
		/// <summary>
		/// The header keyword, its modifiers and then the name that HandleRenamed replaces.
		/// </summary>
		private static readonly Regex s_headerName = new Regex(@"^(\s*[A-Za-z_]\w*(?:\s+(?:PUBLIC|PRIVATE|PROTECTED|INTERNAL|ABSTRACT|FINAL))*\s+)([A-Za-z_]\w*)", RegexOptions.IgnoreCase);

		[DefaultSerialization("TextDocument"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private readonly ITextDocument3 _textDocument;

		private IObject _ownerObject;

		public VarDeclObject()
		{
			// The document is created here and initialized once an owner is assigned.
			_textDocument = APEnvironment.CreateTextDocument();
		}

		public IObject OwnerObject
		{
			get { return _ownerObject; }
			set
			{
				_ownerObject = value;
				if (_ownerObject != null)
					_textDocument.Initialize(new TextDocumentInitializationContext { OwnerObject = _ownerObject, UseCase = TextDocumentUseCase.Declaration });
			}
		}

		public ITextDocument TextDocument
		{
			get { return _textDocument; }
		}

		/// <summary>
		/// The declaration as the language model reads it.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, true, true, true, true);
			Debug.Assert(scanner != null);
			return APEnvironment.CreateSTSnippetProvider().GetLanguageModelSnippet(_textDocument, scanner);
		}

		/// <summary>
		/// A declaration has no body.
		/// </summary>
		public string GetImplementationSnippet()
		{
			return null;
		}

		/// <summary>
		/// Writes the owner's name into the header line (the first that is not empty).
		/// </summary>
		public void HandleRenamed()
		{
			string stName = _ownerObject?.MetaObject?.Name;
			if (string.IsNullOrEmpty(stName))
				return;

			for (int nLine = 0; nLine < _textDocument.LineCount; nLine++)
			{
				string stLine = _textDocument.GetLineText(nLine);
				if (string.IsNullOrWhiteSpace(stLine))
					continue;

				Match match = s_headerName.Match(stLine);
				if (match.Success)
				{
					Group name = match.Groups[2];
					int nOffset = _textDocument.GetLineStartOffset(nLine) + name.Index;
					_textDocument.Remove(nOffset, name.Length);
					_textDocument.Insert(nOffset, stName);
				}
				return;
			}
		}

		public string GetPositionText(long nPosition)
		{
			long nLineId;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out nLineId, out nColumn);

			int nLine = _textDocument.FindLineById(nLineId);
			if (nLine < 0)
				return null;
			return string.Format("Line {0}, Column {1}", nLine + 1, nColumn + 1);
		}

		/// <summary>
		/// The word or line at the position (length 0), else the text of that length from it.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nLineId;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out nLineId, out nColumn);

			int nLine = _textDocument.FindLineById(nLineId);
			if (nLine < 0)
				return null;

			string stLine = _textDocument.GetLineText(nLine);
			if (nLength != 0)
			{
				int nStart = _textDocument.GetLineStartOffset(nLine) + nColumn + Math.Min(nLength, 0);
				return _textDocument.GetText(nStart, Math.Abs(nLength));
			}
			if (!bWord)
			{
				nPosition = PositionHelper.CombinePosition(nLineId, 0);
				nLength = stLine.Length;
				return stLine;
			}
			if (nColumn >= stLine.Length)
				return null;

			int nWordStart = TextUtilities.FindWordStart(stLine, nColumn, null);
			int nWordEnd = TextUtilities.FindWordEnd(stLine, nColumn + 1, null);

			nPosition = PositionHelper.CombinePosition(nLineId, (short)nWordStart);
			nLength = nWordEnd - nWordStart;
			return stLine.Substring(nWordStart, nLength);
		}
	
		#region IVarDeclObject2

		/// <summary>An IEC identifier: a letter or an underscore, then letters, digits and single underscores.</summary>
		private static readonly Regex s_identifier = new Regex(@"^[A-Za-z_](?:_?[A-Za-z0-9])*_?$");

		public string CheckVarDeclaration(IVarDeclaration declaration, string stProperty)
		{
			switch (stProperty)
			{
				case "Name":
					string stName = declaration.Name ?? string.Empty;
					return s_identifier.IsMatch(stName) ? null : string.Format(Strings.InvalidIdentifier, stName);
				case "Type":
					return string.IsNullOrWhiteSpace(declaration.Type) ? Strings.NoType : null;
				default:
					return null;
			}
		}

		/// <summary>
		/// Adds the declaration at the end of the first VAR section of its scope and attributes; where there is
		/// none, a new section at the end of the declaration (a structure member before END_STRUCT).
		/// </summary>
		public void Declare(IVarDeclaration declaration)
		{
			string stLine = "\t" + GetDeclarationText(declaration) + "\n";
			IVarDeclaration4 declaration4 = declaration as IVarDeclaration4;
			if (declaration4 != null && (declaration4.Scope2 == VarDeclarationScope2.Struct_Member || declaration4.Scope2 == VarDeclarationScope2.Union_Member))
			{
				int nEnd = FindLine(0, stText => stText.StartsWith("END_STRUCT") || stText.StartsWith("END_UNION"));
				if (nEnd >= 0)
				{
					_textDocument.Insert(_textDocument.GetLineStartOffset(nEnd), stLine);
					return;
				}
			}

			string stSection = GetSectionHeader(declaration);
			int nSection = FindLine(0, stText => string.Equals(NormalizeSpaces(stText), stSection, StringComparison.OrdinalIgnoreCase));
			int nEndVar = nSection >= 0 ? FindLine(nSection + 1, stText => stText.StartsWith("END_VAR")) : -1;
			if (nEndVar >= 0)
			{
				_textDocument.Insert(_textDocument.GetLineStartOffset(nEndVar), stLine);
				return;
			}

			string stText = _textDocument.Text;
			string stNewSection = stSection + "\n" + stLine + "END_VAR\n";
			_textDocument.Insert(stText.Length, (stText.Length == 0 || stText.EndsWith("\n")) ? stNewSection : "\n" + stNewSection);
		}

		/// <summary>Replaces the line that declares the name; false where no line declares it.</summary>
		public bool ReplaceDeclaration(string stName, IVarDeclaration declaration)
		{
			int nLine = FindDeclarationLine(stName);
			if (nLine < 0)
				return false;
			string stLine = _textDocument.GetLineText(nLine);
			string stIndent = stLine.Substring(0, stLine.Length - stLine.TrimStart().Length);
			_textDocument.Remove(_textDocument.GetLineStartOffset(nLine), stLine.Length);
			_textDocument.Insert(_textDocument.GetLineStartOffset(nLine), stIndent + GetDeclarationText(declaration));
			return true;
		}

		/// <summary>Removes the line that declares the name; false where no line declares it.</summary>
		public bool RemoveDeclaration(string stName)
		{
			int nLine = FindDeclarationLine(stName);
			if (nLine < 0)
				return false;
			int nStart = _textDocument.GetLineStartOffset(nLine);
			int nLength = _textDocument.GetLineLength(nLine);
			if (nLine + 1 < _textDocument.LineCount)
				nLength = _textDocument.GetLineStartOffset(nLine + 1) - nStart;
			_textDocument.Remove(nStart, nLength);
			return true;
		}

		/// <summary>name AT address : type := init value; // comment</summary>
		private static string GetDeclarationText(IVarDeclaration declaration)
		{
			var sb = new System.Text.StringBuilder(declaration.Name ?? string.Empty);
			if (!string.IsNullOrEmpty(declaration.Address))
				sb.Append(" AT ").Append(declaration.Address);
			sb.Append(" : ").Append(declaration.Type);
			if (!string.IsNullOrEmpty(declaration.InitValue))
				sb.Append(" := ").Append(declaration.InitValue);
			sb.Append(';');
			if (!string.IsNullOrEmpty(declaration.Comment))
				sb.Append(" // ").Append(declaration.Comment);
			return sb.ToString();
		}

		/// <summary>The keyword of the scope's section and the attribute keywords of the flags.</summary>
		private static string GetSectionHeader(IVarDeclaration declaration)
		{
			IVarDeclaration4 declaration4 = declaration as IVarDeclaration4;
			string stKeyword;
			switch (declaration4 != null ? declaration4.Scope2 : VarDeclarationScope2.None)
			{
				case VarDeclarationScope2.Input: stKeyword = "VAR_INPUT"; break;
				case VarDeclarationScope2.Output: stKeyword = "VAR_OUTPUT"; break;
				case VarDeclarationScope2.InOut: stKeyword = "VAR_IN_OUT"; break;
				case VarDeclarationScope2.External: stKeyword = "VAR_EXTERNAL"; break;
				case VarDeclarationScope2.Temp: stKeyword = "VAR_TEMP"; break;
				case VarDeclarationScope2.Instance: stKeyword = "VAR_INST"; break;
				case VarDeclarationScope2.Access: stKeyword = "VAR_ACCESS"; break;
				case VarDeclarationScope2.Global:
				case VarDeclarationScope2.GlobalConstants:
				case VarDeclarationScope2.GlobalPersistent: stKeyword = "VAR_GLOBAL"; break;
				default: stKeyword = declaration.Scope == VarDeclarationScope.Global ? "VAR_GLOBAL" : declaration.Scope == VarDeclarationScope.VarConfig ? "VAR_CONFIG" : "VAR"; break;
			}
			VarDeclarationFlags flags = declaration.Flags;
			if ((flags & VarDeclarationFlags.Constant) != 0)
				stKeyword += " CONSTANT";
			if ((flags & VarDeclarationFlags.Retain) != 0)
				stKeyword += " RETAIN";
			if ((flags & VarDeclarationFlags.Persistent) != 0)
				stKeyword += " PERSISTENT";
			return stKeyword;
		}

		private static string NormalizeSpaces(string stText)
		{
			return Regex.Replace(stText.Trim(), @"\s+", " ");
		}

		/// <summary>The first line from nStart whose trimmed upper-case text matches; -1 where none does.</summary>
		private int FindLine(int nStart, Func<string, bool> match)
		{
			for (int nLine = nStart; nLine < _textDocument.LineCount; nLine++)
			{
				if (match(_textDocument.GetLineText(nLine).Trim().ToUpperInvariant()))
					return nLine;
			}
			return -1;
		}

		/// <summary>The line within a VAR section that declares the name; -1 where none does.</summary>
		private int FindDeclarationLine(string stName)
		{
			Regex declaration = new Regex(@"^\s*" + Regex.Escape(stName) + @"\s*(?:,|:|\bAT\b)", RegexOptions.IgnoreCase);
			bool bInSection = false;
			for (int nLine = 0; nLine < _textDocument.LineCount; nLine++)
			{
				string stText = _textDocument.GetLineText(nLine).Trim().ToUpperInvariant();
				if (stText.StartsWith("END_VAR") || stText.StartsWith("END_STRUCT") || stText.StartsWith("END_UNION"))
					bInSection = false;
				else if (stText.StartsWith("VAR") || stText == "STRUCT" || stText == "UNION")
					bInSection = true;
				else if (bInSection && declaration.IsMatch(_textDocument.GetLineText(nLine)))
					return nLine;
			}
			return -1;
		}

		#endregion
}
}
