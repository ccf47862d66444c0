/*
 * Generates the source text of the generic-access methods that generated visual element classes
 * carry: ExecuteGeneric2 and ExecuteGeneric dispatch a named call with hashtable parameters,
 * CreateMultipleUsageInstances and CreateAnimationInstances allocate member instances, and
 * SetValuesGeneric assigns hashtable values to members. Each generator appends lines to a
 * StringBuilder and moves the context's shared IIndentation up and down in matched steps, so it
 * returns with the indentation level it found. Every generator except the execute pair walks one
 * node list built by GetBasicTypeNodesAndArrayTypeNodes. The generated code uses the node CRC ids,
 * written as DWORD literals, as hashtable keys. Setter assignment text is chosen from a cast
 * expression, with fallbacks by node kind when the data type gives none.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem
{
	// The class of the constants, which the folder's namespace of the same name hides.
	using Constants = PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.Constants.Constants;

	/// <summary>
	/// This class is used by generated VisualElements to support generic access to the VisualElements(E.g. for WebVisu)
	/// </summary>
	internal abstract class GenericAccessGenerator
	{
		/// <summary>
		/// Emits ExecuteGeneric2, which lowers the requested method name and compares it with the
		/// lowered EventSink2 value of each sub-signature that has one. On a match it reads the
		/// handler's inputs from htParameters and returns the handler's result. It returns false
		/// when nothing matches or an exception is caught. It also emits ExecuteGeneric, which
		/// forwards to ExecuteGeneric2. For example, a sub-signature with EventSink2 "OnClick" and
		/// inputs x and __y yields a branch for "onclick" that reads only "x" into param1 and
		/// passes param1 and the global context to the handler.
		/// </summary>
		internal static string GetGenericExecuteMethod(IConverterContext converterContext, ISignature signature)
		{
			StringBuilder sb = new StringBuilder();
			// The indentation object belongs to the context, so every increment below must be
			// undone before returning; later generators continue from the same level.
			IIndentation indentation = converterContext.Indent;

			sb.AppendLine(String.Format("{0}public bool {1}({2} stMethod, {3} htParameters, {4})", indentation.Indent, "ExecuteGeneric2", converterContext.TargetLanguageSpecials.NativeStringType, converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();

			AddTry(sb, indentation);

			// The attribute values are lowered with ToLowerInvariant at the comparison below, so
			// lowering the incoming name here makes the dispatch ignore letter case on both sides.
			sb.Append(indentation.Indent).AppendLine(String.Format("stMethod = stMethod.{0}();", converterContext.TargetLanguageSpecials.StringToLowerMethod));

			if (signature.SubSignatures != null && signature.SubSignatures.Length > 0)
			{
				// The keyword starts as "if" and becomes "else if" only after a branch has been
				// written, so all branches form one chain. Sub-signatures without EventSink2 write
				// nothing and leave the keyword unchanged.
				string stIf = "if";
				ISignature subSignature = null;
				for (int i = 0; i < signature.SubSignatures.Length; i++)
				{
					subSignature = signature.SubSignatures[i];
					if (subSignature.HasAttribute("EventSink2"))
					{
						sb.Append(indentation.Indent).AppendLine(String.Format("{0} (stMethod.{1}(\"{2}\"))", stIf, converterContext.TargetLanguageSpecials.StringEqualsMethod, subSignature.GetAttributeValue("EventSink2").ToLowerInvariant()));
						sb.Append(indentation.Indent).AppendLine("{");
						indentation.IncrementIndentation();

						// A matching handler with no inputs is called with the global context
						// argument only.
						IDataType dataType = null;
						StringBuilder stParameters = new StringBuilder();
						int paramId = 0;
						for (int paramIndex = 0; subSignature.AllInputs != null && paramIndex < subSignature.AllInputs.Length; paramIndex++)
						{
							// Inputs whose names start with "__" are neither read from the
							// hashtable nor passed to the handler. They do not consume a number
							// either, so the passed inputs are always numbered param1, param2 and
							// so on without gaps.
							if (!subSignature.AllInputs[paramIndex].Name.StartsWith("__"))
							{
								dataType = converterContext.DataTypeFactory.GetDataType(subSignature.AllInputs[paramIndex].Type);
								paramId++;
								// The generated line casts the hashtable entry stored under the
								// lowercased input name to the input's data type code. An input
								// named Speed is therefore looked up as "speed".
								sb.Append(indentation.Indent).AppendLine(String.Format("{0} param{1} = ({0})htParameters{2}\"{3}\"{4};", dataType.GetCode(converterContext), paramId, converterContext.TargetLanguageSpecials.HashtableAccessPrefix, subSignature.AllInputs[paramIndex].Name.ToLowerInvariant(), converterContext.TargetLanguageSpecials.HashtableAccessSuffix));
								stParameters.Append(String.Format("param{0}, ", paramId));
							}
						}
						// This appends the global context argument after the ", " that the loop
						// leaves behind each passed input.
						converterContext.Utilities.AddGlobalContextParameter(stParameters, converterContext, false);

						// The handler is called by its normalized method identifier, and its
						// result becomes the result of ExecuteGeneric2 for this branch.
						sb.Append(indentation.Indent).AppendLine(String.Format("return {0}({1});", converterContext.IdentifierGenerator.GetNormalizedIdentifier(subSignature.Name, IdentifierType.Method), stParameters.ToString()));

						indentation.DecrementIndentation();
						sb.Append(indentation.Indent).AppendLine("}");
						stIf = "else if";
					}
				}
			}

			// This closes the try opened above. The generated catch has no return, so after an
			// exception control reaches the trailing return false, the same as when no branch
			// matched.
			AddCatch(sb, indentation, converterContext, null);
			sb.Append(indentation.Indent).AppendLine("return false;");
			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");

			// The forwarding method has no return value. It uses the same parameter list as
			// ExecuteGeneric2, so callers can use either form.
			sb.AppendLine(String.Format("{0}public void {1}({2} stMethod, {3} htParameters, {4})", indentation.Indent, "ExecuteGeneric", converterContext.TargetLanguageSpecials.NativeStringType, converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();
			// The call passes the identifier GlobalContext exactly as written as the third
			// argument to ExecuteGeneric2.
			sb.Append(indentation.Indent).AppendLine(String.Format(" {0}(stMethod, htParameters, GlobalContext);",  "ExecuteGeneric2"));
			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");

			return sb.ToString();
		}

        /// <summary>
        /// Emits CreateMultipleUsageInstances(values, globalContext). For each collected node that
        /// belongs to a multiple-usage node, the generated code checks whether values holds the
        /// node's CRC key and, if so, assigns a new instance to the matching variable. The
        /// constructor receives the global context. When typeNodeTree is null, the method body is
        /// left empty.
        /// </summary>
        internal static string GetCreateMultipleUsageInstanceMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, ISignature signature)
        {
            StringBuilder sb = new StringBuilder();
            IIndentation indentation = converterContext.Indent;
            sb.AppendLine(String.Format("{0}public {1} void {2}({3} values, {4})", indentation.Indent, stVirtualModifier, "CreateMultipleUsageInstances", converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();

            if (typeNodeTree != null)
            {
                IDataType dwordType = converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_DWORD);
                // The key is declared before the try, so it stays in scope for the whole generated
                // body.
                sb.Append(indentation.Indent).AppendLine(String.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));

                AddTry(sb, indentation);

                // No variable declaration is passed, so only nodes from the tree are listed; the
                // Input and ChildElementsList nodes are not added.
                ITypeNode[] basicTypeNodesAndArrayTypeNodes = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, null);

                // Maps each normalized variable name to the code of its type. It is filled from
                // the signature and its base signatures, and is looked up by node name further
                // down.
                Dictionary<string, string> localDictionaryVarNameToVarType = new Dictionary<string, string>();
                string varName;
                string varType = null;

                var utilities = converterContext.Utilities;
                // The extended utilities interface also receives the signature when deciding and
                // resolving an explicitly overridden data type. The plain interface is the
                // fallback when the context's utilities lack it.
                var utilities2 = utilities as IUtilities2;

                foreach (var var in GetAllSignatureVariables(signature, converterContext.CompileContext))
                {
                    varName = converterContext.IdentifierGenerator.GetNormalizedIdentifier(var.OrgName, IdentifierType.Variable);

                    //  Get data type either
                    //  -   from variable
                    //  -   from type node
                    bool variableOverridesDataType = false;
                    if (utilities2 == null)
                    {
                        if (utilities.IsExplicitlyOverridenDatatype(converterContext, var))
                        {
                            variableOverridesDataType = true;
                            varType = utilities.GetDataType(converterContext, var);
                        }
                    }
                    else
                    {
                        if (utilities2.IsExplicitlyOverridenDatatype(converterContext, var, signature))
                        {
                            variableOverridesDataType = true;
                            varType = utilities2.GetDataType(converterContext, var, signature);
                        }
                    }

                    // Without an explicit override, the type code comes from the variable's
                    // declared type through the data type factory.
                    if (!variableOverridesDataType)
                        varType = converterContext.DataTypeFactory.GetDataType(var.Type).GetCode(converterContext);

                    // GetAllSignatureVariables lists the signature's own variables before those of
                    // its bases, so only the first name is kept. A variable in the derived
                    // signature therefore shadows a base variable with the same name.
                    if (!localDictionaryVarNameToVarType.ContainsKey(varName))
                        localDictionaryVarNameToVarType.Add(varName, varType);
                }

                varName = null;
                // This is the argument text passed to every generated constructor below. It is the
                // call-site form, not the declaration form used in the method header.
                string stGlobalContextParameter = converterContext.Utilities.GetGlobalContextParameter(converterContext, false);

                for (int i = 0; i < basicTypeNodesAndArrayTypeNodes.Length; i++)
                {
                    ITypeNode node = basicTypeNodesAndArrayTypeNodes[i];

                    string assignmentAppendix = String.Empty;

                    // This call may replace node through ref and fills assignmentAppendix. The key
                    // below still uses the CRC id of the original list entry, while the variable
                    // name comes from the node returned here.
                    if (TypeNodeUtilities.BelongsToMultipleUsageNode(converterContext, ref node, ref assignmentAppendix))
                    {
                        // For a node with CRC id 305419896, the literal 305419896L is wrapped by
                        // the DWORD type into an object expression and assigned to key.
                        sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", dwordType.GetObjectVariable(converterContext, String.Format("{0}L", basicTypeNodesAndArrayTypeNodes[i].CRCIdNumber))));
                        sb.Append(indentation.Indent).AppendLine(String.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();

                        varName = converterContext.IdentifierGenerator.GetNormalizedIdentifier(node.Name, IdentifierType.Variable);
                        // The type is reset for every node so that a type found for an earlier
                        // node cannot carry over.
                        varType = String.Empty;
                        if (localDictionaryVarNameToVarType.ContainsKey(varName))
                            varType = localDictionaryVarNameToVarType[varName];

                        // A name that is not in the variable map falls back to assignmentAppendix
                        // as the assignment target. Its type is then derived from the array or
                        // pointer cast of the node.
                        if (varType == string.Empty)
                        {                      

                            varName = assignmentAppendix;

                            varType = GetArrayOrPointerToAssignmentExpression(converterContext, node, signature.LibraryPath);

                            if (!string.IsNullOrEmpty(varType))
                            {
                                // The cast has the form "(Type)value". Removing the first
                                // character and everything from the last ')' leaves the bare type
                                // name for new. A null or empty cast skips the allocation.
                                varType = varType.Remove(0, 1);
                                // For example, "(Lib.Foo)value" becomes "Lib.Foo)value" after the
                                // first removal and "Lib.Foo" after this one.
                                varType = varType.Remove(varType.LastIndexOf(")"));
                            }
                        }

                        // When no type could be found, the branch keeps only its empty braces, so
                        // a present key then creates nothing.
                        if (varType != string.Empty && varType != null)
                            sb.Append(indentation.Indent).AppendLine(String.Format("{0} = new {1}({2});", varName, varType, stGlobalContextParameter));


                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                    }
                }
                // Closes the try opened above. It sits inside the null check because the try is
                // only opened when a tree exists.
                AddCatch(sb, indentation, converterContext, null);
            }

            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// Returns all variables declared in given signature and in it's inherited signatures.
        /// </summary>
        /// <param name="signature"> Pou signature being converted. </param>
        /// <param name="comcon"> Active compile context used to retrieve base signatures. </param>
        /// <returns> All variables declared in the given signature and in it's inherited signatures. </returns>
        private static IEnumerable<IVariable> GetAllSignatureVariables(ISignature signature, ICompileContext comcon)
        {
            Debug.Assert(signature != null, "sign != null");
            Debug.Assert(comcon != null, "comcon != null");

            var retVal = new List<IVariable>();

            // Follows the base chain until BaseSignatureId is -1 or the lookup returns no
            // signature. Variables are appended level by level, own ones first, and duplicates are
            // kept.
            while (signature != null)
            {
                retVal.AddRange(signature.All);

                if (signature.BaseSignatureId == -1)
                {
                    signature = null;
                }
                else
                {
                    signature = comcon.GetSignatureById(signature.BaseSignatureId);
                }
            }

            return retVal;
        }

		/// <summary>
		/// Emits CreateAnimationInstances(values, globalContext). It works like the multiple-usage
		/// generator, but it only takes nodes under animation nodes. The target name is the
		/// animation parent's instance name, and its type comes from a PointerVarCollection built
		/// for "Animation". A name the collection doesn't know leaves an empty branch for that key.
		/// </summary>
		internal static string GetCreateAnimationInstanceMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, ISignature signature)
		{
			StringBuilder sb = new StringBuilder();
			IIndentation indentation = converterContext.Indent;
			sb.AppendLine(String.Format("{0}public {1} void {2}({3} values, {4})", indentation.Indent, stVirtualModifier, "CreateAnimationInstances", converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();

			if (typeNodeTree != null)
			{
				IDataType dwordType = converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_DWORD);
				sb.Append(indentation.Indent).AppendLine(String.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));

				AddTry(sb, indentation);

				ITypeNode[] basicTypeNodesAndArrayTypeNodes = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, null);

				string varType = null;

				PointerVarCollection collection = new PointerVarCollection(signature, converterContext, "Animation");

				string stGlobalContextParameter = converterContext.Utilities.GetGlobalContextParameter(converterContext, false);

				for (int i = 0; i < basicTypeNodesAndArrayTypeNodes.Length; i++)
				{
					if (TypeNodeUtilities.BelongsToAnimationNode(basicTypeNodesAndArrayTypeNodes[i]))
					{
						sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", dwordType.GetObjectVariable(converterContext, String.Format("{0}L", basicTypeNodesAndArrayTypeNodes[i].CRCIdNumber))));
						sb.Append(indentation.Indent).AppendLine(String.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
						sb.Append(indentation.Indent).AppendLine("{");
						indentation.IncrementIndentation();

						// The name is taken from the animation parent and not from the node
						// itself, so several nodes under one parent all target the same instance.
						string varName = TypeNodeUtilities.GetAnimationParentNodeInstanceName(converterContext, basicTypeNodesAndArrayTypeNodes[i]);
						varType = String.Empty;
						if (collection.TryGetType(varName, out varType))
						{
							sb.Append(indentation.Indent).AppendLine(String.Format("{0} = new {1}({2});", varName, varType, stGlobalContextParameter));
						}
						indentation.DecrementIndentation();
						sb.Append(indentation.Indent).AppendLine("}");
					}
				}

				AddCatch(sb, indentation, converterContext, null);
			}

			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");

			return sb.ToString();
		}

		/// <summary>
		/// Treats a basic node as an enum when the extended interface reports enum info. Otherwise
		/// it treats the node as an enum when the node lists at least one enum value. The node must
		/// not be null.
		/// </summary>
		private static bool IsEnumTypeNode(IBasicTypeNode node)
		{
			Debug.Assert(node != null);

			IBasicTypeNode3 node3 = node as IBasicTypeNode3;
			if (node3 != null)
				return node3.EnumInfo  != null;
			else
				return (node.EnumValues.Length > 0);
		}

		/// <summary>
		/// Emits SetValuesGeneric(values). The body is written only when a tree exists. The
		/// variable declaration is passed on, so the Input and ChildElementsList nodes are appended
		/// after the tree nodes.
		/// </summary>
		internal static string GetSetterMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, IVariableDeclaration variableDeclaration, string stLibraryPath)
		{
			StringBuilder sb = new StringBuilder();
			IIndentation indentation = converterContext.Indent;
			sb.AppendLine(String.Format("{0}public {1} void {2}({3} values)", indentation.Indent, stVirtualModifier, "SetValuesGeneric", converterContext.TargetLanguageSpecials.HashtableType));
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();

			if (typeNodeTree != null)
			{
				GetSetterMethodTypeNodeTree(converterContext, typeNodeTree, variableDeclaration, stLibraryPath, sb, indentation);
			}

			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");

			return sb.ToString();
		}

		private static void GetSetterMethodTypeNodeTree(IConverterContext converterContext, ITypeNodeTree typeNodeTree, IVariableDeclaration variableDeclaration, string stLibraryPath, StringBuilder sb, IIndentation indentation)
		{
			IDataType dwordType = converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_DWORD);
			// The key and value are declared outside the try so that the outer catch's message can
			// print both. A failed entry is then reported with its id and value.
			sb.Append(indentation.Indent).AppendLine(String.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));
			sb.Append(indentation.Indent).AppendLine(String.Format("{0} value = null;", converterContext.TargetLanguageSpecials.ObjectType));

			AddTry(sb, indentation);

			ITypeNode[] basicTypeNodesAndArrayTypeNodes = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, variableDeclaration);
			// Carries the latest node marked VariableUsingConversion from one iteration to the
			// next. A later node marked VariableForConversion is compared against it, so the order
			// of the list decides which node is matched.
			ITypeNode nodeUsingConversion = null;
			foreach (var typeNode in basicTypeNodesAndArrayTypeNodes)
			{
				GetterSetterMethodTypeNode(converterContext, stLibraryPath, sb, indentation, typeNode, dwordType, ref nodeUsingConversion);
			}

			string stOptionalInformation = "\"Invalid assignment: id = \" + key + \", value = \" + value";
			AddCatch(sb, indentation, converterContext, stOptionalInformation);
		}

		private static void GetterSetterMethodTypeNode(IConverterContext converterContext, string stLibraryPath, StringBuilder sb, IIndentation indentation, ITypeNode typeNode, IDataType dwordType, ref ITypeNode nodeUsingConversion)
		{
			// Type and size assignment destinations produce no code at all, and they are skipped
			// before they can become the conversion node.
			if (typeNode.Attributes.HasAttribute("TypeAssignDest") || typeNode.Attributes.HasAttribute("SizeAssignDest"))
				return;

			if (typeNode.Attributes.HasAttribute("VariableUsingConversion"))
			{
				nodeUsingConversion = typeNode;
			}

			IDataType dataType = converterContext.DataTypeFactory.GetDataType(typeNode.Type.Class);
			string stExpr;

			// Complex-element init providers are cast to the generated IComplexElementCall
			// interface instead of their data type.
			if (typeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_ComplexElement_InitProvider))
			{
				stExpr = string.Format("({0})value", converterContext.Utilities.GetFullyQualified(converterContext, Constants.NS_VISU_GENERATED, "IComplexElementCall"));
			}
			else
			{
				stExpr = dataType.GetObjectCast(converterContext,
					new TypeNodeTypeInformation(typeNode, stLibraryPath), "value");
			}

			// An empty cast from the data type means no direct conversion exists. The fallback
			// picks an expression from the kind of node.
			if (String.IsNullOrEmpty(stExpr)) // Object ist Basis Type
			{
				stExpr = GetSetterMethodEmptyExpression(converterContext, stLibraryPath, typeNode, stExpr);
			}

			if(typeNode.Attributes.HasAttribute("VariableForConversion"))
			{
				GetSetterMethodConversion(converterContext, sb, indentation, typeNode, nodeUsingConversion, dwordType);
			}
			else
			{
				sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", dwordType.GetObjectVariable(converterContext, String.Format("{0}L", typeNode.CRCIdNumber))));
			}

			// The read and the assignment sit in a try with an empty catch. An entry whose value
			// cannot be converted is skipped, and the loop over the remaining keys continues.
			sb.Append(indentation.Indent).AppendLine(String.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();
			sb.Append(indentation.Indent).AppendLine("try {");
			indentation.IncrementIndentation();
			sb.Append(indentation.Indent).AppendLine(String.Format("value = values{0}key{1};", converterContext.TargetLanguageSpecials.HashtableAccessPrefix, converterContext.TargetLanguageSpecials.HashtableAccessSuffix));

			// Only the first emitted assignment line gets this indent; the helpers below append
			// their further lines without one.
			sb.Append(indentation.Indent);

			// Check if the attached, or parent TypeNode of the parent has an visucodeconversion_genericsetter_stringtarget attribute
			ITypeNode attributeContainingTypeNode = typeNode;
			// Walks up the parents until a node carries the string-target attribute or the root is
			// reached. The loop also stops at the root, so the test below repeats the check to
			// tell which case ended it.
			while (!attributeContainingTypeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_StringTarget)
				&& attributeContainingTypeNode.Parent != null)
			{
				attributeContainingTypeNode = attributeContainingTypeNode.Parent;
			}

			// String target is handled different
			if (attributeContainingTypeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_StringTarget))
			{
				GetSetterMethodStringTarget(converterContext, sb, indentation, typeNode, attributeContainingTypeNode);
			}
			else
			{
				GetSetterMethodForExpression(converterContext, sb, typeNode, stExpr);
			}

			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("} catch {}");
			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");
		}

		private static void GetSetterMethodForExpression(IConverterContext converterContext, StringBuilder sb, ITypeNode typeNode, string stExpr)
		{
			if (string.IsNullOrEmpty(stExpr))
			{
				sb.AppendLine(string.Format("// TODO {0}", typeNode.CompletePath));
			}
			else if (stExpr.Equals("System.Convert.ToInt16(value)"))
			{
				AssignmentSystemConvert(converterContext, sb, typeNode, stExpr, "System.Int16");
			}
			else if (stExpr.Equals("System.Convert.ToInt32(value)"))
			{
				AssignmentSystemConvert(converterContext, sb, typeNode, stExpr, "System.Int32");
			}
			else if (stExpr.Equals("System.Convert.ToInt64(value)"))
			{
				AssignmentSystemConvert(converterContext, sb, typeNode, stExpr, "System.Int64");
			}
			else if (stExpr.Equals("(bool)value"))
			{
				sb.AppendLine("if (value is bool)");
				sb.AppendLine(string.Format("\t{0} = {1};", TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNode), stExpr));
			}
			else
			{
				sb.AppendLine(string.Format("{0} = {1};", TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNode), stExpr));
			}
		}

		/// <summary>
		/// For Int32, a string "42" parses and assigns 42. A string "abc" fails TryParse and
		/// assigns nothing. A non-string such as a boxed long 7 goes through the original Convert
		/// call. The helper variable help is declared in the generated code, ahead of the test.
		/// </summary>
		private static void AssignmentSystemConvert(IConverterContext converterContext, StringBuilder sb, ITypeNode typeNode, string stExpr, string stSystemType)
		{
			sb.AppendLine(string.Format("{0} help;", stSystemType));
			sb.AppendLine(string.Format("if (value is string && {0}.TryParse((string)value, out help))", stSystemType));
			sb.AppendLine(string.Format("\t{0} = help;", TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNode)));
			sb.AppendLine("else if (!(value is string))");
			sb.AppendLine(string.Format("\t{0} = {1};", TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNode), stExpr));
		}

		private static void GetSetterMethodStringTarget(IConverterContext converterContext, StringBuilder sb, IIndentation indentation, ITypeNode typeNode, ITypeNode attributeContainingTypeNode)
		{
			// NOTE: visucodeconversion_genericsetter_stringtarget is present at the TypeNode where
			// the Type of the TypeNode is string, and the visible element shall be set. visucodeconversion_genericsetter_stringtarget contains
			// the name of the string variable.
			string stPath;
			string[] pathComponents;
			bool isTargetVariable = false;
			// Split always returns at least one element, so the flag is true whenever the path
			// could be split.
			stPath = TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNode);
			pathComponents = stPath.Split('.');
			isTargetVariable = pathComponents != null && pathComponents.Length > 0;

			// visucodeconversion_genericsetter_stringtarget defines the name of the variable where the text shall be stored
			if (isTargetVariable)
			{
				// The attribute is read from the node that carries it, which may be an ancestor.
				// The path still comes from typeNode itself.
				string stTargetVar = attributeContainingTypeNode.Attributes.GetAttributeValue(Constants.Attribute_VisuCodeConversion_GenericSetter_StringTarget);
				stTargetVar = converterContext.IdentifierGenerator.GetNormalizedIdentifier(stTargetVar, IdentifierType.Variable);
				// Replacing the last segment targets a sibling of the node. For path "a.b.c" and
				// attribute value "txt", the text goes to "a.b" followed by the normalized "txt".
				pathComponents[pathComponents.Length - 1] = stTargetVar;
				stPath = String.Join(".", pathComponents);
			}

			sb.AppendLine(String.Format("{0} = ({1})value;", stPath, converterContext.TargetLanguageSpecials.NativeStringType));

			// Check if visucodeconversion_genericsetter_visualelement is present at this typenode.
			// If so, then set the StrintTarget variable as visible element. visucodeconversion_genericsetter_visualelement contains the
			// name of the pou-local variable to be set.
			if (isTargetVariable && attributeContainingTypeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_VisualElement))
			{
				string visuVar = attributeContainingTypeNode.Attributes.GetAttributeValue(Constants.Attribute_VisuCodeConversion_GenericSetter_VisualElement);
				visuVar = converterContext.IdentifierGenerator.GetNormalizedIdentifier(visuVar, IdentifierType.Variable);
				// The array is reused, so this path is again a sibling of the original node and
				// not of the string target. The same holds for the initialized flag below.
				pathComponents[pathComponents.Length - 1] = visuVar;
				stPath = String.Join(".", pathComponents);
				sb.Append(indentation.Indent).AppendLine(String.Format("{0} = this;", stPath));
			}

			if (isTargetVariable && attributeContainingTypeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_InitializedFlag))
			{
				string initializedFlag = attributeContainingTypeNode.Attributes.GetAttributeValue(Constants.Attribute_VisuCodeConversion_GenericSetter_InitializedFlag);
				initializedFlag = converterContext.IdentifierGenerator.GetNormalizedIdentifier(initializedFlag, IdentifierType.Variable);
				pathComponents[pathComponents.Length - 1] = initializedFlag;
				stPath = String.Join(".", pathComponents);
				// Resetting the flag to false after a new text is stored is the last step written
				// for a string target.
				sb.Append(indentation.Indent).AppendLine(String.Format("{0} = false;", stPath));
			}
		}

		private static void GetSetterMethodConversion(IConverterContext converterContext, StringBuilder sb, IIndentation indentation, ITypeNode typeNode, ITypeNode nodeUsingConversion, IDataType dwordType)
		{
			// The value is compared by exact, case-sensitive name with the last node marked
			// VariableUsingConversion.
			string stVariableUsingConversion = typeNode.Attributes.GetAttributeValue("VariableForConversion");
			//check if type node is variable which uses conversion (e.g. it has attribute VariableUsingConversion and if this is the case add 17 to the crc id
			if(nodeUsingConversion!=null)
			{
				if(nodeUsingConversion.Name == stVariableUsingConversion)
				{
					// For a matching node with CRC id 1000, the key becomes the bare literal
					// 1017L. Here the literal is not wrapped by the DWORD type as it is in the
					// other branches.
					long crcId = nodeUsingConversion.CRCIdNumber + 17;
					string stIdValue = String.Format("{0}L", crcId);
					sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", stIdValue));
				}
				else
				{
					sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", dwordType.GetObjectVariable(converterContext, String.Format("{0}L", typeNode.CRCIdNumber))));
				}
			}
			else
			{
				sb.Append(indentation.Indent).AppendLine(String.Format("key = {0};", dwordType.GetObjectVariable(converterContext, String.Format("{0}L", typeNode.CRCIdNumber))));
			}
		}

		/// <summary>
		/// Tries the node kinds in a fixed order: local variable node, user-defined enum, pointer
		/// class, user-defined dynamic array, array node, and structured node. A user-defined basic
		/// node that isn't an enum, or a node of no listed kind, returns the incoming expression
		/// unchanged.
		/// </summary>
		private static string GetSetterMethodEmptyExpression(IConverterContext converterContext, string stLibraryPath, ITypeNode typeNode, string stExpr)
		{
			if(typeNode is LocalVarTypeNode)
			{
				LocalVarTypeNode localVarTypeNode = (LocalVarTypeNode)typeNode;
				stExpr = localVarTypeNode.GetObjectCast( "value" );
			}
			else if (typeNode.Type.Class == TypeClass.TYPECLASS_USERDEF && typeNode is IBasicTypeNode)
			{
				IBasicTypeNode basicTypeNode = (IBasicTypeNode)typeNode;
				if (IsEnumTypeNode(basicTypeNode))
				{
					stExpr = HandleEnum(converterContext, basicTypeNode, stLibraryPath);
				}
			}
			else if (typeNode.Type.Class == TypeClass.TYPECLASS_POINTER)
			{
				stExpr = GetArrayOrPointerToAssignmentExpression(converterContext, typeNode, stLibraryPath);
			}
			else if (typeNode is IDynamicArrayNode && typeNode.Type.Class == TypeClass.TYPECLASS_USERDEF)
			{
				// A dynamic array is cast as an array whose base type is the node's type name in
				// upper case.
				IArray array = (IArray)converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_ARRAY);
				array.BaseType = typeNode.Type.Name.ToUpperInvariant();
				stExpr = array.GetObjectCast(converterContext, new TypeNodeTypeInformation(typeNode, stLibraryPath), "value");
			}
			else if (typeNode is IArrayTypeNode)
			{
				stExpr = GetArrayOrPointerToAssignmentExpression(converterContext, typeNode, stLibraryPath);
			}
			else if (typeNode is IStructuredTypeNode)
			{
				stExpr = GetSetterMethodStructuredTypeNode(converterContext, stLibraryPath, typeNode, stExpr);
			}
			return stExpr;
		}

		/// <summary>
		/// Builds "(FullyQualifiedType)value" from the node's type name. "MyStruct" is qualified
		/// with the library path, and "Lib.MyStruct" with "Lib". "A.B.C" records an error and keeps
		/// the incoming expression. Without the extended context interface, only an error is
		/// recorded.
		/// </summary>
		private static string GetSetterMethodStructuredTypeNode(IConverterContext converterContext, string stLibraryPath, ITypeNode typeNode, string stExpr)
		{
			IConverterContext3 con3 = converterContext as IConverterContext3;
			if (con3 == null)
				converterContext.AddError(Strings.NoConverterContext3AttachedElementInstances_Error, Constants.ErrorIdUnset);
			else
			{
				string fqname = typeNode.Type.Name;
				string[] parts = fqname.Split('.');
				string fqtype = null;
				switch (parts.Length)
				{
					case 1: // no namespace, use library path only
						fqtype = con3.GetFullyQualifiedName(stLibraryPath, fqname);
						break;
					case 2: // namespace, split it into namespace and type
						fqtype = con3.GetFullyQualifiedName(parts[0], parts[1]);
						break;
					default: // too many namespace separators, no chance
						string stErrorMessage = String.Format(Strings.TooComplexNamespace_Error, fqname);
						converterContext.AddError(stErrorMessage, Constants.ErrorIdUnset);
						break;
				}
				if (fqtype != null)
				{
					stExpr = String.Format("({0})value", fqtype);
				}
			}
			return stExpr;
		}

		/// <summary>
		/// Derives a cast from the type name. For "ARRAY [0..9] OF INT", the text after " OF "
		/// gives base type "INT". Nodes with the IEC array attribute take the text after " TO ".
		/// "POINTER TO FOO" looks up the signature "FOO". The ARRAY test runs first and matches
		/// anywhere in the name regardless of case, so it takes precedence over the case-sensitive
		/// pointer prefix. Null is returned when no case applies.
		/// </summary>
		private static string GetArrayOrPointerToAssignmentExpression(IConverterContext converterContext, ITypeNode basicTypeNode, string stLibraryPath)
		{
			int index = 0;
			string stExpr = null;
			string stNextLevelType = null;
			if (basicTypeNode.Type.Name.ToUpperInvariant().IndexOf("ARRAY") >= 0)
			{
				index = basicTypeNode.Type.Name.ToUpperInvariant().IndexOf(" OF ");
				stNextLevelType = basicTypeNode.Type.Name.Substring(index + " OF ".Length).ToUpperInvariant();
				IArray array = (IArray)converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_ARRAY);
				array.BaseType = stNextLevelType;
				stExpr = array.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
			}
			// Special handling for elementary case
			else if (basicTypeNode.Attributes.HasAttribute(Constants.Attribute_IECCodeConversion_Array))
			{
				index = basicTypeNode.Type.Name.ToUpperInvariant().IndexOf(" TO ");
				stNextLevelType = basicTypeNode.Type.Name.Substring(index + " TO ".Length).ToUpperInvariant();
				IArray array = (IArray)converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_ARRAY);
				array.BaseType = stNextLevelType;
				stExpr = array.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
			}
			else if (basicTypeNode.Type.Name.StartsWith("POINTER TO "))
			{
				string stReferencedType = basicTypeNode.Type.Name.Substring("POINTER TO ".Length).ToUpperInvariant();
				stExpr = HandlePointer(converterContext, basicTypeNode, stReferencedType, stLibraryPath);
			}
			return stExpr;
		}

		private static void AddBasicTypeNodesAndArrayTypeNodes(ITypeNode typeNode, List<ITypeNode> basicTypeNodesAndArrayTypeNodes, Dictionary<string, string> htAttachedElementInstances)
		{
			// Basic, array and dynamic array nodes end the descent. They are listed unless marked
			// to omit conversion, which a string-target attribute overrides. Their children are
			// never visited.
			if (typeNode is IBasicTypeNode || typeNode is IArrayTypeNode || typeNode is IDynamicArrayNode)
			{
				if (!typeNode.Attributes.HasAttribute("ieccodeconversion_omit_conversion") ||
					typeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_StringTarget))
				{
                    basicTypeNodesAndArrayTypeNodes.Add(typeNode);
				}
			}
			else
			{
				string stAttachedTypename = null;
				// A structured node whose path was recorded as an attached instance is listed
				// itself, so the generators can create or set the whole instance.
				if (typeNode is IStructuredTypeNode && htAttachedElementInstances.TryGetValue(typeNode.CompletePath, out stAttachedTypename))
				{
					basicTypeNodesAndArrayTypeNodes.Add(typeNode);
				}

				// A structured node without children under a pointer node puts the pointer node
				// into the list instead.
				if (typeNode is IStructuredTypeNode && typeNode.ChildCount == 0 && typeNode.Parent != null && typeNode.Parent is IPointerTypeNode)
				{
					basicTypeNodesAndArrayTypeNodes.Add(typeNode.Parent);
				}

				// Children are visited under the same omit rule as leaves, so an omitted
				// structured node hides its whole subtree.
				if (!typeNode.Attributes.HasAttribute("ieccodeconversion_omit_conversion") ||
					typeNode.Attributes.HasAttribute(Constants.Attribute_VisuCodeConversion_GenericSetter_StringTarget))
				{
					int count = typeNode.ChildCount;
					for (int i = 0; i < count; i++)
					{
						AddBasicTypeNodesAndArrayTypeNodes(typeNode.GetChild(i), basicTypeNodesAndArrayTypeNodes, htAttachedElementInstances);
					}
				}
			}		
		}

		/// <summary>
		/// Records each attached instance under the node's complete path, with the last segment
		/// replaced by the AttachedInstanceVariable value. For example, "V.e1.t" with variable
		/// "inst" is stored as "V.e1.inst", mapped to its AttachedInstanceType. Dictionary.Add
		/// throws when two nodes yield the same path. Basic nodes end the search without recursion.
		/// </summary>
		private static void CollectAttachedElementInstances(ITypeNode typeNode, Dictionary<string, string> htAttachedElementInstances)
		{
			// We are looking for attached instances of structured types that
			// were not included in an element declaration in the view. These
			// are represented in the TypeNodeTree as:
			//  - IBasicTypeNode
			//  0 Type: CLASS_STRING
			//  0 Name: {sometypename}
			//  - IBasicTypeNode _OR_ IArrayTypeNode
			//  0 Name: {fieldname}
			//  ... child TypeNodes for structure members ...
			//
			if (typeNode is IBasicTypeNode)
			{
				if ((typeNode.Attributes.HasAttribute("AttachedInstanceType")) &&
					(typeNode.Attributes.HasAttribute("AttachedInstanceVariable")))
				{
					string stVariable = typeNode.Attributes.GetAttributeValue("AttachedInstanceVariable");
					string stPath = typeNode.CompletePath;
					string[] components = stPath.Split('.');
					components[components.Length - 1] = stVariable;
					stPath = String.Join(".", components);
					
					string stType = typeNode.Attributes.GetAttributeValue("AttachedInstanceType");

					htAttachedElementInstances.Add(stPath, stType);
				}
			}
			else
			{
				// The TypeNode does not have any IO channel, search recursively.
				// Structures are not useful here since they are not included in variable declarations.
				int count = typeNode.ChildCount;
				for (int i = 0; i < count; i++)
				{
					CollectAttachedElementInstances(typeNode.GetChild(i), htAttachedElementInstances);
				}
			}
		}

        private static ITypeNode[] GetBasicTypeNodesAndArrayTypeNodes(IConverterContext converterContext, ITypeNodeTree typeNodeTree, IVariableDeclaration variableDeclaration)
		{
			List<ITypeNode> basicTypeNodesAndArrayTypeNodes = new List<ITypeNode>();
			if (typeNodeTree != null)
			{
				// Look for elements that were not included through declarations
				Dictionary<string, string> htAttachedElementInstances = new Dictionary<string, string>();
				// The attached instances are collected from the whole tree before any node is
				// listed. This lets the second pass recognise a structured node wherever it
				// appears, whatever the order of the subtrees.
				foreach (var child in typeNodeTree.TypeNodes)
				{
					CollectAttachedElementInstances(child, htAttachedElementInstances);
				}
				// and now for all these elements add their internal BasicTypeNodes
				foreach (var child in typeNodeTree.TypeNodes)
				{
					AddBasicTypeNodesAndArrayTypeNodes(child, basicTypeNodesAndArrayTypeNodes, htAttachedElementInstances);
				}
			}

			// The extra nodes are appended after all tree nodes, so the Input node comes first and
			// the structure components follow.
			if (variableDeclaration != null)
			{
				AddInputFunctionBlock(converterContext, basicTypeNodesAndArrayTypeNodes, variableDeclaration);
				AddChildElementsListFunctionBlock(converterContext, basicTypeNodesAndArrayTypeNodes, variableDeclaration);
			}

			ITypeNode[] basicTypeNodesAndArrayTypeNodesArray = new ITypeNode[basicTypeNodesAndArrayTypeNodes.Count];
			basicTypeNodesAndArrayTypeNodes.CopyTo(basicTypeNodesAndArrayTypeNodesArray);
			return basicTypeNodesAndArrayTypeNodesArray;
		}

		/// <summary>
		/// Returns the first variable whose Var carries the attribute. It returns null when the
		/// declaration or its list is null, or when no variable matches.
		/// </summary>
		private static IVar FindVariable(IVariableDeclaration variableDeclaration, string stAttribute)
		{
			IVar retVal = null;
			if(variableDeclaration != null && variableDeclaration.Variables != null)
			{
                List<IVar> variables = variableDeclaration.Variables;
				int i = 0;
				bool bFound = false;
				while(!bFound && i < variables.Count)
				{
					if(variables[i].Var != null && variables[i].Var.HasAttribute(stAttribute))
					{
						bFound = true;
						retVal = variables[i];
					}
					else
					{
						i++;
					}
				}
			}
			return retVal;
		}

        /// <summary>
        /// Adds a PointerVarTypeNode for the first variable marked Input, built with the fixed id
        /// given here. Nothing is added when no variable has the mark.
        /// </summary>
        private static void AddInputFunctionBlock(IConverterContext converterContext, List<ITypeNode> list, IVariableDeclaration variableDeclaration)
        {
            IVar inputVariable = FindVariable(variableDeclaration, "Input");
            if (inputVariable != null)
            {
				ITypeNode typeNode = new PointerVarTypeNode(converterContext, inputVariable, 9223372036854775793L);
				list.Add(typeNode);
            }
        }

        /// <summary>
        /// Adds one node per component of the struct type of the first variable marked
        /// ChildElementsList. Each node is built with the variable's name and the component's CRC
        /// id. A component without the id attribute records an error and is skipped. A variable
        /// type that is not a struct records one error and adds nothing.
        /// </summary>
        private static void AddChildElementsListFunctionBlock(IConverterContext converterContext, List<ITypeNode> list, IVariableDeclaration variableDeclaration)
        {
            IVar structVariable = FindVariable(variableDeclaration, "ChildElementsList");
            if (structVariable != null)
            {
                // Constructor of fb need node of the iinitprovider attribute
                string stName = structVariable.Var.Name;

                // Get elements in datatype structure
                IDataType dataType = converterContext.DataTypeFactory.GetDataType(structVariable.Var.Type);
                if (dataType is IStruct)
                {
                    // get structure componets from structure datatype
                    IVariable[] variables = ((IStruct)dataType).GetStructureComponents(converterContext);

                    // add
                    StructureComponentVarTypeNode typeNode = null;
                    long crcId = 0;

                    for (int i = 0; i < variables.Length; i++)
                    {
                        if(variables[i].HasAttribute(Constants.Attribute_VisuCodeConversion_TypeNodeCrcId))
                        {
                            // The attribute is parsed as hexadecimal, so "1A" gives 26. A value
                            // that isn't hex makes long.Parse throw here.
                            crcId = long.Parse(variables[i].GetAttributeValue(Constants.Attribute_VisuCodeConversion_TypeNodeCrcId), System.Globalization.NumberStyles.HexNumber);
                            string name = converterContext.IdentifierGenerator.GetNormalizedIdentifier(variables[i].OrgName, IdentifierType.Variable);

                            typeNode = new StructureComponentVarTypeNode(converterContext, stName, variables[i], crcId);
                            list.Add(typeNode);
                        }
                        else
                        {
                            converterContext.AddError(String.Format(Strings.MissingCrcIdAttribute_Error, variables[i].OrgName, structVariable.Var.Type, Constants.Attribute_VisuCodeConversion_TypeNodeCrcId), Constants.ErrorMissingCrcIdAttribute);
                        }
                    }
                }
                else
                {
                    converterContext.AddError(String.Format(Strings.InvalidChildElementsListAttribute_Error, stName, "ChildElementsList"), Constants.ErrorInvalidChildElementsListAttribute);
                }
            }
        }

		/// <summary>
		/// Finds the first signature whose name matches the enum type name regardless of case. It
		/// casts through the data type of that signature's first local. When no signature matches,
		/// it casts as INT.
		/// </summary>
		private static string HandleEnum(IConverterContext converterContext, IBasicTypeNode basicTypeNode, string stLibraryPath)
		{
			string stExpr = string.Empty;
			bool bFound = false;
			ISignature[] signatures = converterContext.CompileContext.AllSignatures;
			int j = 0;
			string stBasicTypeName = basicTypeNode.Type.Name.ToUpperInvariant();
			IDataType converterEnumType = null;
			while (!bFound && j < signatures.Length)
			{
				if (stBasicTypeName.Equals(signatures[j].OrgName.ToUpperInvariant()))
				{
					bFound = true;
					converterEnumType = converterContext.DataTypeFactory.GetDataType(signatures[j].Locals[0].Type);
				}
				else
				{
					j++;
				}
			}

			if (!bFound)
			{
				converterEnumType = converterContext.DataTypeFactory.GetDataType(TypeClass.TYPECLASS_INT);
			}
			stExpr = converterEnumType.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
			return stExpr;
		}

		private static string HandlePointer(IConverterContext converterContext, ITypeNode typeNode, string stReferencedType, string stLibraryPath)
		{
			string stExpr = string.Empty;
			bool bFound = false;
			ISignature[] signatures = converterContext.CompileContext.AllSignatures;
			int j = 0;
			while (!bFound && j < signatures.Length)
			{
				if (stReferencedType.Equals(signatures[j].OrgName.ToUpperInvariant()))
				{
					bFound = true;
					IPou pouTarget = converterContext.PouFactory.GetPou(signatures[j], converterContext);
					stExpr = pouTarget.GetObjectCast(converterContext, new TypeNodeTypeInformation(typeNode, stLibraryPath), "value");
				}
				else
				{
					j++;
				}
			}

			return stExpr;
		}

		/// <summary>
		/// Opens a try block and raises the indentation once. Every call must be followed by
		/// AddCatch, which lowers it again.
		/// </summary>
		private static void AddTry(StringBuilder sb, IIndentation indentation)
		{
			sb.Append(indentation.Indent).AppendLine("try");
			sb.Append(indentation.Indent).AppendLine("{");
			indentation.IncrementIndentation();
		}

		/// <summary>
		/// Lowers the indentation, closes the try and writes a catch for the target language's
		/// exception type. The catch optionally prints a message, then prints the stack trace. The
		/// net change to the indentation is one level down, which undoes AddTry.
		/// </summary>
		private static void AddCatch(StringBuilder sb, IIndentation indentation, IConverterContext converterContext, string stOptionalInformation)
		{
			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");
			sb.Append(indentation.Indent).AppendLine(String.Format("catch ({0})", converterContext.TargetLanguageSpecials.CatchException));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            if (!string.IsNullOrEmpty(stOptionalInformation))
			{
                sb.Append(indentation.Indent);
				sb.AppendLine(String.Format("{0}({1});", converterContext.TargetLanguageSpecials.ConsoleWriteLine, stOptionalInformation));
			}
			sb.Append(indentation.Indent).AppendLine(String.Format("{0};", converterContext.TargetLanguageSpecials.PrintStacktrace));
			indentation.DecrementIndentation();
			sb.Append(indentation.Indent).AppendLine("}");
		}
	}
}
