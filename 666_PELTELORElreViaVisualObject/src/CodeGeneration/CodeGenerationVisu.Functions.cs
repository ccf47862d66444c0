using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        private partial class ElementInfoHelper
        {
            /// <summary>
            /// Returns a two-statement sequence whose first statement is compiled in only when the
            /// data-sources global is defined and whose second runs on a visibility request;
            /// nothing executes here, every call only assembles nodes for the generated program.
            /// </summary>
            private ISequenceStatement2 GetVisibilityAndDatasourcesHandling()
            {
                IExpression temp = LMBuilder.CreateCompoAccessExpression(null,
                        LMHelp.CreateVarExpr(Common.GVL_DATASOURCESINTERN), LMHelp.CreateVarExpr("g_Datasources"));
                IExpression condition = LMBuilder.CreateDefinedExpression(null,
                        LMBuilder.CreateVariableReference(null, temp));

                // The request code that selects the configuration action; values 0, 1 and 2 are
                // handled and any other value matches no case.
                IExpression switchExpr = LMHelp.CreateDerefCompo(Param, "dwParam1");
                List<ICase> cases = new List<ICase>();

                // Code 0 opens a data configuration with TRUE, code 1 with FALSE and code 2 closes
                // it; each call receives DUP(temp) rather than temp itself.
                IStatement caseIsTrue = LMHelp.CreateMethodCallStatement(DUP(temp), "BeginDataConfiguration", LMHelp.Value_TRUE_Literal);
                cases.Add(CreateCase(0, LMHelp.CreateSequenceStatement(new IStatement?[] { caseIsTrue })));

                IStatement? caseIsFalse = LMHelp.CreateMethodCallStatement(DUP(temp), "BeginDataConfiguration", LMHelp.Value_FALSE_Literal);
                cases.Add(CreateCase(1, LMHelp.CreateSequenceStatement(new IStatement?[] { caseIsFalse })));

                IStatement caseEndDataConfiguration = LMHelp.CreateMethodCallStatement(DUP(temp), "EndDataConfiguration");
                cases.Add(CreateCase(2, LMHelp.CreateSequenceStatement(new IStatement?[] { caseEndDataConfiguration })));

                // The trailing null leaves the case statement without an ELSE part, so unlisted
                // codes do nothing.
                IStatement switchStatement = LMBuilder.CreateCaseStatement(null, switchExpr, cases, null);

                IExpression condition2 = LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        LMHelp.CreateDerefCompo(Param, "iRequestedInfo"),
                        LMHelp.CreateObjectExpression(_elemInfoIdents.DataSourcesConfiguration));

                IStatement ifStatement = LMBuilder.CreateIfStatement(null, condition2, LMHelp.CreateSequenceStatement(new IStatement?[] { switchStatement }));
                IStatement pragmaIfStatement = LMBuilder.CreatePragmaIfStatement(null, condition, LMHelp.CreateSequenceStatement(new IStatement?[] { ifStatement }), null);

                ISequenceStatement2 pragmaElseSeqStatement = LMHelp.CreateSequenceStatement(Array.Empty<IStatement?>());

                // The selector is true when dwParam1 equals 1 or 3; SEL receives its operands in
                // the order selector, TRUE literal, FALSE literal.
                IExpression equals1Expr = LMBuilder.CreateOperatorExpression(null, Operator.Equal, DUP(switchExpr), LMHelp.Value_1_Literal);
                IExpression equals3Expr = LMBuilder.CreateOperatorExpression(null, Operator.Equal, DUP(switchExpr), LMBuilder.CreateLiteralExpression(null, 3));
                IExpression orExpr = LMBuilder.CreateOperatorExpression(null, Operator.Or, equals1Expr, equals3Expr);
                List<IExpression> selectOps = new List<IExpression>();
                selectOps.Add(orExpr);
                selectOps.Add(LMHelp.Value_TRUE_Literal);
                selectOps.Add(LMHelp.Value_FALSE_Literal);

                IExpression boolVar = LMHelp.CreateVarExpr(BOOL_VAR);
                // The SEL result is stored in the BOOL_VAR variable, and this assignment is added
                // first so the flag is set before any activation call that passes it as second
                // argument.
                pragmaElseSeqStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, boolVar, LMBuilder.CreateOperatorExpression(null, Operator.Sel, selectOps)));


                // Gathers the variable expressions referenced by _updateExpressions; each
                // collected string yields zero, one or two statements, so an empty collection
                // leaves only the flag assignment.
                VariableExpressionCollector updateExpresssionsCollector = new VariableExpressionCollector(_updateExpressions);
                updateExpresssionsCollector.Collect();

                IExpression tempStrVar = LMHelp.CreateVarExpr(ITEM_STRING);
                // Path-manager interface whose GetReplacedPath turns the address of an item string
                // plus dwParam2 into the path handed to the activation function.
                IExpression datasourceFrameManagerExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"),
                        LMHelp.CreateVarExpr("g_ElemDatasourcesFramePathManagerItf"));
                // Maps collected expressions to replacement names for the hierarchical property
                // mappings of the visual object; lookups below use the space-stripped path as key.
                HierarchicalPropertiesNodeMapping nameHandler = new HierarchicalPropertiesNodeMapping(_codeGen._context.VisualObject);
                Dictionary<string, string> replacedMappingNames = nameHandler.ReplaceMappingNames(updateExpresssionsCollector.CollectedExpressions);

                foreach (string tempExpr in updateExpresssionsCollector.CollectedExpressions)
                {
                    IStatement activateDataSourcesCall;
                    // Spaces are removed so that, for example, "a . b" becomes "a.b" before both
                    // the interface lookup and the dictionary lookup.
                    string path = tempExpr.Replace(" ", "");
                    // Interface variables are resolved at run time through the path manager;
                    // constants among them get no statements at all.
                    if (Utilities.IsInterfaceVar(_codeGen._context.InterfaceInfo, path, out bool isConst))
                    {
                        if (!isConst)
                        {
                            // A path found in the mapping dictionary is swapped for its mapped
                            // name; otherwise the stripped path is used as is.
                            if (replacedMappingNames.ContainsKey(path))
                                path = replacedMappingNames[path];
                            // The path literal is first written into ITEM_STRING because
                            // GetReplacedPath takes the address of that variable; this assignment
                            // has to precede the call in the sequence.
                            pragmaElseSeqStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(tempStrVar), LMBuilder.CreateLiteralExpression(null, path)));
                            activateDataSourcesCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataSourcesVar, new IExpression[]
                            {
                                LMHelp.CreateMethodCallExpression(DUP(datasourceFrameManagerExpr), "GetReplacedPath",
                                    LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, DUP(tempStrVar)),
                                    LMHelp.CreateDerefCompo(Param, "dwParam2")),
                                DUP(boolVar)
                            });
                            pragmaElseSeqStatement.AddStatement(activateDataSourcesCall);
                        }
                    }
                    else
                    {
                        // Non-interface paths are passed directly as the address of a string
                        // literal, without the path manager or dwParam2.
                        activateDataSourcesCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataSourcesVar, new IExpression[]
                        {
                            LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMBuilder.CreateLiteralExpression(null, path)),
                            DUP(boolVar)
                        });
                        pragmaElseSeqStatement.AddStatement(activateDataSourcesCall);
                    }
                }

                // Uses the same defined() condition again, so the activation code is compiled only
                // where the data-sources global exists, while the forwarding call placed after it
                // is not guarded.
                IStatement visuElementsPragmaIfStatement = LMBuilder.CreatePragmaIfStatement(null, DUP(condition), pragmaElseSeqStatement, null);

                IStatement activateVisibilityCall;
                // With overlay generation the request goes to the ElementInfo method of
                // _visuClientObjectMgr; otherwise it is forwarded with the address of IElemArray
                // and the element count fixed as a literal at generation time, for example 5 for
                // five visual elements.
                if (Utilities.GenerateOverlayVisu)
                    activateVisibilityCall = LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "ElementInfo", Param);
                else
                    activateVisibilityCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctForwardElementInfoCall, new IExpression[]
                    {
                        Param,
                        LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMHelp.CreateVarExpr("IElemArray")),
                        LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count)
                    });
                // Activation comes before forwarding, so the data sources of the update variables
                // are switched before the request is passed on.
                var activateVisibilitySeq = LMHelp.CreateSequenceStatement(new IStatement[] { visuElementsPragmaIfStatement, activateVisibilityCall });
                // This branch is entered only when the requested info equals the visibility
                // identifier.
                IExpression condition3 = LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        LMHelp.CreateDerefCompo(Param, "iRequestedInfo"),
                        LMHelp.CreateObjectExpression(_elemInfoIdents.VisuVisibility));

                IStatement visuVisibilityIfStatement = LMBuilder.CreateIfStatement(null, condition3, activateVisibilitySeq);

                // The configuration branch is placed ahead of the visibility branch; each is its
                // own IF on iRequestedInfo.
                return LMHelp.CreateSequenceStatement(new IStatement[] { pragmaIfStatement, visuVisibilityIfStatement });
            }

            /// <summary>
            /// Emits the same structure against the data-server globals; its condition also
            /// requires the DataServerInstance attribute, and it has no mapping-name replacement
            /// and no overlay branch.
            /// </summary>
            [Obsolete("Use GetVisibilityAndDatasourcesHandling() instead.")]
            private ISequenceStatement2 GetVisibilityAndDataserverHandling_Obsolete()
            {
                IExpression temp = LMBuilder.CreateCompoAccessExpression(null,
                        LMHelp.CreateVarExpr(Common.GVL_DATASERVERINTERN), LMHelp.CreateVarExpr("g_Dataserver"));
                IExpression condition = LMBuilder.CreatePragmaOperatorExpression(null,
                    Operator.And,
                    LMBuilder.CreateDefinedExpression(null,
                        LMBuilder.CreateVariableReference(null, temp)),
                    LMBuilder.CreateHasAttributeExpression(null,
                        LMBuilder.CreateVariableReference(null, DUP(temp)),
                        "DataServerInstance"));

                IExpression switchExpr = LMHelp.CreateDerefCompo(Param, "dwParam1");
                List<ICase> cases = new List<ICase>();

                IStatement caseIsTrue = LMHelp.CreateMethodCallStatement(DUP(temp), "BeginDataConfiguration", LMHelp.Value_TRUE_Literal);
                cases.Add(CreateCase(0, LMHelp.CreateSequenceStatement(new IStatement?[] { caseIsTrue })));

                IStatement? caseIsFalse = LMHelp.CreateMethodCallStatement(DUP(temp), "BeginDataConfiguration", LMHelp.Value_FALSE_Literal);
                cases.Add(CreateCase(1, LMHelp.CreateSequenceStatement(new IStatement?[] { caseIsFalse })));

                IStatement caseEndDataConfiguration = LMHelp.CreateMethodCallStatement(DUP(temp), "EndDataConfiguration");
                cases.Add(CreateCase(2, LMHelp.CreateSequenceStatement(new IStatement?[] { caseEndDataConfiguration })));

                IStatement switchStatement = LMBuilder.CreateCaseStatement(null, switchExpr, cases, null);

                // Configuration requests are matched here against the DataServerConfiguration
                // identifier.
                IExpression condition2 = LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        LMHelp.CreateDerefCompo(Param, "iRequestedInfo"),
                        LMHelp.CreateObjectExpression(_elemInfoIdents.DataServerConfiguration));

                IStatement ifStatement = LMBuilder.CreateIfStatement(null, condition2, LMHelp.CreateSequenceStatement(new IStatement?[] { switchStatement }));
                IStatement pragmaIfStatement = LMBuilder.CreatePragmaIfStatement(null, condition, LMHelp.CreateSequenceStatement(new IStatement?[] { ifStatement }), null);

                ISequenceStatement2 pragmaElseSeqStatement = LMHelp.CreateSequenceStatement(Array.Empty<IStatement?>());

                IExpression equals1Expr = LMBuilder.CreateOperatorExpression(null, Operator.Equal, DUP(switchExpr), LMHelp.Value_1_Literal);
                IExpression equals3Expr = LMBuilder.CreateOperatorExpression(null, Operator.Equal, DUP(switchExpr), LMBuilder.CreateLiteralExpression(null, 3));
                IExpression orExpr = LMBuilder.CreateOperatorExpression(null, Operator.Or, equals1Expr, equals3Expr);
                List<IExpression> selectOps = new List<IExpression>();
                selectOps.Add(orExpr);
                selectOps.Add(LMHelp.Value_TRUE_Literal);
                selectOps.Add(LMHelp.Value_FALSE_Literal);

                IExpression boolVar = LMHelp.CreateVarExpr(BOOL_VAR);
                // Same flag as above: the SEL over dwParam1 being 1 or 3 is assigned before the
                // activation calls that read it.
                pragmaElseSeqStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, boolVar, LMBuilder.CreateOperatorExpression(null, Operator.Sel, selectOps)));


                VariableExpressionCollector updateExpresssionsCollector = new VariableExpressionCollector(_updateExpressions);
                updateExpresssionsCollector.Collect();

                IExpression tempStrVar = LMHelp.CreateVarExpr(ITEM_STRING);
                // The frame manager comes from the data-server global list rather than from
                // VisuElems.
                IExpression dataServerFrameManagerExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr(Common.GVL_DATASERVERINTERN),
                                                                LMHelp.CreateVarExpr("g_DataServerFrameManager"));
                foreach (string tempExpr in updateExpresssionsCollector.CollectedExpressions)
                {
                    IStatement activateDataServerCall;
                    string path = tempExpr.Replace(" ", "");
                    if (Utilities.IsInterfaceVar(_codeGen._context.InterfaceInfo, path, out bool isConst))
                    {
                        if (!isConst)
                        {
                            // The stripped path goes into ITEM_STRING unchanged; no mapping-name
                            // lookup happens in this method.
                            pragmaElseSeqStatement.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(tempStrVar), LMBuilder.CreateLiteralExpression(null, path)));
                            activateDataServerCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataServerVar, new IExpression[]
                            {
                            LMHelp.CreateMethodCallExpression(DUP(dataServerFrameManagerExpr), "GetReplacedPath",
                                LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, DUP(tempStrVar)),
                                LMHelp.CreateDerefCompo(Param, "dwParam2")),
                            DUP(boolVar)
                            });
                            pragmaElseSeqStatement.AddStatement(activateDataServerCall);
                        }
                    }
                    else
                    {
                        // Non-interface paths are passed as the address of a string literal
                        // straight to the data-server activation function.
                        activateDataServerCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataServerVar, new IExpression[]
                        {
                            LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMBuilder.CreateLiteralExpression(null, path)),
                            DUP(boolVar)
                        });
                        pragmaElseSeqStatement.AddStatement(activateDataServerCall);
                    }
                }

                IStatement dataServerPragmaIfStatement = LMBuilder.CreatePragmaIfStatement(null, DUP(condition), pragmaElseSeqStatement, null);

                // Forwarding always goes through the function call here; this method has no
                // overlay alternative.
                IStatement activateVisibilityCall = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctForwardElementInfoCall, new IExpression[]
                {
                    Param,
                    LMBuilder.CreateOperatorExpression(null, Operator.AddressOf, LMHelp.CreateVarExpr("IElemArray")),
                    LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count)
                });
                var activateVisibilitySeq = LMHelp.CreateSequenceStatement(new IStatement[] { dataServerPragmaIfStatement, activateVisibilityCall });
                IExpression condition3 = LMBuilder.CreateOperatorExpression(null, Operator.Equal,
                        LMHelp.CreateDerefCompo(Param, "iRequestedInfo"),
                        LMHelp.CreateObjectExpression(_elemInfoIdents.VisuVisibility));

                IStatement visuVisibilityIfStatement = LMBuilder.CreateIfStatement(null, condition3, activateVisibilitySeq);

                return LMHelp.CreateSequenceStatement(new IStatement[] { pragmaIfStatement, visuVisibilityIfStatement });
            }

            /// <summary>
            /// Each read calls DUP on the stored parameter expression again, so every use of Param
            /// in the builders above gets its own result of that call.
            /// </summary>
            private IExpression Param => _codeGen.DUP(_paramExpr);
            /// <summary>
            /// Variable expression named ElementInfo.
            /// </summary>
            private IExpression ReturnValue => LMHelp.CreateVarExpr("ElementInfo");
            /// <summary>
            /// Variable expression for the POINTER_TO_STRING name.
            /// </summary>
            private IExpression PointerToString => LMHelp.CreateVarExpr(POINTER_TO_STRING);
        }
    }
}
