/*
 * Holds the Structured Text body of a POU as one text document and exposes it to platform
 * services: find and replace, language model snippets, line mapping, refactoring, localization,
 * compare and merge. Positions from outside pack a line id and a column. Each method splits such a
 * position, finds the line by its id and turns the pair into a document offset, so positions stay
 * valid while lines move. The document is created in the constructor but initialized only once an
 * owner is assigned, which also renumbers line ids that clash with the POU's declaration.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Refactoring;

namespace _3S.ElreVia.STObject
{
	[TypeGuid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")]
	[StorageVersion("3.3.0.0")]
	public class STImplementationObject : GenericObject2, ISTImplementationObject, ILanguageModelSnippetProvider, IFindReplace2, IGenericInterfaceExtensionProvider, ISupportLineNumberMapping, ISupportRefactoring, ISupportLocalization
	{
		#region Constructors
		public STImplementationObject()
		{
			_textDocument = APEnvironment.CreateTextDocument();
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}
		#endregion

		#region #Implement IImplementationObject
		public IObject OwnerObject
		{
			get { return _ownerObject; }
			// A non-null owner initializes the document for implementation use and then resolves
			// line id clashes. Null only clears the reference, and each later non-null assignment
			// initializes the document again.
			set
			{
				_ownerObject = value;

				if (_ownerObject != null)
				{
					var initCtx = new TextDocumentInitializationContext
					{
						OwnerObject = _ownerObject,
						UseCase = TextDocumentUseCase.Implementation
					};
					_textDocument.Initialize(initCtx);

					EnsureUniqueness(_ownerObject);
				}
			}
		}

		/// <summary>
		/// Makes every line id of the body distinct from the declaration's line ids and from one
		/// another. The declaration ids are collected first; then, walking the body, each clashing
		/// id is replaced from the POU's generator and every id kept is added to the set. Example:
		/// declaration ids {1, 2} and body ids 2, 5, 5 give a new id to the first line, keep 5, and
		/// give a new id to the third line. Returns early unless the owner is a POU with a text
		/// declaration.
		/// </summary>
		void EnsureUniqueness(IObject owner)
		{
			var pouObject = owner as IPOUObject;
			if (pouObject == null)
				return;

			var textVarDeclObjectPeer = pouObject.Interface as ITextVarDeclObject;
			if (textVarDeclObjectPeer == null)
				return;

			var varTD = textVarDeclObjectPeer.TextDocument as ITextDocument2;
			if (varTD == null)
				return;

			// get set of forbidden id's
			var uniqueIdGen = pouObject.UniqueIdGenerator;
			var idSet = new HashSet<long>();
			for (var iLine = 0; iLine < varTD.LineCount; ++iLine)
			{
				var id = varTD.GetLineId(iLine);
				idSet.Add(id);
			}

			// generate unique line id's
			for (var iLine = 0; iLine < _textDocument.LineCount; ++iLine)
			{
				var id = _textDocument.GetLineId(iLine);
				if (idSet.Contains(id))
				{
					id = uniqueIdGen.GetNext(true);
					_textDocument.SetLineId(iLine, id);
				}
				idSet.Add(id);
			}
		}
		#endregion

		#region #Implement ILanguageModelSnippetProvider
		public string GetDeclarationSnippet()
		{
			return null;
		}

		public string GetImplementationSnippet()
		{
			var scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, true, true, true, true);
			Debug.Assert(scanner != null);

			var stSnippetProvider = APEnvironment.CreateSTSnippetProvider();
			Debug.Assert(stSnippetProvider != null);

			var snippet = stSnippetProvider.GetLanguageModelSnippet(_textDocument, scanner);

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
				return "{ST_IMPLEMENTATION}\r\n" + snippet;

			return snippet;
		}
		#endregion

		#region #Implement ISTImplementationObject
		public ITextDocument TextDocument
		{
			get { return _textDocument; }
		}
		#endregion

		#region IFindReplace
		/// <summary>
		/// Formats the resource string Position with a one-based line and column, so line index 4
		/// and column 0 show as 5 and 1. Returns null when the line id no longer exists.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			Debug.Assert(_textDocument != null);

			long id;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out id, out nColumn);

			int nLine = _textDocument.FindLineById(id);
			if (nLine >= 0)
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Position"), nLine + 1, nColumn + 1);

			return null;
		}

		/// <summary>
		/// Returns text at a packed position, in three cases. Zero length with bWord gives the word
		/// around the column and moves nPosition and nLength to that word. Zero length without
		/// bWord gives the whole line, starting from column 0. A non-zero length reads from the
		/// offset, and a negative one reads that many characters before it. Null comes back for an
		/// unknown line id, for a column past the end of the line, or for any exception.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long id;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out id, out nColumn);

			Debug.Assert(_textDocument != null);
			int nLine = _textDocument.FindLineById(id);
			if (nLine < 0)
				return null;

			try
			{
				if (nLength == 0)
				{
					if (bWord)
					{
						string stData = _textDocument.GetLineText(nLine);
						if (string.IsNullOrEmpty(stData) || nColumn >= stData.Length)
							return null;

						int nStart = TextUtilities.FindWordStart(stData, nColumn);
						int nEnd = TextUtilities.FindWordEnd(stData, nColumn + 1);

						nPosition = PositionHelper.CombinePosition(id, (short)nStart);
						nLength = nEnd - nStart;
						return stData.Substring(nStart, nLength);
					}

					nPosition = PositionHelper.CombinePosition(id, 0);
					nLength = _textDocument.GetLineLength(nLine);
					return _textDocument.GetLineText(nLine);
				}

				int nPos = _textDocument.GetLineStartOffset(nLine);
				nPos += nColumn;

				int nLen = nLength;
				// Example: an offset of 20 with nLength -3 reads offsets 17 to 19.
				if (nLen < 0)
				{
					nPos += nLen;
					nLen = -nLen;
				}

				return _textDocument.GetText(nPos, nLen);
			}
			catch
			{
				return null;
			}
		}

		#endregion

		#region IFindReplace2
		/// <summary>
		/// Builds one block over the whole text, pairing each line's id with that line's start
		/// offset at the same index.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			var lineCount = TextDocument.LineCount;
			var entire = new SearchableTextBlock
			{
				Text = TextDocument.Text,
				PositionIds = new long[lineCount],
				PositionOffsets = new int[lineCount],
			};

			for (var i = 0; i < lineCount; ++i)
			{
				entire.PositionIds[i] = TextDocument.GetLineId(i);
				entire.PositionOffsets[i] = TextDocument.GetLineStartOffset(i);
			}

			return new[] { entire };
		}

		/// <summary>
		/// Returns the whole text with every character outside the requested range replaced by
		/// '\0', so offsets and the line tables still match the full document. Example: for abc
		/// CRLF def, line index 1 starts at offset 5, so column 1 with length 2 keeps only offsets
		/// 6 and 7: six '\0' then ef. An unknown line id gives an empty array.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			long id;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out id, out nColumn);

			var nLine = TextDocument.FindLineById(id);
			if (nLine < 0)
				return new SearchableTextBlock[0];

			var nPos = TextDocument.GetLineStartOffset(nLine);
			nPos += nColumn;

			var nLen = nLength;
			if (nLen < 0)
			{
				nPos += nLen;
				nLen = -nLen;
			}

			var nStart = nPos;
			var nEnd = nPos + nLen;

			var stb = new LStringBuilder(TextDocument.Text);

			for (var i = 0; i < stb.Length; ++i)
			{
				if (i < nStart)
					stb[i] = '\0';
				else if (i >= nEnd)
					stb[i] = '\0';
			}

			var lineCount = TextDocument.LineCount;
			var target = new SearchableTextBlock
			{
				Text = stb.ToString(),
				PositionIds = new long[lineCount],
				PositionOffsets = new int[lineCount],
			};

			for (var i = 0; i < lineCount; ++i)
			{
				target.PositionIds[i] = TextDocument.GetLineId(i);
				target.PositionOffsets[i] = TextDocument.GetLineStartOffset(i);
			}

			return new[] { target };
		}

		/// <summary>
		/// Removes nLength characters at the resolved offset and inserts the replacement at that
		/// same offset. An unknown line id leaves the text unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long id;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out id, out nColumn);

			var nLine = TextDocument.FindLineById(id);
			if (nLine < 0)
				return;

			var nPos = TextDocument.GetLineStartOffset(nLine);
			nPos += nColumn;

			TextDocument.Remove(nPos, nLength);
			TextDocument.Insert(nPos, stReplacement);
		}
		#endregion

		#region IGenericInterfaceExtensionProvider
		/// <summary>
		/// Event calls go to the base provider obtained in the constructor; when that provider is
		/// null they throw NotImplementedException.
		/// </summary>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// GetSearchableTextBlocks is the one generic function offered, and CallFunction handles
		/// only that name.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (stFunction == nameof(IFindReplace2.GetSearchableTextBlocks))
				return true;

			return false;
		}

		/// <summary>
		/// Reads nPosition and nLength from child elements of the input's root and runs the ranged
		/// GetSearchableTextBlocks. Each block is written as a SearchableTextBlock element with
		/// Text, PositionIds and PositionOffsets children, and any null part is left out. Any other
		/// function name returns just the empty Output element. Missing or non-numeric inputs throw
		/// from the lookup or from Parse.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			var xmlDoc = new XmlDocument();
			xmlDoc.AppendChild(xmlDoc.CreateElement("Output"));

			if (stFunction == nameof(IFindReplace2.GetSearchableTextBlocks))
			{
				var nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				var nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

				var querySearchableTextBlocks = ((IFindReplace2)this).GetSearchableTextBlocks(nPosition, nLength);
				if (querySearchableTextBlocks != null)
				{
					foreach (var querySearchableTextBlock in querySearchableTextBlocks)
					{
						var xmlSearchableTextBlockElem = xmlDoc.CreateElement("SearchableTextBlock");
						xmlDoc.DocumentElement.AppendChild(xmlSearchableTextBlockElem);
						if (querySearchableTextBlock.Text != null)
						{
							var xmlTextElem = xmlDoc.CreateElement("Text");
							xmlSearchableTextBlockElem.AppendChild(xmlTextElem);
							xmlTextElem.InnerText = querySearchableTextBlock.Text;
						}
						if (querySearchableTextBlock.PositionIds != null)
						{
							var xmlPositionIdsElem = xmlDoc.CreateElement("PositionIds");
							xmlSearchableTextBlockElem.AppendChild(xmlPositionIdsElem);
							foreach (var positionId in querySearchableTextBlock.PositionIds)
							{
								var xmlPositionIdElem = xmlDoc.CreateElement("PositionId");
								xmlPositionIdsElem.AppendChild(xmlPositionIdElem);
								xmlPositionIdElem.InnerText = positionId.ToString();
							}
						}
						if (querySearchableTextBlock.PositionOffsets != null)
						{
							var xmlPositionOffsetsElem = xmlDoc.CreateElement("PositionOffsets");
							xmlSearchableTextBlockElem.AppendChild(xmlPositionOffsetsElem);
							foreach (var positionOffset in querySearchableTextBlock.PositionOffsets)
							{
								var xmlPositionOffsetElem = xmlDoc.CreateElement("PositionOffset");
								xmlPositionOffsetsElem.AppendChild(xmlPositionOffsetElem);
								xmlPositionOffsetElem.InnerText = positionOffset.ToString();
							}
						}
					}
				}
			}

			return xmlDoc;
		}
		#endregion

		#region ISupportLineNumberMapping
		/// <summary>
		/// Maps a position (line id and column) to the zero-based line of this body; -1 when the
		/// line id no longer exists.
		/// </summary>
		public LineNumberMapper LineNumberMapper
		{
			get
			{
				// A new delegate is returned on each get; it reads _textDocument when called, so
				// it follows edits made after it was obtained.
				return nPosition =>
				{
					long id;
					short nColumn;
					PositionHelper.SplitPosition(nPosition, out id, out nColumn);
					return _textDocument.FindLineById(id);
				};
			}
		}
		#endregion

		#region IRefactoringSupport
		/// <summary>
		/// Shared by all instances and resolved once. It is null when the refactoring service's
		/// helper is not an IRefactoringHelper3, and then Supports returns false and Perform
		/// throws.
		/// </summary>
		static IRefactoringHelper3 RefactoringHelper3
		{
			get { return s_refactoringHelper3.Value; }
		}

		public bool Supports(Type operation)
		{
			if (RefactoringHelper3 == null)
				return false;

			return RefactoringHelper3.SupportsStandardOperationForText(operation);
		}

		/// <summary>
		/// Needs OwnerObject to be set, because the owner's object guid is passed along with the
		/// document.
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			if (RefactoringHelper3 == null)
				throw new InvalidOperationException("No helper found!");

			return RefactoringHelper3.PerformStandardOperationForTextDocument(refactoringEvent, crossReferences, OwnerObject.MetaObject.ObjectGuid, _textDocument);
		}
		#endregion

		#region ISupportLocalization
		/// <summary>
		/// Returns null when there is no localization manager; otherwise it needs OwnerObject for
		/// the object guid.
		/// </summary>
		public IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
		{
			if (APEnvironment.LocalizationManagerOrNull != null)
				return APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsFromTextDocument(args, this.OwnerObject.MetaObject.ObjectGuid, this.TextDocument);

			return null;
		}

		#endregion

		/// <summary>
		/// Created once per instance and never replaced. The attributes mark it for serialization
		/// under the name TextDocument and for deep duplication.
		/// </summary>
		[DefaultSerialization("TextDocument"), StorageVersion("3.3.0.0"), DefaultDuplication(global::PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Deep)]
		readonly ITextDocument3 _textDocument;

		IObject _ownerObject;

		readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		static readonly Lazy<IRefactoringHelper3> s_refactoringHelper3 = new Lazy<IRefactoringHelper3>(() => APEnvironment.RefactoringService.Helper as IRefactoringHelper3);
	}

	[TypeGuid("{716FC3D6-4085-45d8-872B-F93DEF35E972}")]
	public class STImplementationObjectComparer : IEmbeddedObjectComparer
	{
		#region IEmbeddedObjectComparer Members

		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			return embeddedObjectType != null && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectType);
		}

		/// <summary>
		/// Compares the full texts of two ST objects through the shared IEC text comparer.
		/// bIgnoreProperties is not passed on, so it has no effect here. Both objects must be ST
		/// objects, or the casts throw.
		/// </summary>
		public bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			var leftST = (ISTImplementationObject)leftEmbeddedObject;
			string content0 = leftST.TextDocument.Text;

			var rightST = (ISTImplementationObject)rightEmbeddedObject;
			string content1 = rightST.TextDocument.Text;

			return APEnvironment.IECTextComparer.CheckEquality(content0, content1, bIgnoreWhitespace, bIgnoreComments);
		}

		#endregion
	}

	[TypeGuid("{8d0cb7f5-2971-40eb-af2f-695e97a83a39}")]
	public class STImplemenationObject3WayMerger : IEmbeddedObject3WayMerger
	{
		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			return embeddedObjectType != null && typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectType);
		}

		public MergeFlags GetSupportedMergeFlags(Type embeddedObjectType)
		{
			return APEnvironment.LineBasedText3WayMerger.SupportedMergeFlags;
		}

		/// <summary>
		/// Merges the changes from base to incoming into the destination's text. The destination
		/// document is overwritten only when the result is not Conflict, so a conflicting merge
		/// leaves it untouched.
		/// </summary>
		public MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject)
		{
			var destinationST = (ISTImplementationObject)destinationObject;
			string content0 = destinationST.TextDocument.Text;

			var baseST = (ISTImplementationObject)baseObject;
			string content1 = baseST.TextDocument.Text;

			var rightST = (ISTImplementationObject)incomingObject;
			string content2 = rightST.TextDocument.Text;

			var result = APEnvironment.LineBasedText3WayMerger.Merge(flags, ref content0, content1, content2);
			if (result != MergeResult.Conflict)
				destinationST.TextDocument.Text = content0;

			return result;
		}

		/// <summary>
		/// Works like the three-way merge but also hands the older object's text to the merger as a
		/// fourth input.
		/// </summary>
		public MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject, IEmbeddedObject olderObject)
		{
			var destinationST = (ISTImplementationObject)destinationObject;
			string content0 = destinationST.TextDocument.Text;

			var baseST = (ISTImplementationObject)baseObject;
			string content1 = baseST.TextDocument.Text;

			var rightST = (ISTImplementationObject)incomingObject;
			string content2 = rightST.TextDocument.Text;

			var leftST = (ISTImplementationObject)olderObject;
			string content1a = leftST.TextDocument.Text;

			var result = APEnvironment.LineBasedText3WayMerger.Merge(flags, ref content0, content1, content2, content1a);
			if (result != MergeResult.Conflict)
				destinationST.TextDocument.Text = content0;

			return result;
		}
	}

	/// <summary>
	/// Empty type that serves as the key for resource lookups, such as the Position and FactoryName
	/// strings.
	/// </summary>
	class Strings
	{
	}
}
