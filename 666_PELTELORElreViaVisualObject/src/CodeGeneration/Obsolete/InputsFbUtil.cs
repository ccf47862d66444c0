/*
 * Reads the input method template once from an embedded XML resource into static fields that every
 * instance and static accessor shares, then builds one input function block per instance as
 * language model XML. The constructor and each static member call FillIfNecessary first, so the
 * template is loaded before anything reads it. Callers ask the indexer for the content of each
 * method they need; CreateLanguageModel then writes the function block's pou element followed by
 * one method element per requested method, in the template's order rather than the order of the
 * requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The input handling function block of the textual generator: the code of its methods (one
	/// <see cref="InputsMethodContent"/> per method that code was asked for), written as language model
	/// XML. The methods, the special variables and the locked names come from the resource
	/// InputMethodDeclarations.xml, as the language model generator's input template reads them.
	/// </summary>
	internal class InputsFbUtil
	{
		const string RESOURCE_INPUT_METHODS = "PELTELOR.ElreVia.VisualObject.Resources.InputMethodDeclarations.xml";

		/// <summary>
		/// These six fields are filled together by FillIfNecessary; s_declarations is assigned last
		/// and doubles as the loaded flag.
		/// </summary>
		static List<string> s_methodNames;
		static Dictionary<string, string> s_declarations;
		static List<string> s_lockedVariables;
		static string s_hotkeyDownMethod;
		static string s_hotkeyUpMethod;
		static SpecialVariables s_specialVariables;

		readonly bool _bGenerateAccessRightsCode;
		/// <summary>
		/// Keys ignore case, so asking for "Abc" and then "ABC" returns the same content object.
		/// </summary>
		readonly Dictionary<string, InputsMethodContent> _methods =
			new Dictionary<string, InputsMethodContent>(StringComparer.OrdinalIgnoreCase);
		string _stAdditionalDeclarations = string.Empty;

		public InputsFbUtil()
			: this(false)
		{
		}

		/// <param name="bGenerateAccessRightsCode">whether the key methods declare the user group variable of the access rights check</param>
		public InputsFbUtil(bool bGenerateAccessRightsCode)
		{
			// Must run first, because the indexer reads s_declarations, which stays null until the
			// template is loaded.
			FillIfNecessary();
			_bGenerateAccessRightsCode = bGenerateAccessRightsCode;
		}

		/// <summary>
		/// The code of a method of the template, created on first use; null for a name the template lacks.
		/// </summary>
		public InputsMethodContent this[string stMethod]
		{
			get
			{
				InputsMethodContent content;
				// A method is created on its first request only; a name absent from the template
				// gives null and is not cached, so it is checked again on each request.
				if (!_methods.TryGetValue(stMethod, out content))
				{
					if (!s_declarations.ContainsKey(stMethod))
						return null;
					// The content takes the template's spelling while the key keeps the caller's:
					// asking for "onkey" when the template lists "OnKey" creates content named
					// "OnKey", stored under "onkey".
					content = new InputsMethodContent(s_methodNames.Find(name => string.Equals(name, stMethod, StringComparison.OrdinalIgnoreCase)));
					_methods.Add(stMethod, content);
				}
				return content;
			}
		}

		/// <summary>The methods code was asked for, in the order of the template.</summary>
		public IEnumerable<InputsMethodContent> AllUsedMethods
		{
			get
			{
				// Walking s_methodNames fixes the output order to the template's; template methods
				// that were never requested are skipped.
				foreach (string stName in s_methodNames)
				{
					InputsMethodContent content;
					if (_methods.TryGetValue(stName, out content))
						yield return content;
				}
			}
		}

		/// <summary>Declarations written into the function block's own declaration.</summary>
		public string AdditionalDeclarations
		{
			get { return _stAdditionalDeclarations; }
			// A null value is stored as empty, so the function block header at 274 ends with
			// nothing rather than a missing value.
			set { _stAdditionalDeclarations = value ?? string.Empty; }
		}

		/// <summary>
		/// Writes the input function block of a visualization: it extends the visualization's function block.
		/// </summary>
		public void CreateLanguageModel(XmlWriter writer, VisualObject visualObject, InputHandlingVariableDeclarationTable_Base varDecls)
		{
			string stVisuName = visualObject.MetaObject.Name;
			// The block is named after the visualization and extends the visualization's own
			// function block type.
			WriteLanguageModel(writer, Common.GetVisuInputFbName(stVisuName), "EXTENDS " + Common.GetVisuTypename(stVisuName),
				visualObject.LanguageModelEntries.VisuInputsPou, visualObject.MessageGuidPragma, varDecls);
		}

		/// <summary>
		/// Writes an input function block of its own name that implements <paramref name="stInterface"/>.
		/// </summary>
		public void CreateLanguageModel(XmlWriter writer, int nProjectHandle, string stTypeName, string stInterface,
			GenericFbDescription fbDesc, string stMessageGuidPragma, InputHandlingVariableDeclarationTable_Base varDecls)
		{
			WriteLanguageModel(writer, stTypeName, "IMPLEMENTS " + stInterface, fbDesc, stMessageGuidPragma, varDecls);
		}

		void WriteLanguageModel(XmlWriter writer, string stName, string stInheritance, GenericFbDescription fbDesc,
			string stMessageGuidPragma, InputHandlingVariableDeclarationTable_Base varDecls)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (fbDesc == null)
				throw new ArgumentNullException("fbDesc");

			string stPragma = stMessageGuidPragma ?? string.Empty;
			// fbDesc is changed in place: its name is overwritten and a guid is created only when
			// none is set, so writing the same description again keeps the same pou id.
			fbDesc.FbName = stName;
			if (fbDesc.FbGuid == Guid.Empty)
				fbDesc.FbGuid = Guid.NewGuid();

			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", fbDesc.FbGuid.ToString());
			writer.WriteAttributeString("name", stName);
			writer.WriteStartElement("interface");
			// The header line is followed on the next line by the additional declarations.
			writer.WriteString(string.Format("{0}FUNCTION_BLOCK {1} {2}{3}{4}", stPragma, stName, stInheritance,
				Environment.NewLine, _stAdditionalDeclarations));
			writer.WriteEndElement();
			writer.WriteStartElement("body");
			writer.WriteString(stPragma + ";");
			writer.WriteEndElement();
			writer.WriteEndElement();

			// An existing method guid in fbDesc is reused, so repeated generation keeps method ids
			// stable; only methods new to the description get a fresh guid.
			foreach (InputsMethodContent content in AllUsedMethods)
			{
				// the method keeps the guid of its description, as GenericFbGenerator does it
				if (!fbDesc.Methods.ContainsKey(content.Method))
					fbDesc.Methods[content.Method] = Guid.NewGuid();
				string stDeclaration = content.GetDeclaration(varDecls);
				// Only with access rights code enabled are the template's identifier placeholders
				// in the declaration replaced.
				if (_bGenerateAccessRightsCode)
					stDeclaration = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(
						LibraryIdentifiersFactory.CreateLibraryIdentifiers(null), stDeclaration, true, content.Method);

				writer.WriteStartElement("method");
				// The pou-id attribute ties the method to the block written above through the same
				// FbGuid.
				writer.WriteAttributeString("id", fbDesc.Methods[content.Method].ToString());
				writer.WriteAttributeString("pou-id", fbDesc.FbGuid.ToString());
				writer.WriteAttributeString("name", content.Method);
				writer.WriteStartElement("interface");
				writer.WriteString(stPragma + stDeclaration);
				writer.WriteEndElement();
				writer.WriteStartElement("body");
				writer.WriteString(stPragma + content.GetImplementation());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>The declaration of a method of the template (its header and parameters); null for a name the template lacks.</summary>
		public static string GetDeclaration(string stMethod)
		{
			FillIfNecessary();
			string stDeclaration;
			if (!s_declarations.TryGetValue(stMethod, out stDeclaration))
				return null;
			// A newline is appended so a caller can place the parameter declarations directly
			// after it.
			return stDeclaration + Environment.NewLine;
		}

		public static string GetMethodByHotkey(IHotkey hotkey)
		{
			if (hotkey == null)
				throw new ArgumentNullException("hotkey");
			return GetMethodByHotkeyKeyDirection(hotkey.ReactToKeyDown);
		}

		public static string GetMethodByHotkeyKeyDirection(bool bKeyDown)
		{
			FillIfNecessary();
			// Gives null for a key direction when no template method carries the matching usage
			// attribute.
			return bKeyDown ? s_hotkeyDownMethod : s_hotkeyUpMethod;
		}

		/// <summary>The names no generated variable of the input function block may take.</summary>
		public static IEnumerable<string> GetLockedVariables()
		{
			FillIfNecessary();
			return s_lockedVariables;
		}

		public static string ElemNrVariable
		{
			get { FillIfNecessary(); return s_specialVariables.ElementNumberVariable; }
		}

		public static string KeyCodeVariable
		{
			get { FillIfNecessary(); return s_specialVariables.KeyCodeVariable; }
		}

		public static string KeyModifiersVariable
		{
			get { FillIfNecessary(); return s_specialVariables.KeyModifiersVariable; }
		}

		public static string ParentVisuParameterVariable
		{
			get { FillIfNecessary(); return s_specialVariables.ParentVisuParameterVariable; }
		}

		public static IInputSpecialVariables SpecialVariablesSingleton
		{
			get { FillIfNecessary(); return s_specialVariables; }
		}

		static void FillIfNecessary()
		{
			// Lazy loading: the first call anywhere loads the resource, and later calls return at
			// once.
			if (s_declarations != null)
				return;

			// Results are built in locals and copied to the statics only at the end; if loading
			// throws, every static stays null and the next call tries again.
			var methodNames = new List<string>();
			var declarations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var lockedVariables = new List<string>();
			var specialVariables = new SpecialVariables();
			string stHotkeyDown = null;
			string stHotkeyUp = null;

			ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers(null);
			XmlDocument xdoc = new XmlDocument();
			using (Stream stream = Assembly.GetAssembly(typeof(InputsFbUtil)).GetManifestResourceStream(RESOURCE_INPUT_METHODS))
			{
				xdoc.Load(stream);
			}

			// Only the children of the root element inputmethods are read; the section names below
			// are compared without case, and other sections are ignored.
			XmlElement nodeInputs = xdoc["inputmethods"];
			foreach (XmlNode node in nodeInputs.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element)
					continue;

				if (string.Compare(node.Name, "methods", StringComparison.OrdinalIgnoreCase) == 0)
				{
					foreach (XmlNode nodeMethod in node.ChildNodes)
					{
						if (nodeMethod.NodeType != XmlNodeType.Element ||
							string.Compare(nodeMethod.Name, "method", StringComparison.OrdinalIgnoreCase) != 0)
							continue;

						// A method element that FromXml rejects with null is skipped and leaves no
						// name or declaration behind.
						ResourceXMLMethodInformation mi = ResourceXMLMethodInformation.FromXml(idents, (XmlElement)nodeMethod, false);
						if (mi == null)
							continue;
						methodNames.Add(mi.MethodName);
						// A repeated method name overwrites the earlier declaration in the
						// dictionary, while the name list gains a second entry.
						declarations[mi.MethodName] = mi.Declaration;

						// GetAttribute returns an empty string when the attribute is missing, so
						// the comparisons need no null check; when several methods carry the same
						// usage, the last one wins.
						string stUsage = ((XmlElement)nodeMethod).GetAttribute("usage");
						if (stUsage.Equals("HotkeyDown", StringComparison.OrdinalIgnoreCase))
							stHotkeyDown = mi.MethodName;
						else if (stUsage.Equals("HotkeyUp", StringComparison.OrdinalIgnoreCase))
							stHotkeyUp = mi.MethodName;
					}
				}
				else if (string.Compare(node.Name, "specialvariables", StringComparison.OrdinalIgnoreCase) == 0)
				{
					foreach (XmlNode nodeVar in node.ChildNodes)
					{
						// The element name gives the kind and its text gives the variable name; a
						// repeated kind overwrites the earlier one.
						if (nodeVar.NodeType == XmlNodeType.Element)
							specialVariables.Set(nodeVar.Name, nodeVar.InnerText);
					}
				}
				else if (string.Compare(node.Name, "lockedvariables", StringComparison.OrdinalIgnoreCase) == 0)
				{
					foreach (XmlNode nodeVar in node.ChildNodes)
					{
						// Only elements named lockedvariable are collected; other children are
						// ignored.
						if (nodeVar.NodeType == XmlNodeType.Element &&
							string.Compare(nodeVar.Name, "lockedvariable", StringComparison.OrdinalIgnoreCase) == 0)
							lockedVariables.Add(nodeVar.InnerText);
					}
				}
			}

			s_methodNames = methodNames;
			s_lockedVariables = lockedVariables;
			s_specialVariables = specialVariables;
			s_hotkeyDownMethod = stHotkeyDown;
			s_hotkeyUpMethod = stHotkeyUp;
			s_declarations = declarations;
		}

		/// <summary>The names of the input function block's special variables, as the template gives them.</summary>
		class SpecialVariables : IInputSpecialVariables
		{
			/// <summary>
			/// Kinds are matched without case, so an element named ElementNumber in the template
			/// answers Get("elementnumber").
			/// </summary>
			readonly Dictionary<string, string> _names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			internal void Set(string stKind, string stName)
			{
				_names[stKind] = stName;
			}

			string Get(string stKind)
			{
				string stName;
				// A kind missing from the template yields null rather than an exception.
				return _names.TryGetValue(stKind, out stName) ? stName : null;
			}

			public string ElementNumberVariable { get { return Get("elementnumber"); } }
			public string OwningElementVariable { get { return Get("owningelement"); } }
			public string ParentVisuVariable { get { return Get("parentvisu"); } }
			public string ClientDataVariable { get { return Get("clientdata"); } }
			public string MousePositionVariable { get { return Get("mouseposition"); } }
			/// <summary>
			/// These three internal properties are reached from outside only through the static
			/// properties of InputsFbUtil.
			/// </summary>
			internal string ParentVisuParameterVariable { get { return Get("parentvisuparam"); } }
			internal string KeyCodeVariable { get { return Get("keycode"); } }
			internal string KeyModifiersVariable { get { return Get("keymodifiers"); } }
		}
	}
}
