namespace PELTELOR.ElreVia.IECTextEditor;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.WatchList;

#region Text Diff
/// <summary>
/// This holds a line-by-line comparison of two texts. The work is done lazily on first access and
/// is then kept for the lifetime of the instance.
/// </summary>
internal class TextDiff {
	internal TextDiff(string stLeftText, string stRightText, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bOpposeChanges) {
		_stLeftText = stLeftText ?? throw new ArgumentNullException("stLeftText");
		_stRightText = stRightText ?? throw new ArgumentNullException("stRightText");
		_bIgnoreWhitespace = bIgnoreWhitespace;
		_bIgnoreComments = bIgnoreComments;
		_bOpposeChanges = bOpposeChanges;
	}

	/// <summary>
	/// The count includes placeholder lines, so it can exceed the line count of either input.
	/// </summary>
	internal Int32 GetVirtualLineCount() {
		Calculate();
		return _diffItems.Length;
	}

	/// <summary>
	/// Null lines become empty lines, so the result always has exactly one line per virtual line.
	/// This keeps both panes aligned.
	/// </summary>
	internal String GetVirtualLeftText() {
		Calculate();
		StringBuilder stVirtualLeftText = new StringBuilder();
		for (Int32 nVirtualLine = 0; nVirtualLine < _diffItems.Length; nVirtualLine++) {
			String stLine = GetVirtualLeftLineText(nVirtualLine);
			if (stLine == null) {
				stLine = String.Empty;
			}
			stVirtualLeftText.AppendLine(stLine);
		}
		return stVirtualLeftText.ToString();
	}

	internal String GetVirtualRightText() {
		Calculate();
		StringBuilder stVirtualRightText = new StringBuilder();
		for (Int32 nVirtualLine = 0; nVirtualLine < _diffItems.Length; nVirtualLine++) {
			String stLine = GetVirtualRightLineText(nVirtualLine);
			if (stLine == null) {
				stLine = String.Empty;
			}
			stVirtualRightText.AppendLine(stLine);
		}
		return stVirtualRightText.ToString();
	}

	/// <summary>
	/// This returns the left line as it looks after accepting. An accepted New line disappears,
	/// shown as null. An accepted Modified or Deleted line shows the right text. Any exception,
	/// including a bad index, also yields null.
	/// </summary>
	internal String GetVirtualLeftLineText(Int32 nVirtualLine) {
		try {
			Calculate();
			IDiffItem item = _diffItems[nVirtualLine];
			switch (item.DiffState) {
				case DiffState.New:
					AcceptState acceptState = _acceptStates[nVirtualLine];
					switch (acceptState) {
						case AcceptState.None:
							return ((DiffLine)item.LeftItem).Text;
						case AcceptState.Accepted:
							return null;
					}
					Debug.Fail("Unexpected accept-state");
					return null;
				case DiffState.Modified:
					acceptState = _acceptStates[nVirtualLine];
					switch (acceptState) {
						case AcceptState.None:
							// A modified entry can lack either side, so both sides are checked for
							// null.
							return item.LeftItem != null ? ((DiffLine)item.LeftItem).Text : null;
						case AcceptState.Accepted:
							return item.RightItem != null ? ((DiffLine)item.RightItem).Text : null;
					}
					Debug.Fail("Unexpected accept-state");
					return null;
				case DiffState.Deleted:
					acceptState = _acceptStates[nVirtualLine];
					switch (acceptState) {
						case AcceptState.None:
							return null;
						case AcceptState.Accepted:
							return ((DiffLine)item.RightItem).Text;
					}
					Debug.Fail("Unexpected accept-state");
					return null;
				case DiffState.None:
					return ((DiffLine)item.LeftItem).Text;
			}
			Debug.Fail("Unexpected diff-state");
			return null;
		} catch {
			return null;
		}
	}

