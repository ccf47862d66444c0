/*
 * Prepares the methods of a visualization function block by building Structured Text statements
 * through a language-model builder. It covers access-check code that tries a primary user group
 * and then each additional one, a GetName body chosen by namespace and project kind, and
 * SetVisuFlagsInternal and ElementInfo bodies delegated to helper objects. HandleInput is
 * assembled in a fixed order: an update-called guard, optional measurement start, a hotkey call,
 * the element input dispatch, a static-shape fallback and optional measurement end. Compiler and
 * profile version flags choose which parts are emitted. Unused user-management methods can be
 * removed together with their language models.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElemRepository;
using LM = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Common code generation for the visualizaation.
	/// </summary>
	internal partial class CodeGenerationVisu
	{
		/// <summary>
		/// Removes the UserManagement methods from the Visu-FB.
		/// </summary>
		private void RemoveUserMgmtMethods()
		{
			// The bool in each pair gates removal: the first three methods are always removed,
			// while the two Intern variants are removed only when CompilerVersions.GE_V35_6 holds.
			RemoveUserMgmtLanguageModel(new Tuple<String, bool>[] {
				new Tuple<String, bool>("GetLocalUsergroup", true),
				new Tuple<String, bool>("HasInputAccess", true),
				new Tuple<String, bool>("HasVisibilityAccess", true),
				new Tuple<String, bool>("HasInputAccessIntern", CompilerVersions.GE_V35_6),
				new Tuple<String, bool>("HasVisibilityAccessIntern", CompilerVersions.GE_V35_6),
			});
		}

		/// <summary>
		/// Removes toRemove from visu LM.
		/// </summary>
		/// <param name="toRemove">List with methods to remove from the visu</param>
		private void RemoveUserMgmtLanguageModel(IEnumerable<Tuple<string, bool>> toRemove)
		{
			// Entries whose flag is false, or whose method is not found on _visuFb, are skipped
			// without any error.
			foreach (Tuple<string, bool> remove in toRemove)
			{
				if (remove.Item2 && _visuFb.TryGetMethod(remove.Item1, out var visuMethod))
				{
					// The method's language model is removed by its LanguageModelGuid first, while
					// visuMethod is still at hand; only then is the method removed from the
					// function block by name.
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(this._context.VisualObject.MetaObject.ProjectHandle,
						visuMethod.LanguageModelGuid,
						false);
					_visuFb.RemoveMethod(remove.Item1);
				}
			}
		}

		/// <summary>
		/// Generates the more than one group per user code.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="stMethod">The user command.</param>
		/// <param name="stMethodIntern">The intern method</param>
		private void GenerateMoreThanOneGroupPerUserCode(
			ISequenceStatement code,
			string stMethod,
			string stMethodIntern)
		{
			// The generated code is: stMethod := stMethodIntern(diParentElemID, diElemNr,
			// converted _dwLocalUserGroup); IF NOT stMethod AND count <> 0 THEN FOR LOOP_VAR := 0
			// TO count - 1 BY 1 DO stMethod := stMethodIntern(..., additional group id); IF
			// stMethod THEN RETURN; END_IF END_FOR END_IF.
			IExpression countVariable = LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount");
			IExpression resultVariable = LMHelp.CreateVarExpr(stMethod);

			// _dwResult = InternHasAccessIntern(parentElementId, elementIndex, _dwLocalUserGroup);
			IExpression stBuiltIn = LMHelp.CreateFunctionCallExpression(
				stMethodIntern,
				LMHelp.CreateVarExpr("diParentElemID"),
				LMHelp.CreateVarExpr("diElemNr"),
				LMHelp.Builder.CreateConversionExpression(
					null,
					TypeClass.DWORD,
					TypeClass.BYTE,
					LMHelp.CreateVarExpr("_dwLocalUserGroup")));
			// The primary local user group goes through a conversion between the DWORD and BYTE
			// type classes before it is passed to the intern method.
			code.AddStatement(
				LMBuilder.CreateAssignmentStatement(
					null,
					resultVariable,
					stBuiltIn));

			// The first additional group that grants access ends the method at once with RETURN,
			// leaving stMethod TRUE as its result.
			List<IStatement> onlyGoaldStatement = new List<IStatement>();
			onlyGoaldStatement.Add(LMBuilder.CreateReturnStatement(null, null));
			IStatement secondIf = LMBuilder.CreateIfStatement(
				null,
				DUP<IExpression>(resultVariable),
				LMBuilder.CreateSequenceStatement(null, onlyGoaldStatement)
				);

			// The loop body tries one entry of _arrCurrentAdditionalLocalUserGroupIds per pass,
			// indexed by LOOP_VAR.
			List<IStatement> registeredUserGroupCycle = new List<IStatement>();
			IExpression arrayElement =
				LMHelp.CreateVariableArrayAccess(
					"_arrCurrentAdditionalLocalUserGroupIds",
					LOOP_VAR);
			IExpression stBuiltIn2 =
				LMHelp.CreateFunctionCallExpression(
					stMethodIntern,
					LMHelp.CreateVarExpr("diParentElemID"),
					LMHelp.CreateVarExpr("diElemNr"),
					arrayElement);
			registeredUserGroupCycle.Add(LMBuilder.CreateAssignmentStatement(
				null,
				DUP<IExpression>(resultVariable),
				stBuiltIn2));
			registeredUserGroupCycle.Add(secondIf);

			List<IStatement> loop = new List<IStatement>();
			IAssignmentExpression iAssignmentExpression = LMBuilder.CreateAssignmentExpression(
				null,
				LMHelp.CreateVarExpr(LOOP_VAR),
				LMBuilder.CreateLiteralExpression(null, (Int64)0));
			// The upper bound is count - 1 because the array is walked from index 0; with a count
			// of 3 the loop visits indexes 0, 1 and 2.
			IExpression expr = LMBuilder.CreateOperatorExpression(
				null,
				LM.Operator.SubSignConvert,
				DUP<IExpression>(countVariable),
				LMBuilder.CreateLiteralExpression(null, (Int64)1));
			IForStatement forStatement = (IForStatement)LMBuilder.CreateForStatement(
				null,
				iAssignmentExpression,
				expr,
				LMBuilder.CreateLiteralExpression(null, (Int64)1),
				LMBuilder.CreateSequenceStatement(null, registeredUserGroupCycle));
			loop.Add(forStatement);

			// The guard runs the loop only when the primary group was refused and additional
			// groups exist; with a count of 0, or when access was already granted, the loop is
			// skipped.
			IExpression operatorExpression1 = LMBuilder.CreateOperatorExpression(
				null,
				LM.Operator.Not,
				DUP<IExpression>(resultVariable));
			IExpression operatorExpression2 = LMBuilder.CreateOperatorExpression(
				null,
				LM.Operator.NotEqual,
				DUP<IExpression>(countVariable),
				LMBuilder.CreateLiteralExpression(null, (Int64)0));
			IExpression operatorExpression3 = LMBuilder.CreateOperatorExpression(
				null,
				LM.Operator.And,
				operatorExpression1,
				operatorExpression2);

			code.AddStatement(
				LMBuilder.CreateIfStatement(
					null,
					operatorExpression3,
					LMBuilder.CreateSequenceStatement(null, loop)));
		}

		/// <summary>
		/// Generates the get name method.
		/// </summary>
		private void GenerateGetName()
		{
			// GetName is expected to exist already on _visuFb; this method only fills in its body.
			Method method = _visuFb.GetMethod("GetName");
			Debug.Assert(method != null, "getNameMethod != null");

			ISequenceStatement code = method.AssureImplementation(LMBuilder);
			IExpression firstCallArgument = GetNthInputArgument(method, 0);

			/*
			 * <-- Example -->
			 * IF <first input> THEN
			 *   IF LEN(<namespace>) <> 0 THEN
			 *     GetName := concat(<namespace>, '.SomeRandomVisuName');
			 *   ELSE
			 *     GetName := 'SomeRandomVisuName';
			 *   END_IF
			 * ELSE
			 *   GetName := 'VisuName';
			 * END_IF
			 */
			string visuname = this._context.VisualObject.MetaObject.Name;
			string fullVisuname;
			// Library projects use the plain object name; other projects use the full name from
			// VisuNameUtils.
			if (APEnvironment.Engine.Projects.GetProjectByHandle(this._context.VisualObject.MetaObject.ProjectHandle).Library)
			{
				fullVisuname = visuname;
			}
			else
			{
				fullVisuname = VisuNameUtils.GetFullVisuname(this._context.VisualObject, Guid.Empty, false);
			}

			// The warning is emitted into the generated code as a message statement and does not
			// stop generation; either name being longer than 80 characters triggers it.
			if ((fullVisuname.Length > 80) || (visuname.Length > 80))
			{
				// maximum length is 80
				code.AddStatement(LMHelp.CreateMessageStatement(Strings.TooLongVisuPath_Warning, Severity.Warning, true));
			}


			// Statement for the namespace
			IExpression getNameVariable = LMHelp.CreateVarExpr("GetName");

			// With namespace 'NS' and full name 'Main', the THEN branch yields 'NS.Main'; with an
			// empty namespace the inner ELSE yields 'Main'. When the first input is FALSE, the
			// outer ELSE assigns the short visuname held in setFullVisuname.
			IExpression namespaceVariable = LMHelp.CreateVarExpr(_variables.NamespaceVar);
			IStatement setNamespaceName = LMBuilder.CreateAssignmentStatement(
				null,
				getNameVariable,
				LMHelp.CreateFunctionCallExpression(
					_context.Identifiers.StandardConcat,
					namespaceVariable,
					LMBuilder.CreateLiteralExpression(null, "." + fullVisuname)));

			// else statement
			IStatement elseStatement = LMBuilder.CreateAssignmentStatement(
				null,
				DUP<IExpression>(getNameVariable),
				LMBuilder.CreateLiteralExpression(null, fullVisuname));

			// Statement for the visuname
			IStatement setFullVisuname = LMBuilder.CreateAssignmentStatement(
				null,
				DUP<IExpression>(getNameVariable),
				LMBuilder.CreateLiteralExpression(null, visuname));

			// inner if (namespace not empty)
			IExpression innerIfExpr = LMBuilder.CreateOperatorExpression(
				null,
				LM.Operator.NotEqual,
				LMHelp.CreateFunctionCallExpression(_context.Identifiers.StandardLen, DUP<IExpression>(namespaceVariable)),
				LMHelp.Value_0_Literal);
			// The inner IF tests LEN(namespace) <> 0, so a namespace is prefixed only when it is
			// non-empty.
			IStatement innerIfStmStm = LMBuilder.CreateIfStatement(
				null,
				innerIfExpr,
				LMHelp.CreateSequenceStatement(setNamespaceName),
				LMHelp.CreateSequenceStatement(elseStatement));

			// outer if (first input argument)
			IStatement outerIfStmStm = LMBuilder.CreateIfStatement(
				null,
				firstCallArgument,
				LMHelp.CreateSequenceStatement(innerIfStmStm),
				LMHelp.CreateSequenceStatement(setFullVisuname));

			code.AddStatement(outerIfStmStm);
		}

		/// <summary>
		/// Generates the SetVisuFlagsInternal method.
		/// </summary>
		private void GenerateSetVisuFlagsInternal()
		{
			Method method = _visuFb.GetMethod("SetVisuFlagsInternal");
			Debug.Assert(method != null, "setVisuFlagsInternalMethod != null");

			// Recursion warnings are suppressed on the method before its implementation is
			// created.
			method.PreventRecursionWarning();

			ISequenceStatement code = method.AssureImplementation(LMBuilder);

			// The helper builds the whole body from this generator and the method, and GetResult
			// hands it back as one statement.
			var mainData = new SetVisuFlagsInternalHelper(this, method);

			code.AddStatement(mainData.GetResult());
		}

		/// <summary>
		/// Generates the element information method
		/// </summary>
		/// <param name="usedVariables">The used variables</param>
		private void GenerateElementInfo(IEnumerable<String> usedVariables)
		{
			Method method = _visuFb.GetMethod("ElementInfo");
			Debug.Assert(method != null, "elementInfoMethod != null");

			method.PreventRecursionWarning();

			ISequenceStatement code = method.AssureImplementation(LMBuilder);

			// The used variables are passed to the helper, which builds the body; the result is
			// added as one statement.
			var mainData = new ElementInfoHelper(this, method, usedVariables);

			code.AddStatement(mainData.GetResult());
		}

		/// <summary>
		/// Generates the handle input.
		/// </summary>
		/// <param name="bGenerateCodeForUserManagementAccess">if set to <c>true</c> [b generate code for user management access].</param>
		private void GenerateHandleInput(bool bGenerateCodeForUserManagementAccess)
		{
			// Statements are appended to the body in order, so the guard, measurement calls,
			// hotkey call, element dispatch and static-shape fallback run in the order they are
			// added here.
			Method handleInputMethod = _visuFb.GetMethod("HandleInput");
			Debug.Assert(handleInputMethod != null, "handleInputMethod != null");

			handleInputMethod.PreventRecursionWarning();

			ISequenceStatement body = handleInputMethod.AssureImplementation(LMBuilder);

			// When Update has not been called, HandleInput returns FALSE before any measurement or
			// element code runs.
			if (CompilerVersions.GE_V35_15)
			{
				// IF NOT <update called> THEN HandleInput := FALSE; RETURN; END_IF
				IExpression handleInput = LMHelp.CreateVarExpr("HandleInput");
				IStatement assignment = LMBuilder.CreateAssignmentStatement(
					null,
					handleInput,
					LMHelp.Value_FALSE_Literal);
				ISequenceStatement sequ = LMHelp.CreateSequenceStatement();
				sequ.AddStatement(assignment);
				sequ.AddStatement(LMBuilder.CreateReturnStatement(null, null));

				IExpression updateCalled = LMBuilder.CreateOperatorExpression(
					null,
					LM.Operator.Not,
					LMHelp.CreateVarExpr(_variables.UpdateCalledVar));
				IIfStatement ifSt = LMBuilder.CreateIfStatement(
					null,
					updateCalled,
					sequ);

				body.AddStatement(ifSt);
			}

			// The start and end measurement calls bracket everything after the guard; the element
			// loop leaves with EXIT rather than RETURN, so the end call is still reached.
			if (Common.GenerateVisuMeasurementCode)
			{
				AddMethodMeasurementCall((ISequenceStatement2)body, "VisuPerformanceMeasurementStart", 40);
			}

			// The first input argument is the event passed on to the hotkey handler, the element
			// calls and the static-shape fallback.
			IExpression argument = GetNthInputArgument(handleInputMethod, 0);
			System.Diagnostics.Debug.Assert(argument != null, "argument != null");

			// any hotkeys configured?
			if (_context.VisualObject.Hotkeys.ConfiguredHotkeys.Count > 0)
			{
				// The hotkey handler is called only when at least one hotkey is configured, and it
				// runs before any element sees the event.
				body.AddStatement(
					LMHelp.CreateMethodCallStatement(
						LMHelp.CreateVarExpr("GenInp"),
						"HandleKeyEventIf",
						new List<IExpression> {
							argument,
							LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr) }));
			}


			IStatement sequence;
			// Overlay visualizations hand the event to _visuClientObjectMgr in a single call;
			// otherwise a loop over the element list is generated.
			if (Utilities.GenerateOverlayVisu)
			{
				sequence = GenerateElemHandleInputStatement_VisuClientObjectMgr();
			}
			else
			{
				sequence = GenerateElemHandleInputStatement_BeforeVisuClientObjectMgr(bGenerateCodeForUserManagementAccess, handleInputMethod, argument);
			}
			body.AddStatement(sequence);

			// Static shapes get the event only when no element handled it, that is, when
			// HandleInput is still FALSE. short.Parse throws if ShapeArrayVarSize is not a valid
			// 16-bit integer.
			if (CompilerVersions.GE_V35_8
				&& !String.IsNullOrEmpty(_variables.ShapeArrayVar))
			{
				// Generate code to call static shapes
				// IF NOT HandleInput THEN HandleInput := VisuElems.VisuFctHandleInputStaticShapes(pEvent, _pCurrentClientData, ADR(ShapeArray), LENGTH_OF_SHAPE_ARRAY); END_IF
				IExpression fb_argument = LMHelp.CreateFunctionCallExpression(
					"VisuElems.VisuFctHandleInputStaticShapes",
					DUP<IExpression>(argument),
					LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr),
					LMBuilder.CreateOperatorExpression(null, LM.Operator.AddressOf, LMHelp.CreateVarExpr(_variables.ShapeArrayVar)),
					LMBuilder.CreateLiteralExpression(null, short.Parse(_variables.ShapeArrayVarSize), TypeClass.INT)
					);
				IExpression handleInput = LMHelp.CreateVarExpr("HandleInput");
				IStatement fb_call = LMBuilder.CreateAssignmentStatement(
					null,
					handleInput,
					fb_argument);

				ISequenceStatement trueStatements = LMHelp.CreateSequenceStatement();
				trueStatements.AddStatement(fb_call);

				IExpression notEvent = LMBuilder.CreateOperatorExpression(
					null,
					LM.Operator.Not,
					LMHelp.CreateVarExpr("HandleInput"));
				IIfStatement ifSt = LMBuilder.CreateIfStatement(
					null,
					notEvent,
					trueStatements);

				body.AddStatement(ifSt);
			}

			if (Common.GenerateVisuMeasurementCode)
			{
				AddMethodMeasurementCall((ISequenceStatement2)body, "VisuPerformanceMeasurementEnd", 40);
			}

		}
		/// <summary>
		/// Generates the new call at VisuClientObjectMgr
		/// </summary>
		/// <returns>The statement to add</returns>
		private IStatement GenerateElemHandleInputStatement_VisuClientObjectMgr()
		{
			// The event variable is referenced by the name pEvent here instead of through the
			// method's first input argument.
			return LMBuilder.CreateAssignmentStatement(
				null,
				LMHelp.CreateVarExpr("HandleInput"),
				LMHelp.CreateMethodCallExpression(
					LMBuilder.ParseExpression("_visuClientObjectMgr", true),
					"HandleInput",
					LMHelp.CreateVarExpr("pEvent")));
		}

		/// <summary>
		/// Generates the element handle input statement without the client object manager.
		/// </summary>
		/// <param name="bGenerateCodeForUserManagementAccess">if set to <c>true</c> [b generate code for user management access].</param>
		/// <param name="handleInputMethod">The handle input method.</param>
		/// <param name="argument">The argument.</param>
		/// <returns>The generated statement</returns>
		private IStatement GenerateElemHandleInputStatement_BeforeVisuClientObjectMgr(bool bGenerateCodeForUserManagementAccess, Method handleInputMethod, IExpression argument)
		{
			IExpression handleInput = LMHelp.CreateVarExpr("HandleInput");

			// The element is accessed by the loop variable, so each pass calls HandleInput on a
			// different element.
			IExpression currentVisuElem = CreateElementAccessInLoop();
			IExpression sequence = LMHelp.CreateMethodCallExpression(
				currentVisuElem,
				"HandleInput",
				DUP<IExpression>(argument));

			// Builds _pCurrentClientData^.Inputdata.InputInfo.iIndexInElemList, which is set to
			// the current loop index before the element is called.
			IExpression _PTaskConfigData = LMHelp.CreateDerefCompo(
						LMHelp.CreateVarExpr("_pCurrentClientData"),
						LMHelp.CreateVarExpr("Inputdata"));

			IExpression on_input_data_vis_info = LMBuilder.CreateCompoAccessExpression(
				null,
				_PTaskConfigData,
				LMHelp.CreateVarExpr("InputInfo"));
			IExpression on_input_data_vis_info_iIndexInElemList = LMBuilder.CreateCompoAccessExpression(
				null,
				on_input_data_vis_info,
				LMHelp.CreateVarExpr("iIndexInElemList"));

			IStatement sStatement = LMBuilder.CreateAssignmentStatement(
				null,
				on_input_data_vis_info_iIndexInElemList,
				LMHelp.CreateVarExpr(LOOP_VAR));
			IStatement sStatement2 = LMBuilder.CreateAssignmentStatement(
				null,
				handleInput,
				sequence);

			// EXIT leaves the loop at the first element that reports the event as handled, so no
			// further elements see it.
			IStatement ifStatement = LMBuilder.CreateIfStatement(
				null,
				DUP<IExpression>(handleInput),
				LMHelp.CreateSequenceStatement(LMBuilder.CreateExitStatement(null)));
			// sStatement2 is replaced by reference with the measured call. The GE_V35_3
			// access-rights branch below assigns sStatement2 anew, so the measured call stays only
			// when that branch does not run.
			if (Common.GenerateVisuElementMeasurementCode)
			{
				// Replace the element input call by the measured call
				ReplaceElementCallByMeasuredCall(currentVisuElem, 40, ref sStatement2);
			}
			IStatement seqStatement;
			// The index assignment is included only from profile version 3.5.9 onward; older
			// profiles get just the call and the EXIT test.
			if (VisualizationProfileVersions.GE_V35_9)
			{
				seqStatement = LMHelp.CreateSequenceStatement(
					sStatement,
					sStatement2,
					ifStatement);
			}
			else
			{
				seqStatement = LMHelp.CreateSequenceStatement(
					sStatement2,
					ifStatement);
			}

			if (bGenerateCodeForUserManagementAccess)
			{
				// From compiler 3.5.3, access rights are checked inside
				// VisuElems.VisuFctHandleInputWithAccessRights, which gets HasInputAccess(-1,
				// LOOP_VAR) as its third argument.
				if (CompilerVersions.GE_V35_3)
				{
					IExpression accessIntExpr = LMHelp.CreateFunctionCallExpression(
						"HasInputAccess",
						LMBuilder.CreateLiteralExpression(null, -1L),
						LMHelp.CreateVarExpr(LOOP_VAR));

					IExpression functionCallExpression
						= LMHelp.CreateFunctionCallExpression(
							"VisuElems.VisuFctHandleInputWithAccessRights",
							DUP<IExpression>(argument),
							DUP<IExpression>(currentVisuElem),
							accessIntExpr);
					sStatement2 = LMBuilder.CreateAssignmentStatement(
						null,
						handleInput,
						functionCallExpression);

					ifStatement = LMBuilder.CreateIfStatement(
						null,
						DUP<IExpression>(handleInput),
						LMHelp.CreateSequenceStatement(LMBuilder.CreateExitStatement(null)));

					// In this branch the index assignment needs profile 3.5.14 or later, a higher
					// threshold than the 3.5.9 used without user management.
					if (VisualizationProfileVersions.GE_V35_14)
					{
						seqStatement = LMHelp.CreateSequenceStatement(
							sStatement,
							sStatement2,
							ifStatement);
					}
					else
					{
						seqStatement = LMHelp.CreateSequenceStatement(
							sStatement2,
							ifStatement);
					}
				}
				else
				{
					// Before compiler 3.5.3, the element code is wrapped in IF NOT
					// Visu_FctIsAccessRightEvent(event) AND_THEN HasInputAccess(-1, LOOP_VAR) THEN
					// ... END_IF.
					IExpression functionCallExpression = LMHelp.CreateFunctionCallExpression(
						"VisuElems.Visu_FctIsAccessRightEvent",
						DUP<IExpression>(argument));


					IExpression accessIntExpr = LMHelp.CreateFunctionCallExpression(
						"HasInputAccess",
						LMBuilder.CreateLiteralExpression(null, -1L),
						LMHelp.CreateVarExpr(LOOP_VAR));
					// AND_THEN short-circuits, so HasInputAccess is not evaluated for access-right
					// events, and those events reach no element.
					IExpression notFctCall = LMBuilder.CreateOperatorExpression(null, LM.Operator.Not, functionCallExpression);
					IExpression operatorExpression = LMBuilder.CreateOperatorExpression(
						null,
						LM.Operator.AndThen,
						notFctCall,
						accessIntExpr);

					// falseStatements is used as the THEN branch of the IF, and trueStatements is
					// the outer sequence that becomes the new loop body.
					ISequenceStatement trueStatements = LMHelp.CreateSequenceStatement();
					ISequenceStatement falseStatements = LMHelp.CreateSequenceStatement();
					falseStatements.AddStatement(seqStatement);

					trueStatements.AddStatement(
						LMBuilder.CreateIfStatement(null, operatorExpression, falseStatements));
					seqStatement = trueStatements;
				}
			}
			// The loop variable is declared on HandleInput, since the generated loop body refers
			// to it.
			DeclareLoopVar(handleInputMethod);


			// The loop runs from the last element index down to 0 in steps of -1; with 5 elements
			// it visits 4, 3, 2, 1 and 0, so the last element in the list gets the event first.
			return CreateRangeElementLoop(seqStatement, _context.VisualElemList.Count - 1, 0, -1);
		}
	}
}
