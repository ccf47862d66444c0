/*
 * Holds the shared state of one device description build: the fixed top-level XML nodes
 * (DeviceDescription, Types, ParameterFilterFlags, Strings, Files, Device), per-language lookup
 * tables for strings and files, and the set of declared type names. Builders receive this context
 * and append their nodes into it, for example type builders into Types and string references into
 * Strings. It also validates identifiers and type expressions through the language model's scanner
 * and parser, and prefixes bare type names with the local type namespace.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceRepository;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class BuilderContext
	{
		private readonly NodeBuilder _deviceDescription;
		private readonly NodeBuilder _types;
		private readonly NodeBuilder _parameterFilter;
		private readonly NodeBuilder _strings;
		private readonly NodeBuilder _files;
		private readonly NodeBuilder _device;

		/// <summary>
		/// These map a language code to its Language node under Strings or Files, so each language
		/// node is created once and then reused.
		/// </summary>
		private readonly LSortedList<string, NodeBuilder> _stringLanguages;
		private readonly LSortedList<string, NodeBuilder> _fileLanguages;

		/// <summary>
		/// These map an identifier to its English ("en") text or file name, which references in
		/// other languages show as their content.
		/// </summary>
		private readonly LDictionary<string, string> _stringDefaults;
		private readonly LDictionary<string, string> _fileDefaults;

		private readonly LSortedList<string, LDictionary<string, string>> _stringIdentifiers;
		private readonly LSortedList<string, LDictionary<string, string>> _fileIdentifiers;

		/// <summary>
		/// Used as a set of declared type names: values are stored as null and only ContainsKey
		/// matters.
		/// </summary>
		private readonly LDictionary<string, string> _typeNames;

		public BuilderContext()
		{
			StringNamespace = "localStrings";
			TypeNamespace = "localTypes";
			FileNamespace = "localFiles";

			_deviceDescription = new NodeBuilder("DeviceDescription");
			_types = new NodeBuilder("Types");
			_parameterFilter = new NodeBuilder("ParameterFilterFlags");
			_strings = new NodeBuilder("Strings");
			_files = new NodeBuilder("Files");
			_device = new NodeBuilder("Device");

			Modules = null;

			_stringLanguages = new LSortedList<string, NodeBuilder>();
			_fileLanguages = new LSortedList<string, NodeBuilder>();

			_stringDefaults = new LDictionary<string, string>();
			_fileDefaults = new LDictionary<string, string>();

			_stringIdentifiers = new LSortedList<string, LDictionary<string, string>>();
			_fileIdentifiers = new LSortedList<string, LDictionary<string, string>>();

			_typeNames = new LDictionary<string, string>();
		}

		public string StringNamespace
		{
			get;
			set;
		}
		public string TypeNamespace
		{
			get;
			set;
		}
		public string FileNamespace
		{
			get;
			set;
		}

		public NodeBuilder DeviceDescription
		{
			get { return _deviceDescription; }
		}
		public NodeBuilder Types
		{
			get { return _types; }
		}
		public NodeBuilder ParameterFilter
		{
			get { return _parameterFilter; }
		}
		public NodeBuilder Strings
		{
			get { return _strings; }
		}
		public NodeBuilder Files
		{
			get { return _files; }
		}
		public NodeBuilder Device
		{
			get { return _device; }
		}

		public NodeBuilder Modules
		{
			get;
			set;
		}

		public LSortedList<string, NodeBuilder> StringLanguages
		{
			get { return _stringLanguages; }
		}
		public LSortedList<string, NodeBuilder> FileLanguages
		{
			get { return _fileLanguages; }
		}

		public LDictionary<string, string> StringDefaults
		{
			get { return _stringDefaults; }
		}
		public LDictionary<string, string> FileDefaults
		{
			get { return _fileDefaults; }
		}

		public LSortedList<string, LDictionary<string, string>> StringIdentifiers
		{
			get { return _stringIdentifiers; }
		}
		public LSortedList<string, LDictionary<string, string>> FileIdentifiers
		{
			get { return _fileIdentifiers; }
		}

		public LDictionary<string, string> TypeNames
		{
			get { return _typeNames; }
		}


		/// <summary>
		/// Accepts only types whose size is fixed by literals: arrays with literal borders and an
		/// accepted base, strings with no length or a literal length, and any other type that is
		/// not a pointer or user-defined. Null yields false.
		/// </summary>
		private bool IsPureIecType(IType type)
		{
			if (type == null)
				return false;

			IArrayType arrayType = type as IArrayType;
			if (arrayType != null) {
				foreach (IArrayDimension dim in arrayType.Dimensions) {
					if (!dim.LowerBorder.IsLiteral)
						return false;

					if (!dim.UpperBorder.IsLiteral)
						return false;
				}

				// Nested arrays are checked recursively, so an inner dimension with a non-literal
				// border rejects the whole type.
				return IsPureIecType(arrayType.Base);
			}

			if (type is IPointerType)
				return false;

			if (type is IUserdefType)
				return false;

			IStringType stringType = type as IStringType;
			if (stringType != null) {
				IExpression lengthExpr = stringType.LengthExpression;
				return lengthExpr == null || lengthExpr.IsLiteral;
			}

			return true;
		}

		/// <summary>
		/// Prefixes names that have no namespace. "INT" becomes "localTypes:INT" under the default
		/// namespace, while "std:INT" or "other:X" are returned unchanged, so calling it twice
		/// gives the same result.
		/// </summary>
		public string MakeTypeName(string stType)
		{
			if (!stType.StartsWith("std:") && (stType.IndexOf(":") == -1))
				stType = TypeNamespace + ":" + stType;

			return stType;
		}

		public bool IsTypeSyntaxOk(string stTypeExpr)
		{
			stTypeExpr = MakeTypeName(stTypeExpr);
			// After prefixing, exactly one colon is required, so "a:b:c" splits into three parts
			// and is rejected.
			string[] ns = stTypeExpr.Split(new char[] { ':' });
			if (ns.Length != 2)
				return false;

			string nsId = ns[0];
			string stId = ns[1];
			if (nsId == "std") {
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stId, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				ICompiledType type = parser.ParseTypeDeclaration();

				if ((type == null) && (stId == "BIT")) {
					// System.BIT works but TypeVerifier has knowledge about it
					return true;
				}

				return IsPureIecType(type);
			}

			// Any namespace other than "std" and the current TypeNamespace is rejected.
			if (nsId != TypeNamespace)
				return false;

			return IsIdentifierSyntaxOk(stId, false, false, false);
		}

		/// <summary>
		/// Rewrites the allowed extras into the letter 'a', then requires the scanner to read the
		/// whole string as a single identifier token.
		/// </summary>
		public bool IsIdentifierSyntaxOk(string stIdentifier, bool bAllowDots, bool bAllowExtendedSyntax, bool bAllowPlaceholder)
		{
			if (bAllowPlaceholder) {
				// Each $(...) placeholder collapses to one letter, so "Port_$(N)" is checked as
				// "Port_a".
				stIdentifier = System.Text.RegularExpressions.Regex.Replace(stIdentifier, "\\$\\((.*?)\\)", "a");
			}

			if (bAllowDots) {
				stIdentifier = stIdentifier.Replace('.', 'a');
			}

			if (bAllowExtendedSyntax) {
				stIdentifier = stIdentifier.Replace('-', 'a');
				stIdentifier = stIdentifier.Replace('+', 'a');
				// The leading 'a' lets a name that starts with a digit pass, e.g. "1-x" is checked
				// as "a1ax".
				stIdentifier = 'a' + stIdentifier;
			}

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIdentifier, false, false, false, false);
			IToken token;
			scanner.Match(TokenType.Ident, false, out token);
			// A token shorter than the string means text was left over after the identifier, and a
			// null token means none was found.
			if ((token == null) || (token.Length != stIdentifier.Length))
				return false;

			return true;
		}

	}
}