	/// <summary>
	/// The right side ignores accept state. A New item has no right line, so this returns null.
	/// </summary>
	internal String GetVirtualRightLineText(Int32 nVirtualLine) {
		try {
			Calculate();
			IDiffItem item = _diffItems[nVirtualLine];
			switch (item.DiffState) {
				case DiffState.New:
					return null;
				case DiffState.None:
				case DiffState.Deleted:
				case DiffState.Modified:
					return item.RightItem != null ? ((DiffLine)item.RightItem).Text : null;
			}
			Debug.Fail("Unexpected diff-state");
			return null;
		} catch {
			return null;
		}
	}

	/// <summary>
	/// Before Calculate runs, or for an index past the end, this returns None instead of throwing.
	/// A negative index still throws.
	/// </summary>
	internal DiffState GetDiffState(Int32 nVirtualLine) {
		if (_diffItems == null || nVirtualLine >= _diffItems.Length)
			return DiffState.None;
		return _diffItems[nVirtualLine].DiffState;
	}

	/// <summary>
	/// Before Calculate runs, or for an index past the end, this returns null. A negative index
	/// still throws.
	/// </summary>
	internal IDiffItem GetDiffItem(Int32 nVirtualLine) {
		if (_diffItems == null || nVirtualLine >= _diffItems.Length)
			return null;
		return _diffItems[nVirtualLine];
	}

	/// <summary>
	/// Unknown marks that there is no stored state, either because nothing is calculated yet or
	/// because the index is past the end.
	/// </summary>
	internal AcceptState GetAcceptState(Int32 nVirtualLine) {
		if (_acceptStates == null || nVirtualLine >= _acceptStates.Length) {
			return _3S.ElreVia.ProjectCompare.AcceptState.Unknown;
		}
		return _acceptStates[nVirtualLine];
	}

	/// <summary>
	/// Indexes outside the array are ignored without any signal. A negative index throws.
	/// </summary>
	internal void SetAcceptState(Int32 nVirtualLine, AcceptState acceptState) {
		if (_acceptStates == null || nVirtualLine >= _acceptStates.Length)
			return;
		_acceptStates[nVirtualLine] = acceptState;
	}

	/// <summary>
	/// The state is stored only when the index is in range. A non-null merge text replaces the left
	/// text even when the index is out of range.
	/// </summary>
	internal void SetAcceptState(AcceptState state, Int32 virtualLine, String mergeText = null) {
		if (_acceptStates == null) {
			return;
		}
		if (virtualLine < _acceptStates.Length) {
			_acceptStates[virtualLine] = state;
		}
		if (mergeText != null) {
			// Only the left text is replaced. The cached diff items and accept states are not
			// reset, so Calculate keeps returning the old comparison and the new text is never
			// tokenized by this instance.
			_stLeftText = mergeText;
		}
	}

	/// <summary>
	/// The counts read zero until something has called Calculate, for example GetVirtualLineCount.
	/// They are never computed on their own.
	/// </summary>
	internal Int32 AdditionsCount => _nAdditionsCount;

	internal Int32 DeletionsCount => _nDeletionsCount;

	internal Int32 ChangesCount => _nChangesCount;

	private void Calculate() {
		// Results are computed once and cached. Both arrays must stay in step, because every
		// accept state is indexed by the same virtual line as its diff item.
		if (_diffItems != null && _acceptStates != null) {
			return;
		}
		ReadOnlyCollection<DiffLine> leftLines = TokenizeText(_stLeftText);
		ReadOnlyCollection<DiffLine> rightLines = TokenizeText(_stRightText);
		IDiffEngine engine = APEnvironment.CreateDiffEngine();
		Debug.Assert(engine != null);
		// The fixed true asks the engine to ignore properties. That has no effect on
		// Comparer.Equals, which never reads that flag.
		_diffItems = engine.Compare(leftLines, rightLines, Comparer.Singleton, _bIgnoreWhitespace, _bIgnoreComments, true/*bIgnoreProperties*/, _bOpposeChanges);
		_acceptStates = new AcceptState[_diffItems.Length];
		_nAdditionsCount = 0;
		_nDeletionsCount = 0;
		_nChangesCount = 0;
		// Unchanged lines are not counted, so the three counters can sum to less than the virtual
		// line count.
		foreach (IDiffItem item in _diffItems) {
			switch (item.DiffState) {
				case DiffState.New:
					_nAdditionsCount++;
					break;
				case DiffState.Modified:
					_nChangesCount++;
					break;
				case DiffState.Deleted:
					_nDeletionsCount++;
					break;
			}
		}
	}

