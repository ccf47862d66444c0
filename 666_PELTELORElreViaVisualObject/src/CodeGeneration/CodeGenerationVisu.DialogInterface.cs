/*
 * Fills in the bodies of the dialog interface methods of a visualization function block through
 * the language-model builder, and builds CASE lists that map visual element groups to index
 * offsets and to access rights. GetDialogInterfaceSize, SetDialogInterface and GetDialogInterface
 * are generated from the relevant interface variables of _context.InterfaceInfo. When that info is
 * missing or has no variables, the size is 0 and the set/get bodies contain only the optional
 * debug call and a return of TRUE. FillGroupIDAndOffsetList numbers nested elements into one index
 * space and records each group's starting offset; GenerateCaseListForGroupOffset turns those
 * offsets into index adjustments. The access-right methods emit nested CASE statements that select
 * on a group id and then on element numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Document;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration {
    internal partial class CodeGenerationVisu {

        /// <summary>
        /// Assigns the method's return value SIZEOF the dialog struct type, or the literal 0 when
        /// there are no relevant interface variables, so no size is taken of a struct that would
        /// have no members.
        /// </summary>
        void GenerateDialogGetInterfaceSize() {
            var method = _visuFb.GetMethod("GetDialogInterfaceSize");
            Debug.Assert(method != null, "getInterfaceSize != null");

            // AssureImplementation returns the statement sequence of the method body, and the
            // statements below are appended to it.
            var def = method.AssureImplementation(LMBuilder);

            var retVal = LMHelp.CreateVarExpr("GetDialogInterfaceSize");
            var nNumberOfVars = GetNumOfVarsFromInterface();
            if (nNumberOfVars > 0) {
                var refStructTypeName = LMHelp.CreateVarExpr(DialogStructType());
                def.AddStatement(LMBuilder.CreateAssignmentStatement(null, retVal, LMBuilder.CreateOperatorExpression(null, Operator.Sizeof, refStructTypeName)));
            }
            else {
                def.AddStatement(LMBuilder.CreateAssignmentStatement(null, retVal, LMHelp.Value_0_Literal));
            }
        }

        VarInfo[] GetRelevantInterfaceVariables() {
            return _context.InterfaceInfo.RelevantInterfaceVariables;
        }

        /// <summary>
        /// Returns 0 when no interface info exists, so callers can test the count without checking
        /// for null first.
        /// </summary>
        int GetNumOfVarsFromInterface() {
			if (_context.InterfaceInfo == null)
				return 0;
	        return GetRelevantInterfaceVariables().Length;
        }
		
		void AddDialogDebugFunctionCall(bool bSet, ISequenceStatement2 code) {
			if (CompilerVersions.GE_V35_15) {
				var boolVal = LMHelp.GetBooleanLiteral(bSet);
				var condition = LMHelp.CreateCompilerDefineDefined("CALL_DIALOG_DEBUG_METHOD");
				var callStatement = GenerateDialogDebugCallStatement(boolVal);
				AddStatementToTheCode(code, condition, callStatement);
			}
		}

		/// <summary>
		/// Builds a call to VisuDialogGetSet with the dereferenced instance, the pInterface
		/// parameter and the boolean that tells set from get.
		/// </summary>
		IStatement GenerateDialogDebugCallStatement(IExpression boolParameter) {
			var callee = LMHelp.CreateVarExpr("VisuDialogGetSet");
			var parameter = LMHelp.CreateVarExpr("pInterface");
			return LMHelp.CreateCallInputsOnly(callee, LMHelp.ThisDeref, parameter, boolParameter);
		}
		
		void AddStatementToTheCode(ISequenceStatement2 code, IExpression condition, IStatement callStatement) {
			var codeBlock = LMHelp.CreateSequenceStatement(callStatement);
			code.AddStatement(LMBuilder.CreatePragmaIfStatement(null, condition, codeBlock, null));
		}

		/// <summary>
		/// Generated SetDialogInterface copies values from the interface struct into the block's
		/// variables. The debug call comes first, then the copy block if any variables exist, and
		/// finally the return value TRUE, which is emitted on every path.
		/// </summary>
		void GenerateDialogSetInterface() {
	        var method = _visuFb.GetMethod("SetDialogInterface");
	        Debug.Assert(method != null, "setInterfaceMethod != null");

	        var stmts = method.AssureImplementation(LMBuilder);
			AddDialogDebugFunctionCall(true, stmts);

	        // With no interface info or no relevant variables, no copy code is emitted and the
	        // method only reports TRUE.
	        if (_context.InterfaceInfo != null) {
		        var infoList = GetRelevantInterfaceVariables();
		        if (infoList.Length > 0) {

			        // The copy block first stores pInterface in _pInterface, so every member
			        // access below goes through the stored pointer.
			        var stmtsSetInterfaceVar = LMHelp.CreateSequenceStatement();
			        stmtsSetInterfaceVar.AddStatement(
				        LMBuilder.CreateAssignmentStatement(
					        null,
					        LMHelp.CreateVarExpr("_pInterface"),
					        LMHelp.CreateVarExpr("pInterface"))
			        );
			        foreach (VarInfo varInfo in infoList) {
				        // String members are bound by reference rather than copied, and only when
				        // the address of the member in _pInterface is not 0; all other types get a
				        // plain value assignment.
				        if (varInfo.vartype == Operator.String) {
					        var stmtsSetPointerOnSend = LMHelp.CreateSequenceStatement();
					        stmtsSetPointerOnSend.AddStatement(
						        LMBuilder.CreateExpressionStatement(
							        LMBuilder.CreateAssignmentExpression(
								        null,
								        LMHelp.CreateVarExpr(varInfo.name),
								        LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name),
								        Operator.RefAssign
							        )
						        )
					        );

					        var ifcOnNullptr =
						        LMBuilder.CreateOperatorExpression(
							        null,
							        Operator.Unequal,
							        LMBuilder.CreateOperatorExpression(
								        null,
								        Operator.AddressOf,
								        LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name)
							        ),
							        LMHelp.Value_0_Literal
						        );

					        stmtsSetInterfaceVar.AddStatement(
						        LMBuilder.CreateIfStatement(null, ifcOnNullptr, stmtsSetPointerOnSend)
					        );
				        }
				        else {
					        stmtsSetInterfaceVar.AddStatement(
						        LMBuilder.CreateAssignmentStatement(
							        null,
							        LMHelp.CreateVarExpr(varInfo.name),
							        LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name)
						        )
					        );
				        }
			        }

			        // The whole copy block runs only when the caller passes a pInterface other
			        // than 0.
			        var ifcInterfaceNotNullptr =
				        LMBuilder.CreateOperatorExpression(
					        null,
					        Operator.Unequal,
					        LMHelp.CreateVarExpr("pInterface"),
					        LMHelp.Value_0_Literal
				        );
			        stmts.AddStatement(
				        LMBuilder.CreateIfStatement(null, ifcInterfaceNotNullptr, stmtsSetInterfaceVar)
			        );
		        }
	        }

	        // Return value of the generated method; it is TRUE whether or not any variables were
	        // copied.
	        stmts.AddStatement(
		        LMBuilder.CreateAssignmentStatement(
			        null,
			        LMHelp.CreateVarExpr("SetDialogInterface"),
			        LMHelp.Value_TRUE_Literal)
	        );
        }

		/// <summary>
		/// Mirror of SetDialogInterface for the opposite direction: generated code writes the
		/// block's variables back into the members of the interface struct.
		/// </summary>
		void GenerateDialogGetInterface() {
			var method = _visuFb.GetMethod("GetDialogInterface");
			Debug.Assert(method != null, "getInterfaceMethod != null");

			var stmts = method.AssureImplementation(LMBuilder);
			AddDialogDebugFunctionCall(false, stmts);

			if (_context.InterfaceInfo != null) {
				var infoList = GetRelevantInterfaceVariables();
				if (infoList.Length > 0) {
					var stmtsSetInterfaceVar = LMHelp.CreateSequenceStatement();
					stmtsSetInterfaceVar.AddStatement(
						LMBuilder.CreateAssignmentStatement(
							null,
							LMHelp.CreateVarExpr("_pInterface"),
							LMHelp.CreateVarExpr("pInterface")
						)
					);
					foreach (VarInfo varInfo in infoList) {
						// In this direction string members are reference-assigned into the struct
						// without the address check used in SetDialogInterface.
						if (varInfo.vartype == Operator.String) {
							stmtsSetInterfaceVar.AddStatement(
								LMBuilder.CreateExpressionStatement(
									LMBuilder.CreateAssignmentExpression(
										null,
										LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name),
										LMHelp.CreateVarExpr(varInfo.name),
										Operator.RefAssign
									)
								)
							);
						}
						else {
							stmtsSetInterfaceVar.AddStatement(
								LMBuilder.CreateAssignmentStatement(
									null,
									LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), varInfo.name),
									LMHelp.CreateVarExpr(varInfo.name)
								)
							);
						}
					}

					var ifcInterfaceNotNullptr =
						LMBuilder.CreateOperatorExpression(
							null,
							Operator.Unequal,
							LMHelp.CreateVarExpr("pInterface"),
							LMHelp.Value_0_Literal
						);
					stmts.AddStatement(
						LMBuilder.CreateIfStatement(null, ifcInterfaceNotNullptr, stmtsSetInterfaceVar)
					);
				}
			}

			// As in the set method, TRUE is returned on every path.
			stmts.AddStatement(
				LMBuilder.CreateAssignmentStatement(
					null,
					LMHelp.CreateVarExpr("GetDialogInterface"),
					LMHelp.Value_TRUE_Literal)
			);
		}

/// <summary>
/// Gives every element a position in one combined index space. Top-level elements keep their list
/// index, and nested elements are numbered after all top-level ones.
/// </summary>
void FillGroupIDAndOffsetList(List<GroupIdAndOffset> groupIDAndOffset, Hashtable htElementToFlatIndex, Hashtable htElementIndexAndOffset, IVisualElemList elemList)
{
    int i = 0;
    // Nested numbering starts right after the top level. Example: for A, B, C with B holding D and
    // E, and E holding F, A=0, B=1, C=2, D=3, E=4 and F=5; this adds (flat id of B, 3) and (flat
    // id of E, 5).
    int iOffset = elemList.Count;
    foreach (IVisualElem elem in elemList)
    {
        IVisualElem14 elem14 = elem as IVisualElem14;
        // Hashtable.Add throws if the same element is added twice, so each element may appear only
        // once in the tree.
        htElementIndexAndOffset.Add(elem, i);

        if ((elem14.NestedElements != null) && (elem14.NestedElements.Length > 0))
        {
            // Each group must already have an entry in htElementToFlatIndex; its flat id is paired
            // with the first index reserved for its children.
            groupIDAndOffset.Add(new GroupIdAndOffset((int)htElementToFlatIndex[elem], iOffset));
            FillGroupIDAndOffsetList(groupIDAndOffset, htElementToFlatIndex, htElementIndexAndOffset, elem14.NestedElements, ref iOffset);
        }

        i++;
    }
}

/// <summary>
/// Recursive step. iCurrentOffset is the next free index and is passed by ref so that sibling and
/// deeper groups never reuse a range.
/// </summary>
void FillGroupIDAndOffsetList(List<GroupIdAndOffset> groupIDAndOffset, Hashtable htElementToFlatIndex, Hashtable htElementIndexAndOffset, IVisualElem[] elemList, ref int iCurrentOffset)
{
    int i = 0;
    // Remembers where this level's block begins before the counter is advanced.
    int iVisuOffset = iCurrentOffset;

    // Reserves a contiguous block for all children of this level before descending, so a nested
    // group's children start after every sibling here (D, E take 3–4 and F gets 5).
    iCurrentOffset += elemList.Length;
    foreach (IVisualElem elem in elemList)
    {
        IVisualElem14 elem14 = elem as IVisualElem14;
        // Stores the element's combined index, that is its position within the group plus the
        // group's start.
        htElementIndexAndOffset.Add(elem, i + iVisuOffset);

        if ((elem14.NestedElements != null) && (elem14.NestedElements.Length > 0))
        {
            groupIDAndOffset.Add(new GroupIdAndOffset((int)htElementToFlatIndex[elem], iCurrentOffset));
            FillGroupIDAndOffsetList(groupIDAndOffset, htElementToFlatIndex, htElementIndexAndOffset, elem14.NestedElements, ref iCurrentOffset);
        }

        i++;
    }
}


/// <summary>
/// For each group id, builds a case whose body is an inner CASE on iElemenNr. Elements listed for
/// that group in either rights list set retVal to FALSE. The groups come out in the order of
/// GroupsHasInput.
/// </summary>
void GenerateCaseListForHasInputAccess(List<int> GroupsHasInput, List<ICase> GroupCaseList, IExpression iElemenNr, IExpression retVal, List<UserGroupandElement> ListInvisibleRight, List<UserGroupandElement> ListVisibleRight){

    ICaseLabelStatement labelGroup;
    IStatement statGroup;
    ISequenceStatement2 seqGroup;
    ICase CaseGroup;

    List<ICase> ListElementsCase = new List<ICase> { };
    ICaseLabelStatement labelElem;
    ICase CaseElem;
    bool boolRetVal = false;

    // A single FALSE assignment is created once, and every element case points to it.
    IStatement statAssignmentGroup = LMBuilder.CreateAssignmentStatement(null, retVal,
        LMBuilder.CreateLiteralExpression(null, boolRetVal));

    ISequenceStatement2 seqAssignmentGroup = LMHelp.CreateSequenceStatement(statAssignmentGroup);

    List<IExpression> groupID = new List<IExpression> { };
    List<IExpression> elemID = new List<IExpression> { };

    // groupID, elemID and ListElementsCase are refilled for each group and cleared at the end of
    // the pass, so one group's labels do not carry into the next.
    foreach (int Groupid in GroupsHasInput)
    {
        groupID.Add(LMBuilder.CreateLiteralExpression(null, (long)Groupid));
        labelGroup = LMBuilder.CreateCaseLabelStatement(null, groupID);
        int iTempIndex = -1;

        //Invisible Elements
        iTempIndex = ListInvisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
        // Takes every entry from the first to the last match for the group, so the lists are
        // expected to keep entries of one group together by GroupId.
        if (iTempIndex != -1)
        {
            int iLast = ListInvisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);
            for (int i = iTempIndex; i <= iLast; i++)
            {
                UserGroupandElement ugae = ListInvisibleRight[i];
                elemID.Add(LMBuilder.CreateLiteralExpression(null, (long)ugae.ElementNo));
            }
        }


        //Visible Elements
        iTempIndex = ListVisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
        if (iTempIndex != -1)
        {
            int iLast = ListVisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);
            for (int i = iTempIndex; i <= iLast; i++)
            {
                UserGroupandElement ugae = ListVisibleRight[i];
                elemID.Add(LMBuilder.CreateLiteralExpression(null, (long)ugae.ElementNo));
            }
        }

        // If neither list holds an entry for the group, this label is built from an empty list.
        labelElem = LMBuilder.CreateCaseLabelStatement(null, elemID);
        CaseElem = LMBuilder.CreateCase(labelElem, seqAssignmentGroup);
        ListElementsCase.Add(CaseElem);

        // No else branch is passed, so elements not listed leave retVal unchanged.
        statGroup = LMBuilder.CreateCaseStatement(null, iElemenNr, ListElementsCase, null);

        //Create sequence and add case statement
        seqGroup = LMHelp.CreateSequenceStatement(statGroup);

        CaseGroup = LMBuilder.CreateCase(labelGroup, seqGroup);
        GroupCaseList.Add(CaseGroup);

        elemID.Clear();
        groupID.Clear();
        ListElementsCase.Clear();

    }
}

/// <summary>
/// Same nested CASE layout as the input variant, except that only entries of ListInvisibleRight
/// feed the element labels that set retValVis to FALSE.
/// </summary>
void GenerateCaseListForHasVisibilityAccess(List<int> GroupsHasVisibility, List<ICase> GroupCaseListVis, IExpression iElemenNrVisibility, IExpression retValVis, List<UserGroupandElement> ListInvisibleRight, List<UserGroupandElement> ListVisibleRight)
{
    ICaseLabelStatement labelGroup;
    IStatement statGroup;
    ISequenceStatement2 seqGroup;
    ICase CaseGroup;

    List<ICase> ListElementsCaseVis = new List<ICase> { };
    ICaseLabelStatement labelElem;
    ICase CaseElem;
    bool boolRetValVis = false;

    IStatement statAssignmentGroup = LMBuilder.CreateAssignmentStatement(null, retValVis,
        LMBuilder.CreateLiteralExpression(null, boolRetValVis));

    ISequenceStatement2 seqAssignmentGroup = LMHelp.CreateSequenceStatement(statAssignmentGroup);

    List<IExpression> groupID = new List<IExpression> { };
    List<IExpression> peID = new List<IExpression> { };

    foreach (int Groupid in GroupsHasVisibility)
    {
        groupID.Add(LMBuilder.CreateLiteralExpression(null, (long)Groupid));
        labelGroup = LMBuilder.CreateCaseLabelStatement(null, groupID);
        int iTempIndex = -1;

        //Invisible Elements
        iTempIndex = ListInvisibleRight.FindIndex(Entry => Entry.GroupId == Groupid);
        // Same contiguous first-to-last span rule as in the input variant.
        if (iTempIndex != -1)
        {
                int iLast = ListInvisibleRight.FindLastIndex(Entry => Entry.GroupId == Groupid);
                for (int i = iTempIndex; i <= iLast; i++)
                {
                    UserGroupandElement ugae = ListInvisibleRight[i];
                    peID.Add(LMBuilder.CreateLiteralExpression(null, (long)ugae.ElementNo));
                }           
        }

        labelElem = LMBuilder.CreateCaseLabelStatement(null, peID);
        CaseElem = LMBuilder.CreateCase(labelElem, seqAssignmentGroup);
        ListElementsCaseVis.Add(CaseElem);

        statGroup = LMBuilder.CreateCaseStatement(null, iElemenNrVisibility, ListElementsCaseVis, null);

        //Create sequence and add case statement
        seqGroup = LMHelp.CreateSequenceStatement(statGroup);

        CaseGroup = LMBuilder.CreateCase(labelGroup, seqGroup);
        GroupCaseListVis.Add(CaseGroup);

        peID.Clear();
        groupID.Clear();
        ListElementsCaseVis.Clear();
    }
}


/// <summary>
/// Turns each (group id, offset) pair from FillGroupIDAndOffsetList into a case that adds the
/// offset to iElemenIndex. Example: for group B with offset 3, the local index 0 of D becomes 3,
/// which matches the index stored for D.
/// </summary>
void GenerateCaseListForGroupOffset(List<ICase> GroupOffsetCaseList, List<GroupIdAndOffset> GroupIdAndOffset, IExpression iElemenID, IExpression iElemenIndex)
{
    List<IExpression> groupID = new List<IExpression> { };

    foreach (GroupIdAndOffset giOffset in GroupIdAndOffset)
    {

        // The addition is emitted as generated code; the offset is fixed as a literal at
        // generation time.
        IExpression offsetExpression = LMBuilder.CreateOperatorExpression(null, Operator.Plus, iElemenIndex, LMBuilder.CreateLiteralExpression(null, (long)giOffset._iOffset));
        IStatement stateAssignOffset = LMBuilder.CreateAssignmentStatement(null, iElemenIndex, offsetExpression);

        groupID.Add(LMBuilder.CreateLiteralExpression(null, (long)giOffset._iGroupId));
        ICaseLabelStatement labelGroup = LMBuilder.CreateCaseLabelStatement(null, groupID);

        ICase CaseGruppe = LMBuilder.CreateCase(labelGroup, LMHelp.CreateSequenceStatement(stateAssignOffset));
        GroupOffsetCaseList.Add(CaseGruppe);

        // The label list is cleared so each case carries exactly one group id.
        groupID.Clear();
    }
}


    }
}
