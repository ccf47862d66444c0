/*
 * Builds the text-list file paths for a visualization instantiation and generates the IEC
 * functions that the visual manager runs around an online change and inside global init/exit.
 * OnlineChangeWithFullInitHelp is created with a language-model mixture, the manager and library
 * identifiers; CreateAndAddPous then builds each function and adds it to the language model
 * through the shared builder. The before-online-change function sets the task's bShouldBlock flag,
 * waits while the task is active and calls the visu global exits. The after-online-change
 * functions rerun the global inits and then clear that flag again, all skipped when
 * bOnlyCodeChanged is TRUE. The within-init/exit functions choose between global exit, hot-restart
 * init and normal init from their two input flags.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Meta;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

using System.IO;
using PELTELOR.ElreVia.Core.Messages;





namespace PELTELOR.ElreVia.VisualObject
{
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11, IMergeableObject, IFindReplace, IStructuredLanguageModelProvider
    {
        private partial class InstantiationObject {

            //Bei V33 existieren die VisuItems in Namespaces
            private void DetermineTextListPaths(out string stTextListPath, out string stTextListPathRelative, out string stTextListFileNameWithoutDirectory)
            {
                // The out parameter is given a value up front and is set again from the final path
                // further down.
                stTextListFileNameWithoutDirectory = null;

                //Wichtig ist auch, dass die pou namen eindeutig sind. Daher ohne Namespace verwenden
                if (string.IsNullOrEmpty(_stNamespace) || CompilerVersions.LT_V35)
                {
                    // Without a namespace, or with a compiler older than V3.5, the file name is
                    // just the object name, e.g. object "Visu" gives "Visu.txt".
                    stTextListPath = string.Format("{0}.txt", this._objInfo.Name);

                    // For the primary project, when the no-pool-objects setting holds, the name is
                    // prefixed with the owning application, e.g. application "App" and object
                    // "Visu" give "App.Visu.txt"; an empty application guid keeps the plain name.
                    if (LanguageModelUtils.GetNoPoolObjectsProjectSpecific(this._objInfo.ProjectHandle, true) &&
                        (_objInfo.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle))
                    {
                        // Looks up the application that owns this object so its name can serve as
                        // the prefix.
                        Guid appguid = Utilities.GetApplicationGuid(_objInfo.MetaObjectStub);
                        if (appguid != Guid.Empty)
                        {
                            // The stub of the application object supplies the prefix name.
                            IMetaObjectStub appmoStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_objInfo.ProjectHandle, appguid);
                            stTextListPath = String.Format("{0}.{1}.txt", appmoStub.Name, _objInfo.Name);
                        }
                    }
                }
                else
                {
                    // With a namespace on V3.5 or later the namespace becomes the prefix, e.g.
                    // namespace "NS" and object "Visu" give "NS.Visu.txt".
                    stTextListPath = string.Format("{0}.{1}.txt", _stNamespace, _objInfo.Name);
                }

                // Turns the bare file name into the full global text-list file path; the file name
                // below is then taken back from this result.
                stTextListPath = Utilities.GetGlobalTextListFilePath(stTextListPath, true, true);

                //So einfach kann der DateinamenHier auch nur bestimmt werden. Relativ wird unter CreateTextList in der Visu initialsiert.
                stTextListFileNameWithoutDirectory = Path.GetFileName(stTextListPath);


                // The relative path joins the visu directory with the file name, uses forward
                // slashes and is lower-cased, e.g. directory "visu" and "NS.Visu.txt" give
                // "visu/ns.visu.txt".
                stTextListPathRelative = Path.Combine(_stVisuDir, stTextListFileNameWithoutDirectory).Replace("\\", "/").ToLowerInvariant();

                // Both paths are escaped only when this compiler flag is active; the relative path
                // was built from the still unescaped file name.
                if (CompilerVersions.V33_1_40_ACTIVE)
                {
                    // Escapes IEC escape characters in the relative path so it can appear inside a
                    // string literal.
                    stTextListPathRelative = Utilities.MaskIecEscapeCharacters(stTextListPathRelative);
                    stTextListPath = Utilities.MaskIecEscapeCharacters(stTextListPath);
                }
                // The bare file name is escaped in every case, unlike the two paths above.
                stTextListFileNameWithoutDirectory = Utilities.MaskIecEscapeCharacters(stTextListFileNameWithoutDirectory);
            }
        }




        private partial class OnlineChangeWithFullInitHelp
        {
            /// <summary>
            /// Mixture passed in by the caller; its LMHelp is kept separately below and used for
            /// all statement building.
            /// </summary>
            private readonly LanguageModelMixture _lmMix;
            /// <summary>
            /// Helper providing the builder, the language model and the shortcuts for variables,
            /// literals, sequences and calls used throughout.
            /// </summary>
            private readonly LanguageModelHelper _lmHelp;
            /// <summary>
            /// Owning manager; supplies the stored function GUIDs, the object GUID and the project
            /// handle.
            /// </summary>
            private readonly VisualManagerObject _vmo;
            private readonly ILibraryIdentifiers _idents;
            private readonly TaskingInfo _taskingInfo;

            /// <summary>
            /// Flag tested by every online-change function; when TRUE the whole body is skipped,
            /// and each function must declare it before CreateNotCodeOnlyChangedIf refers to it.
            /// </summary>
            private const string CodeOnlyChangedVar = "bOnlyCodeChanged";
            /// <summary>
            /// Input of the within-init/exit functions; TRUE selects the hot-restart init call.
            /// </summary>
            private const string InitRetainsVar = "bInitRetains";
            /// <summary>
            /// Input of the within-init/exit functions; TRUE selects the exit branch instead of the
            /// init branch.
            /// </summary>
            private const string InExitVar = "bInExitCode";
            /// <summary>
            /// Local ULINT of the before-online-change function, holding the value handed to
            /// SchedWaitSleep.
            /// </summary>
            private const string WaitTimeVar = "uliWaitTime";
            private const string DumpLogMessagesDefine = "VISU_TRACE_ONLINECHANGE";
            /// <summary>
            /// Member of the task POU; set TRUE before the online change and back to FALSE by the
            /// late after-online-change function.
            /// </summary>
            private const string TaskShouldBlockVar = "bShouldBlock";
            /// <summary>
            /// Member of the task POU polled by the wait loop; the loop keeps sleeping while it
            /// stays TRUE.
            /// </summary>
            private const string TaskIsActiveVar = "bActive";

            /// <summary>
            /// The asserts act only in debug builds; LMHelp and MetaObject are read right away, so
            /// a null argument fails here in any build.
            /// </summary>
            internal OnlineChangeWithFullInitHelp(LanguageModelMixture lmmixture, VisualManagerObject vmo, ILibraryIdentifiers idents)
            {
                System.Diagnostics.Debug.Assert(lmmixture != null, "lmmixture != null");
                System.Diagnostics.Debug.Assert(vmo != null, "vmo != null");
                System.Diagnostics.Debug.Assert(idents != null, "idents != null");

                this._lmMix = lmmixture;
                this._lmHelp = lmmixture.LMHelp;
                this._vmo = vmo;
                this._idents = idents;
                // Built once per helper, so all generated functions refer to the same task POU and
                // task name.
                this._taskingInfo = new TaskingInfo(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ParentObjectGuid);
            }

            /// <summary>
            /// Builds each function and adds it to the language model; the generated-namespace
            /// variant exists only from compiler V3.5.10 onwards.
            /// </summary>
            internal void CreateAndAddPous()
            {
                this.AddToLM(this.CreateAfterOnlineChangePou());
                this.AddToLM(this.CreateAfterOnlineChangeLatePou());
                this.AddToLM(this.CreateBeforeOnlineChangePou());
                this.AddToLM(this.CreateWithinInitExitPou());
                this.AddToLM(this.CreateWithinInitExitPouLate());

                if (CompilerVersions.GE_V35_10)
                {
                    this.AddToLM(this.CreateWithinInitExitPouGenerated());
                }

            }

            /// <summary>
            /// Adds the function to both the builder and the language model held by the helper; the
            /// assert guards only debug builds.
            /// </summary>
            private void AddToLM(BasePOU pou)
            {
                System.Diagnostics.Debug.Assert(pou != null, "pou != null");
                pou.AddToLanguageModel(_lmHelp.Builder, _lmHelp.LanguageModel, false);
            }

            /// <summary>
            /// Shortcut to the builder that creates every statement and expression here.
            /// </summary>
            private ILanguageModelBuilder3 LMBuilder { get { return this._lmHelp.Builder; } }                


            /// <summary>
            /// Creates the function that is called after the whole network has been online changed
            /// </summary> 
            private Function CreateAfterOnlineChangeLatePou()
            {
                // Same call attribute as the non-late after-online-change function but with slot
                // "100000" instead of "500" and its own stored GUID.
                Function pou = this.CreateGloballyCalledFunction(
                    "Visu__VisualManager__AfterOnlinechangeConcurrentLate",
                    _vmo._guidAfterOCPOULate,
                    "call_after_online_change_concurrent_slot",
                    "100000");

                // Declares bOnlyCodeChanged in this function so the NOT bOnlyCodeChanged condition
                // built below can resolve.
                this.DeclareCodeOnlyChangedVar(pou);

                // Makes sure the function has a body sequence and returns it for the statements
                // below.
                ISequenceStatement sequenceStatement = pou.AssureImplementation(this.LMBuilder);
                
                IStatement tracingStatement = this.ConditionallyLog("After visu onlinechange late enter");

                // Clears the block flag that the before-online-change function set TRUE, releasing
                // the task again.
                IStatement setTaskShouldBlockToFalse = this.LMBuilder.CreateAssignmentStatement(null,
                                                                                                this.TaskVariable(VisualManagerObject.OnlineChangeWithFullInitHelp.TaskShouldBlockVar),
                                                                                                this._lmHelp.Value_FALSE_Literal);

                IStatement tracingLeaveStatement = this.ConditionallyLog("After visu onlinechange late leave");

                // Trace, clear and trace run only when more than code changed.
                IStatement ifStatement = this.CreateNotCodeOnlyChangedIf(this._lmHelp.CreateSequenceStatement(tracingStatement,
                                                                                                               setTaskShouldBlockToFalse,
                                                                                                               tracingLeaveStatement));

                if (CompilerVersions.GE_V35_9)
                {
                    IExpression expr = this.LMBuilder.CreateDefinedExpression(null, this.LMBuilder.CreateVariableReference(null, this._lmHelp.CreateVarExpr(this._taskingInfo.TaskPOUName)));
                    ISequenceStatement pragmaIfThenContent = this._lmHelp.CreateSequenceStatement(ifStatement);
                    
                    // The cast is needed because CreatePragmaIfStatement takes ISequenceStatement2
                    // while the helper result is held as ISequenceStatement.
                    sequenceStatement.AddStatement(this.LMBuilder.CreatePragmaIfStatement(null, expr, (ISequenceStatement2)pragmaIfThenContent, null));
                }
                else
                {
                    sequenceStatement.AddStatement(ifStatement);
                }

                return pou;               
            }


            /// <summary>
            /// Creates the function that is called after the whole network has been online changed
            /// </summary> 
            private Function CreateAfterOnlineChangePou()
            {
                // Runs at slot "500" of the same attribute as the late variant, which only clears
                // the task block.
                Function pou = this.CreateGloballyCalledFunction(
                    "Visu__VisualManager__AfterOnlinechangeConcurrent",
                    _vmo._guidAfterOCPOU,
                    "call_after_online_change_concurrent_slot",
                    "500");

                // Declares bOnlyCodeChanged for the NOT bOnlyCodeChanged test wrapped around the
                // body.
                this.DeclareCodeOnlyChangedVar(pou);

                // Obtains the body sequence that receives the single IF built at the end.
                ISequenceStatement sequenceStatement = pou.AssureImplementation(this.LMBuilder);


                //Frueher passierte das VisuElems.Init und VisuElems.Exit direkt unter den globalinit bzw. exit calls.
                //Leider wird damit des WithinInitExit Mechanismuns umgangen, der Werte die im Init gesetzt werden wuerden
                //waehrend der Initkonfiguration, falsch. (Wichtig bei Attributprogrammierung)
                //Daher erfolgt dieser Call am Ende der Initialisierung.
                var initVisuStatement = this.CreateLateCallStatment(
                    string.Format("__explicit__globalinit__{0}(FALSE, FALSE)", VisualManagerObject.DEFAULT_VISU_DIR)); //reason see longed comment above

                // From V3.5.10 the generated-namespace init is chained after the default-directory
                // init, so both run in that order.
                if (CompilerVersions.GE_V35_10)
                {
                    var initVisuGeneratedNSStatement = this.CreateLateCallStatment(
                        string.Format("__explicit__globalinit__{0}(FALSE, FALSE)", "visu_generated")); //reason see longed comment above

                    initVisuStatement = this._lmHelp.CreateSequenceStatement(
                        initVisuStatement,
                        initVisuGeneratedNSStatement); 
                }
 




                // The visu_late init is placed after the default and generated inits in the
                // sequence below.
                var initVisuLateStatement = this.CreateLateCallStatment(
                    string.Format("__explicit__globalinit__{0}(FALSE, FALSE)", "visu_late")); //reason see longed comment above




                //OnlineChange für Textlisten
                var callOnlinChangeNotifyStatement = this.CallOnlineChangeNotify(false);

                var defineCall = this.CreateLateCallStatment("__datasourcesFrameVisualCallTree()");

                var expr = this.LMBuilder.CreateDefinedExpression(null, 
                                                                  this.LMBuilder.CreateVariableReference(null, 
                                                                  this._lmHelp.CreateVarExpr("g_Datasources")));

                var pragmaIf = this.LMBuilder
                                        .CreatePragmaIfStatement(null, 
                                                                 expr, 
                                                                 this._lmHelp.CreateSequenceStatement(defineCall), 
                                                                 null);


                //Die statements werden aufwändig erzeugt und übergeben, obwohl nicht gebraucht im CodeOnlyChanged (see STS_94290)
                //deshalb fragen wir CodeOnlyChanged zu erst ab.

                var tracingStatement = this.ConditionallyLog("After visu onlinechange enter");

                var tracingLeaveStatement = this.ConditionallyLog("After visu onlinechange leave");

                // Order inside the IF: trace, default (and generated) init, late init, datasources
                // call tree, online-change notify with FALSE, the after-init statements, trace.
                var ifStatement = this.CreateNotCodeOnlyChangedIf(this._lmHelp.CreateSequenceStatement(
                                                                                            tracingStatement,
                                                                                            initVisuStatement,
                                                                                            initVisuLateStatement,
                                                                                            pragmaIf,
                                                                                            callOnlinChangeNotifyStatement,
                                                                                            this.GetStatementsToCallAfterInit(),
                                                                                            tracingLeaveStatement));
                sequenceStatement.AddStatement(ifStatement);

                return pou;
            }

            /// <summary>
            /// Creates the function that is called before the whole network is beeing online changed
            /// </summary> 
            private Function CreateBeforeOnlineChangePou()
            {
                // Runs at slot "500" of the before-online-change attribute and uses the manager's
                // stored GUID.
                Function pou = this.CreateGloballyCalledFunction(
                    "Visu__VisualManager__BeforeOnlinechangeConcurrent",
                    _vmo._guidBeforeOCPOU,
                    "call_before_online_change_concurrent_slot",
                    "500");

                // Declares bOnlyCodeChanged for the NOT bOnlyCodeChanged test wrapped around the
                // body.
                this.DeclareCodeOnlyChangedVar(pou);
                // The wait variable is a local, so it is set again on every call before the loop.
                this.DeclareLocalVar(pou, VisualManagerObject.OnlineChangeWithFullInitHelp.WaitTimeVar, "ULINT");

                ISequenceStatement sequenceStatement = pou.AssureImplementation(this.LMBuilder);
                
                
                
                if (CompilerVersions.GE_V35_9)
                {
                    // Sets the task's bShouldBlock TRUE; the late after-online-change function
                    // sets it FALSE again.
                    IStatement disableTaskStatement = this.LMBuilder.CreateAssignmentStatement(null,
                                                                                               this.TaskVariable(VisualManagerObject.OnlineChangeWithFullInitHelp.TaskShouldBlockVar),
                                                                                               this._lmHelp.Value_TRUE_Literal);

                    // A Trigger operator with no operands; it is added to the sequence only from
                    // V3.5.13.
                    IStatement triggerReorgStatement = this.LMBuilder.CreateExpressionStatement( 
                                                                                    this.LMBuilder.CreateOperatorExpression(null, 
                                                                                                                            Operator.Trigger, 
                                                                                                                            new List<IExpression>()));
                    // Assigns the literal 2000 to uliWaitTime, which the sleep call below receives
                    // as its argument.
                    IStatement setTimeoutStatement = this.LMBuilder.CreateAssignmentStatement(null,
                                                                                              this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.WaitTimeVar),
                                                                                              this.LMBuilder.CreateLiteralExpression(null, 2000L));

                    IExpression isActiveExpr = this.TaskVariable(VisualManagerObject.OnlineChangeWithFullInitHelp.TaskIsActiveVar);

                    // Builds the qualified access
                    // VisuElems.VisuElemBase.CmpSchedule.SchedWaitSleep.
                    IExpression sleepFunctionExpr = this._lmHelp.CreateCompoAccess("VisuElems", "VisuElemBase", "CmpSchedule", "SchedWaitSleep");
                    // The sleep call is emitted so that it takes effect only if that POU is
                    // defined.
                    IStatement conditionallyCallSleepStatement = this.CreateConditionalCallIfPouDefined(sleepFunctionExpr,
                                                                                                new IExpression[] { this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.WaitTimeVar) });

                    // WHILE <task POU>.bActive DO sleep; the loop ends only once the task reports
                    // itself inactive.
                    IStatement whileActiveDoSleepStatement = this.LMBuilder.CreateWhileStatement(null,
                                                                                                 isActiveExpr,
                                                                                                 this._lmHelp.CreateSequenceStatement(conditionallyCallSleepStatement));

                    // Notify with TRUE here; the after-online-change function calls it with FALSE.
                    IStatement callOnlinChangeNotifyStatement = this.CallOnlineChangeNotify(true);
                    
                    
                    // Global exit of the default visu directory.
                    IStatement visuGlobalExitFunctionCallStatement = this.CreateLateCallStatment(
                        string.Format("__explicit__globalexit__{0}(FALSE)", VisualManagerObject.DEFAULT_VISU_DIR)); //one iff not init/exit in Init/Exit - pou
                    
                    // Global exit of visu_late; it is added before the default exit below.
                    IStatement visuGlobalExitFunctionCallStatement2 = this.CreateLateCallStatment(
                        string.Format("__explicit__globalexit__{0}(FALSE)", "visu_late")); //one iff not init/exit in Init/Exit - pou


                    // From V3.5.10 the generated-namespace exit is chained in front of the default
                    // exit, the reverse of the init order in the after-online-change function.
                    if (CompilerVersions.GE_V35_10)
                    {
                        var visuGlobalExitGeneratedNSFunctionCallStatement = this.CreateLateCallStatment(
                            string.Format("__explicit__globalexit__{0}(FALSE)", "visu_generated")); //one iff not init/exit in Init/Exit - pou

                        visuGlobalExitFunctionCallStatement = this._lmHelp.CreateSequenceStatement(visuGlobalExitGeneratedNSFunctionCallStatement, 
                                                                                                   visuGlobalExitFunctionCallStatement);
                    }





                    IStatement tracingStatement = this.ConditionallyLog("Before visu onlinechange enter");                    
                    IStatement tracingStatement2= this.ConditionallyLog("Before visu onlinechange calling exit");
                    IStatement tracingStatement3 = this.ConditionallyLog("Before visu onlinechange leave");

                    // Statements are appended one by one because two of them depend on version
                    // checks.
                    var ifStatLic = this._lmHelp.CreateSequenceStatement(tracingStatement);


                    // Blocking comes before the wait loop, so the loop waits for a task that has
                    // already been told to block.
                    ifStatLic.AddStatement(disableTaskStatement);

                    // The trigger statement is only included from V3.5.13.
                    if (CompilerVersions.GE_V35_13)
                    {
                        ifStatLic.AddStatement(triggerReorgStatement);
                    }
                    
                    // The wait value must be assigned before the loop that passes it to the sleep
                    // call.
                    ifStatLic.AddStatement(setTimeoutStatement);
                    ifStatLic.AddStatement(whileActiveDoSleepStatement);
                    ifStatLic.AddStatement(callOnlinChangeNotifyStatement);
                    
                    //Die statements werden aufwändig erzeugt und übergeben, obwohl nicht gebraucht im CodeOnlyChanged (see STS_94290)
                    //deshalb fragen wir CodeOnlyChanged zu erst ab.
                    ifStatLic.AddStatement(tracingStatement2);
                    
                    if (VisualizationProfileVersions.GE_V35_14_30)
                    {
                        ifStatLic.AddStatement(this.GetFunctionFallVisuFctHandleExit(true));
                    }
                    // Exits run late first, then default (with generated in front), the reverse of
                    // the init order.
                    ifStatLic.AddStatement(visuGlobalExitFunctionCallStatement2);   

                    ifStatLic.AddStatement(visuGlobalExitFunctionCallStatement);
                    ifStatLic.AddStatement(tracingStatement3);

                    var taskNaming = this._taskingInfo.TaskPOUName;
                    var taskName = this._taskingInfo.TaskName;

                    IStatement message = this._lmHelp.CreateMessageStatement(String.Format(Strings.VisuCallExpectedInTask_Pattern, taskName),
                                                                                   Severity.Warning,
                                                                                   true);
                    
                    // The whole sequence runs only when bOnlyCodeChanged is FALSE.
                    IStatement notCodeOnlyChangedIf = this.CreateNotCodeOnlyChangedIf(ifStatLic);
                    
                    // Builds the defined(<task POU>) condition.
                    IExpression expr = this.LMBuilder.CreateDefinedExpression(null, 
                                                                              this.LMBuilder.CreateVariableReference(null, 
                                                                              this._lmHelp.CreateVarExpr(taskNaming)));
                    
                    ISequenceStatement pragmaIfThenContent = this._lmHelp.CreateSequenceStatement(notCodeOnlyChangedIf);
                    
                    ISequenceStatement pragmaIfElseContent = this._lmHelp.CreateSequenceStatement(message);
                    
                    // Result: {IF defined(task POU)} IF NOT bOnlyCodeChanged THEN ... {ELSE}
                    // warning message {END_IF}.
                    sequenceStatement.AddStatement(this.LMBuilder.CreatePragmaIfStatement(null, expr, (ISequenceStatement2)pragmaIfThenContent, (ISequenceStatement2)pragmaIfElseContent));

                }
                else
                {

                    // Older versions: same block, wait and notify steps, without the trigger, the
                    // profile-dependent VisuFctHandleExit and the generated-namespace exit.
                    IStatement disableTaskStatement = this.LMBuilder.CreateAssignmentStatement(null,
                                                                                               this.TaskVariable(VisualManagerObject.OnlineChangeWithFullInitHelp.TaskShouldBlockVar),
                                                                                               this._lmHelp.Value_TRUE_Literal);

                    IStatement setTimeoutStatement = this.LMBuilder.CreateAssignmentStatement(null,
                                                                                              this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.WaitTimeVar),
                                                                                              this.LMBuilder.CreateLiteralExpression(null, 2000L));

                    IExpression isActiveExpr = this.TaskVariable(VisualManagerObject.OnlineChangeWithFullInitHelp.TaskIsActiveVar);

                    IExpression sleepFunctionExpr = this._lmHelp.CreateCompoAccess("VisuElems", "VisuElemBase", "CmpSchedule", "SchedWaitSleep");
                    IStatement conditionallyCallSleepStatement = this.CreateConditionalCallIfPouDefined(sleepFunctionExpr,
                                                                                                new IExpression[] { this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.WaitTimeVar) });

                    IStatement whileActiveDoSleepStatement = this.LMBuilder.CreateWhileStatement(null,
                                                                                                 isActiveExpr,
                                                                                                 this._lmHelp.CreateSequenceStatement(conditionallyCallSleepStatement));

                    IStatement callOnlinChangeNotifyStatement = this.CallOnlineChangeNotify(true);
                    
                    IStatement visuGlobalExitFunctionCallStatement = this.CreateLateCallStatment(
                        string.Format("__explicit__globalexit__{0}(FALSE)", VisualManagerObject.DEFAULT_VISU_DIR)); //one iff not init/exit in Init/Exit - pou
                    IStatement visuGlobalExitLateFunctionCallStatement = this.CreateLateCallStatment(
                        string.Format("__explicit__globalexit__{0}(FALSE)", "visu_late")); //one iff not init/exit in Init/Exit - pou

                    IStatement tracingStatement = this.ConditionallyLog("Before visu onlinechange enter");                    
                    IStatement tracingStatement2= this.ConditionallyLog("Before visu onlinechange calling exit");
                    IStatement tracingStatement3 = this.ConditionallyLog("Before visu onlinechange leave");

                    // Order inside the IF: trace, block, wait value, wait loop, notify with TRUE,
                    // trace, late exit, default exit, trace.
                    var ifStat = this._lmHelp.CreateSequenceStatement(tracingStatement,
                                                                      disableTaskStatement,
                                                                      setTimeoutStatement,
                                                                      whileActiveDoSleepStatement,
                                                                      callOnlinChangeNotifyStatement,
                                                                      tracingStatement2,
                                                                      visuGlobalExitLateFunctionCallStatement,
                                                                      visuGlobalExitFunctionCallStatement,
                                                                      tracingStatement3);
                    sequenceStatement.AddStatement(this.CreateNotCodeOnlyChangedIf(ifStat));


                    IExpression expr = this.LMBuilder.CreatePragmaOperatorExpression(null, 
                                                                                     Operator.Not, 
                                                                                     (IExpression)this.LMBuilder.CreateVariableReference(null, 
                                                                                     this._lmHelp.CreateVarExpr(this._taskingInfo.TaskPOUName)), 
                                                                                     null);

                    var taskName             = this._taskingInfo.TaskName;

                    // In this branch the missing task is reported as an error, not as the warning
                    // used from V3.5.9.
                    IStatement message = this._lmHelp.CreateMessageStatement(
                        String.Format(Strings.VisuCallExpectedInTask_Pattern, taskName),
                        Severity.Error, true);

                    sequenceStatement.AddStatement(this.LMBuilder.CreatePragmaIfStatement(null, 
                                                                                          expr, 
                                                                                          this._lmHelp.CreateSequenceStatement(message), 
                                                                                          null));

                }
                return pou;
            }

            //Die statements werden aufwändig erzeugt und übergeben, obwohl nicht gebraucht im CodeOnlyChanged (see STS_94290)
            //deshalb fragen wir CodeOnlyChanged zu erst ab.
            private IStatement CreateNotCodeOnlyChangedIf(ISequenceStatement2 conditionalContent)
            {
                // Only a debug-build check; the content becomes the THEN part of the IF.
                System.Diagnostics.Debug.Assert(conditionalContent != null, "conditionalContent != null");

                // Builds NOT bOnlyCodeChanged; the function using it must declare that variable
                // first, as each caller does.
                IExpression conditionExpr = this.LMBuilder.CreateOperatorExpression(null,
                                                                                    Operator.Not,
                                                                                    this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.CodeOnlyChangedVar));

                // The IF has no ELSE, so a code-only change runs nothing of the content.
                return this.LMBuilder.CreateIfStatement(null, conditionExpr, conditionalContent);
            }

            private Function CreateWithinInitExitPou()
            {
                // Default visu directory with slot "25000" and the manager's stored init/exit
                // GUID.
                return this.CreateWithinInitExitPou(VisualManagerObject.DEFAULT_VISU_DIR, "25000", this._vmo._guidInitExitCallingPOU);
            }

            /// <summary>Late</summary> 
            private Function CreateWithinInitExitPouLate()
            {

                // The visu_late variant uses slot "70000" and its own stored GUID.
                return this.CreateWithinInitExitPou("visu_late", "70000", this._vmo._guidInitExitCallingPOULate);
            }


            /// <summary>Generated</summary> 
            private Function CreateWithinInitExitPouGenerated()
            {
                // A name-based version-5 GUID from the plugin GUID, the manager's object GUID and
                // the function name, so the same manager yields the same GUID each time it is
                // generated.
                Guid lmguid = GuidHelper.CreateNameBasedGuid(VisualManagerObject.MyPluginGuid, 
                                                             this._vmo.MetaObject.ObjectGuid, 
                                                             "Visu__VisualManager__WithinInitAndExit__visu_generated", 
                                                             GuidHelper.UUIDVersion.Version5);

                // Slot "25100" for the generated-namespace variant, created only from V3.5.10.
                return this.CreateWithinInitExitPou("visu_generated", "25100", lmguid);
            }

            /// <summary>
            /// Builds &lt;task POU&gt;.&lt;name&gt;, e.g. "bActive" gives an access to the bActive
            /// member of the task POU.
            /// </summary>
            private IExpression TaskVariable(string name)
            {
                return this._lmHelp.CreateCompoAccess(new string[] { this._taskingInfo.TaskPOUName, name });
            }

            /// <summary>
            /// Creates the POU that calls initialization and exit function of visu and svge containers
            /// </summary> 
            private Function CreateWithinInitExitPou(string explicitInitExitKey, string slot, Guid lmGuid)
            {
                // Debug-only checks; the key forms both the function name and the explicit
                // init/exit call names.
                System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(explicitInitExitKey), "!string.IsNullOrEmpty(explicitInitExitKey)");
                System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(slot), "!string.IsNullOrEmpty(slot)");

                // The key is appended to the function name, e.g. "visu_late" gives
                // Visu__VisualManager__WithinInitAndExit__visu_late.
                Function pou = this.CreateGloballyCalledFunction(
                    "Visu__VisualManager__WithinInitAndExit__" + explicitInitExitKey,
                    lmGuid,
                    CompileAttributes.ATTRIBUTE_CALL_WITHIN_GLOBAL_INIT_EXIT_SLOT,
                    slot);

                // The two BOOL inputs select between exit, hot-restart init and normal init.
                this.DeclareBoolVarInput(pou, InitRetainsVar);
                this.DeclareBoolVarInput(pou, InExitVar);

                // Obtains the body sequence that receives the single IF/ELSE built below.
                ISequenceStatement2 sequence = pou.AssureImplementation(this.LMBuilder);

                // Trace text names the key, e.g. "Calling visu global exit (visu_late)".
                IStatement tracingStatement = this.ConditionallyLog(string.Format("Calling visu global exit ({0})", explicitInitExitKey));
                IStatement globalExitFunctionCall = this.CreateLateCallStatment(
                    string.Format("__explicit__globalexit__{0}(FALSE)", explicitInitExitKey));

                IStatement tracingStatement2 = this.ConditionallyLog(string.Format("Calling visu global init ({0})", explicitInitExitKey));

                // Hot-restart init passes TRUE as first argument, normal init FALSE; which one
                // runs depends on bInitRetains.
                IStatement hotRestartInitFcCall = this.CreateLateCallStatment(
                    string.Format("__explicit__globalinit__{0}(TRUE, FALSE)", explicitInitExitKey));
                IStatement globalInitFunctionCall = this.CreateLateCallStatment(
                    string.Format("__explicit__globalinit__{0}(FALSE, FALSE)", explicitInitExitKey));

                // bInExitCode selects the exit branch of the outer IF.
                IExpression isExiting         = this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.InExitVar);
                // bInitRetains selects the hot-restart call within the init branch.
                IExpression isInitializing    = this._lmHelp.CreateVarExpr(VisualManagerObject.OnlineChangeWithFullInitHelp.InitRetainsVar);

                // Init branch: trace, IF bInitRetains THEN hot-restart init ELSE normal init, then
                // the after-init statements.
                ISequenceStatement2 ifTrueInitStmt = this._lmHelp.CreateSequenceStatement(tracingStatement2,
                                                                                      this.LMBuilder.CreateIfStatement(null, 
                                                                                                                       isInitializing, 
                                                                                                                       this._lmHelp.CreateSequenceStatement(hotRestartInitFcCall), 
                                                                                                                       this._lmHelp.CreateSequenceStatement(globalInitFunctionCall)),
                                                                                      this.GetStatementsToCallAfterInit());

                // Exit branch: trace, for visu_late with a new enough profile
                // VisuFctHandleExit(FALSE), then the global exit.
                ISequenceStatement2 ifTrueExitStmt= this._lmHelp.CreateSequenceStatement(tracingStatement);
                this.AppendStatementsToCallAfterExit(ifTrueExitStmt, explicitInitExitKey);
                ifTrueExitStmt.AddStatement(globalExitFunctionCall);

                // IF bInExitCode THEN exit branch ELSE init branch; exactly one of them runs per
                // call.
                sequence.AddStatement(this.LMBuilder.CreateIfStatement(null,
                                                                       isExiting, 
                                                                       ifTrueExitStmt, 
                                                                       ifTrueInitStmt));
                return pou;
            }


            private void AppendStatementsToCallAfterExit(ISequenceStatement2 sequenceStatement, string explicitInitExitKey)
            {
                if (VisualizationProfileVersions.GE_V35_14_30)
                {
                    //Seit 3.5.8.30 ist dies abhängig von der Version des Visu Profiles. Nur visu_late
                    //Die Sonderbehandlung für V3.4 läuft, wenn das V3.4 Visu Profil benutzt wird
                    if (explicitInitExitKey == "visu_late")
                        sequenceStatement.AddStatement(this.GetFunctionFallVisuFctHandleExit(false));
                }
            }

            /// <summary>
            /// Builds a call of VisuElems.VisuElemBase.VisuFctHandleExit with the flag as BOOL
            /// literal: TRUE from the before-online-change function, FALSE from the visu_late exit
            /// branch.
            /// </summary>
            private IStatement GetFunctionFallVisuFctHandleExit(bool bDuringOnlineChange)
            {
                IStatement globalExitFunctionCall = this._lmHelp.CreateFunctionCallStatement(
                    "VisuElems.VisuElemBase.VisuFctHandleExit",
                    new IExpression[] { this._lmHelp.GetBooleanLiteral(bDuringOnlineChange) });

                return globalExitFunctionCall;
            }
        }
    }
}
