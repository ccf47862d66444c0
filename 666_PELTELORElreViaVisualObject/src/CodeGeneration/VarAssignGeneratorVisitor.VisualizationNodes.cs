using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor,  IComplexInputsProvider
	{
		#region implementation
		#region Node visitor methods

		/// <summary>
		/// Nothing is generated when there are no dynamic instances, when the assign location is
		/// neither init nor update, or when the node has no instance.
		/// </summary>
		private void HandleVisualizationNodes(IVisualizationNode node, LazyDuplicateExpression curAccess)
		//Creates the used variables from the variables below the node of the Model
		{
			if (null != _optDynamicInstances)
			{
				if (_assignLocation.InitMethod)
				{
					string visuInstance = _optDynamicInstances.GetInstance(node);
					if (null != visuInstance)
					{
						string visuTypeName = Common.GetVisuTypename(node.ReferencedVisualization);

						if (CompilerVersions.GE_V35_17 && visuTypeName.Length > 0)
						{
							// Strips the "__vis" suffix to get the base name, e.g. "MyVisu__vis"
							// becomes "MyVisu", from which the login type name is derived.
							string baseName = visuTypeName.Remove(visuTypeName.Length - "__vis".Length);
							string loginTypeName = Common.GetVisuLoginTypename(baseName);
							string errorMessage = string.Format(Strings.LoginVisuNotAllowed, baseName);

							IExprementPosition basePos = NodePosition(node);
							basePos = LMBuilder.CreateExprementPosition(basePos.Position | 0x0F);

							// {IF defined(pou:<loginTypeName>)} {error ErrorMessage} {END_IF}
							IDefinedExpression defEx = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreatePouReference(null, LMHelp.CreateObjectExpression(loginTypeName)));
							// The error is only compiled in when a POU with the login type name
							// exists, so referencing a visualization with a login variant fails at
							// compile time.
							IStatement errorStmt = LMHelp.CreateMessageStatement(errorMessage, Severity.Error, basePos, true);
							IStatement IfStmt = LMBuilder.CreatePragmaIfStatement(null, defEx, LMHelp.CreateSequenceStatement(errorStmt), null);
							AddStatement(IfStmt, node);
						}

						IExpression lValueInstance = LMHelp.CreateVarExpr(visuInstance);
						// The instance is bound to the current access expression before any
						// parameter assignments, which are generated against that instance name.
						AddStatement(LMBuilder.CreateAssignmentStatement(NodePosition(node), curAccess.DuplicatedExpression, lValueInstance), node);

						AddStatement(StructuralLanguageModelUtils.GetProfileCompatibilityError(visuTypeName, _context.VisualObject.ProfileCompatibilityId, LMHelp), node);

						// NOT hasattribute(visuattr_hasinterfacechecksum)
						IExpression isInterfaceOld = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMHelp.CreatePouHasAttribute(visuTypeName, "visuattr_hasinterfacechecksum"), null);
						// Warns when the referenced POU lacks the interface checksum attribute,
						// i.e. it was built without checksum support.
						IStatement warning = GetCompilerMessagePrecomp("OldProjectNoInterfaceChecksum", false, false, node, node.ReferencedVisualization);
						IStatement IfWarning = LMBuilder.CreatePragmaIfStatement(null, isInterfaceOld, LMHelp.CreateSequenceStatement(warning), null);
						AddStatement(IfWarning, node);

						// The dialog warning is only produced for nodes that have child
						// parameters.
						if (((ITypeNode)node).ChildCount > 0 && CompilerVersions.GE_V35_7)
						{
							IExpression isDialog = LMHelp.CreatePouHasAttribute(visuTypeName, "dialogvisualization");
							IStatement dialogWarning = GetCompilerMessagePrecomp("DialogReferencedAsVisualization", false, false, node, node.ReferencedVisualization);
							AddStatement(LMBuilder.CreatePragmaIfStatement(null, isDialog, LMHelp.CreateSequenceStatement(dialogWarning), null), node);
						}

						IExpression expIfnore = LMHelp.CreateCompilerDefineDefined("VISU_ITFCHECKS_IGNORE");
						// The expected attribute name encodes a checksum computed from this node,
						// so any change in the referenced visualization's interface makes the
						// hasattribute test fail.
						string visualizationChecksumAttribute = Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(CalculateVisualizationNodeChecksum(node));
						IExpression expCheckSum = LMHelp.CreatePouHasAttribute(visuTypeName, visualizationChecksumAttribute);
						IExpression expEmptyInterface = LMHelp.CreatePouHasAttribute(visuTypeName, "visuattr_emptyinterface");

						// (defined(VISU_ITFCHECKS_IGNORE) OR <old interface>) OR (hasattribute(<checksum>) OR hasattribute(visuattr_emptyinterface))
						IExpression expCondition1 = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Or, expIfnore, LMHelp.Duplicate(isInterfaceOld));
						IExpression expCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Or, expCondition1, LMBuilder.CreatePragmaOperatorExpression(null, Operator.Or, expCheckSum, expEmptyInterface));

						ISequenceStatement2 assignments = GenerateVisuParameterAssignments(node, visuInstance);

						IStatement errMessage = GetCompilerMessagePrecomp("InterfaceChecksum_Mismatch", true, false, node, node.ReferencedVisualization);

						// Parameter assignments are compiled only when checks are ignored, the
						// interface is old, the checksum matches or the interface is empty;
						// otherwise the mismatch error is compiled instead.
						AddStatement(LMBuilder.CreatePragmaIfStatement(null, expCondition, assignments, LMHelp.CreateSequenceStatement(errMessage)), node);
					}
				}
				else if (_assignLocation.UpdateMethod)
				{
					string visuInstance = _optDynamicInstances.GetInstance(node);
					if (visuInstance != null)
					{
						// Both flags start false for each instance and are updated by every
						// assignment helper called in the loop below.
						bool bHasAssignmentStatement = false;
						bool bCallerNamespaceSet = false;
						// Basic nodes are assigned directly, structured nodes with a value are
						// assigned as a whole, structured nodes without a value and hierarchical
						// category nodes are recursed into, and any other node is ignored.
						foreach (ITypeNode tn in node)
						{
							IBasicTypeNode btn = tn as IBasicTypeNode;
							if (btn != null)
							{
								CreateAssignmentStatement(node, visuInstance, btn, null, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
							}
							else
							{
								IStructuredTypeNodeHasValue stnhv = tn as IStructuredTypeNodeHasValue;
								if (stnhv != null)
								{
									if (stnhv.Value != null)
									{
										CreateAssignmentStatement(node, visuInstance, null, stnhv, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
									}
									else
									{
										CreateAssignmentStatementRec(node, visuInstance, tn as IStructuredTypeNode, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
									}
								}
								else if (Common.IsHierarchicalCategoryNode(tn as IStructuredTypeNode, _context.LanguageModelVersionCombined))
								{
									CreateAssignmentStatementRec(node, visuInstance, tn as IStructuredTypeNode, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
								}
							}
						}

						// When no child produced an assignment, an empty statement is still
						// registered for the instance in the frame case generator.
						if (!bHasAssignmentStatement && CompilerVersions.GE_V35_3)
						{
							_frameCaseGen.AddCaseStatement(visuInstance, LMBuilder.CreateEmptyStatement(null));
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the same dispatch as the update loop to the children of a structured node,
		/// enumerated through the non-generic interface, and keeps passing the shared flags so they
		/// span the whole tree.
		/// </summary>
		private void CreateAssignmentStatementRec(IVisualizationNode node, string instInfo, IStructuredTypeNode typeNode, ref bool bHasAssignmentStatement, ref bool bCallerNamespaceSet)
		{
			foreach (object tn in typeNode as IEnumerable)
			{
				IBasicTypeNode btn = tn as IBasicTypeNode;
				if (btn != null)
				{
					CreateAssignmentStatement(node, instInfo, btn, null, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
				}
				else
				{
					IStructuredTypeNodeHasValue stnhv = tn as IStructuredTypeNodeHasValue;
					if (stnhv != null)
					{
						if (stnhv.Value != null)
						{
							CreateAssignmentStatement(node, instInfo, null, stnhv, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
						}
						else
						{
							CreateAssignmentStatementRec(node, instInfo, tn as IStructuredTypeNode, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
						}
					}
					else if (Common.IsHierarchicalCategoryNode(tn as IStructuredTypeNode, _context.LanguageModelVersionCombined))
					{
						CreateAssignmentStatementRec(node, instInfo, tn as IStructuredTypeNode, ref bHasAssignmentStatement, ref bCallerNamespaceSet);
					}
				}
			}
		}

		/// <summary>
		/// A basic node with a value takes precedence over a structured one; when neither has a
		/// value, both the result and typeNode are null.
		/// </summary>
		private object GetValueFromNode(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, out ITypeNode typeNode)
		{
			typeNode = null;
			if (btn != null && btn.Value != null)
			{
				typeNode = btn;
				return btn.Value;
			}
			else if (stnhv != null && stnhv.Value != null)
			{
				typeNode = stnhv as IStructuredTypeNode;
				return stnhv.Value;
			}
			return null;
		}

		private IExpression CreateVisuParameterAssignRValue(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, IExpression lvalue, out IStatement checkedAssignResult)
		{
			checkedAssignResult = null;

			if (btn != null && HandleNamedObjectAssignment(btn, null, lvalue, out checkedAssignResult))
			{
				return null;
			}
			else if (stnhv != null && HandleFontDescriptionIf(stnhv as IStructuredTypeNode, null, lvalue, out checkedAssignResult))
			{
				return null;
			}

			ITypeNode typeNode;
			object value = GetValueFromNode(btn, stnhv, out typeNode);

			IExpression result;
			// For a constant with an optional expression, a non-empty expression text wins, then a
			// named style's fallback value, then the constant's own text.
			if (value is IConstantWithOptionalExpression)
			{
				IConstantWithOptionalExpression cd = (IConstantWithOptionalExpression)value;
				if (!string.IsNullOrEmpty(cd.Expression))
				{
					result = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + cd.Expression, true);
				}
				else if (cd.Constant is INamedStyleObject)
				{
					INamedStyleObject ns = (INamedStyleObject)cd.Constant;
					result = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + ns.FallbackValue, true);
				}
				else
				{
					result = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + cd.Constant, true);
				}
			}
			else
			{
				if (btn != null)
				{
					if (btn.Attributes.HasAttribute("EditorType"))
					{
						//So far only for vstTextList and vstGeometric
						if (btn.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable" || btn.Attributes.GetAttributeValue("EditorType") == "DynamicTextList")
						{
							//Special handling: Variable assignment only if a static PLC variable is linked so that the loaded frame can use it
							checkedAssignResult = LMHelp.Builder.ParseSTSnippet(string.Format("VisuElems.VisuFctGetFrameInterfacePath(ADR({0}),SIZEOF({0}),{1}{2}, _stNamespace);", lvalue, NodePositionPragma(typeNode), value), true);
							return null;
						}
					}
				}
				// value is non-null here when called from CreateAssignmentStatement, because
				// IsInterfaceVariableCheckOk rejected null values first.
				result = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + value.ToString(), true);
			}

			return result;
		}

		/// <summary>
		/// Returns false for a missing node or value; otherwise returns true unless the value text
		/// is empty (outside text container properties), the node is flagged as an object property,
		/// or it is a hierarchical property with a blank variable name.
		/// </summary>
		private bool IsInterfaceVariableCheckOk(IVisualizationNode node, object value, string instInfo, ITypeNode tn)
		{
			if (tn == null || value == null)
				return false;

			string valueString = value.ToString();
			bool valuePresent = true; // is there a value != null in this node?

			bool isContainerProperty = tn.Attributes.HasAttribute("Html5ControlEditorType") && tn.Attributes.GetAttributeValue("Html5ControlEditorType") == "EditorType.Text";

			if (string.IsNullOrEmpty(valueString) && !isContainerProperty)
			{
				IBasicTypeNode btn = tn as IBasicTypeNode;
				if (btn != null)
				{
					// An empty basic value triggers either a generated default assignment or a
					// missing-initialization warning.
					CheckInterfaceInitializations(node, instInfo, btn);
				}

				valuePresent = false;
			}

			if (tn is IBasicTypeNode2 && (((IBasicTypeNode2)tn).HasFlag((BasicTypeNodeFlags.FlagObjectProperty))))
			{
				valuePresent = false;
			}

			string varName;
			if (Common.IsHierarchicalPropertyNode(tn, _context.LanguageModelVersionCombined, out varName) && string.IsNullOrWhiteSpace(varName))
			{
				valuePresent = false;
			}

			return valuePresent;
		}

		/// <summary>
		/// Returns true only when the text equals the variable of one of the flat frame interface
		/// entries; a null text matches nothing.
		/// </summary>
		private bool IsVariableFromParameterInterface(string stValue)
		{
			IVisualObject9 visuObj = _context.VisualObject;
			if (visuObj != null)
			{
				IHierarchicalProperties fi = visuObj.FrameInterfaceConfiguration;
				if (fi != null)
				{
					foreach (IHierarchicalPropertiesNodeBase node in fi.EntriesFlat)
					{
						if (node.DataEntry.Variable.Equals(stValue))
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Emits the pstText assignment and, for literal texts, the pstTextId and caller namespace
		/// assignments; the return value tells whether any assignment was emitted.
		/// </summary>
		private bool HandleTextAssignmentStatement(IVisualizationNode node, ITypeNode typeNode, string instInfo, bool bRefAssign, ref bool bCallerNamespaceSet)
		{
			bool bHasAssignmentStatement;
			string stGeneratedVariableNameOrg = GetFrameInterfaceVarName(typeNode);
			Debug.Assert(!(string.IsNullOrEmpty(stGeneratedVariableNameOrg)), "!string.IsNullOrEmpty(stGeneratedVariableNameOrg)");
			// E.g. generated name "Txt" gives ["Txt", "pstText"]; only the first two components
			// are used below.
			string[] aComponents = (stGeneratedVariableNameOrg + ".pstText").Split('.');

			IVisualElemMember visuElemMember = _elem.GetVisualElemMember(typeNode.CompletePath);
			object oValue = visuElemMember.Value;

			// es wird meistens auf das Textparam.Text referenziert, die Textparam.TextID wird nur genutzt, wenn auf einen Text in der TextList verwiesen wird.
			bool bIsVarFromFrameInterface = false;
			if (IsVariableFromParameterInterface(oValue as string))
			{
				bIsVarFromFrameInterface = true;
			}

			// visu_PlcFrameInterface.<x>.pstText := ADR('oValue');
			IExpression lvalue = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), aComponents[0]));
			// For a literal text the target is narrowed to the pstText member; a frame interface
			// variable is assigned to the parameter itself.
			if (!bIsVarFromFrameInterface)
			{
				lvalue = LMBuilder.CreateCompoAccessExpression(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(aComponents[0])), LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), aComponents[1]));
			}

			IExpression rvalue;
			if (bIsVarFromFrameInterface)
			{
				rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + oValue, true);
			}
			else
			{
				// The unicode option selects a double-quoted wide string literal instead of a
				// single-quoted one.
				rvalue = VisualOptionsWatcher.Singleton.UseUnicodeStrings ? LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR(\"" + oValue + "\")", true) : LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR('" + oValue + "')", true);
			}
			bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, typeNode as IBasicTypeNode, bRefAssign, lvalue, rvalue);

			// visu_PlcFrameInterface.<x>.pstTextId := ADR('oValue');
			if (bIsVarFromFrameInterface)
			{
				// A frame interface variable carries its own text, so no text id or namespace is
				// assigned.
				return bHasAssignmentStatement;
			}

			aComponents = (stGeneratedVariableNameOrg + ".pstTextId").Split('.');

			// Without a text id member only pstText is assigned.
			visuElemMember = _elem.GetVisualElemMember(typeNode.CompletePath + VisuUtilities.TextParameterStructure.TEXT_ID_SUFFIX);
			if (visuElemMember != null)
			{
				oValue = visuElemMember.Value;
				lvalue = LMBuilder.CreateCompoAccessExpression(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(aComponents[0])), LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(typeNode, _optBasePos.ElementNumber), aComponents[1]));
				// The text id literal is prefixed with a dot inside the ADR string.
				rvalue = LMBuilder.ParseExpression(NodePositionPragma(typeNode) + "ADR('." + oValue + "')", true);
				bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, typeNode as IBasicTypeNode, bRefAssign, lvalue, rvalue) || bHasAssignmentStatement;
				if (!bCallerNamespaceSet)
				{
					// visu_PlcFrameInterface._psFrameInterfaceCallerNamespace := ADR(_stNamespace);
					lvalue = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr("_psFrameInterfaceCallerNamespace"));
					IExpression condExpr = LMHelp.CreateObjectDefined(lvalue.ToString());
					rvalue = LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMHelp.CreateVarExpr(null, "_stNamespace"));
					IExprementPosition basePos = NodePosition(typeNode);
					IExpressionStatement assignmentStatement = LMBuilder.CreateAssignmentStatement(basePos, lvalue, rvalue);
					IPragmaIfStatement ifStatement = (IPragmaIfStatement)LMBuilder.CreatePragmaIfStatement(NodePosition(typeNode), condExpr, LMHelp.CreateSequenceStatement(assignmentStatement), null);
					_frameCaseGen.AddCaseStatement(instInfo, ifStatement);
					bCallerNamespaceSet = true;
				}
			}

			return bHasAssignmentStatement;
		}

		/// <summary>
		/// Returns true for every text frame interface parameter so the caller stops there, even
		/// when an empty value produced no assignment.
		/// </summary>
		private bool HandleTextFrameInterfaceParameter(IVisualizationNode node, object value, string instInfo, ITypeNode typeNode, bool bRefAssign, ref bool bHasAssignmentStatement, ref bool bCallerNamespaceSet)
		{
			if (VisuUtilities.TextParameterStructure.IsTextFrameInterfaceParameter(typeNode))
			{
				if (value != null && !string.IsNullOrEmpty(value.ToString()))
				{
					bHasAssignmentStatement = HandleTextAssignmentStatement(node, typeNode, instInfo, bRefAssign, ref bCallerNamespaceSet);
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns an empty string when no variable-name-to-generate attribute is found; callers
		/// treat that as "skip this node".
		/// </summary>
		private string GetFrameInterfaceVarName(ITypeNode typeNode)
		{
			ITypeNodeAttributes4 at = typeNode.Attributes as ITypeNodeAttributes4;
			string varName = string.Empty;
			bool vis9Attr;
			if (at.HasAttribute(CommonAttributes.VariableNameToGenerate, _context.LanguageModelVersionCombined, out vis9Attr) || (vis9Attr && at.HasAttribute("VariableNameToGenerate")))
			{
				varName = at.GetAttributeValue("VariableNameToGenerate");
			}
			return varName;
		}

		/// <summary>
		/// Order of checks: value present, generated name present, text parameter handled
		/// separately, then generic lvalue and rvalue building.
		/// </summary>
		private void CreateAssignmentStatement(IVisualizationNode node, string instInfo, IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, ref bool bHasAssignmentStatement, ref bool bCallerNamespaceSet /*To be handed over by reference*/)
		{
			ITypeNode typeNode;
			object value = GetValueFromNode(btn, stnhv, out typeNode);
			if (!IsInterfaceVariableCheckOk(node, value, instInfo, typeNode))
				return;

			bool bRefAssign = false;
			// Nodes flagged as input objects use a reference assignment rather than a plain one.
			if (btn is IBasicTypeNode2 && ((IBasicTypeNode2)btn).HasFlag(BasicTypeNodeFlags.FlagInputObject))
			{
				bRefAssign = true;
			}

			if (typeNode is ITypeNodeAttributes4 && string.IsNullOrEmpty(GetFrameInterfaceVarName(typeNode)))
				return;

			if (HandleTextFrameInterfaceParameter(node, value, instInfo, typeNode, bRefAssign, ref bHasAssignmentStatement, ref bCallerNamespaceSet))
				return;

			IExpression lvalue = CreateVisuParameterAssignLValue(instInfo, typeNode);
			IStatement checkedAssignResult;
			IExpression rvalue = CreateVisuParameterAssignRValue(btn, stnhv, lvalue, out checkedAssignResult);

			// Special-cased results from the rvalue builder are registered here, since they carry
			// no rvalue to assign.
			if (checkedAssignResult != null && rvalue == null)
			{
				_frameCaseGen.AddCaseStatement(instInfo, checkedAssignResult);
			}

			// A blank target name or a special-cased value ends processing here without changing
			// the flag.
			if (lvalue == null || rvalue == null)
				return;

			bHasAssignmentStatement = CreateAssignmentStatement(node, instInfo, btn, bRefAssign, lvalue, rvalue);
		}

		/// <summary>
		/// Always returns true; the compiler version decides whether the statement goes to the
		/// frame case generator or to the node's statement list.
		/// </summary>
		private bool CreateAssignmentStatement(IVisualizationNode node, string instInfo, IBasicTypeNode btn, bool bRefAssign, IExpression lvalue, IExpression rvalue)
		{
			Operator operation = bRefAssign ? Operator.RefAssign : Operator.Assignment;
			IStatement assignStatement;
			IExprementPosition basePos = NodePosition(btn);
			if (bRefAssign)
			{
				assignStatement = LMBuilder.CreateExpressionStatement(LMBuilder.CreateAssignmentExpression(basePos, lvalue, rvalue, operation));
			}
			else
			{
				assignStatement = LMBuilder.CreateAssignmentStatement(basePos, lvalue, rvalue);
			}
			const bool bHasStatement = true;
			if (CompilerVersions.GE_V35_3)
			{
				_frameCaseGen.AddCaseStatement(instInfo, assignStatement);
			}
			else
			{
				AddStatement(assignStatement, node);
			}
			return bHasStatement;
		}

		/// <summary>
		/// Only the first generated default assignment is used; if none was generated, a
		/// missing-initialization warning is added instead.
		/// </summary>
		private void CheckInterfaceInitializations(IVisualizationNode node, string instInfo, IBasicTypeNode btn)
		{
			ISequenceStatement2 seqStat = LMBuilder.CreateSequenceStatement(null);
			AddMissingVisuParameterAssignmentIfNecessary(btn, seqStat);

			if (seqStat.Statements.Length != 0)
			{
				AddStatement(seqStat.Statements.First(), btn);
			}
			else
			{
				AddStatement(CreateMissingInitValueWarning(instInfo, btn), node);
			}
		}

		private IStatement CreateMissingInitValueWarning(string instInfo, ITypeNode tn)
		{
			string visuAttrName = tn.Name;
			string stVarName;
			if (Common.IsHierarchicalPropertyNode(tn, _context.LanguageModelVersionCombined, out stVarName))
			{
				if (string.IsNullOrWhiteSpace(stVarName))
					stVarName = string.Empty;
				visuAttrName = stVarName;
			}
			// E.g. a node named "Color" gives the member name "__Color_missingInit".
			string pragma = "__" + visuAttrName + "_missingInit";

			IExpression lvalue = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(tn, _optBasePos.ElementNumber), pragma));
			IExpression condExpr = LMHelp.CreateObjectDefined(lvalue.ToString());

			string warningMsg = string.Format(Strings.Warning_InterfaceParameterMissingInitialization, tn.Name);
			IStatement warningStat = LMHelp.CreateMessageStatement(warningMsg, Severity.Warning, NodePosition(tn), true);

			// The warning is only compiled when the instance defines that marker member.
			return LMBuilder.CreatePragmaIfStatement(NodePosition(tn), condExpr, LMHelp.CreateSequenceStatement(warningStat), null);
		}

		/// <summary>
		/// Hierarchical property nodes use their variable name instead of the node name; a blank
		/// result yields null, which makes the caller skip the assignment.
		/// </summary>
		private IExpression CreateVisuParameterAssignLValue(string instInfo, ITypeNode tn)
		{
			string visuAttrName = tn.Name;
			string stVarName;
			if (Common.IsHierarchicalPropertyNode(tn, _context.LanguageModelVersionCombined, out stVarName))
			{
				visuAttrName = stVarName;
			}
			if (string.IsNullOrWhiteSpace(visuAttrName))
				return null;
			return LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(instInfo), LMHelp.CreateVarExpr(NodePositionVisuInputDeclaration(tn, _optBasePos.ElementNumber), visuAttrName));
		}
		#endregion

		#endregion
	}
}
