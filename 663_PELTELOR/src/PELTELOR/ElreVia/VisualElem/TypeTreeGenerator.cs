/*
 * Builds trees of type nodes from the variables of a root signature, descending through
 * structures, aliases, arrays and pointers, and copying signature and variable attributes onto
 * each node. BuildTree first reserves IDs in the shared ID manager and then builds the top-level
 * nodes, which get default root attributes. It then applies the signature's
 * AddNodeAttribute/RemoveNodeAttribute directives, runs a postprocessing walk that tags named
 * descendants, and finally marks every node's attribute conversion as done. Two pieces of state
 * are shared across the whole recursion: the ID manager handed to every node constructor, and a
 * stack of recursive attributes. Struct, array and pointer builders push onto that stack before
 * creating children and pop after, so the stack must be empty again when BuildTree ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Help;
namespace PELTELOR.ElreVia.VisualElem
{
	///<summary> 
	///Generates the typenodes from the signature
	///</summary>
	public class TypeTreeGenerator
	{
		/// <summary>
		/// Root signature whose variables become the top-level nodes; BuildTree throws
		/// InvalidOperationException when it is null.
		/// </summary>
		private ISignature m_SignRoot;

		/// <summary>
		/// Both constructors mark this ID as used, so no node built by this generator is assigned
		/// it.
		/// </summary>
		public static short INVALID_ID;

		private readonly ISignatureProvider _signatureProvider;
		private readonly IElementIdProvider _elementIdProvider;
		/// <summary>
		/// Stack of recursive attributes from the enclosing signatures and variables; it is pushed
		/// and popped in matched pairs around child creation so that descendants can query
		/// attributes of any ancestor.
		/// </summary>
		private readonly RecursiveAttributeList m_RecursiveAttrStack = new RecursiveAttributeList();
		/// <summary>
		/// One ID manager is passed to every node constructor, so IDs stay unique across the whole
		/// tree built by this instance.
		/// </summary>
		private readonly TypeNodeIDManager _ids = new TypeNodeIDManager();

		/// <summary>
		/// typegenerator which uses only one signature
		/// </summary>
		public TypeTreeGenerator(ISignature sign)
		{
			m_SignRoot = sign;
			_ids.SetIDAlreadyUsed(INVALID_ID);
		}

		/// <summary>
		/// typegenerator which uses typedefinition in signatures instead of using the var.attributes
		/// </summary>
		public TypeTreeGenerator(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider)
		{
			m_SignRoot = sign;
			// Reserved before any node exists so that no constructor can receive this ID.
			_ids.SetIDAlreadyUsed(INVALID_ID);
			_signatureProvider = signProvider;
			_elementIdProvider = elementIdProvider;
		}

		///<summary>
		///uses the signature passed in the ctor to generate the typetree
		///</summary>
		public TypeNode[] BuildTree()
		{
			if (m_SignRoot == null)
				throw new InvalidOperationException("TypeTreeGenerator.BuildTree is only allowed if a root signature is set");

			// Without ComplexInput, IDs are not pre-reserved here beyond INVALID_ID. With it, for
			// example, TypeNodeIDStartOffset "16" gives 3600, and the loop reserves 0 through
			// 3598. A value that does not parse as an int leaves the start at 3584.
			int idStart = 3584/*max_num_io_typenodes*/;
			if (m_SignRoot.HasAttribute("ComplexInput"))
			{
				if (m_SignRoot.HasAttribute("TypeNodeIDStartOffset"))
				{
					string stOffset = m_SignRoot.GetAttributeValue("TypeNodeIDStartOffset");
					int iOffset = 0;
					if (int.TryParse(stOffset, out iOffset))
					{
						idStart += iOffset;
					}
				}
				// reserve all ids which already are used for invisible Input Variables
				for (short i = 0; i < idStart - 1; i++)
				{
					_ids.SetIDAlreadyUsed(i);
				}
			}

			// Only the root call passes true, so only top-level nodes get the default
			// Editable/Storable/Visible/VisibleChildren attributes.
			TypeNode[] tread = CreateTypeNodesBySign(null, m_SignRoot, true);
			// Runs after the tree exists because the directives address nodes by complete path,
			// and those paths only resolve against built nodes.
			AddOrRemoveNodeAttributes.DoCheck(m_SignRoot, tread);
			PostprocessNodes(tread);
			// Last step, so that attributes added by the directives and by postprocessing are also
			// covered by the flag.
			AssignAttributeConvDone(tread);
			Debug.Assert(m_RecursiveAttrStack.Count == 0); // has all been popped correctly?

			return tread;
		}

		private void PostprocessNodes(IEnumerable<TypeNode> nodes)
        {
            NodesPostprocessing pp = new NodesPostprocessing();
            pp.Postprocess(nodes);
        }

		private void AssignAttributeConvDone(TypeNode[] tree)
		{
			System.Diagnostics.Debug.Assert(tree != null);
			foreach (TypeNode tn in tree)
				AssignAttributeConvDone(tn);
		}

		/// <summary>
		/// Enumerating a TypeNode yields its children, so this marks the node and then its whole
		/// subtree depth-first.
		/// </summary>
		private void AssignAttributeConvDone(TypeNode tree)
		{
			tree._Attributes.AttributeConversionDone = true;
			foreach (TypeNode tn in tree)
				AssignAttributeConvDone(tn);
		}




		///// data access /////

		private string ElementId
		{
			// Null when the generator was built with the single-signature constructor, which sets
			// no element-ID provider; the null then flows into every LocalizationInfo.
			get
			{
				if (_elementIdProvider != null)
					return _elementIdProvider.ElementId;
				else
					return null;
			}
		}

		/// <summary>
		/// Resolves the signature of a user-defined type, first from the library and then through
		/// the signature provider, and throws ArgumentException if neither finds it. The first
		/// matching case wins: a value-type override builds a basic node; a basic-type flag builds
		/// a basic node; an alias flag builds an alias node; IVISUALISATION builds a childless
		/// visualization node; anything else becomes a structured node whose children are built
		/// from the signature's variables.
		/// </summary>
		private TypeNode CreateStructuredTypeNode(TypeNode parent, ITypeNodeType type,
												  IVariable iVar, string stLibraryId)
		{

			//check if structure object is there
			ISignature sign = LanguageModelUtilities.FindSignature(type.Name, stLibraryId);
			if (sign == null)
			{
				if (_signatureProvider != null)
				{
					//for connections it is possible that another visualisation is chosen
					//refresh the signatures and check the signature again
					sign = _signatureProvider.FindSignature(type.Name);
				}
			}
			if (sign == null)
				throw new ArgumentException("Invalid Type for StructuredTypeNode" + type.Name);

			// struct name for inits
			string stVarName = string.Empty;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId, ElementId);
			// Without a declaring variable (array elements, pointer targets) the node keeps an
			// empty name and a localization info that has only the library and element IDs.
			if (iVar != null)
			{
				stVarName = iVar.OrgName;
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar, ElementId);
			}

			// Both attributes are required; the keyword in VariableValueType replaces the
			// structured type, and no child nodes are built.
			if (iVar != null && iVar.HasAttribute("ComplexElementInitProvider") && iVar.HasAttribute("VariableValueType"))
			{
				//this is a complex typed variable which should be handled as a basic type some visu elements (e.g. lrep) could use this feature
				TypeNodeType basicType = TypeNodeType.FromKeyword(iVar.GetAttributeValue("VariableValueType"));
				return CreateBasicTypeNode(parent, basicType, iVar, stLibraryId);
			}

			// basic data type?
			if (sign.GetFlag(SignatureFlag.BasicType))
				return CreateBasicTypeNode(parent, type, iVar, stLibraryId);
			// Alias?
			else if (sign.GetFlag(SignatureFlag.Alias))
				return CreateAliasTypeNode(parent, iVar, sign, stVarName, stLibraryId);

			else if (sign.Name == "IVISUALISATION")
			{
				// This node gets only the signature's attributes, not the variable's, and its
				// stVarName stays empty when iVar is null.
				VisualizationNode ivisuRoot = new VisualizationNode(parent, type, stVarName, _ids);
				AddAttributes(sign, ivisuRoot);
				return ivisuRoot;
			}

			// Structure   // Animation
			bool bAnimation = sign.HasAttribute("Animation");
			// Signature attributes are added before the variable's, so both sets end up on the
			// node.
			StructuredTypeNode tn = new StructuredTypeNode(parent, stVarName, bAnimation, type, _ids, localizationInfo);
			AddAttributes(sign, tn);
			AddAttributes(iVar, tn);

			// Pushed before the children are built so that, for example, a pointer component can
			// see an enclosing Animation through HasAttributeIfRecursive; it must be paired with
			// the pop below.
			m_RecursiveAttrStack.PushAttributesIfRecursive(sign);

			// all IO vars
			TypeNode[] compoTreads = CreateTypeNodesBySign(tn, sign, false);
			System.Diagnostics.Debug.Assert(compoTreads != null);


			// Liste der initialisierten Elemente erstellen
			var dicCompoInits = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var initExpr = iVar != null ? iVar.Initial as IStructureInitialization : null;
			// Init values are used only when the variable carries UseInitValue and its initial
			// value is a structure initialization; otherwise the dictionary stays empty.
			if (initExpr != null && iVar.HasAttribute("UseInitValue"))
			{
				foreach (var ce in initExpr.CompoInits)
				{
					if (ce.LValue != null && ce.RValue != null)
					{
						dicCompoInits[ce.LValue.ToString()] = ce.RValue.ToString();
					}
				}
			}

			foreach (var child in compoTreads)
			{
				// suche falls die aktuellen Variable im Initstring gefunden wird einen Wert
				string stInitValue;
				var btn = child as IBasicTypeNode;
				// Only basic children take init values; nested structures, arrays and pointers
				// inside the initializer are ignored.
				if (btn != null && dicCompoInits.TryGetValue(btn.Name, out stInitValue) && stInitValue != null)
				{
					// berechne den Initialwert fuer die Variable anhand des
					// Variablentyps
					System.Diagnostics.Debug.Assert(btn.Type != null);
					// A conversion that fails yields null, which leaves the child's value as
					// constructed.
					var btnValue = GetInitialValue(stInitValue, btn.Type.Class);
					if (btnValue != null)
						btn.Value = btnValue;
				}

				// Every child is attached, whether or not it received an init value.
				tn.AddChild(child);
			}

			// Pops the same signature's recursive attributes in reverse order; a mismatch makes
			// RecursiveAttributeList throw.
			m_RecursiveAttrStack.PopAttributesIfRecursive(sign);

			return tn;
		}

		/// <summary>
		/// Applies attribute directives stored on the root signature to nodes of the finished tree;
		/// all additions run before all removals.
		/// </summary>
		private class AddOrRemoveNodeAttributes
		{
			private readonly ISignature _signElement;
			private readonly IEnumerable<ITypeNode> _typeNodes;

			private AddOrRemoveNodeAttributes(ISignature signElement, IEnumerable<ITypeNode> typeNodes)
			{
				this._signElement = signElement;
				this._typeNodes = typeNodes;
			}

			internal static void DoCheck(ISignature signElement, IEnumerable<ITypeNode> typeNodes)
			{
				AddOrRemoveNodeAttributes inst = new AddOrRemoveNodeAttributes(signElement, typeNodes);
				inst.CheckAddNodeAttributes();
				inst.CheckRemoveNodeAttributes();
			}

			private void CheckAddNodeAttributes()
			{
				const string AddNodeAttribute = "AddNodeAttribute";
				// Matches by substring, so every signature attribute whose name contains
				// AddNodeAttribute counts as a directive, allowing several of them.
				var aNodeAttributes = _signElement.Attributes.Where(attr => attr.Contains(AddNodeAttribute));
				foreach (string st in aNodeAttributes)
				{
					const int iMaxTokens = 3;
					// The value is split into at most three parts: node path, attribute name and
					// optional value. For example "a.b, Visible, False" becomes "a.b", "Visible",
					// "False" once blanks are removed. A value with no comma is ignored, and
					// further commas stay inside the third part.
					string[] parameters = _signElement.GetAttributeValue(st).Split(new[] { ',' }, iMaxTokens);
					if (parameters.Length > 1)
					{
						// remove blanks
						ITypeNode typeNode = this.GetTypeNodeByCompletePath(parameters[0].Replace(" ", string.Empty));

						string attributeToAdd = parameters[1].Replace(" ", string.Empty);
						string attributeValue = null;
						if (parameters.Length > 2)
						{
							// Blanks are stripped from the value too, so a value cannot keep inner
							// spaces.
							attributeValue = parameters[2].Replace(" ", string.Empty);
						}

						this.AddNodeAttribute(typeNode, attributeToAdd, attributeValue);
					}
				}
			}

			private void CheckRemoveNodeAttributes()
			{
				const string RemoveNodeAttribute = "RemoveNodeAttribute";
				var aNodeAttributes = _signElement.Attributes.Where(attr => attr.Contains(RemoveNodeAttribute));
				foreach (string st in aNodeAttributes)
				{
					const int iMaxTokens = 2;
					// Only two parts are taken, so any further commas stay inside the attribute
					// name.
					var parameters = _signElement.GetAttributeValue(st).Split(new[] { ',' }, iMaxTokens);
					if (parameters.Length > 1)
					{
						// remove blanks
						ITypeNode typeNode = this.GetTypeNodeByCompletePath(parameters[0].Replace(" ", string.Empty));
						string attributeToRemove = parameters[1].Replace(" ", string.Empty);
						this.RemoveNodeAttribute(typeNode, attributeToRemove);
					}
				}
			}

			/// <summary>
			/// Searches each top-level tree in turn and returns the first match; null when no tree
			/// contains the path, which makes the add and remove steps do nothing.
			/// </summary>
			private ITypeNode GetTypeNodeByCompletePath(string stCompletePathToFind)
			{
				ITypeNode tn = null;
				foreach (var itn in this._typeNodes)
				{
					tn = Utilities.FindTypeNodeByCompletePath(itn, stCompletePathToFind);
					if (tn != null)
						break;
				}
				return tn;
			}

			private void AddNodeAttribute(ITypeNode typeNode, string stAttribute, string stAttributeValue)
			{
				if (typeNode == null)
					return;
				// An attribute that already exists is left unchanged, and nodes whose attributes
				// do not implement ITypeNodeAttributes4 are skipped.
				if (!typeNode.Attributes.HasAttribute(stAttribute))
				{
					var tnAttr = typeNode.Attributes as ITypeNodeAttributes4;
					if (tnAttr != null)
					{
						tnAttr.AddAttribute(stAttribute, stAttributeValue);

						CheckReplaceLocalizationInfo(typeNode, stAttribute        , stAttributeValue        );
					}
				}
			}

			private void RemoveNodeAttribute(ITypeNode typeNode, string stAttribute)
			{
				if (typeNode == null)
					return;

				// Unlike the soft cast used when adding, this direct cast throws
				// InvalidCastException for attribute objects of any other class.
				var tnAttr = (TypeNodeAttributes)typeNode.Attributes;
				if (tnAttr != null)
				{
					if (typeNode.Attributes.HasAttribute(stAttribute))
					{
						tnAttr.RemoveAttribute(stAttribute);

						CheckReplaceLocalizationInfo(typeNode, stAttribute);
					}
				}
			}

			/// <summary>
			/// Only DescriptionUseFromParent and DescriptionTextId affect localization. The node
			/// gets a new LocalizationInfo that copies the other fields of the old one.
			/// </summary>
			private void CheckReplaceLocalizationInfo(ITypeNode typeNode, string stAttribute, string stAttributeValue = null)
			{
				if (stAttribute == "DescriptionUseFromParent" || stAttribute == "DescriptionTextId")
				{
					// Assumes every node found by path is a TypeNode; the cast throws otherwise.
					TypeNode tn = (TypeNode)typeNode;
					var oldLocInfo = tn.LocalizationInfo;
					var newLocInfo = oldLocInfo;

					switch (stAttribute)
					{
						case "DescriptionUseFromParent":
							// useParentDescription follows whether the node now carries
							// DescriptionUseFromParent.
							newLocInfo = new LocalizationInfo(oldLocInfo.LibraryId, oldLocInfo.DisplayTextId, oldLocInfo.DescriptionTextId, useParentDescription: typeNode.Attributes.HasAttribute("DescriptionUseFromParent"), elementId: oldLocInfo.ElementId);
							break;
						case "DescriptionTextId":
							// On removal no value is passed, so the description text ID becomes
							// null; on addition it becomes the directive's blank-stripped value.
							newLocInfo = new LocalizationInfo(oldLocInfo.LibraryId, oldLocInfo.DisplayTextId, stAttributeValue, oldLocInfo.UseParentDescription, oldLocInfo.ElementId);
							break;
					}

					tn.LocalizationInfo = newLocInfo;
				}
			}
		}

		/// <summary>
		/// Walks each tree depth-first while keeping a list of active tasks. A node with
		/// HideChildByNameLegacyVisuOnly adds tasks that apply only within its own subtree, and
		/// each task tags the descendants whose name matches.
		/// </summary>
		private class NodesPostprocessing
        {
            private readonly List<INodePostprocessTask> _tasks = new List<INodePostprocessTask>();

            internal void Postprocess(IEnumerable<ITypeNode> nodes)
            {
                Debug.Assert(nodes != null, "nodes != null");

                foreach (ITypeNode node in nodes)
                {
                    PostprocessNode(node);
                }
            }

            private void PostprocessNode(ITypeNode tn)
            {
                // Tasks inherited from ancestors run before this node adds its own, so a node is
                // never matched by tasks it declares itself.
                foreach (var postprocessingPass in _tasks)
                {
                    postprocessingPass.Postprocess(tn);
                }

                // Materialized with ToList so that the same task instances are added here and
                // removed below. A yield iterator enumerated twice would create new objects, and
                // the reference-based Remove would then find nothing.
                var ownTasks = GetRecursivelyHideByNameInLegacyVisuOnlyTasks(tn).ToList();
                _tasks.AddRange(ownTasks);

                foreach (ITypeNode child in tn.Cast<ITypeNode>())
                {
                    PostprocessNode(child);
                }

                // Removing this node's tasks after its children are done keeps them from applying
                // to siblings or later nodes.
                foreach (var taskToRemove in ownTasks)
                {
                    _tasks.Remove(taskToRemove);
                }
            }

            private IEnumerable<INodePostprocessTask> GetRecursivelyHideByNameInLegacyVisuOnlyTasks(ITypeNode tn)
            {
                if (tn.Attributes.HasAttribute(nameof(RecursiveAttributes.HideChildByNameLegacyVisuOnly)))
                {
                    const char separator = '|';
                    // Splits the value on '|'; "Frame|Label" yields two tasks. Each entry is
                    // compared to a node's Name, not to a path.
                    string[] childPathes = tn.Attributes.GetAttributeValue("HideChildByNameLegacyVisuOnly").Split(separator);
                    foreach (var childPath in childPathes)
                    {
                        yield return new AddOverlayOnlyByNodeNameTask(childPath);
                    }
                }
            }

            /// <summary>
            /// Runs PostprocessNode only for nodes whose Name equals the given name, using an
            /// exact, case-sensitive comparison.
            /// </summary>
            private abstract class ConditionallyByNodeNameTask : INodePostprocessTask
            {
                private readonly string _nodeName;

                protected abstract void PostprocessNode(ITypeNode node);

                protected ConditionallyByNodeNameTask(string nodeName)
                {
                    Debug.Assert(nodeName != null, "nodeName != null");
                    _nodeName = nodeName;
                }

                public void Postprocess(ITypeNode node)
                {
                    if (node.Name == _nodeName)
                    {
                        this.PostprocessNode(node);
                    }
                }
            }

            private class AddOverlayOnlyByNodeNameTask : ConditionallyByNodeNameTask
            {
                internal AddOverlayOnlyByNodeNameTask(string nodeName) : base(nodeName) { }

                /// <summary>
                /// Adds OverlayVisuOnly with an empty value; the cast throws if the node's
                /// attributes do not implement ITypeNodeAttributes4.
                /// </summary>
                protected override void PostprocessNode(ITypeNode node)
                {
                    ((ITypeNodeAttributes4)node.Attributes).AddAttribute("OverlayVisuOnly", string.Empty);
                }
            }

            private interface INodePostprocessTask
            {
                void Postprocess(ITypeNode node);
            }


        }

        /// <summary>
        /// Builds an array node with one child per index, reading the bounds from the type's string
        /// form. For example "ARRAY [1..3] OF INT" gives a low text of "1" (between the first '['
        /// and the first '.') and a high text of "3" (after the last '.' up to the first ']'). That
        /// produces children named [1], [2] and [3].
        /// </summary>
        private TypeNode CreateArrayTypeNode(TypeNode parent, IType type, IVariable iVar, string stLibraryId)
		{
			string stVarName = string.Empty;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId, ElementId);
			if (iVar != null)
			{
				stVarName = iVar.OrgName;
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar, ElementId);
			}

			// den Typ als string uebergeben wg. Hack (in Parse auch noch enthalten)
			string sType = type.ToString();
			int low, high;
			string sLowHigh = sType.Substring(sType.IndexOf("[") + 1);
			string lowValue = sLowHigh.Substring(0, sLowHigh.IndexOf("."));
			string highValue = sLowHigh.Substring(sLowHigh.LastIndexOf(".") + 1);
			highValue = highValue.Substring(0, highValue.IndexOf("]"));

			// A bound that does not convert fails a debug assertion and rethrows the conversion
			// exception to the caller.
			try
			{
				low = Convert.ToInt32(lowValue.Trim());
				high = Convert.ToInt32(highValue.Trim());
			}
			catch
			{
				Debug.Assert(false, "Problems in parsing arraydeclaration for visualization");
				throw;
			}

			var typeNodeType = new TypeNodeType(type);
			var atn = new ArrayTypeNode(parent, stVarName, typeNodeType, _ids, localizationInfo);
			AddAttributes(iVar, atn);

			// Only a declaring variable's recursive attributes are pushed; anonymous element
			// arrays (iVar null) push nothing, and the pop below mirrors this.
			m_RecursiveAttrStack.PushAttributesIfRecursive(iVar);

			atn.LowerBound = low;
			atn.UpperBound = high;
			// Both bounds are inclusive; if high is below low the array gets no children.
			for (int i = low; i <= high; i++)
			{
				IArrayType arrType = type as IArrayType;
				Debug.Assert(arrType != null && arrType.Base != null);

				// Elements are created without a variable, so they carry no variable attributes
				// and no init value; their name is replaced by the index text.
				TypeNode tn = CreateTypeNodeByType(atn, arrType.Base, stLibraryId);
				tn.Name = "[" + i.ToString() + "]";
				atn.AddChild(tn);
			}

			m_RecursiveAttrStack.PopAttributesIfRecursive(iVar);

			return atn;
		}

		/// <summary>
		/// hilfsfunktion um die initialisierungswerte von basic pou var's richtig einzulesen
		/// return null wenn der wert nicht umgewandelt werden kann
		/// </summary>
		/// <param name="stInitValue">hex initialisierungwert oder echte integer bzw. float werte</param>
		/// <param name="tc">type class der aktuellen Variable</param>
		/// <returns>initialisierter wert</returns>
		internal static object GetInitialValue(string stInitValue,TypeClass tc)
		{
			try
			{
				// Scratch argument for the converter's ref parameter; the type class it reports is
				// not used.
				TypeClass tcTmp = TypeClass.BOOL;

				IConverterFromIEC cf = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

				// A null stInitValue throws here, inside the try, so the method returns null for
				// it.
				string stInitString = stInitValue.ToString();
				object initValue = null;

				//no need to check if the strings can be initialized, since they will be cutted,
				//if they are too big
				switch (tc)
				{
					case TypeClass.SINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return sbyte.Parse(initValue.ToString());
					case TypeClass.INT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return short.Parse(initValue.ToString());
					case TypeClass.DINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return int.Parse(initValue.ToString());
					case TypeClass.LINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return long.Parse(initValue.ToString());
					case TypeClass.BYTE:
					case TypeClass.USINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return byte.Parse(initValue.ToString());
					case TypeClass.WORD:
					case TypeClass.UINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return ushort.Parse(initValue.ToString());
					case TypeClass.DWORD:
					case TypeClass.UDINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return uint.Parse(initValue.ToString());
					case TypeClass.LWORD:
					case TypeClass.ULINT:
						cf.GetInteger(stInitString, ref initValue, ref tcTmp);
						return ulong.Parse(initValue.ToString());
					case TypeClass.REAL:
						cf.GetReal(stInitString, ref initValue, ref tcTmp);
						return float.Parse(initValue.ToString());
					case TypeClass.LREAL:
						cf.GetReal(stInitString, ref initValue, ref tcTmp);
						return double.Parse(initValue.ToString());
					case TypeClass.BOOL:
						return cf.GetBoolean(stInitString);
					// Keeps only the text after the last '.', for example "GVL.E_Color.Red" gives
					// "Red". Split always returns at least one element, so the length check always
					// passes.
					case TypeClass.USERDEF:
						//handle attribute ENUM_Only_GVLNameFirst for reading initial value
						string[] values = stInitString.Split('.');
						if (values.Length > 0)
							return (string)values.GetValue(values.Length - 1);
						break;
					case TypeClass.STRING:
						return cf.GetSingleByteString(stInitString);
					case TypeClass.WSTRING:
						return cf.GetDoubleByteString(stInitString);
				}
			}
			catch
			{
			}

			// Reached for type classes without a case and after any caught exception.
			return null;
		}

		/// <summary>
		/// Creates a leaf node for the variable. Its init value is read only with UseInitValue and
		/// a non-null Initial, and it is applied only when expressions are not allowed for the
		/// node.
		/// </summary>
		private TypeNode CreateBasicTypeNode(TypeNode parent, ITypeNodeType type, IVariable iVar, string stLibraryId)
		{
			string stVarName = iVar != null ? iVar.OrgName : string.Empty;
			object initValue = null;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId, ElementId);
			if (iVar != null)
			{
				if (iVar.Initial != null && iVar.HasAttribute("UseInitValue"))
				{
					initValue = GetInitialValue(iVar.Initial.ToString(), type.Class);
				}
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar, ElementId);
			}

			bool allowExpression = ExpressionAllowed(parent, iVar);
			BasicTypeNode btn = new BasicTypeNode(parent, stVarName, type, allowExpression, _ids, localizationInfo, false);
			if (initValue != null && !allowExpression)
				btn.Value = initValue;

			AddAttributes(iVar, btn);

			return btn;
		}

		/// <summary>
		/// Expects a pointer to an array and types the node by the array's element type. iVar is
		/// used without a null check; the only caller passes here only when iVar is non-null.
		/// </summary>
		private TypeNode CreateDynamicArrayNode(TypeNode parent, IType type, IVariable iVar, LocalizationInfo localizationInfo)
		{
			IPointerType pt = type as IPointerType;
			Debug.Assert(pt != null);
			IArrayType atB = pt.Base as IArrayType;
			Debug.Assert(atB != null);
			IType typeBase = atB.Base;
			Debug.Assert(typeBase != null);

			TypeNodeType vartype = new TypeNodeType(typeBase);
			DynamicArrayNode tn = new DynamicArrayNode(parent, vartype, iVar.OrgName, _ids, localizationInfo);
			AddAttributes(iVar, tn);
			return tn;
		}

		/// <summary>
		/// Creates a pointer node and, unless the node ends up with DirectlyAssignable, one child
		/// for the pointed-to type. If the parent carries DynamicArray, a dynamic array node is
		/// returned instead.
		/// </summary>
		private TypeNode CreatePointerTypeNode(TypeNode parent, IType type, IVariable iVar, string stLibraryId)
		{
			string stVarName = string.Empty;
			bool bAnimation = false;
			bool isDynArray = false;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId, ElementId);
			if (iVar != null)
			{
				stVarName = iVar.OrgName;
				// Animation holds when the variable has it or when any enclosing structure, array
				// or pointer pushed it on the recursive stack.
				bAnimation = iVar.HasAttribute("Animation")
							 || m_RecursiveAttrStack.HasAttributeIfRecursive("Animation");
				isDynArray = parent != null && parent.Attributes.HasAttribute("DynamicArray");
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar, ElementId);
			}

			// recursion if parent is dynamic array
			if (isDynArray)
				return CreateDynamicArrayNode(parent, type, iVar, localizationInfo);

			IPointerType pt = type as IPointerType;
			Debug.Assert(pt != null && pt.Base != null);

			var typeNodeType = new TypeNodeType(type);
			PointerTypeNode ptn = new PointerTypeNode(parent, stVarName, typeNodeType, bAnimation, _ids, localizationInfo);
			AddAttributes(iVar, ptn);
			m_RecursiveAttrStack.PushAttributesIfRecursive(iVar);

			// DirectlyAssignable can arrive from the variable through AddAttributes above; such
			// pointers get no pointee subtree.
			if (!ptn.Attributes.HasAttribute("DirectlyAssignable"))
				ptn.AddChild(this.CreateTypeNodeByType(ptn, pt.Base, stLibraryId));

			m_RecursiveAttrStack.PopAttributesIfRecursive(iVar);

			return ptn;
		}

		/// <summary>
		/// An alias signature must contain exactly one variable, which is built as the node and
		/// then renamed to the declaring variable's name. DirectlyAssignable on the alias signature
		/// is forwarded so that an aliased pointer becomes a basic node.
		/// </summary>
		private TypeNode CreateAliasTypeNode(TypeNode parent, IVariable declaringVar,
											 ISignature signAlias, string stVarName, string stLibraryId)
		{
			System.Diagnostics.Debug.Assert(signAlias.All.Length == 1);
			IVariable varAlias = signAlias.All[0];

			string[] additionalAttributes = null;
			if (Array.IndexOf(signAlias.Attributes, "DirectlyAssignable") != -1)
			{
				additionalAttributes = new[] { "DirectlyAssignable" };
			}
			TypeNode tn = CreateTypeNodeByVar(parent, varAlias, stLibraryId, additionalAttributes);
			tn.Name = stVarName;
			if (signAlias.Name == "VISU_TYPESTRING") //loc attr override
			{
				// Forces the string type and adds Visu_TypeString whatever type the alias variable
				// declares.
				tn.Type = TypeNodeType.StringType;
				tn._Attributes.AddAttribute("Visu_TypeString");
			}

			if (declaringVar != null)
			{
				// The declaring variable's localization replaces the alias variable's, and its
				// attributes are added after the alias variable's.
				LocalizationInfo localizationInfo = LocalizationInfo.CreateFromVariable(tn.LibraryId, declaringVar, ElementId);
				tn.LocalizationInfo = localizationInfo;
				AddAttributes(declaringVar, tn);
			}

			return tn;
		}

		private void CheckForDynamicArray(TypeNode[] tns, ISignature sign)
		{
			// Needs at least two sibling nodes in addition to the signature's DynamicArray
			// attribute.
			if (sign.HasAttribute("DynamicArray") && tns.Length >= 2)
			{
				Utilities.CheckForDynamicArray(tns);
			}
		}

		/// <summary>
		/// Builds one node per variable of the signature, in the order AllVariablesFromSignature
		/// returns, and drops null results. Root attributes are added only when requested, and
		/// dynamic array handling runs on the finished sibling set.
		/// </summary>
		private TypeNode[] CreateTypeNodesBySign(TypeNode parent, ISignature sign, bool bAddRootAttributes)
		{
			IVariable[] allVars = AllVariablesFromSignature(sign);
			System.Diagnostics.Debug.Assert(allVars != null);
			ArrayList tnList = new ArrayList();
			for (int i = 0; i < allVars.Length; i++)
			{
				TypeNode tn = CreateTypeNodeByVar(parent, allVars[i], sign.LibraryPath);
				if (tn != null)
				{
					tnList.Add(tn);
					if (bAddRootAttributes)
						AddRootAttributes(tn);
				}
			}

			TypeNode[] tn2 = new TypeNode[tnList.Count];
			tnList.CopyTo(tn2);

			CheckForDynamicArray(tn2, sign);

			return tn2;
		}

		/// <summary>
		/// Returns null for arrays and pointers, so callers must handle a null node; user-defined
		/// types go through signature lookup, and every other class becomes a basic node.
		/// </summary>
		internal TypeNode CreateTypeNodeByTypeNodeType(TypeNode parent, ITypeNodeType type, string stLibraryId)
		{
			TypeClass tc = type.Class;

			switch (tc)
			{
				case TypeClass.ARRAY:
					return null;
				case TypeClass.POINTER:
					return null;
			}
			if (tc == TypeClass.USERDEF)
				return CreateStructuredTypeNode(parent, type, null, stLibraryId);
			else
				return CreateBasicTypeNode(parent, type, null, stLibraryId);
		}

		/// <summary>
		/// Same dispatch as CreateTypeNodeByVar but with no variable, so nodes get empty names and
		/// no variable attributes; used for array elements and pointer targets.
		/// </summary>
		internal TypeNode CreateTypeNodeByType(TypeNode parent, IType type, string stLibraryId)
		{
			TypeClass tc = type.Class;

			switch (tc)
			{
				case TypeClass.ARRAY:
					return CreateArrayTypeNode(parent, type, null, stLibraryId);
				case TypeClass.POINTER:
					return CreatePointerTypeNode(parent, type, null, stLibraryId);
			}

			ITypeNodeType typeNodeType;
			if (tc == TypeClass.USERDEF)
			{
				typeNodeType = new TypeNodeType(type);
				return CreateStructuredTypeNode(parent, typeNodeType, null, stLibraryId);
			}

			typeNodeType = new TypeNodeType(type);
			return CreateBasicTypeNode(parent, typeNodeType, null, stLibraryId);
		}

		internal TypeNode CreateTypeNodeByVar(TypeNode parent, IVariable var,
											  string stLibraryId)
		{
			return this.CreateTypeNodeByVar(parent, var, stLibraryId, additionalAttributes: null);
		}

		/// <summary>
		/// Picks the builder from the variable's type class. A pointer that is DirectlyAssignable,
		/// through the variable or additionalAttributes, becomes a basic node, and the attribute is
		/// added to it explicitly.
		/// </summary>
		internal TypeNode CreateTypeNodeByVar(TypeNode parent, IVariable iVar,
											  string stLibraryId, string[] additionalAttributes)
		{
			IType type = iVar.Type;
			// name from swizzled _VAR.Name
			string stVarName = iVar.OrgName;

			TypeNode tn;
			switch (type.Class)
			{
				case TypeClass.POINTER:
					if (iVar.HasAttribute("DirectlyAssignable")
						|| (additionalAttributes != null && Array.IndexOf(additionalAttributes, "DirectlyAssignable") != -1))
					{
						tn = this.CreateBasicTypeNode(parent, new TypeNodeType(type), iVar, stLibraryId);
						tn._Attributes.AddAttribute("DirectlyAssignable");
					}
					else
					{
						tn = this.CreatePointerTypeNode(parent, type, iVar, stLibraryId);
					}
					break;

				case TypeClass.ARRAY:
					tn = this.CreateArrayTypeNode(parent, type, iVar, stLibraryId);
					break;

				default:
					if (type.Class == TypeClass.USERDEF)
					{
						var typeNodeType = new TypeNodeType(type);
						tn = this.CreateStructuredTypeNode(parent, typeNodeType, iVar, stLibraryId);
					}
					else
					{
						var typeNodeType = new TypeNodeType(type);
						tn = this.CreateBasicTypeNode(parent, typeNodeType, iVar, stLibraryId);
					}
					break;
			}

			return tn;
		}

		/// <summary>
		/// Pre-order depth-first search below parent, not including parent itself; returns the
		/// first node whose name equals stName, or null.
		/// </summary>
		private TypeNode FindChildNodeByName(TypeNode parent, string stName)
		{
			foreach (TypeNode tn in parent)
			{
				TypeNode tnChild = null;
				if (tn.Name != null && tn.Name == stName)
					tnChild = tn;

				if (tnChild == null)
					tnChild = FindChildNodeByName(tn, stName);
				if (tnChild != null)
					return tnChild;
			}
			return null;
		}

		/// <summary>
		/// The variable's own AnimationBasic, Animation, or ExpressionAllowed set to empty or
		/// "True" (any case) allows expressions. Otherwise only the direct parent's Animation or
		/// ExpressionAllowed is consulted, not the recursive stack. For example, ExpressionAllowed
		/// "false" on the variable falls through to the parent check.
		/// </summary>
		private bool ExpressionAllowed(TypeNode tnparent, IVariable iVar)
		{
			if (iVar != null)
			{
				if (iVar.HasAttribute("AnimationBasic")
					|| iVar.HasAttribute("Animation")
					|| (iVar.HasAttribute("ExpressionAllowed")
						&& (iVar.GetAttributeValue("ExpressionAllowed") == string.Empty
							|| string.Compare(iVar.GetAttributeValue("ExpressionAllowed"), "True", StringComparison.OrdinalIgnoreCase) == 0)))
				{
					return true;
				}
			}
			if (tnparent == null)
				return false;

			return tnparent.Attributes.HasAttribute("Animation")
				   || (tnparent.Attributes.HasAttribute("ExpressionAllowed")
					   && (tnparent.Attributes.GetAttributeValue("ExpressionAllowed") == string.Empty
						   || string.Compare(tnparent.Attributes.GetAttributeValue("ExpressionAllowed"), "True", StringComparison.OrdinalIgnoreCase) == 0));
		}

		/// <summary>
		/// True if any ancestor currently on the recursive stack pushed Animation, whatever its
		/// value.
		/// </summary>
		private bool InAnimation()
		{
			return m_RecursiveAttrStack.HasAttributeIfRecursive("Animation");
		}

		/// <summary>
		/// VISU_ELEMENT signatures contribute their inputs, VISU_TYPE and STRUCT signatures all
		/// their variables, and any other kind nothing. Of these, a variable is kept unless its
		/// Storable equals "False" in any case. VISU_ELEMENT also adds non-input variables whose
		/// Storable is "True". Variables of a base signature are appended last, recursively.
		/// </summary>
		private IVariable[] AllVariablesFromSignature(ISignature sign)
		{
			System.Diagnostics.Debug.Assert(sign != null);
			ArrayList variableList = new ArrayList();

			if (sign.POUType == Operator.VISU_ELEMENT)
			{
				variableList.AddRange(sign.Inputs);
			}
			else if (sign.POUType == Operator.VISU_TYPE || sign.POUType == Operator.STRUCT)
			{
				variableList.AddRange(sign.All);
			}

			// Despite its name, this list collects the variables that are returned.
			ArrayList removeList = new ArrayList();
			foreach (IVariable inputElement in variableList)
			{
				if (!inputElement.HasAttribute("Storable") ||
					String.Compare(inputElement.GetAttributeValue("Storable"), "False", StringComparison.OrdinalIgnoreCase) != 0)
				{
					removeList.Add(inputElement);
				}
			}

			if (sign.POUType == Operator.VISU_ELEMENT)
			{
				foreach (IVariable inputElement in sign.All)
				{
					if (!inputElement.GetFlag(VarFlag.VAR_INPUT) &&
						inputElement.HasAttribute("Storable") &&
						String.Compare(inputElement.GetAttributeValue("Storable"), "True", StringComparison.OrdinalIgnoreCase) == 0)
					{
						removeList.Add(inputElement);
					}
				}
			}

			// base sign handling
			ISignature2 sign2 = sign as ISignature2;
			// Base variables come after the signature's own variables, so base members appear last
			// among the sibling nodes.
			if (sign2 != null && sign2.BaseExpression != null)
			{
				ISignature2 signBase = APEnvironment.LanguageModelMgr.GetBaseSignature(sign2) as ISignature2;
				if (signBase != null)
				{
					IVariable[] varBases = this.AllVariablesFromSignature(signBase);
					removeList.AddRange(varBases);
				}
			}


			IVariable[] allVars = new IVariable[removeList.Count];
			removeList.CopyTo(allVars);

			return allVars;
		}

		/// <summary>
		/// Adds each default only if it is absent, so values already copied from the variable or
		/// signature win. EndAddAttributes runs even if an add throws.
		/// </summary>
		private void AddRootAttributes(TypeNode tn)
		{
			try
			{
				tn._Attributes.BeginAddAttributes();
				if (!tn._Attributes.HasAttribute("Editable"))
					tn._Attributes.AddAttribute("Editable", "True");
				if (!tn._Attributes.HasAttribute("Storable"))
					tn._Attributes.AddAttribute("Storable", "True");
				if (!tn._Attributes.HasAttribute("Visible"))
					tn._Attributes.AddAttribute("Visible", "True");
				if (!tn._Attributes.HasAttribute("VisibleChildren"))
					tn._Attributes.AddAttribute("VisibleChildren", "True");
			}
			finally
			{
				tn._Attributes.EndAddAttributes();
			}
		}

		/// <summary>
		/// Copies every variable attribute inside a Begin/End bracket, then recomputes the CRC ID
		/// because Editable may only now be present. A null variable adds nothing and skips the CRC
		/// update.
		/// </summary>
		private void AddAttributes(IVariable iVar, TypeNode tn)
		{
			System.Diagnostics.Debug.Assert(tn != null);
			if (iVar != null)
			{
				try
				{
					tn._Attributes.BeginAddAttributes();
					foreach (string st in iVar.Attributes)
					{
						tn._Attributes.AddAttribute(st, iVar.GetAttributeValue(st));
					}
				}
				finally
				{
					tn._Attributes.EndAddAttributes();
				}
				//Reset CRCIdNumber because attribute Editable not known in ctor
				tn.UpdateCRCIdNumber();
			}
		}

		/// <summary>
		/// Copies every signature attribute; unlike the variable overload, it does not refresh the
		/// CRC ID.
		/// </summary>
		private void AddAttributes(ISignature sign, TypeNode tn)
		{
			System.Diagnostics.Debug.Assert(tn != null);
			System.Diagnostics.Debug.Assert(sign != null);
			try
			{
				tn._Attributes.BeginAddAttributes();
				foreach (string st in sign.Attributes)
				{
					tn._Attributes.AddAttribute(st, sign.GetAttributeValue(st));
				}
			}
			finally
			{
				tn._Attributes.EndAddAttributes();
			}
		}

		/// <summary>
		/// Stack holding only attributes that RecursiveAttributes classifies as recursive. Pushes
		/// and pops must be strictly nested; a pop checks the top entry's name and throws on an
		/// empty stack or a mismatch.
		/// </summary>
		class RecursiveAttributeList
		{
			class StackElem
			{
				public StackElem(string stAttr, string stValue)
				{
					this.stAttr = stAttr;
					this.stValue = stValue;
				}
				public string stAttr;
				public string stValue;
			};
			System.Collections.Stack _stack = new System.Collections.Stack();
			public void PushAttributeIfRecursive(string stAttr, string stValue)
			{
				if (RecursiveAttributes.IsRecursive(stAttr))
					_stack.Push(new StackElem(stAttr, stValue));
			}
			public int Count { get { return _stack.Count; } }
			public void PopAttributeIfRecursive(string stAttr, string stValue)
			{
				if (RecursiveAttributes.IsRecursive(stAttr))
				{
					if (_stack.Count == 0)
						throw new InvalidOperationException("stack empty");
					StackElem se1 = (StackElem)_stack.Peek();
					// Only the name is compared, ignoring case; the value passed to the pop is not
					// checked.
					if (String.Compare(stAttr, se1.stAttr, StringComparison.OrdinalIgnoreCase) != 0)
						throw new InvalidOperationException("Attribute not pushed or wrong push");
					_stack.Pop();
				}
			}
			/// <summary>
			/// Searches the whole stack, not just the top; a null stValue matches any value,
			/// otherwise values compare ignoring case. Non-recursive names are never found.
			/// </summary>
			public bool HasAttributeIfRecursive(string stAttr, string stValue)
			{
				if (!RecursiveAttributes.IsRecursive(stAttr))
					return false;

				Object[] oAll = _stack.ToArray();
				foreach (StackElem se in oAll)
				{
					if (String.Compare(stAttr, se.stAttr, StringComparison.OrdinalIgnoreCase) == 0)
					{
						if (stValue == null || String.Compare(stValue, se.stValue, StringComparison.OrdinalIgnoreCase) == 0)
							return true;
					}
				}
				return false;
			}
			public bool HasAttributeIfRecursive(string stAttr)
			{
				return HasAttributeIfRecursive(stAttr, null);
			}
			public void PushAttributesIfRecursive(IVariable var)
			{
				if (var != null)
				{
					foreach (string st in var.Attributes)
					{
						PushAttributeIfRecursive(st, var.GetAttributeValue(st));
					}
				}
			}
			public void PopAttributesIfRecursive(IVariable var)
			{
				if (var != null)
				{
					string[] aStrings = var.Attributes;
					// Reversed so that pops mirror the push order: for attributes pushed as A then
					// B, B is popped first and matches the top.
					Array.Reverse(aStrings);
					foreach (string st in aStrings)
					{
						PopAttributeIfRecursive(st, var.GetAttributeValue(st));
					}
				}
			}
			public void PushAttributesIfRecursive(ISignature sign)
			{
				foreach (string st in sign.Attributes)
				{
					PushAttributeIfRecursive(st, sign.GetAttributeValue(st));
				}
			}
			public void PopAttributesIfRecursive(ISignature sign)
			{
				string[] aStrings = sign.Attributes;
				Array.Reverse(aStrings);
				foreach (string st in aStrings)
				{
					PopAttributeIfRecursive(st, sign.GetAttributeValue(st));
				}
			}
		}
	}
}
