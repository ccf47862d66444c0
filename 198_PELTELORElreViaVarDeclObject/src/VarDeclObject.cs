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
	public class VarDeclObject : GenericObject2, ITextVarDeclObject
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
	}
}
