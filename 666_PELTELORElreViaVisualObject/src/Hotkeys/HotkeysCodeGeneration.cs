/*
 * Builds the ST code for keyboard hotkeys inside an input-handling function block.
 * GenerateCodeForHotkey turns each configured hotkey into a HotkeyCode snippet. The snippet runs a
 * standard action parsed from ST text, synthesizes a mouse event on a visual element, or emits a
 * warning. Snippets arrive grouped by key and by modifier set, and GenerateHotkeyMethodCode places
 * them into the key-down or key-up method. For each key there is a compile-time check that the key
 * constant exists, then a key-code comparison, then one modifier branch per group that runs its
 * snippets and returns. With access rights enabled, a local `_dwUserGroup` gates each key, and
 * compiler and profile version flags choose literal types and optional wrappers.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;
using ExecuteMouseInputAction = PELTELOR.ElreVia.VisualEditor.Hotkeys.ExecuteMouseInputAction;
using static PELTELOR.ElreVia.VisualObject.CodeGeneration.FunctionBlockTemplates;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	internal class HotkeysCodeGeneration : HotkeysCodeGeneration_Base
	{
		/// <summary>
		/// Target function block that owns the key-down and key-up methods receiving the generated
		/// statements.
		/// </summary>
		private InputHandlingFB _inputsFb;
		private LanguageModelHelper _lmHelp;
		/// <summary>
		/// Enables user-group checks; they are generated only when this is set and a key group has
		/// operable group ids.
		/// </summary>
		private bool _bHasAccessRights;

		internal HotkeysCodeGeneration(IHotkeysConfiguration configuration, IMetaObject moProviding, InputHandlingFB inputsFb, InputActionsCodeOncePerVisuTable optSingletonCode, IEnumerable<VarInfo> optVisuItfVariables, List<string> lstUsedVariables, CodeGenContext context, bool HasAccessRights)
			: base(configuration, moProviding, optSingletonCode, optVisuItfVariables, lstUsedVariables, (int)context.MajorLanguageModelVersion, context.Identifiers)
		{
			_inputsFb = inputsFb;
			_lmHelp = context.LMHelp;
			_bHasAccessRights = HasAccessRights;
		}

		private ILanguageModelBuilder3 LMBuilder { get { return _lmHelp.Builder; } }

		/// <summary>
		/// Returns a copy from the helper, used wherever an expression already placed in the tree
		/// must appear a second time.
		/// </summary>
		private T DUP<T>(T expr) where T : IExprement
		{
			return _lmHelp.Duplicate(expr);
		}

		protected override void GenerateHotkeyMethodCode(ICollection<SameKeyGroup> lstKeyInputs, bool bReactToKeyDown)
		{
			// With no key groups the method receives no statements, no variable declarations and
			// no attribute.
			if (lstKeyInputs.Count == 0)
			{
				return;
			}
			ISequenceStatement2 code = _lmHelp.CreateSequenceStatement();
			bool bGenerateAccessRights;
			// Runs before the prolog below, because it sets bGenerateAccessRights when any group
			// needs a user-group test.
			GenerateHotkeyMethodCode_SameKeyGroup(lstKeyInputs, code, out bGenerateAccessRights);
			string methodName = InputHandlingTemplate.MethodByHotkeyDirection(bReactToKeyDown);
			InputHandlingFBMethod method = _inputsFb.GetMethod(methodName);
			System.Diagnostics.Debug.Assert(method != null, "method != null");

			// The non-short-circuit & evaluates both flags, and the prolog is added only when both
			// are true.
			if (_bHasAccessRights & bGenerateAccessRights)
			{
				var statSeq = method.Method.AssureImplementation(LMBuilder);
				method.Method.DeclareVariable(VarInfo.Create("_dwUserGroup", "DWORD"));
				IExpression userGroupVar = _lmHelp.CreateVarExpr("_dwUserGroup");
				// Both branches initialize `_dwUserGroup` to all ones (16#FFFFFFFF); newer
				// compilers get an unsigned literal, older ones -1 with the same 32 bits.
				if (CompilerVersions.GE_V35_5)
				{
					uint value = uint.MaxValue;
					var initStatement = LMBuilder.CreateAssignmentStatement(null, userGroupVar, LMBuilder.CreateLiteralExpression(null, value));
					statSeq.AddStatement(initStatement);
				}
				else
				{
					int value = -1;
					var initStatement = LMBuilder.CreateAssignmentStatement(null, userGroupVar, LMBuilder.CreateLiteralExpression(null, value));
					statSeq.AddStatement(initStatement);
				}
				var expressionUserGroup = _lmHelp.CreateDerefCompo(_lmHelp.CreateVarExpr(parentVisuVariable), "_dwLocalUserGroup");
				var assignUserGroupStatement = LMBuilder.CreateAssignmentStatement(null, userGroupVar, expressionUserGroup);
				var trueSequenceStatement = _lmHelp.CreateSequenceStatement();
				trueSequenceStatement.AddStatement(assignUserGroupStatement);
				var exprUserMgmt = LMBuilder.CreateCompoAccessExpression(null, _lmHelp.CreateVarExpr(GVL_3), _lmHelp.CreateVarExpr(USERMGMT_EXIST));
				var conditionExpr = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, exprUserMgmt));
				statSeq.AddStatement(LMBuilder.CreatePragmaIfStatement(null, conditionExpr, trueSequenceStatement, null));
			}

			// Key blocks are added after the user-group prolog, which was placed directly into the
			// method implementation.
			method.AddCodeForAllElements(code);

			// Declares the locals the input actions of this method registered in the declaration
			// table.
			method.DeclareVariables(_varDeclTable[methodName]);

			// The attribute is added only for profile 3.5.18 or later and only when the table
			// reports instance lazies for this method.
			if (VisualizationProfileVersions.GE_V35_18 && _varDeclTable.UsingInstanceLazies(methodName))
			{
				method.Method.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);
			}
		}

		private const string GVL_3 = "Visu__VisualManager__GVL__3";
		private const string USERMGMT_EXIST = "__VisuUserMgmt_Exist";
		private const string parentVisuVariable = "_pParentVisu";

		private void GenerateHotkeyMethodCode_SameKeyGroup(ICollection<SameKeyGroup> lstKeyInputs, ISequenceStatement2 code, out bool bGenerateAccessRights)
		{
			bGenerateAccessRights = false;
			foreach (SameKeyGroup sameKeyCode in lstKeyInputs)
			{
				IExpression keyModifiersVar = _lmHelp.CreateVarExpr(InputHandlingTemplate.KeyModifiersParamVar);

				ISequenceStatement2 keyCode = _lmHelp.CreateSequenceStatement();

				GenerateHotkeyMethodCode_SameKeyGroup_SameKeyModifiers(sameKeyCode, keyModifiersVar, keyCode);

				// Warnings for this group point at the position of its first key.
				VisualSourcePosition pos = new VisualSourcePosition(sameKeyCode.FirstKeyId);
				pos.IsHotkeyKeyPosition = true;
				string message = string.Format(Strings.Hotkey_KeyNotDefined_Message, sameKeyCode.CanonicalKeyName);
				IStatement keyNotDefinedWarning = _lmHelp.CreateMessageStatement(message, Severity.Warning, pos, true);

				IStatement keyNotDefinedWarningWrapper = GenerateHotkeyMethodCode_SameKeyGroup_KeyNotDefinedWarning(keyNotDefinedWarning);

				IExpression pKey = HotkeysMappingTable.GetQualifiedKeyVariableExpr(sameKeyCode.CanonicalKeyName, _lmHelp);
				IExpression keyCodeParamVar = _lmHelp.CreateVarExpr(InputHandlingTemplate.KeyCodeParamVar);
				IExpression condition = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, pKey));
				IExpression expr = LMBuilder.CreateOperatorExpression(null, Operator.Equal, keyCodeParamVar, DUP(pKey));
				IStatement ifStatement = LMBuilder.CreateIfStatement(null, expr, keyCode);
				IStatement keyDefinedIfStatement;
				// A group with no operable ids is never gated by user group, even when access
				// rights are enabled.
				if (_bHasAccessRights && sameKeyCode.OperableGroupIds.Count > 0)
				{
					bGenerateAccessRights = true;
					IExpression accessRightsParamVar = _lmHelp.CreateVarExpr("_dwUserGroup");
					IStatement trueSequenceStatement = null;
					List<IExpression> accessList = new List<IExpression>();
					if (CompilerVersions.GE_V35_5)
					{
						uint value = uint.MaxValue;
						IExpression accessExpression = LMBuilder.CreateOperatorExpression(null, Operator.Equal, accessRightsParamVar, LMBuilder.CreateLiteralExpression(null, value));
						accessList.Add(accessExpression);
					}
					else
					{
						int value = -1;
						IExpression accessExpression = LMBuilder.CreateOperatorExpression(null, Operator.Equal, accessRightsParamVar, LMBuilder.CreateLiteralExpression(null, value));
						accessList.Add(accessExpression);
					}
					GenerateHotkeyMethodCode_SameKeyGroup_UserMgmtGroups(sameKeyCode, accessRightsParamVar, accessList);
					// The alternatives are ORed. For operable ids [2, 5]: (_dwUserGroup =
					// 16#FFFFFFFF) OR (_dwUserGroup = 2) OR (_dwUserGroup = 5).
					var expr1 = LMBuilder.CreateOperatorExpression(null, Operator.BinaryOr, accessList);
					trueSequenceStatement = LMBuilder.CreateIfStatement(null, expr1, _lmHelp.CreateSequenceStatement(new[] { ifStatement }));

					keyDefinedIfStatement = LMBuilder.CreatePragmaIfStatement(null, condition, _lmHelp.CreateSequenceStatement(new[] { trueSequenceStatement }), _lmHelp.CreateSequenceStatement(new[] { keyNotDefinedWarningWrapper }));
				}
				else
				{
					keyDefinedIfStatement = LMBuilder.CreatePragmaIfStatement(null, condition, _lmHelp.CreateSequenceStatement(new[] { ifStatement }), _lmHelp.CreateSequenceStatement(new[] { keyNotDefinedWarningWrapper }));
				}
				WorkaroundForFenvavel77023(code, keyCode);
				code.AddStatement(keyDefinedIfStatement);

			}
		}

		private void GenerateHotkeyMethodCode_SameKeyGroup_UserMgmtGroups(SameKeyGroup sameKeyCode, IExpression iGroup, List<IExpression> args)
		{
			// Ids of -1 are renumbered on compilers 3.5.5 and later. Ids [-1, 7, -1] give
			// comparisons with 0, 7 and 1; older compilers keep -1 as written.
			int unboundIdx = 0;
			int uIdxUsed;
			foreach (int idx in sameKeyCode.OperableGroupIds)
			{
				uIdxUsed = idx;
				if (CompilerVersions.GE_V35_5 && uIdxUsed == -1)
				{
					uIdxUsed = unboundIdx;
					unboundIdx++;
				}
				// iGroup is duplicated for each comparison so that no two comparisons share one
				// expression node.
				IExpression expr = this.LMBuilder.CreateOperatorExpression(null, Operator.Equal, DUP(iGroup), this.LMBuilder.CreateLiteralExpression(null, uIdxUsed));
				args.Add(expr);
			}
		}

		private IStatement GenerateHotkeyMethodCode_SameKeyGroup_KeyNotDefinedWarning(IStatement keyNotDefinedWarning)
		{
			IStatement keyNotDefinedWarningWrapper;
			// From compiler 3.5.7 the warning is compiled only while not all pool objects are
			// defined; older compilers always get the bare warning.
			if (CompilerVersions.GE_V35_7)
			{
				IExpression exprAllDefined = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, _lmHelp.CreateCheckAllPoolObjectsDefined(), null);
				keyNotDefinedWarningWrapper = LMBuilder.CreatePragmaIfStatement(null, exprAllDefined, _lmHelp.CreateSequenceStatement(new[] { keyNotDefinedWarning }), null);
			}
			else
				keyNotDefinedWarningWrapper = keyNotDefinedWarning;
			return keyNotDefinedWarningWrapper;
		}
		private void GenerateHotkeyMethodCode_SameKeyGroup_SameKeyModifiers(SameKeyGroup sameKeyCode, IExpression keyModifiersVar, ISequenceStatement2 keyCode)
		{
			foreach (SameKeyModifiersGroup keyInputs in sameKeyCode.SameModifierHotkeyInputs)
			{
				if (VisualizationProfileVersions.GE_V35_8 && CompilerVersions.GE_V35_8)
				{
					// For these six keys with no modifier, a warning is compiled when
					// `g_bUseStandardKeyboardHandling` is defined. Requires both version flags at
					// 3.5.8 or later.
					if (sameKeyCode.CanonicalKeyName == "RETURN_KEY" || sameKeyCode.CanonicalKeyName == "TAB"
						|| sameKeyCode.CanonicalKeyName == "UP" || sameKeyCode.CanonicalKeyName == "DOWN"
						|| sameKeyCode.CanonicalKeyName == "LEFT" || sameKeyCode.CanonicalKeyName == "RIGHT")
					{
						if (keyInputs.Modifier == HotkeyModifiers.None)
						{
							AllStandardKeysHotkeyProvider provider = new AllStandardKeysHotkeyProvider();
							IExpression exprHandlingIsActive = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, _lmHelp.CreateObjectExpression("Visu__VisualManager__GVL__3.g_bUseStandardKeyboardHandling")));
							VisualSourcePosition pos = new VisualSourcePosition(sameKeyCode.FirstKeyId);
							pos.IsHotkeyKeyPosition = true;
							IStatement keyNotDefinedwarning = _lmHelp.CreateMessageStatement(string.Format(Strings.StandardKeyboardHandlingIsActivated_Warning, provider.GetLocalizedKeyName(sameKeyCode.CanonicalKeyName)), Severity.Warning, pos, true);
							IStatement activeHandlWarning = LMBuilder.CreatePragmaIfStatement(null, exprHandlingIsActive, _lmHelp.CreateSequenceStatement(new[] { keyNotDefinedwarning }), null);
							keyCode.AddStatement(activeHandlWarning);
						}
					}
				}
				// Modifiers are masked with AllKnownModifiers and then compared for equality, so
				// unknown bits are ignored but extra known modifiers prevent a match. With
				// Ctrl+Shift pressed, a Shift-only group does not fire.
				IExpression binaryAndExprModifiers = LMBuilder.CreateOperatorExpression(null, Operator.BinaryAnd, DUP(keyModifiersVar), LMBuilder.CreateLiteralExpression(null, (int)HotkeyModifiers.AllKnownModifiers));
				IExpression conditionModifier = LMBuilder.CreateOperatorExpression(null, Operator.Equal, binaryAndExprModifiers, LMBuilder.CreateLiteralExpression(null, (int)keyInputs.Modifier));

				ISequenceStatement2 codeModifier = _lmHelp.CreateSequenceStatement();
				foreach (HotkeyCode code in keyInputs.CodeSnippets)
				{
					codeModifier.AddStatement(code.Code);
				}
				// The RETURN ends the method after the first matching modifier group, so later
				// groups and later keys are skipped.
				codeModifier.AddStatement(LMBuilder.CreateReturnStatement(null, null));

				keyCode.AddStatement(LMBuilder.CreateIfStatement(null, conditionModifier, codeModifier));
			}
		}

		private void WorkaroundForFenvavel77023(ISequenceStatement2 code, ISequenceStatement2 keyCode)
		{
			if (VisualizationProfileVersions.GE_V35_18)
			{
				// Scans the printed text of keyCode. Since `.` does not cross line breaks, each
				// match runs from `__PROPERTYINFO(` to the last `);` on its line.
				MatchCollection matches = Regex.Matches(keyCode.ToString(), @"__PROPERTYINFO\(.*\);");
				ISequenceStatement2 falseBranch = _lmHelp.CreateSequenceStatement();
				if (matches.Count > 0)
				{
					foreach (Match match in matches)
					{
						falseBranch.AddStatement(LMBuilder.ParseSTSnippet(match.Value));
					}
					// The copies sit in an IF whose condition is the literal FALSE, so they appear
					// in the code but never execute; nothing is added when there are no matches.
					IExpression condition = LMBuilder.CreateLiteralExpression(null, false);
					IStatement statement = LMBuilder.CreateIfStatement(null, condition, falseBranch);
					code.AddStatement(statement);
				}
			}
		}

		internal override void DeclareFBVariablesForActionWithVisuProfileGE3518()
		{
			// Declares on the function block itself the action variables the table returns for
			// Operator.Set.
			_inputsFb.FunctionBlock.DeclareVariables(_varDeclTable.FBVariablesForActions(Operator.Set));
		}

		protected override InputHandlingVariableDeclarationTable_Base CreateInputVariableDeclarationTable(IEnumerable<VarInfo> optVisuItfVariables)
		{
			return new InputHandlingVariableDeclarationTable(optVisuItfVariables);
		}

		protected override InputActionsCodeOncePerVisuTableBase CreateSingletonTable()
		{
			return new InputActionsCodeOncePerVisuTable(LMBuilder);
		}

		protected override InputActionCodeGenerationDataBase CreateInputActionData(int projectHandle, Guid objectGuid,
			long basePos, IVisualElem elem,
			IHotkey hotkey, IInputAction inputAction, int lmVersion)
		{
			// Local variables are looked up under the method chosen for this hotkey's direction,
			// so they are declared in the method that will hold the code.
			InputHandlingMethodVariables methodVariables = _varDeclTable[InputHandlingTemplate.MethodByHotkey(hotkey)];
			System.Diagnostics.Debug.Assert(methodVariables != null);
			var vars = methodVariables.GetVariablesToDeclare(inputAction);
			var allVars = _varDeclTable.GetVariablesToDeclare(inputAction);
			return new InputActionCodeGenerationData(projectHandle, objectGuid, basePos, elem, vars, allVars, lmVersion);
		}

		/// <summary>
		/// Holds the generated statement for one hotkey next to the data kept by the base type; the
		/// statement must not be null.
		/// </summary>
		protected class HotkeyCode : HotkeyCode_Base
		{

			private IStatement _code;

			public HotkeyCode(IHotkey hotkey, long lId, IStatement code, List<IVisuAccessRightHotkeyInfo> AccessRights)
				: base(hotkey, lId, AccessRights)
			{
				System.Diagnostics.Debug.Assert(code != null, "code != null");
				this._code = code;
			}

			public IStatement Code
			{
				get { return this._code; }
			}
		}

		/// <summary>
		/// Produces exactly one HotkeyCode per hotkey input and appends it to lstSnippets.
		/// </summary>
		protected override void GenerateCodeForHotkey(IHotkeyInput hotkey, List<HotkeyCode_Base> lstSnippets, VisualElementForHotkeysFinder finder)
		{
			System.Diagnostics.Debug.Assert(hotkey != null);
			System.Diagnostics.Debug.Assert(lstSnippets != null);
			System.Diagnostics.Debug.Assert(finder != null);

			VisualSourcePosition pos = new VisualSourcePosition(hotkey.Id);
			pos.IsHotkeyActionPosition = true;

			IExecuteMouseAction executeMouseAction = hotkey.InputAction as IExecuteMouseAction;
			IExecuteStandardAction executeStandardAction = hotkey.InputAction as IExecuteStandardAction;
			ISequenceStatement2 code = _lmHelp.CreateSequenceStatement();
			// A standard action is checked first and only used when its inner action is set;
			// otherwise a mouse action is tried, and anything else yields a warning.
			if (executeStandardAction != null && executeStandardAction.InputAction != null)
			{
				// The snippet text is generated with the action's source position and then parsed
				// into a statement.
				string codeSnippet = GenerateStandardActionCodeSnippet(hotkey, finder, executeStandardAction.InputAction, pos.Position);
				code.AddStatement(LMBuilder.ParseSTSnippet(codeSnippet, true));
			}
			else if (executeMouseAction != null)
			{
				code.AddStatement(GenerateMouseActionCode(hotkey, finder));
			}
			else
			{
				// For the missing-action warning, the position marks the key instead of the
				// action.
				pos.IsHotkeyKeyPosition = true;
				string unsupportedTypeName = string.Format(Strings.Hotkey_NoInputActionConfigured, hotkey.Hotkey.CanonicalKeyName);
				code.AddStatement(_lmHelp.CreateMessageStatement(unsupportedTypeName, Severity.Warning, pos, true));
			}
			// Only IHotkeyInput2 inputs carry access-right info; other inputs pass null.
			if (hotkey is IHotkeyInput2)
			{
				IHotkeyInput2 ctrlPlusTab = hotkey as IHotkeyInput2;
				lstSnippets.Add(new HotkeyCode(ctrlPlusTab.Hotkey, ctrlPlusTab.Id, code, ctrlPlusTab.AccessRights));
			}
			else
				lstSnippets.Add(new HotkeyCode(hotkey.Hotkey, hotkey.Id, code, null));
		}

		private IStatement GenerateMouseActionCode(IHotkeyInput hotkeyInput, VisualElementForHotkeysFinder finder)
		{
			ISequenceStatement2 code = _lmHelp.CreateSequenceStatement();
			bool bRequiresElement;
			string errorMessage;
			// An error message is emitted as a compile error statement, yet generation continues
			// and may still add the event code when an element was found.
			IVisualElem visualElem = DetermineElementInstanceOrAddError(hotkeyInput, finder, out bRequiresElement, out errorMessage);
			if (errorMessage != null)
			{
				code.AddStatement(_lmHelp.CreateMessageStatement(errorMessage, Severity.Error, true));
			}

			var inputAction = hotkeyInput.InputAction as ExecuteMouseInputAction;
			// Without an element or an ExecuteMouseInputAction, only the possible error statement
			// is returned.
			if (visualElem != null && inputAction != null)
			{
				System.Diagnostics.Debug.Assert(bRequiresElement, "bRequiresElement");

				InputHandlingMethodVariables methodVariables = _varDeclTable[InputHandlingTemplate.MethodByHotkey(hotkeyInput.Hotkey)];
				System.Diagnostics.Debug.Assert(methodVariables != null);
				var vars = methodVariables.GetVariablesToDeclare(inputAction.CodeGenerationHelp);

				// Expects exactly two variable entries with one name each. Entry 0 is used as the
				// event argument, and entry 1 receives `_pParentVisu` and is dereferenced to reach
				// the element.
				System.Diagnostics.Debug.Assert(vars.Length == 2);
				System.Diagnostics.Debug.Assert(vars[0].VariableNames.Length == 1);
				System.Diagnostics.Debug.Assert(vars[1].VariableNames.Length == 1);
				string tempEventVarName = vars[1].VariableNames[0];

				IExpression inputAccessVar = LMBuilder.ParseExpression(vars[0].VariableNames[0], true);
				IExpression tempEventVar = LMBuilder.ParseExpression(tempEventVarName, true);
				IExpression parentVisuVarExpr = _lmHelp.CreateVarExpr(InputHandlingTemplate.ParentVisuVar);

				code.AddStatement(LMBuilder.CreateAssignmentStatement(null, tempEventVar, parentVisuVarExpr));

				// Builds `<entry 1>^.<InstanceName>`, the element instance reached through the
				// parent visu pointer.
				var elementVar = LMBuilder.ParseExpression(String.Format("{0}^.{1}", tempEventVarName, visualElem.InstanceName), true);

				// A key-up hotkey (ReactToKeyDown false) produces a mouse-up event; a key-down
				// hotkey produces a mouse-down event.
				code.AddStatement(GenerateHandleMouseEvent(elementVar, inputAccessVar, !hotkeyInput.Hotkey.ReactToKeyDown, hotkeyInput.Id));
			}

			return code;
		}
		private IStatement GenerateHandleMouseEvent(IExpression elementInstance, IExpression tempEventVar, bool bUp, long HotkeyId)
		{
			System.Diagnostics.Debug.Assert(elementInstance != null, "elementInstance != null");
			System.Diagnostics.Debug.Assert(tempEventVar != null, "tempEventVar != null");

			ISequenceStatement2 code = _lmHelp.CreateSequenceStatement();

			// Fills the event variable for the element, passing FALSE and then the up flag;
			// HandleInput then receives the event's address.
			code.AddStatement(_lmHelp.CreateFunctionCallStatement(
				_idents.Visu_FctBuildMouseEventOnElem,
				elementInstance,
				_lmHelp.Value_FALSE_Literal,
				bUp ? _lmHelp.Value_TRUE_Literal : _lmHelp.Value_FALSE_Literal,
				tempEventVar
				));

			code.AddStatement(_lmHelp.CreateMethodCallStatement(
				DUP(elementInstance),
				"HandleInput",
				LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, DUP(tempEventVar))
				));

			// From compiler 3.5.6 the two calls compile only if the element instance is defined;
			// otherwise a warning at the hotkey's key position is compiled.
			if (CompilerVersions.GE_V35_6)
			{
				IExpression conditionIsNull = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, DUP(elementInstance)));
				ISequenceStatement2 trueStat = _lmHelp.CreateSequenceStatement();
				ISequenceStatement2 falseStat = _lmHelp.CreateSequenceStatement();
				trueStat = code;
				code = _lmHelp.CreateSequenceStatement();
				VisualSourcePosition pos = new VisualSourcePosition(HotkeyId);
				pos.IsHotkeyKeyPosition = true;
				falseStat.AddStatement(_lmHelp.CreateMessageStatement(Strings.Hotkey_NoElementInputAction, Severity.Warning, pos.Position, true));
				code.AddStatement(LMBuilder.CreatePragmaIfStatement(null, conditionIsNull, trueStat, falseStat));
			}

			return code;
		}
	}
}