	private ReadOnlyCollection<DiffLine> TokenizeText(String stText) {
		List<DiffLine> lines = new List<DiffLine>();
		// The ignore flags are inverted here, so ignored comments or whitespace produce no tokens
		// at all. Lines differing only in those then compare equal in Comparer.
		IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, !_bIgnoreComments, true, true, !_bIgnoreWhitespace);
		Debug.Assert(scanner != null);
		ILineScanner lineScanner = APEnvironment.CreateLineScanner();
		Debug.Assert(lineScanner != null);
		ILineScannerContext lineScannerContext = null;
		using (StringReader reader = new StringReader(stText)) {
			String stLine;
			while ((stLine = reader.ReadLine()) != null) {
				ILineScannerToken[] tokens;
				// The context from the previous line is passed on, so that constructs spanning
				// lines, such as block comments, are tokenized correctly on the next line.
				lineScannerContext = lineScanner.ScanLine(scanner, stLine, lineScannerContext, true, out tokens);
				if (tokens != null) {
					DiffToken[] diffTokens = new DiffToken[tokens.Length];
					for (Int32 nTokenIndex = 0; nTokenIndex < tokens.Length; nTokenIndex++) {
						// Each token keeps its own slice of the line, so the comparison checks
						// both the token type and the exact source text.
						diffTokens[nTokenIndex] = new DiffToken(tokens[nTokenIndex].Type, stLine.Substring(tokens[nTokenIndex].LineOffset, tokens[nTokenIndex].Length));
					}
					lines.Add(new DiffLine(diffTokens, stLine));
				} else {
					// A line without tokens still adds an entry, so line indexes stay aligned with
					// the source. Its stored text is empty instead of the original line.
					lines.Add(new DiffLine(new DiffToken[0], String.Empty));
				}
			}
		}
		// ReadLine drops a trailing newline, so an empty last line is added here. Example:
		// "A\nB\n" reads as two lines but yields three, so a text ending in a newline differs from
		// one that doesn't.
		if (stText.EndsWith("\n")) {
			lines.Add(new DiffLine(new DiffToken[0], String.Empty));
		}
		return lines.AsReadOnly();
	}

	private class Comparer : IDiffComparer {
		internal static readonly Comparer Singleton = new Comparer();

		/// <summary>
		/// The ignore flags are not consulted here, because ignored tokens were already dropped
		/// during tokenizing. Two lines are equal only if they have the same number of tokens and
		/// every pair matches in type and text.
		/// </summary>
		public Boolean Equals(Object leftItem, Object rightItem, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties) {
			DiffLine leftLine = (DiffLine)leftItem;
			DiffLine rightLine = (DiffLine)rightItem;
			if (leftLine.Tokens.Length != rightLine.Tokens.Length)
				return false;
			for (Int32 nTokenIndex = 0; nTokenIndex < leftLine.Tokens.Length; nTokenIndex++) {
				if ((leftLine.Tokens[nTokenIndex].Type != rightLine.Tokens[nTokenIndex].Type) || (leftLine.Tokens[nTokenIndex].Text != rightLine.Tokens[nTokenIndex].Text))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Lines that Equals finds equal hash alike: the hash is taken over the types and texts of
		/// the tokens.
		/// </summary>
		public Int32 GetHashCode(Object item, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties) {
			Int32 nHash = 17;
			foreach (DiffToken token in ((DiffLine)item).Tokens)
				nHash = unchecked(nHash * 31 + token.Type.GetHashCode() * 7 + (token.Text ?? String.Empty).GetHashCode());
			return nHash;
		}
	}

	private class DiffToken {
		internal readonly TokenType Type;
		internal readonly String Text;

		internal DiffToken(TokenType type, String stText) {
			Type = type;
			Text = stText;
		}
	}

	private class DiffLine {
		internal readonly DiffToken[] Tokens;
		internal readonly String Text;

		internal DiffLine(DiffToken[] tokens, String stText) {
			Tokens = tokens;
			Text = stText;
		}
	}

	private String _stLeftText;

	private readonly String _stRightText;

	private readonly Boolean _bIgnoreWhitespace;

	private readonly Boolean _bIgnoreComments;

	private readonly Boolean _bOpposeChanges;

	private IDiffItem[] _diffItems;

	private AcceptState[] _acceptStates;

	private Int32 _nAdditionsCount;

	private Int32 _nDeletionsCount;

	private Int32 _nChangesCount;
}

/// <summary>
/// This shades editor lines based on the diff and accept state that the callback reports for each
/// physical line.
/// </summary>
internal class DiffTextAreaExtension : TextAreaExtension {
	internal DiffTextAreaExtension(PELTELOR.ElreVia.Controls.Controls.SynEdControl synEdControl, TextDiffCallbackHandler textDiffCallback, Boolean isMergeDiff) {
		_synEdControl = synEdControl ?? throw new ArgumentNullException("synEdControl");
		_textDiffCallback = textDiffCallback ?? throw new ArgumentNullException("textDiffCallback");
		_isMergeDiff = isMergeDiff;
	}

	public override void PaintValidLine(Graphics g, Int32 nScreenLine, Int32 nPhysicalLine, Int32 nStart, Int32 nEnd, Int32 y) {
		// The base painting runs first, so the shading is drawn over it.
		base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
		_textDiffCallback(nPhysicalLine, out DiffState diffState, out AcceptState acceptState);
		// In a merge diff, differing lines are greyed and a 4-pixel bar on the left shows which
		// side was accepted. Otherwise the whole line is filled, and any accept state other than
		// None takes precedence over the grey used for differences.
		if (_isMergeDiff) {
			if (diffState != DiffState.None) {
					g.FillRectangle(Brushes.LightGray, 0, y, _synEdControl.Width, _synEdControl.TextArea.LineHeight);
			}
			if (acceptState == AcceptState.AcceptNew) {
				g.FillRectangle(Brushes.Gold, 0, y, 4, _synEdControl.TextArea.LineHeight);
			} else if (acceptState == AcceptState.AcceptLeft) {
				g.FillRectangle(Brushes.Red, 0, y, 4, _synEdControl.TextArea.LineHeight);
			} else if (acceptState == AcceptState.AcceptRight) {
				g.FillRectangle(Brushes.Green, 0, y, 4, _synEdControl.TextArea.LineHeight);
			}
		} else {
			if (acceptState != AcceptState.None) {
				g.FillRectangle(Brushes.Gold, 0, y, _synEdControl.Width, _synEdControl.TextArea.LineHeight);
			} else if (diffState != DiffState.None) {
				g.FillRectangle(Brushes.LightGray, 0, y, _synEdControl.Width, _synEdControl.TextArea.LineHeight);
			}
		}
	}

	private readonly PELTELOR.ElreVia.Controls.Controls.SynEdControl _synEdControl;

	private readonly TextDiffCallbackHandler _textDiffCallback;

	private readonly Boolean _isMergeDiff;
}
#endregion

#region Access Public Elements of the Application
/// <summary>
/// This is the central accessor for the environment's services. Properties named Value return a
/// shared instance from the bag, while Create and TryCreate methods build a new object on each
/// call.
/// </summary>
internal static class APEnvironment {
	/// <summary>
	///  Liefert Zugriff auf OnlineManager.
	/// </summary>
	public static IOnlineManager5 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller strukturierten Datentypen.
	/// </summary>
	public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() => s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller POUs.
	/// </summary>
	public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory() => s_bag.Value.POUsInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller Variablen
	/// </summary>
	public static IVariablesInputAssistantCategory2 CreateVariablesInputAssistantCategory() => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller POUs zu denen ein Instanz-Aufruf erzeugt werden kann.
	/// </summary>
	public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory() => s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller Schlüsselworte zur Deklaration.
	/// </summary>
	public static IDeclarationKeywordsInputAssistantCategory CreateDeclarationKeywordsInputAssistantCategory() => s_bag.Value.DeclarationKeywordsInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten aller Schlüsselworte der Strukturierter Text Implementierung.
	/// </summary>
	public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory() => s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt die Kategorie für die Eingabeunterstützung zum Auflisten alle Schlüsselworte für die Konvertierungs-Operatoren.
	/// </summary>
	public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory() => s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt den "IntelliSense"-Builder um Input-Assistant-Items auf Basis einer Eingabe zu erstellen.
	/// </summary>
	public static IIntelliSenseBuilder CreateIntelliSenseBuilder() => s_bag.Value.IntelliSenseBuilderProvider.Create();

	/// <summary>
	/// Versucht eine Factory für Eingabeunterstützung-Item-Predictors im Deklarationsteil zu erzeugen.
	/// </summary>
	public static IInputAssistantItemPredictorFactory TryCreateDeclarationPartItemPredictorFactory() => s_bag.Value.DeclarationPartItemPredictorFactoryProvider.Create();

	/// <summary>
	/// Creates the input assistant category for standard ELREVIA types.
	/// </summary>
	public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory() => s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();

	/// <summary>
	/// Erzeugt den Formatierer von Argumenten für den Aufruf eines Programms in Strukturiertem Text
	/// </summary>
	public static IInputAssistantArgumentsFormatter CreateSTProgramArgumentsFormatter() => s_bag.Value.STProgramArgumentsFormatterProvider.Create();

	/// <summary>
	/// Erzeugt den Formatierer von Argumenten für den Aufruf eines Funktionsbausteins in Strukturiertem Text
	/// </summary>
	public static IInputAssistantArgumentsFormatter2 CreateSTFunctionBlockArgumentsFormatter() => s_bag.Value.STFunctionBlockArgumentsFormatterProvider.Create();

	/// <summary>
	/// Erzeugt den Formatierer von Argumenten für den Aufruf einer Funktion in Strukturiertem Text
	/// </summary>
	public static IInputAssistantArgumentsFormatter CreateSTFunctionArgumentsFormatter() => s_bag.Value.STFunctionArgumentsFormatterProvider.Create();

	/// <summary>
	/// Erzeugt den Formatierer von Argumenten für den Aufruf einer Methode in Strukturiertem Text
	/// </summary>
	public static IInputAssistantArgumentsFormatter CreateSTMethodArgumentsFormatter() => s_bag.Value.STMethodArgumentsFormatterProvider.Create();

	/// <summary>
	/// Erzeugt den Formatierer von Argumenten für den Aufruf einer Action in Strukturiertem Text
	/// </summary>
	public static IInputAssistantArgumentsFormatter CreateSTActionArgumentsFormatter() => s_bag.Value.STActionArgumentsFormatterProvider.Create();

	/// <summary>
	/// Liefert Zugriff auf ObjectManager.
	/// </summary>
	public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

	/// <summary>
	/// Erzeugt die Watchliste
	/// </summary>
	public static IWatchListView CreateWatchListView() => s_bag.Value.WatchListViewProvider.Create();

	/// <summary>
	/// Erzeugt einen Service zur Manipulation von Online-Werten
	/// </summary>
	public static OnlineUI.IChangeForceValueService TryCreateChangeForceValueService() => s_bag.Value.ChangeForceValueServiceProvider.Create();

	/// <summary>
	/// Liefert Zugriff auf den Fehlerspeicher
	/// </summary>
	public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

	/// <summary>
	/// Liefert den BreakpointManager
	/// </summary>
	public static IBPManager7 BPMgr => s_bag.Value.BPMgrProvider.Value;

	/// <summary>
	/// Erzeugt einen Service zur Variablendeklaration
	/// </summary>
	public static IAutoDeclareService3 CreateAutoDeclareService() => s_bag.Value.AutoDeclareServiceProvider.Create();

	/// <summary>
	/// Liefert den BookmarkManager
	/// </summary>
	public static IBookmarkManager3 BookmarkMgr => s_bag.Value.BookmarkMgrProvider.Value;

	/// <summary>
	/// Liefert die OptionStorage
	/// </summary>
	public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

	/// <summary>
	/// Liefert die gesamte Engine
	/// </summary>
	public static IEngine10 Engine => s_bag.Value.EngineProvider.Value;

	/// <summary>
	/// Erzeugt einen Provider der GenericInterfaceExtensions liefert
	/// </summary>
	public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() => s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();

	/// <summary>
	/// Erzeugt den Diff-Engine.
	/// </summary>
	public static IDiffEngine CreateDiffEngine() => s_bag.Value.DiffEngineProvider.Create();

	/// <summary>
	/// Erzeugt einen Merger zum Vereinigen von String-Versionen.
	/// </summary>
	public static IString3WayMerger CreateString3WayMerger() => s_bag.Value.String3WayMergerProvider.Create();

	/// <summary>
	/// Liefert den Language-Model-Manager
	/// </summary>
	public static ILanguageModelManager27 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

	/// <summary>
	/// Erzeugt den line-scanner
	/// </summary>
	public static ILineScanner CreateLineScanner() => s_bag.Value.LineScannerProvider.Create();

	/// <summary>
	/// Erzeugt den Service zur Verwaltung von Tool-Tip-Informationen für Language-Element-Names.
	/// </summary>
	public static IToolTipService CreateToolTipService() => s_bag.Value.ToolTipServiceProvider.Create();

	/// <summary>
	/// Liefert den LocalizationManager oder null.
	/// </summary>
	public static ILocalizationManager LocalizationManagerOrNull => s_bag.Value.LocalizationManagerProvider.Value;

	/// <summary>
	/// Liefert die verfügbaren ISmartTagsProviders, welche für die Erzeugung von Smart-Tags von Interesse sind.
	/// </summary>
	public static IEnumerable<ISmartTagsProvider> CreateSmartTagsProviders() => s_bag.Value.SmartTagsProvidersProvider.Create();

	/// <summary>
	/// Liefert die ScopeInfoProviders
	/// </summary>
	public static IIntellisenseScopeInfoProvider ScopeInfoProvider => s_bag.Value.ScopeInfoProviderProvider.Value;

	/// <summary>
	/// Liefert den LMServiceProvider.
	/// </summary>
	public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

	/// <summary>
	/// Erzeugt das TextDokument
	/// </summary>
	public static ITextDocument CreateTextDocument() => s_bag.Value.TextDocumentProvider.Create();

	/// <summary>
	/// Liefert den BrowserCommandHelper
	/// </summary>
	public static IBrowserCommandHelper4 BrowserCommandHelper => s_bag.Value.BrowserCommandHelperProvider.Value;

	/// <summary>
	/// Liefert den PrecompileCrossReferenceService.
	/// </summary>
	public static IPrecompileCrossReferenceService2 PrecompileCrossReferenceService => s_bag.Value.PrecompileCrossReferenceServiceProvider.Value;

	/// <summary>
	/// Erzeugt einen Intellisense-Helper für das entsprechende Objekt.
	/// </summary>
	public static IIntellisenseHelper CreateIntellisenseHelper() => s_bag.Value.IntellisenseHelperProvider.Create();  

	/// <summary>
	/// This returns the compiler version manager from the bag.
	/// </summary>
	public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

	/// <summary>
	/// Erzeugt den IntellisenseIconProvidingService
	/// </summary>
	public static IIntellisenseIconProvidingService CreateIntellisenseIconProvidingService() => s_bag.Value.IntellisenseIconProvidingServiceProvider.Create();

	/// <summary>
	/// Gibt die Hilfefunktionalität der Contextual Online Hilfe zurück.
	/// </summary>
	public static ELREVIA.OnlineHelp.IOnlineHelpUtilities OnlineHelpUtilities => s_bag.Value.OnlineHelpUtilitiesProvider.Value;

	/// <summary>
	///  gibt den Zugriff auf den White-Parser
	/// </summary>
	public static ELREVIA.WhiteParseTrees.IWhiteParserService2 WhiteParserService => s_bag.Value.WhiteParserServiceProvider.Value;

	/// <summary>
	/// The bag is built on first use. The default Lazy mode makes that construction thread-safe and
	/// runs it only once.
	/// </summary>
	private static readonly Lazy<DependencyBag> s_bag = new(() => new DependencyBag());
}
#endregion
