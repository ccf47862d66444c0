/*
 * Turns the text of a declaration into one normalized header line, and gathers library manager
 * entries into records for export. GetHeaderText scans the text into ModelTokens in the shared
 * _tokens list and merges neighbouring comments and text runs in place. It then hands the list to
 * DeclarationHeader, which marks the span from the first declaration keyword to the first body
 * token and flattens that span to text. ModelTokenRange is a half-open span of list nodes, from
 * First up to but not including Next, used both to read text and to delete nodes.
 * LibrariesExporter walks the library manager's libraries in two passes, keeps one LibraryNode per
 * name plus a map from lowercased display names to namespaces, and copies whichever extended
 * attributes each item implements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject {
	/// <summary>
	/// Each GetHeaderText call clears and rebuilds the token list, so nothing from one call carries
	/// into the next.
	/// </summary>
	public class DeclarationModel  {
		private readonly LinkedList<ModelToken> _tokens = new LinkedList<ModelToken>();

		/// <summary>
		/// Returns an empty string when no header keyword is found. For example, "FUNCTION_BLOCK FB
		/// EXTENDS Base" followed by a VAR section yields "FUNCTION_BLOCK FB EXTENDS Base".
		/// </summary>
		internal string GetHeaderText(PELTELOR.ElreVia.TextDocument.ITextDocument text) {

			_tokens.Clear();

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text.Text, true, true, true, true);
			IToken token;
			// Only operator tokens update this value, so blanks or comments between a colon and
			// "(" do not hide the colon. In "TYPE E : (A, B);" the parenthesis becomes
			// EnumLeftParenthesis.
			Operator previous = Operator.UnkownOperator;
			// Only the first ":=" before a semicolon is typed Assign; any later one in the same
			// statement becomes plain Text until the semicolon resets this flag.
			bool fAssigned = false;
			// True once a token other than whitespace or end of line has been seen on the current
			// line; EndOfLine resets it.
			bool fNewLine = false;
			while (scanner.GetNext(out token) != TokenType.EOF) {
				ModelTokenType type;
				switch (token.Type) {
					case TokenType.Operator: {
						switch (scanner.GetOperator(token)) {
							case Operator.FUNCTION:
								type = ModelTokenType.Function;
								break;
							case Operator.FUNCTION_BLOCK:
								type = ModelTokenType.FunctionBlock;
								break;
							case Operator.INTERFACE:
								type = ModelTokenType.Interface;
								break;
							case Operator.METHOD:
								type = ModelTokenType.Method;
								break;
							case Operator.PROGRAM:
								type = ModelTokenType.Program;
								break;
							case Operator.PROPERTY:
								type = ModelTokenType.Property;
								break;
							case Operator.Type:
								type = ModelTokenType.Type;
								break;
							case Operator.Colon:
								type = ModelTokenType.Colon;
								break;
							case Operator.STRUCT:
								type = ModelTokenType.Struct;
								break;
							case Operator.Union:
								type = ModelTokenType.Union;
								break;
							case Operator.LeftParen:
								if (previous == Operator.Colon) {
									type = ModelTokenType.EnumLeftParenthesis;
									break;
								} else {
									type = ModelTokenType.Text;
									break;
								}

							case Operator.VAR:
								type = ModelTokenType.Var;
								break;
							case Operator.AccessVariables:
								type = ModelTokenType.VarAccess;
								break;
							case Operator.ConfigVariables:
								type = ModelTokenType.VarConfig;
								break;
							case Operator.VAR_EXTERNAL:
								type = ModelTokenType.VarExternal;
								break;
							case Operator.VAR_GLOBAL:
								type = ModelTokenType.VarGlobal;
								break;
							case Operator.VAR_IN_OUT:
								type = ModelTokenType.VarInOut;
								break;
							case Operator.VAR_INPUT:
								type = ModelTokenType.VarInput;
								break;
							case Operator.VAR_OUTPUT:
								type = ModelTokenType.VarOutput;
								break;
							case Operator.VarStat:
								type = ModelTokenType.VarStat;
								break;
							case Operator.VarTemp:
								type = ModelTokenType.VarTemp;
								break;
							case Operator.IMPLEMENTS:
								type = ModelTokenType.Implements;
								break;
							case Operator.EXTENDS:
								type = ModelTokenType.Extends;
								break;
							case Operator.EndVariables:
								type = ModelTokenType.EndVar;
								break;
							case Operator.CONSTANT:
								type = ModelTokenType.Constant;
								break;
							case Operator.RETAIN_VARIABLE:
								type = ModelTokenType.Retain;
								break;
							case Operator.Persistent:
								type = ModelTokenType.Persistent;
								break;
							case Operator.Semicolon:
								type = ModelTokenType.Semicolon;
								fAssigned = false;
								break;
							case Operator.At:
								type = ModelTokenType.At;
								break;
							case Operator.ASSIGN:
								if (!fAssigned) {
									type = ModelTokenType.Assign;
									fAssigned = true;
								} else {
									type = ModelTokenType.Text;
								}
								break;
							default:
								type = ModelTokenType.Text;
								break;
						}

						previous = scanner.GetOperator(token);
					}
					break;

					case TokenType.Comment:
						// A "//" comment that follows other code on the same line is LastInLine,
						// and one with only whitespace before it is FirstInLine. Any other
						// comment, such as (* ... *), becomes PascalComment.
						if (scanner.GetTokenText(token).StartsWith("//")) {
							if (fNewLine)
								type = ModelTokenType.CPlusPlusCommentLastInLine;
							else
								type = ModelTokenType.CPlusPlusCommentFirstInLine;
						} else
							type = ModelTokenType.PascalComment;
						break;

					case TokenType.DocuComment:
						type = ModelTokenType.DocumentationComment;
						break;

					case TokenType.EndOfLine:
						type = ModelTokenType.EndOfLine;
						fNewLine = false;
						break;

					case TokenType.Space:
						type = ModelTokenType.Whitespace;
						break;

					case TokenType.Pragma:
						type = ModelTokenType.Pragma;
						break;

					default:
						type = ModelTokenType.Text;
						break;
				}
				// Updated after the current token is typed, so the comment check above sees only
				// earlier tokens on the line.
				if (type != ModelTokenType.Whitespace && type != ModelTokenType.EndOfLine)
					fNewLine = true;

				_tokens.AddLast(new ModelToken(type, scanner.GetTokenText(token), token.SourceOffset));
			}


			// Comments are merged first, so a run of comments lying between two text pieces is
			// already a single token when the text merge absorbs it.
			ConsolidateCommentTokens();
			ConsolidateTextTokens();

			DeclarationHeader header = null;
			try {
				// The constructor throws when the tokens hold no header keyword; the catch turns
				// that, and any other exception it raises, into the empty result below.
				header = new DeclarationHeader(_tokens);
			} catch {
			}

			if (header == null) 
				return string.Empty;

			return header.GetNormalizedText();
		}

		/// <summary>
		/// For each comment, absorbs following comments of the same type that are separated from it
		/// only by tokens flagged AnyBlank. Line and documentation comments then also take in a
		/// directly following EndOfLine.
		/// </summary>
		private void ConsolidateCommentTokens() {
			for (LinkedListNode<ModelToken> current = _tokens.First; current != null; current = current.Next) {
				if (current.Value.HasType(ModelTokenType.AnyComment)) {
					ModelTokenType type = current.Value.Type;
					LinkedListNode<ModelToken> next = current.Next;
					while (next != null) {
						if (next.Value.HasType(ModelTokenType.AnyBlank)) {
							next = next.Next;
							continue;
						}
						else if (next.Value.HasType(type)) {
							// The blanks between the two comments are appended before the matching
							// comment, so the merged text keeps the original spacing. The search
							// then restarts at current.Next to find further comments of the same
							// type.
							LinkedListNode<ModelToken> remove = current.Next;
							while (remove != next) {
								current.Value.Text += remove.Value.Text;
								LinkedListNode<ModelToken> dummy = remove;
								remove = remove.Next;
								_tokens.Remove(dummy);
							}

							current.Value.Text += next.Value.Text;

							_tokens.Remove(next);

							next = current.Next;

							continue;
						}

						// Any other token ends the run; blanks after the last merged comment stay
						// as separate nodes.
						break;
					}

					if (type == ModelTokenType.CPlusPlusCommentFirstInLine ||
						type == ModelTokenType.CPlusPlusCommentLastInLine ||
						type == ModelTokenType.DocumentationComment) {
						//Dokumentationskommentare müssen immer in einer neuen Zeile vor Deklaration beginnen
						if (current != null && current.Next != null && current.Next.Value.HasType(ModelTokenType.EndOfLine)) {
							current.Value.Text = current.Value.Text + current.Next.Value.Text;
							_tokens.Remove(current.Next);
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges each run of Text tokens into its first token, where blanks and comments may sit
		/// between the pieces. For example, Text "a", a blank " " and Text "b" become one Text
		/// token "a b".
		/// </summary>
		private void ConsolidateTextTokens() {
			LinkedListNode<ModelToken> current = _tokens.First;
			while (current != null) {
				if (current.Value.HasType(ModelTokenType.Text)) {
					LinkedListNode<ModelToken> first = current;
					LinkedListNode<ModelToken> last = current;
					current = current.Next;
					while (current != null) {
						if (current.Value.HasType(ModelTokenType.AnyBlank)) {
							current = current.Next;
							continue;
						}
						else if (current.Value.HasType(ModelTokenType.Text)) {
							last = current;
							current = current.Next;
							continue;
						}
						else if (current.Value.HasType(ModelTokenType.AnyComment)) {
							current = current.Next;
							continue;
						}

						break;
					}

					// The removed range stops at last.Next, so blanks or comments after the final
					// Text token survive as their own nodes.
					if (first != last) {
						first.Value.Text = new ModelTokenRange(first, last.Next).GetText();
						new ModelTokenRange(first.Next as LinkedListNode<ModelToken>, last.Next as LinkedListNode<ModelToken>).Remove();
					}
				}

				// Here current is the token that ended the run, which is not Text, so stepping
				// past it cannot skip the start of another run.
				if (current != null)
					current = current.Next;
			}
		}
	}

	/// <summary>
	/// A mutable token whose Text is rewritten when neighbours are merged. Offset is the source
	/// position, or -1 when the token is built without one.
	/// </summary>
	internal class ModelToken {
		internal ModelTokenType Type;
		internal string Text;
		internal int Offset;

		internal ModelToken(ModelTokenType type, string stText) : this(type, stText, -1) {
		}

		internal ModelToken(ModelTokenType type, string stText, int nOffset) {
			Type = type;
			Text = stText;
			Offset = nOffset;
		}

		/// <summary>
		/// Type is treated as a bit set, so composite masks such as AnyComment match a token having
		/// any of their bits.
		/// </summary>
		internal bool HasType(ModelTokenType type) {
			return (Type & type) != 0;
		}
	}

	/// <summary>
	/// Nodes from First up to but not including Next; a null Next means the span runs to the end of
	/// the list.
	/// </summary>
	internal class ModelTokenRange {
		private LinkedListNode<ModelToken> _first;
		private readonly LinkedListNode<ModelToken> _next;

		internal ModelTokenRange(LinkedListNode<ModelToken> first, LinkedListNode<ModelToken> next) {
			_first = first;
			_next = next;
		}

		internal LinkedListNode<ModelToken> First {
			get {
				return _first;
			}
		}

		internal LinkedListNode<ModelToken> Next {
			get {
				return _next;
			}
		}

		/// <summary>
		/// Each run of blank or comment tokens becomes a single space, and the result is trimmed.
		/// For example, "FUNCTION", " ", "(*c*)", " ", "F" gives "FUNCTION F".
		/// </summary>
		internal string GetNormalizedText() {
			LStringBuilder text = new LStringBuilder();
			LinkedListNode<ModelToken> token = First;
			bool fBlank = false;
			while (token != null && token != Next) {
				if (token.Value.HasType(ModelTokenType.AnyBlankOrComment)) {
					if (!fBlank) {
						text.Append(" ");
						fBlank = true;
					}
				}
				else {
					text.Append(token.Value.Text);
					fBlank = false;
				}

				token = token.Next;
			}

			return text.ToString().Trim();
		}

		internal string GetText() {
			LStringBuilder text = new LStringBuilder();
			LinkedListNode<ModelToken> token = First;
			while (token != null && token != Next) {
				text.Append(token.Value.Text);
				token = token.Next;
			}

			return text.ToString();
		}

		/// <summary>
		/// Removes nodes one at a time and moves First past each one, so the range ends with First
		/// equal to Next. If Next is never reached, removal runs to the list end and leaves First
		/// null.
		/// </summary>
		internal void Remove() {
			if (First == null)
				return;

			LinkedList<ModelToken> list = First.List;
			while (First != null && First != Next) {
				LinkedListNode<ModelToken> current = First.Next;
				list.Remove(First);
				_first = current;
			}
		}

		/// <summary>
		/// After removing the span, inserts the token before Next, or at the list end when Next is
		/// null; the range then covers just the new node.
		/// </summary>
		internal void Replace(ModelToken token) {
			System.Diagnostics.Debug.Assert(First != null);
			LinkedList<ModelToken> list = First.List;
			LinkedListNode<ModelToken> next = Next;

			Remove();

			if (next != null)
				_first = list.AddBefore(next, token);
			else
				_first = list.AddLast(token);
		}
	}

	/// <summary>
	/// The header of a declaration: from its first keyword (the POU kind or TYPE) up to where its
	/// body starts, the first variable section or the structure, union or enumeration of a type,
	/// or the semicolon of an alias type. Pragmas and attributes before the keyword are not part
	/// of it; comments and blanks inside it become one space each, e.g. "FUNCTION_BLOCK FB
	/// EXTENDS FB_Base".
	/// </summary>
	internal class DeclarationHeader {
		private const ModelTokenType HeaderStart = ModelTokenType.Function | ModelTokenType.FunctionBlock | ModelTokenType.Interface |
			ModelTokenType.Method | ModelTokenType.Program | ModelTokenType.Property | ModelTokenType.Type;

		private const ModelTokenType BodyStart = ModelTokenType.Var | ModelTokenType.VarAccess | ModelTokenType.VarConfig |
			ModelTokenType.VarExternal | ModelTokenType.VarGlobal | ModelTokenType.VarInOut | ModelTokenType.VarInput |
			ModelTokenType.VarOutput | ModelTokenType.VarStat | ModelTokenType.VarTemp | ModelTokenType.Struct |
			ModelTokenType.Union | ModelTokenType.EnumLeftParenthesis | ModelTokenType.Semicolon;

		private readonly ModelTokenRange _range;

		/// <summary>
		/// Throws when the tokens hold no declaration keyword.
		/// </summary>
		internal DeclarationHeader(LinkedList<ModelToken> tokens) {
			LinkedListNode<ModelToken> first = tokens.First;
			while (first != null && !first.Value.HasType(HeaderStart))
				first = first.Next;
			if (first == null)
				throw new InvalidOperationException("The declaration has no header keyword.");

			// The search starts after the keyword. If no body token follows, next stays null and
			// the header runs to the end of the list.
			LinkedListNode<ModelToken> next = first.Next;
			while (next != null && !next.Value.HasType(BodyStart))
				next = next.Next;

			_range = new ModelTokenRange(first, next);
		}

		internal string GetNormalizedText() {
			return _range.GetNormalizedText();
		}
	}

	/// <summary>
	/// One record per library. The export passes write into the same instance, so values from the
	/// first pass remain unless the second pass overwrites them.
	/// </summary>
	internal class LibraryNode {
		public string Name { get; set; }
		public string Version { get; set; }
		public string Company { get; set; }
		public string Namespace { get; set; }
		public string Placeholder { get; set; }
		public bool HideWhenReferencedAsDependency { get; set; }
		public bool PublishSymbolsInContainer { get; set; }
		public bool SystemLibrary { get; set; }
		public bool LinkAllContent { get; set; }
		public bool QualifiedOnly { get; set; }
		public bool Optional { get; set; }
		public string DefaultResolution { get; set; }
		public string ResolverGuid { get; set; }
		public IDictionary<string, LibraryParameter> Parameters { get; set; }
		public bool TopLevelNode { get; set; }
	}

	internal class LibraryParameter {
		public string Name { get; set; }
		public string Value { get; set; }

		public LibraryParameter(string stName, string stValue) {
			Name = stName;
			Value = stValue;
		}
	}

	internal class LibrariesExporter {
		private readonly PELTELOR.ElreVia.LibManObject.ILibManObject _libManObject;

		// Keys: LibName
		readonly IDictionary<string, LibraryNode> _libraries;

		// Keys: managed library display name
		readonly IDictionary<string, string> _namespaces;

		/// <summary>
		/// A resolver GUID equal to this value is exported as the Guid.Empty string, the same as an
		/// item without a resolver.
		/// </summary>
		private static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

		internal LibrariesExporter(PELTELOR.ElreVia.LibManObject.ILibManObject libManObject) {
			_libManObject = libManObject;
			_libraries = new LDictionary<string, LibraryNode>();
			_namespaces = new LDictionary<string, string>();
		}

		/// <summary>
		/// Non-placeholder names are trimmed of whitespace, while placeholder names only lose
		/// leading '#' characters from the raw name; for example, "#Lib" becomes "Lib".
		/// </summary>
		private string GetLibNodeName(PELTELOR.ElreVia.LibManObject.ILibManItem lmi) {
			string nodeName = lmi.Name.Trim();
			if (lmi is PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem)
				nodeName = lmi.Name.TrimStart(new char[] { '#' });

			return nodeName;
		}

		/// <summary>
		/// Finds or creates the node for the item's name, fills in the namespace and either the
		/// placeholder or name, version and company fields. It records the namespace under the
		/// library's display name and then copies the extended attributes.
		/// </summary>
		internal void ProcessLibraryItem(PELTELOR.ElreVia.LibManObject.ILibManItem lmi, bool bTopLevel) {
			string libNodeName = GetLibNodeName(lmi);
			LibraryNode libNode;
			if (!_libraries.TryGetValue(libNodeName, out libNode)) {
				libNode = new LibraryNode();
				AddLibrary(libNodeName, libNode);
			}

			libNode.Namespace = lmi.Namespace;
			PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository;
			PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary;
			PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibraryPlaceholderResolved = null;

			if (lmi is PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem) {
				libNode.Placeholder = libNodeName;

#pragma warning disable 612
				// For placeholders, the default resolution supplies the library whose project info
				// is read. The namespace map, however, uses the effective resolution when it is
				// not null.
				managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary((lmi as PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem).DefaultResolution,
					out repository);
#pragma warning restore 612

				managedLibraryPlaceholderResolved = (lmi as PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem).EffectiveResolution;
			}
			else {
				string stName, stVersion, stCompany;
				// Splits the display name into name, version and company parts.
				APEnvironment.LibraryLoader.ParseDisplayName(lmi.Name, out stName, out stVersion, out stCompany);

				libNode.Name = stName;
				libNode.Version = stVersion;
				libNode.Company = stCompany;

				managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(libNodeName, out repository);
			}

			bool bQualifiedAccessOnly = false;

			// When either lookup result is null, no namespace entry is written and qualified-only
			// access stays false.
			if (managedLibrary != null && repository != null) {
				PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject libraryInfo = managedLibrary.ProjectInfo;
				// Qualified-only access is set only when this project info value equals
				// "qualified-access-only".
				if (libraryInfo.ContainsValue("LanguageModelAttribute")) {
					string stLanguageModel = libraryInfo.GetValue("LanguageModelAttribute") as string;
					if (!string.IsNullOrEmpty(stLanguageModel))
						bQualifiedAccessOnly = (stLanguageModel == "qualified-access-only");	
				}
					

				// If current library is placeholder and active instance
				if (managedLibraryPlaceholderResolved != null)
					_namespaces[managedLibraryPlaceholderResolved.DisplayName.ToLowerInvariant()] = lmi.Namespace;
				else
					_namespaces[managedLibrary.DisplayName.ToLowerInvariant()] = lmi.Namespace;
			}
			

			AssignProperies(lmi, libNode, bQualifiedAccessOnly);

			// The flag is only ever set, never cleared, so a library marked top-level keeps the
			// mark even if it is processed again.
			if (bTopLevel) {
				libNode.TopLevelNode = true;
			}
		}

		private static void AssignProperty<T>(PELTELOR.ElreVia.LibManObject.ILibManItem libManItem, Action<T> action)
			where T : PELTELOR.ElreVia.LibManObject.ILibManItem
		{
			if (libManItem is T) {
				T item = (T)libManItem;

				action(item);
			}
		}

		/// <summary>
		/// Returns whether the item implements T, which lets callers chain further attribute reads
		/// on success.
		/// </summary>
		private static bool AssignPropertyFromAttributes<T>(PELTELOR.ElreVia.LibManObject.ILibManItem libManItem, Action<T> action)
			where T : PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes
		{
			if (libManItem is T) {
				T item = (T)libManItem;

				action(item);

				return true;
			}

			return false;
		}

		/// <summary>
		/// The first read runs on its own. After that, each attribute is read only if the item
		/// implemented every earlier interface in the nested chain, so Optional needs the
		/// interfaces through IExtendedLibManItemAttributes5.
		/// </summary>
		internal void AssignProperies(PELTELOR.ElreVia.LibManObject.ILibManItem lmi, LibraryNode libNode, bool bQualifiedAccessOnlyIntern) {
			AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes>(lmi,
				x => libNode.HideWhenReferencedAsDependency = x.HideWhenReferencedAsDependency);

			if (AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes>(lmi,
				x => libNode.PublishSymbolsInContainer = x.PublishSymbolsInContainer)) {
			if (AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes2>(lmi,
				x => libNode.SystemLibrary = x.SystemLibrary)) {
			if (AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes3>(lmi,
				x => libNode.LinkAllContent = x.LinkAllContent)) {
			if (AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes4>(lmi,
				x => libNode.QualifiedOnly = x.QualifiedOnly || bQualifiedAccessOnlyIntern )) {
			AssignPropertyFromAttributes<PELTELOR.ElreVia.LibManObject.IExtendedLibManItemAttributes5>(lmi,
				x => libNode.Optional = x.Optional);
			}}}}

			AssignProperty<PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem>(lmi,
				x => libNode.DefaultResolution = x.DefaultResolution);

			// Reset first so that items without IPlaceholderLibManItem2 export the Guid.Empty
			// string.
			libNode.ResolverGuid = Guid.Empty.ToString();
			AssignProperty<PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem2>(lmi,
				x => libNode.ResolverGuid = (x.ResolverGuid == GUID_PLACEHOLDERRESOLUTION) ? Guid.Empty.ToString() : x.ResolverGuid.ToString());

			// Parameter values become name and value pairs, with a null value exported as an empty
			// string.
			if (lmi is PELTELOR.ElreVia.LibManObject.ILibManItem3) {
				//Parameter
				if (((PELTELOR.ElreVia.LibManObject.ILibManItem3)lmi).GetParameterValues() != null) {
					if (((PELTELOR.ElreVia.LibManObject.ILibManItem3)lmi).GetParameterValues().Count > 0) {
						// Created only when at least one parameter exists; otherwise Parameters
						// keeps whatever it held before.
						libNode.Parameters = new LDictionary<string, LibraryParameter>();
						foreach (var kvp in ((PELTELOR.ElreVia.LibManObject.ILibManItem3)lmi).GetParameterValues()) {
							LibraryParameter param = new LibraryParameter(
							   kvp.Key,
							   kvp.Value != null ? ((PELTELOR.ElreVia.Core.LanguageModel.IExprement)kvp.Value).ToString() : string.Empty
							   );

							libNode.Parameters.Add(kvp.Key, param);
						}
					}
				}
			}
		}

		/// <summary>
		/// Items from the first call are processed without the top-level mark, and items from the
		/// second call are marked top-level. An item returned by both calls shares one node, and
		/// the later pass overwrites its fields.
		/// </summary>
		internal void Export() {
			System.Diagnostics.Debug.Assert(_libManObject != null);
			
			foreach (var lmi in _libManObject.GetAllLibraries(true)) {
				ProcessLibraryItem(lmi, false);
			}

			foreach (var lmi in _libManObject.GetAllLibraries(false)) {
				ProcessLibraryItem(lmi, true);
			}
		}

		public IDictionary<string, LibraryNode> Libraries {
			get { return _libraries; }
		}

		/// <summary>
		/// Assigning by key means a later node with the same name replaces the earlier one.
		/// </summary>
		private void AddLibrary(string stLibrary, LibraryNode libNode) {
			_libraries[stLibrary] = libNode; 
		}

		public IDictionary<string, string> Namespaces {
			get { return _namespaces; }
		}
	}
}
