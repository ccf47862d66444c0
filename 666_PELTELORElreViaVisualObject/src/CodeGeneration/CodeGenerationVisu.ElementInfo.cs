using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Generates a visualization class.
    /// </summary>
    internal partial class CodeGenerationVisu
    {
       private partial class ErrorHelper
      {
         /// <summary>
         /// Emits a compile-time check that is active only from compiler V3.5.14 on. The check
         /// raises an error when the overlay define and the UseOverlay option disagree.
         /// </summary>
         private void AddUseOverlayErrorCheck()
         {
            if(CompilerVersions.GE_V35_14)
            {
               IStatement useOverlayError = _codeGen.LMHelp.CreateMessageStatement(PELTELOR.ElreVia.VisualObject.Strings.InconsistentUseOverlaySettings, Severity.Error, true);
               IExpression paramExpr = _codeGen.LMHelp.CreateCompilerDefineDefined(Utilities.GENERATE_OVERLAY_VISU);

               // With UseOverlay on, the condition becomes "overlay define not defined". With it
               // off, the condition stays "defined". Either way the error fires only on a
               // mismatch.
               if(VisualOptionsWatcher.Singleton.UseOverlay)
               {
                  paramExpr = _codeGen.LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, paramExpr, null);
               }
               IStatement ifStatement = _codeGen.LMBuilder.CreatePragmaIfStatement(
                  null,
                  paramExpr,
                  _codeGen.LMHelp.CreateSequenceStatement(useOverlayError),
                  null);

               _errors.Add(ifStatement);
            }
         }

         /// <summary>
         /// Copies the instance-name helper's messages into _errors. This method adds nothing when
         /// the helper reports no errors.
         /// </summary>
         internal void CheckForDuplicateInstanceNames()
         {
            if(_codeGen._instanceNameHelp.HasErrors)
            {
               foreach(IStatement errorMessage in _codeGen._instanceNameHelp.ErrorMessages)
               {
                  _errors.Add(errorMessage);
               }
            }
         }

         /// <summary>
         /// Wraps every collected error statement into one sequence. If none were added, the
         /// sequence is empty.
         /// </summary>
         internal ISequenceStatement2 GetErrorMessages()
         {
            return _codeGen.LMBuilder.CreateSequenceStatement(null, _errors);
         }
      }

      private class SetVisuFlagsInternalHelper
      {
        /// <summary>
        /// Reference to the code generator.
        /// </summary>
        private readonly CodeGenerationVisu _codeGen;

        /// <summary>
        /// Reference to the method the code will be generated for.
        /// </summary>
        private readonly Method _method;

        /// <summary>
        /// Reference to the first parameter of the method.
        /// </summary>
        private readonly IExpression _param1;

        /// <summary>
        /// Reference to the second parameter of the method.
        /// </summary>
        private readonly IExpression _param2;

        /// <summary>
        /// Local in the generated method that points at the per-client flag of the background
        /// canvas. Its name must be unique among the method's declared variables.
        /// </summary>
        private const string BoolPointer = "pBool";

        /// <summary>
        /// Returns a fresh duplicate on every read so one parameter expression can appear at
        /// several places in the generated tree. Always read through this property instead of
        /// _param1 when building statements.
        /// </summary>
        private IExpression Param1
        {
           get { return _codeGen.DUP(_param1); }
        }

        private IExpression Param2
        {
           get { return _codeGen.DUP(_param2); }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SetVisuFlagsInternalHelper"/> class.
        /// </summary>
        /// <param name="codeGen">The code generator.</param>
        /// <param name="method">The method.</param>
        public SetVisuFlagsInternalHelper(CodeGenerationVisu codeGen, Method method)
        {
            Debug.Assert(codeGen != null, "codeGen != null");
            Debug.Assert(method != null, "method != null");

            _codeGen = codeGen;
            _method = method;

            // The generated method must have at least two input arguments. The first is compared
            // with the full-repaint flag and the second selects the value written to the repaint
            // flag.
            _param1 = _codeGen.GetNthInputArgument(method, 0);
            Debug.Assert(_param1 != null, "_param1 != null");

            _param2 = _codeGen.GetNthInputArgument(method, 1);
            Debug.Assert(_param2 != null, "_param2 != null");
        }

        /// <summary>
        /// Gets the generated code.
        /// </summary>
        /// <returns>The generated code.</returns>
        internal IStatement GetResult()
        {
           // Order matters: the repaint handling for this visualization is emitted before the call
           // is forwarded to nested frames.
           ISequenceStatement result = _codeGen._context.LMHelp.CreateSequenceStatement();
           result.AddStatement(GenerateRepaintHandling());
           result.AddStatement(GenerateForwardToFramesCode());
           return result;
        }

       private IStatement GenerateForwardToFramesCode()
       {
         ISequenceStatement bodyStatements = _codeGen.LMHelp.CreateSequenceStatement();

         // Only frame elements get a forwarded call. With no frames the returned sequence is empty
         // and adds nothing to the generated code.
         foreach(FlatVisualElementEntry entry in _codeGen._context.AllElementsFlat)
         {
            if(!entry.Element.IsFrame)
            {
               continue;
            }

            // Frames are addressed through their array instance name, so the call reaches the
            // instance that the instance-name helper tracks for this element.
            IExpression instance = _codeGen._instanceNameHelp.GetArrayInstanceNameExpr(entry.Element.InstanceName);
            Debug.Assert(instance != null, "instance != null");
            // Forwards both parameters unchanged, so every nested frame runs the same flag
            // handling in turn.
            bodyStatements.AddStatement(_codeGen.LMHelp.CreateMethodCallStatement(instance, "SetVisuFlagsInternal", new IExpression[] { Param1, Param2 }));
         }

         return bodyStatements;
      }


         /// <summary>
        /// Generates the code for the repaint flag handling.
        /// </summary>
        /// <returns>The generated code.</returns>
        private IStatement GenerateRepaintHandling()
        {
            // Declare the pointer to the bool value in the client data with the background instance index
            _method.DeclareVariable(VarInfo.Create(BoolPointer, "POINTER TO BOOL"));
            // This expression is used once directly as the assignment target. Every later use goes
            // through DUP so that no tree node is shared.
            IExpression boolPointerExpr = _codeGen.LMHelp.CreateVarExpr(BoolPointer);

            // Get the current background client index
            IExpression backgroundInstanceExpr = _codeGen.LMHelp.CreateVarExpr(VisuFbBaseClassMember.BackgroundClientIndexVar);

            // Get a pointer to the database with the index of the background instance
            IExpression clientDataExpr = _codeGen.LMHelp.CreateDerefCompo(_codeGen.LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr), "AdditionalElementsData");
            // ... without the array access to prepare a deref access
            IExpression derefClientDataExpr = _codeGen.LMBuilder.CreateCompoAccessExpression(null, clientDataExpr, _codeGen.LMHelp.CreateVarExpr("pAdditionalData"));
            // ... and finally with the array access to the sub db used by the canvas
            IExpression backgroundClientDataExpr = _codeGen.LMBuilder.CreateIndexAccessExpression(null, _codeGen.LMBuilder.CreateDeRefAccessExpression(null, derefClientDataExpr), backgroundInstanceExpr);

            // Assign the pointer to the location of the client state canvas background changed flag
            IStatement setPointerStatement = _codeGen.LMBuilder.CreateAssignmentStatement(null, boolPointerExpr, backgroundClientDataExpr);

            // Set the repaint flag in the client's database if this is requested by the host
            IExpression trigExpr = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Equal, Param2, _codeGen.LMHelp.Value_0_Literal);
            // Cast operands are the condition, then the value for true, then the value for false.
            // With these three, Param2 = 0 stores TRUE and any other value stores FALSE.
            List<IExpression> valueFromBool = new List<IExpression>();
            valueFromBool.Add(trigExpr);
            valueFromBool.Add(_codeGen.LMHelp.Value_TRUE_Literal);
            valueFromBool.Add(_codeGen.LMHelp.Value_FALSE_Literal);
            IExpression newValueExpr = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.TypeCast, valueFromBool);
            IStatement setValue = _codeGen.LMBuilder.CreateAssignmentStatement(null, _codeGen.LMBuilder.CreateDeRefAccessExpression(null, _codeGen.DUP(boolPointerExpr)), newValueExpr);

            // Set the repaint flag in the client's database only if the pointer is valid
            IExpression notNullExpr = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, _codeGen.DUP(boolPointerExpr), _codeGen.LMHelp.CreateObjectExpression(_codeGen._context.Identifiers.Null));
            // The dereference runs only when the pointer is not null, so a missing sub-database
            // entry for the background client is skipped instead of being written.
            IStatement ifNotNullStatement = _codeGen.LMBuilder.CreateIfStatement(null, notNullExpr, _codeGen.LMHelp.CreateSequenceStatement(setValue));

            // Create body of the if statement testing a valid background client index
            ISequenceStatement statements = _codeGen.LMHelp.CreateSequenceStatement(setPointerStatement, ifNotNullStatement);

            // Only if a background client index is set
            IExpression doSetRepaintFlag = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.NotEqual, _codeGen.DUP(backgroundInstanceExpr), _codeGen.LMBuilder.CreateLiteralExpression(null, -1));

            // Create 'if' statement to set the repaint flag in the background canvas client
            IStatement ifSetRepaintFlag = _codeGen.LMBuilder.CreateIfStatement(null, doSetRepaintFlag, statements);

            // Set the repaint flag because of the full repaint request from the host?
            IExpression requestedFlag = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Equal, Param1, _codeGen.LMHelp.CreateObjectExpression(_codeGen._context.Identifiers.Visu_Vf_SetFullRepaint));

            // Create 'if' statement to set the repaint flag because of the full repaint request
            return _codeGen.LMBuilder.CreateIfStatement(null, requestedFlag, _codeGen.LMHelp.CreateSequenceStatement(ifSetRepaintFlag));
        }

      }

      private partial class ElementInfoHelper
      {
        private readonly CodeGenerationVisu _codeGen;
        private readonly Method _method;
        private readonly IEnumerable<string> _updateExpressions;
        private readonly ILibraryElementInfoIdentifiers _elemInfoIdents;
        private readonly IExpression _paramExpr;

        /// <summary>
        /// Names of locals declared in the generated method. The case bodies and other generators
        /// refer to them by these exact strings.
        /// </summary>
        private const string POINTER_TO_STRING = "pst";
        private const string ITEM_STRING = "tempString";
        private const string BOOL_VAR = "bVar";
        private const string TEMP_STRUCT = "pTempStruct";
        private const string DIALOG_STRUCT_PTR = "pDialogStruct";

        /// <summary> Constructor </summary>
        /// <param name="codeGen">The code generation</param>
        /// <param name="method">The method</param>
        /// <param name="updateExpressions">The update expressions</param>
        public ElementInfoHelper(CodeGenerationVisu codeGen, Method method, IEnumerable<string> updateExpressions)
        {
            Debug.Assert(codeGen != null, "codeGen != null");
            Debug.Assert(method != null, "method != null");
            Debug.Assert(updateExpressions != null, "updateExpressions != null");

            _codeGen = codeGen;
            _method = method;
            _updateExpressions = updateExpressions;
            _elemInfoIdents = _codeGen._context.Identifiers.ElementInfoIdentifiers;

            // Declare the necessary variables for the code
            _method.DeclareVariable(VarInfo.Create(POINTER_TO_STRING, "POINTER TO STRING(255)"));
            _method.DeclareVariable(VarInfo.Create(ITEM_STRING, "STRING(255)"));
            _method.DeclareVariable(VarInfo.Create(BOOL_VAR, "BOOL"));

            // The dialog struct pointer type is declared only for V3.5.4 and later, which is the
            // same version guard that adds the dialog cases using it.
            if(CompilerVersions.GE_V35_4)
            {
                _method.DeclareVariable(VarInfo.Create(TEMP_STRUCT, "POINTER TO VisuElems.Visu_StructInputDialog"));
            }

            // The first input argument is the info request structure. Its iRequestedInfo member
            // selects the case, and dwParam1 and dwParam2 carry the values in and out.
            _paramExpr = codeGen.GetNthInputArgument(_method, 0);
            Debug.Assert(_paramExpr != null, "_paramExpr != null");
        }

        /// <summary>
        /// Gets the generated code
        /// </summary>
        /// <returns>The generated code</returns>
        internal IStatement GetResult()
        {
            // The return value defaults to ResultServiceUnknown. Cases that handle a request
            // overwrite it, so any unmatched request leaves it at this value.
            ISequenceStatement result = LMHelp.CreateSequenceStatement();

            // Set ResultServiceUnknown as the return value as default
            result.AddStatement(
                LMBuilder.CreateAssignmentStatement(
                    null,
                    ReturnValue, 
                    LMHelp.CreateObjectExpression(_elemInfoIdents.ResultServiceUnknown)));

            List<ICase> caseBlocks = new List<ICase>();
            caseBlocks.Add(GetMaxSubElementCount());
            caseBlocks.Add(GetSetFramePath());

            // These builders may return null when there is nothing to generate, and a null case
            // must not go into the case list.
            if(CompilerVersions.GE_V35_4)
            {
               ICase nestedEditLabels = GetNestedEditElement();
               if(nestedEditLabels != null)
               {
                  caseBlocks.Add(nestedEditLabels);
               }

               ICase dialogFlagLabels = SetDialogFlags();
               if(dialogFlagLabels != null)
               {
                  caseBlocks.Add(dialogFlagLabels);
               }

               ICase dialogInterfaceValuesLabels = SetDialogInterfaceValues();
               if(dialogInterfaceValuesLabels != null)
               {
                  caseBlocks.Add(dialogInterfaceValuesLabels);
               }
            }

            if(CompilerVersions.GE_V35_5)
            {
               caseBlocks.Add(GetMouseDownHandlingInfo());
            }


            // The struct-init case is added only for dialogs that have at least one interface
            // variable, and only on profile V3.5.6 or later.
            bool isDialog = Utilities.IsDialogVisualization(_codeGen._usage);
            if(isDialog && 
               _codeGen._context.InterfaceInfo != null &&
               _codeGen._context.InterfaceInfo.Variables.Length > 0 &&
               VisualizationProfileVersions.GE_V35_6)
            {
               caseBlocks.Add(GetDialogStructDefaultInit());
            }

            if(VisualizationProfileVersions.GE_V35_11)
            {
               // The opaque case is added only when the dialog is opaque. For a non-opaque dialog
               // the request stays ResultServiceUnknown, and no case ever writes 0.
               if(isDialog && _codeGen._bDialogIsOpaque)
               {
                  caseBlocks.Add(GetDialogIsOpaque(true));
               }
            }
            
            if(VisualizationProfileVersions.GE_V35_9)
            {
               caseBlocks.Add(GetDialogMemorySize());
            }

            // Resource elements need information about possible additional elements (of the resource element)
            if(VisualizationProfileVersions.GE_V35_13)
            {
               caseBlocks.AddRange(_codeGen._context.VisualObject.GetAdditionalElementInfoStatements(_codeGen._context, Param));
            }

            // Frame elements need information about referenceInputs forwarded to its sub items
            caseBlocks.AddRange(_codeGen._context.VisualObject.GetFrameForwardInputsToReferenceElementInfoStatements(_codeGen._context, Param));

            // Client object info needs both profile V3.5.16 and overlay generation.
            // Client-specific data depends only on overlay generation.
            if(VisualizationProfileVersions.GE_V35_16 && Utilities.GenerateOverlayVisu)
            {
               caseBlocks.AddRange(_codeGen._context.VisualObject.GetClientObjectInfoStatements(_codeGen._context, Param));
            }

            if(Utilities.GenerateOverlayVisu)
            {
               caseBlocks.AddRange(_codeGen._context.VisualObject.SetClientObjectClientSpecificDataStatements(_codeGen._context, Param));
            }

            // Both branches switch on the same selector. Only the default body differs by profile
            // version.
            if(VisualizationProfileVersions.GE_V35_10)
            {
               ISequenceStatement2 defaultCode = GetVisibilityAndDatasourcesHandling();
               IExpression switchOver = LMHelp.CreateDerefCompo(Param, "iRequestedInfo");
               result.AddStatement(LMBuilder.CreateCaseStatement(null, switchOver, caseBlocks, defaultCode));
            }
            else
            {
               ISequenceStatement2 defaultCodeObsolete = GetVisibilityAndDataserverHandling_Obsolete();
               IExpression switchOver = LMHelp.CreateDerefCompo(Param, "iRequestedInfo");
               result.AddStatement(LMBuilder.CreateCaseStatement(null, switchOver, caseBlocks, defaultCodeObsolete));
            }

            return result;
         }

         /// <summary> Get the case Dialog object is opaque </summary>
         /// <param name="bDialogIsOpaque">true check</param>
         /// <returns>The case</returns>
         private ICase GetDialogIsOpaque(bool bDialogIsOpaque)
         {
            IStatement stmt = LMBuilder.CreateAssignmentStatement(
               null,
               LMHelp.CreateDerefCompo(Param, "dwParam1"),
               LMBuilder.CreateLiteralExpression(null, (long)(bDialogIsOpaque ? 1 : 0)));

            IStatement returnStatement = LMBuilder.CreateAssignmentStatement(
               null,
               ReturnValue,
               LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));

            return CreateCase(_elemInfoIdents.IsDialogOpaque, LMHelp.CreateSequenceStatement(stmt, returnStatement));
         }

         /// <summary> Get the dialog struct init case </summary>
         /// <returns>The case</returns>
         private ICase GetDialogStructDefaultInit()
         {
            // The variable is declared here and not in the constructor because its type depends on
            // the dialog struct type, and only dialogs that reach this case need it.
            _method.DeclareVariable(VarInfo.Create(DIALOG_STRUCT_PTR, string.Format("POINTER TO {0}", _codeGen.DialogStructType())));

            IExpression dialogStructExpr = LMHelp.CreateVarExpr(DIALOG_STRUCT_PTR);

            // dwParam1 carries the address of the caller's dialog struct. FB_Init is then run on
            // that memory with the arguments TRUE and FALSE to set its defaults.
            IStatement assignment = LMBuilder.CreateAssignmentStatement(
                null,
                dialogStructExpr,
                LMHelp.CreateDerefCompo(Param, "dwParam1"));

            IStatement callInit = LMHelp.CreateMethodCallStatement(
                LMBuilder.CreateDeRefAccessExpression(null, DUP(dialogStructExpr)),
                "FB_Init",
                new IExpression[] { LMHelp.Value_TRUE_Literal, LMHelp.Value_FALSE_Literal });

            return CreateCase(_elemInfoIdents.DialogStructDefaultInit, LMHelp.CreateSequenceStatement(assignment, callInit));
         }

         /// <summary>
         /// Gets the GetDialogMemorySize case.
         /// </summary>
         /// <returns>The case.</returns>
         private ICase GetDialogMemorySize()
         {
            // Writes the size in bits of this instance's dereferenced content into dwParam1.
            IExpression newValueParam1 = LMBuilder.CreateOperatorExpression(null, Operator.BitSize, LMHelp.ThisDeref);

            IStatement assignment = LMBuilder.CreateAssignmentStatement(
                null,
                LMHelp.CreateDerefCompo(Param, "dwParam1"),
                newValueParam1);

            IStatement returnStatement = LMBuilder.CreateAssignmentStatement(
               null,
               ReturnValue,
               LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));

            return CreateCase(_elemInfoIdents.GetDialogMemorySize, LMHelp.CreateSequenceStatement(assignment, returnStatement));
         }

      private ISequenceStatement2 GetMouseDownHandlingInnerCaseContent(string resultVar)
      {
         // dwParam2 receives the bit coding of the selected mouse-down handling variable, and the
         // return value becomes ResultOk.
         IStatement sendResult = LMBuilder.CreateAssignmentStatement(
             null,
             LMHelp.CreateDerefCompo(Param, "dwParam2"),
             LMHelp.CreateOperatorExpression(null, Operator.BitCoding, LMHelp.CreateVarExpr(resultVar)));

         IStatement returnStatement = LMBuilder.CreateAssignmentStatement(
            null,
            ReturnValue,
            LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));

         return LMHelp.CreateSequenceStatement(sendResult, returnStatement);
      }

      private ICase GetMouseDownHandlingInfo()
         {
         List<ICase> cases = new List<ICase>();

         // Each group gets one inner case, keyed by its number and reading that group's nested
         // mouse-down variable.
         foreach(Tuple<IVisualElem5, int> element in _codeGen.CollectAllGroups())
         {
            cases.Add(CreateCase(LMBuilder.CreateLiteralExpression(null, element.Item2), GetMouseDownHandlingInnerCaseContent(VisuFbVariables.HandleMouseDownNestedVariable(element.Item1.InstanceName))));
         }

            // In the default branch, dwParam1 equal to -1, converted from SINT to DINT, selects
            // the top-level handling. Any other value that matches no group returns
            // ResultServiceParam.
            IExpression condition = LMBuilder.CreateOperatorExpression(
               null,
               Operator.Equal, 
               LMBuilder.CreateConversionExpression(null, TypeClass.SINT, TypeClass.DINT, LMBuilder.CreateLiteralExpression(null, -1)),
               LMHelp.CreateDerefCompo(Param, "dwParam1"));

         IStatement ifStatement = LMBuilder.CreateIfStatement(
            null, 
            condition,
            LMHelp.CreateSequenceStatement(GetMouseDownHandlingInnerCaseContent("HandleMousedownInfoToplevel")),
            LMHelp.CreateSequenceStatement(
               LMBuilder.CreateAssignmentStatement(
                  null,
                  ReturnValue,
                  LMHelp.CreateObjectExpression(_elemInfoIdents.ResultServiceParam))));

         return CreateCase(_elemInfoIdents.MouseDownHandlingInfo, 
            LMHelp.CreateSequenceStatement(LMBuilder.CreateCaseStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), cases, LMHelp.CreateSequenceStatement(ifStatement)))
            );
      }

         /// <summary> Creates a case with a LabelConstant label and the given code </summary>
         /// <param name="labelConst">The LabelConstant</param>
         /// <param name="code">The code</param>
         /// <returns>The case</returns>
         private ICase CreateCase(string labelConst, ISequenceStatement2 code)
         {
            Debug.Assert(labelConst != null, "labelConst != null");
            Debug.Assert(code != null, "code != null");

            return CreateCase(LMHelp.CreateObjectExpression(labelConst), code);
         }

         /// <summary> Creates a case with a constant label and the given code </summary>
         /// <param name="caseValue">The label constant</param>
         /// <param name="code">The code</param>
         /// <returns>The case</returns>
         private ICase CreateCase(int caseValue, ISequenceStatement2 code)
         {
            Debug.Assert(code != null, "code != null");

            return CreateCase(LMBuilder.CreateLiteralExpression(null, caseValue), code);
         }

         /// <summary>
         /// Creates a case with the given label and code.
         /// </summary>
         /// <param name="labelExpr">The case's label</param>
         /// <param name="code">The code</param>
         /// <remarks>
         /// The code in a case is executed until the next case begins. Usually a case is closed by an exit or return statement.
         /// Because every case return's and the end of the update function is located after the case statement no case needs the return.
         /// </remarks>
         private ICase CreateCase(IExpression labelExpr, ISequenceStatement2 code)
         {
            // A case always gets exactly one label. The case body has no exit, because the code
            // after the case statement already ends the function.
            Debug.Assert(labelExpr != null, "labelExpr != null");
            Debug.Assert(code != null, "code != null");
            List<IExpression> label = new List<IExpression>();
            label.Add(labelExpr);
            ICaseLabelStatement caseLabel = LMBuilder.CreateCaseLabelStatement(null, label);
            return LMBuilder.CreateCase(caseLabel, code);
         }

         /// <summary>
         /// Duplicates an expression so it can be reused without sharing nodes in the generated
         /// tree.
         /// </summary>
         private T DUP<T>(T expr) where T : IExprement
         {
            return _codeGen.DUP(expr);
         }
      }
   }
}
