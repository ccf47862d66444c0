/*
 * Builds the structured-text function block that implements a visual object and returns it as a
 * language-model XML string. Generate drives the whole process. It creates the instance name
 * helper and declares all variables, which also fixes the generated names kept in _genVariables.
 * It then fills each method body of the FbHelper, and passes the expressions collected from
 * Initialize and Update on to ElementInfo. If the global checks already failed, only an Initialize
 * method holding the error statements is produced. Many emitted methods loop over IElemArray,
 * which Initialize fills in VisualElemList order, and many branches depend on CompilerVersions
 * flags and the major language model version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Document;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region STCodeGenerator
	/// <summary>
	/// This class is used to generate the language model out of an complete visual object.
	/// </summary>
    public class STCodeGenerator
    {

        #region Member

        /// <summary>
        /// Shared source of everything the generator reads: the visual object, the top-level
        /// VisualElemList that fixes IElemArray order, the flat element list, description trees,
        /// interface info, identifiers and the language model version. The constructor rejects
        /// null, so every method dereferences it freely.
        /// </summary>
        private CodeGenContext _cgContext;
        /// <summary>
        /// Function block model that every Generate method writes into. The constructor creates it
        /// empty, as either a visualization block or a dialog block, and BuildLanguageModel turns
        /// it into XML at the very end.
        /// </summary>
        private FbHelper m_FbGenerator;

        /// <summary>
        /// Lookup from an element Guid plus a complex input implementation name to the instance
        /// name used under GenInp. Only AddComplexInputAssignments reads it, and the constructor
        /// stores it without a null check.
        /// </summary>
        private ComplexInputInstanceList _complInputInsts ;
        

        /// <summary>
        /// Generate configures this template to run an INT index from 0 to VisualElemList.Count -
        /// 1. It is never emitted itself: GenerateElementForControlledStatement duplicates it for
        /// each method body.
        /// </summary>
        private ForHelper m_TemplForHelper = new ForHelper(); // Template helper for a for statement with tree depth indicator
        /// <summary>
        /// Assigned in Generate before CreateVarDecls runs, so it is null until then. It maps
        /// instance names to their array names under GE_V32_0_4, and its constructor also collects
        /// duplicate-name errors.
        /// </summary>
        private ElementInstanceNameHelper_Textual _elementInstanceNameHelper;
        
        /// <summary>
        /// Holds the generated names of the initialization flag, namespace variable, frames count
        /// array and internal flags variable. AddInternalDecls picks them, so readers must run
        /// after CreateVarDecls.
        /// </summary>
        private GeneratedVisuFbVariables _genVariables = new GeneratedVisuFbVariables();
        /// <summary>
        /// Filled in Generate and then handed to the dynamic-instance factory. It is later asked
        /// for used variables and error messages, and finally writes its own language model after
        /// the function block.
        /// </summary>
        private ComplexElementInitialization_Textual _complexElemInit = new ComplexElementInitialization_Textual();


        #endregion Member

        #region Constructor / Destructor

        /// <summary>
        /// Picks the empty block template by usage type. Visualization and CompiledPrototype get
        /// the IVisualisation block; every other usage type gets the dialog block. Both templates
        /// use the context's major language model version, which later generators also branch on.
        /// </summary>
        public STCodeGenerator(GenericFbDescription desc, ComplexInputInstanceList compInsts, 
            CodeGenContext cgContext,VisualUsageType usageType )
        {
            // Only cgContext is checked here; desc is passed to the template factory as given, and
            // compInsts is stored as given.
            if (cgContext == null) {

                throw new ArgumentNullException("cgContext");
            }

            _cgContext = cgContext;
            _complInputInsts = compInsts;


            //Create an empty Fb for in visualisation
            if (usageType == VisualUsageType.Visualization || usageType == VisualUsageType.CompiledPrototype)
            {
                m_FbGenerator = GenericFbGenerator.CreateEmptyIVisualisationFb(string.Empty,
                    desc, cgContext.MajorLanguageModelVersion);
            }
            else
            {
                m_FbGenerator = GenericFbGenerator.CreateEmptyIVisualisationDialogFb(string.Empty,
                    desc, cgContext.MajorLanguageModelVersion);
            }
        }

        #endregion Constructor / Destructor

        #region Properties
        #endregion Properties

        #region Methods

        /// <summary>
        /// Core method of this class. Generates the language model for this visualization.
        /// 
        /// The result of this function are the language model and the error messages of the generation returned through an out reference. 
        /// 
        /// </summary>
        /// <param name="errors">The global errors existing before the preprocessing. <see cref="GlobalErrorChecks_Textual"/></param>
        /// <param name="stsUsedInputVars">returns the used visu variables (as string expressions) that got an assignment by arraytarget (as strings)</param>
        /// <returns></returns>
        public string Generate(GlobalErrorChecks_Textual errors, string[] stsUsedInputVars, VisualUsageType usageType, List<List<String>> codeListTable)
        {
            // The asserts only fire in debug builds. In a release build, a null stsUsedInputVars
            // fails later at list1.AddRange with ArgumentNullException.
            Debug.Assert(stsUsedInputVars != null);
            Debug.Assert(errors != null);

            // On the error-free path every method body is generated. Call order matters because
            // later steps read helpers and names that earlier steps create: the name helper,
            // _genVariables and the frames counter.
            if (errors.NoErrors)
            {
                // Must precede CreateVarDecls, which passes the filled _complexElemInit to the
                // dynamic-instance list factory.
                _complexElemInit.Fill(_cgContext);

                m_FbGenerator.Declaration.InvalidatePrefix("__blobinit_");

                // Built from the flat element list before CreateVarDecls, which hands it to the
                // dynamic-instance visitor and asks it for array declarations.
                _elementInstanceNameHelper = new ElementInstanceNameHelper_Textual(
                    _cgContext.AllElementsFlat);

                FindDynamicInstancesVisitor usedDynInstances;
                // Declares all block variables and, through AddInternalDecls, fixes the names in
                // _genVariables. The returned visitor's dynamic-instance list then feeds
                // Initialize, Update and nested element handling.
                this.CreateVarDecls(m_FbGenerator.Declaration, out usedDynInstances, usageType);
                

                AddVisuFunctionBlockAttributes();

                // Template for every element loop. With 4 top-level elements it yields FOR
                // _visu_localloop_element_index := 0 TO 3, matching the IElemArray bounds declared
                // in CreateVarDecls.
                m_TemplForHelper.SetStartExpression("_visu_localloop_element_index", "INT", "0");
                m_TemplForHelper.StopExpression = string.Format("{0}", _cgContext.VisualElemList.Count - 1);


                // One counter is shared by two steps. GenerateInit registers every element with it
                // and may emit its declaration and initialization, and GenerateGetUpdateRects
                // reads per-frame maxima from it, so Initialize must be generated first. Its name
                // comes from _genVariables, which CreateVarDecls set just above.
                FramesMaximalElementCounterHelp framesCounter 
                    = new FramesMaximalElementCounterHelp(CompilerVersions.GE_V33_1_0 ?
                    _genVariables.FramesCountArrayVar : "unuseddummy");


                #region Generate Code

                string[] temp;
                // Collects every expression the generated code reads or assigns: the caller's
                // input variables, the values returned by Initialize and Update, and the complex
                // initialization variables. The combined list drives data server activation in
                // ElementInfo.
                List<string> list1 = new List<string>();
                list1.AddRange(stsUsedInputVars);


                this.GenerateInit(m_FbGenerator, usedDynInstances, out temp, framesCounter);
                list1.AddRange(temp);

                this.GenerateUpdate(m_FbGenerator,usedDynInstances,out temp);
                list1.AddRange(temp);

                this.GenerateSetStaticState(m_FbGenerator);
                this.GeneratePaint(m_FbGenerator);
                this.GenerateContainsPoint(m_FbGenerator);
                this.GenerateGetUpdateRects(m_FbGenerator, framesCounter);
                this.GenerateSetClientData(m_FbGenerator);
                this.GenerateHandleInput(m_FbGenerator);
                this.GenerateGetSize(m_FbGenerator);
                #endregion

                list1.AddRange(_complexElemInit.GetUsedVariables(_cgContext.VisualObject));


                // Runs after Initialize, Update and the complex initialization query, so list1 is
                // complete when ElementInfo is built.
                this.GenerateElementInfo(list1.ToArray());


                this.GenerateGetTranslator(m_FbGenerator);
                // Version_0 blocks get the placeholder GetClientData and GetClientSpecificData
                // bodies. Version_1 blocks instead expose the element array and the element id
                // array.
                if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_0)
                {
                    this.GenerateGetClientData(m_FbGenerator);
                    this.GenerateGetClientSpecificData();
                }

                #region LMV2-Methods
                if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_1)
                {
                    this.GenerateGetElementArray();
                    this.GenerateGetElementIdArray();
                }
                #endregion

                this.GenerateSetVisuFlagsInternal();
                this.GenerateGetName();
                this.GenerateGetNamespace(m_FbGenerator);
                this.GenerateReInit();
                this.GenerateGetInitializeVersion();

                this.GenerateExit();

                // Dialog usage types also get the interface copy, interface size, instance and
                // result methods. These rely on the _pInterface and _result variables declared in
                // CreateVarDecls.
                if (Utilities.IsDialogVisualization(usageType))
                {
                    this.GenerateDialogGetInterface(_cgContext.InterfaceInfo);
                    this.GenerateDialogSetInterface(_cgContext.InterfaceInfo);
                    this.GenerateDialogGetInterfaceSize(_cgContext.InterfaceInfo);
                    this.GenerateDialogGetInstance();
                    this.GenerateDialogGetSetResult();
                }

                //Destruct-Method needs to be empty because exit_code is alread generated via psous attribute
                m_FbGenerator.GetMethod("Destruct").Statements = new Statement();
            }
            else
            {
                // With global errors, no variables or element code are generated. The block is
                // marked Implicit, and its Initialize holds only the collected error statements.
                m_FbGenerator.Implicit = true;
                this.GenerateErrorInitMethod(errors);
            }

            // Both paths end here. The complex element initialization model is added only on the
            // error-free path, inside BuildLanguageModel.
            return BuildLanguageModel(errors, codeListTable);
        }

        /// <summary>
        /// Creates the TextualVisuFb out of the FbGenerator.
        /// </summary>
        /// <param name="errors"></param>
        /// <returns></returns>
        private String BuildLanguageModel(GlobalErrorChecks_Textual errors, List<List<string>> codeListTable)
        {
            // Serializes the block as XML into an in-memory writer. The XML writer is closed in
            // finally even if generation throws, and the accumulated text is returned afterwards.
            StringWriter sw = new StringWriter();
            XmlWriter xmlWriter = null;
            try
            {
                xmlWriter = new XmlTextWriter(sw);

                var lmGen = new LanguageModelGenerator(xmlWriter, codeListTable);
                lmGen.MessageGuidPragma = _cgContext.VisualObject.MessageGuidPragma;

                m_FbGenerator.Name = Common.GetVisuTypename(_cgContext.VisualObject.MetaObject.Name); // this must be set before geterating the fb 
                m_FbGenerator.Generate(lmGen);

                if (errors.NoErrors)
                {
                    // Written after the block into the same XML stream, and only when there are no
                    // errors, because only that path filled _complexElemInit.
                    this._complexElemInit.GetLanguageModel(xmlWriter, _cgContext.VisualObject);
                }
            }
            finally
            {
                if (xmlWriter != null)
                    xmlWriter.Close();
            }
            return sw.ToString();
        }

        /// <summary>
        /// Adds some important properties to the generated fb.
        /// </summary>
        private void AddVisuFunctionBlockAttributes()
        {
            //Use new attribute for upward compatibility
            m_FbGenerator.Attributes.Add("visuattr_hasinterfacechecksum",
                string.Empty);

            // After the hasinterfacechecksum marker, exactly one of two attributes follows. With
            // interface info it is a checksum attribute built from the interface checksum; without
            // it the block is marked visuattr_emptyinterface.
            if (_cgContext.InterfaceInfo != null)
            {
                m_FbGenerator.Attributes.Add(
                    Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(
                        _cgContext.InterfaceInfo.Checksum), string.Empty);
            }
            else
            {
                m_FbGenerator.Attributes.Add(
                    "visuattr_emptyinterface",
                    string.Empty);
            }

            // Profile compatibility attributes are added only when GE_V33 holds and the id is zero
            // or more. A negative id adds neither attribute.
            if (CompilerVersions.GE_V33 && _cgContext.VisualObject.ProfileCompatibilityId >= 0)
            {
                m_FbGenerator.Attributes.Add("visuattr_hasprofilecompatibility",
                    string.Empty);
                m_FbGenerator.Attributes.Add(
                    Attributes.GeneratedVisuAttributes.GetProfileCompatibilityAttribute(
                        _cgContext.VisualObject.ProfileCompatibilityId), string.Empty);
            }
        }

        /// <summary>
        /// At this point we have not found any compiler version we will use, and we won't have any access 
        /// to languagemodel ids. So we write this table in a position independent manner.
        /// </summary>
        /// <param name="errors"></param>
        private void GenerateErrorInitMethod(GlobalErrorChecks_Textual errors)
        {
            // Replaces the Initialize body with one statement list holding the error messages from
            // the global checks. No other method body is touched on this path.
            MethodHelper mh = m_FbGenerator.GetMethod("Initialize");

            StatementList it = new StatementList();

            it.AddStatement(errors.ErrorMessages);

            mh.Statements = it;
        }


        /// <summary>
        /// Builds a separate name helper over the given list only to read its error messages. Each
        /// message is appended to Initialize as its own statement, and the helper used for name
        /// mapping is left untouched.
        /// </summary>
        private void CheckForDuplicateInstanceNames(ErrorHandler errHandler, FlatVisualElementList visualElemList)
        {
            var elementInstanceNamesHelper = new ElementInstanceNameHelper_Textual(visualElemList);
            if (elementInstanceNamesHelper.HasErrors)
            {
                foreach (string msg in elementInstanceNamesHelper.ErrorMessages)
                {
                    errHandler.AddErrorMessage(msg);
                }
            }
        }

        /// <summary>
        /// Generates the init-method of the visi fb.
        /// Initializes all elements and inputs of the visualization.
        /// The inputs are initialized on the base of the statements that were generated from the StyleSpecificationVisitor.
        /// The init-method is called at the first call of the update method.
        /// </summary>
        /// <param name="fb">Languagemodel function block of this visualisation</param>
        /// <param name="usedAnims">Class with information about programm variables used in the visualization</param>
        /// <param name="assignedValues">returns used external visu variables (as string expressions in the ST code)</param>
        /// 
        private void GenerateInit(FbHelper fb, FindDynamicInstancesVisitor usedAnims,
            out string[] assignedValues, FramesMaximalElementCounterHelp framesCounter)
        {
            // Initialize is built as one statement list. The error handler writes into the same
            // list; its final AddErrorMessages call inserts the checks at the front, ahead of
            // everything emitted here.
            MethodHelper mh = fb.GetMethod("Initialize");

            StatementList stl = new StatementList();


            // Under LT_V32_1_1 the missing visual manager error is appended here directly. Under
            // GE_V32_1_1, GetErrorMessages emits it inside the front error block instead.
            ErrorHandler errorHandler = new ErrorHandler(this, stl);
            if (errorHandler.MissingVisualManagerErrorNeeded && CompilerVersions.LT_V32_1_1)
            {   // >= 3.2.1.1: we use IFs for conditional code
                errorHandler.AddMissingVisualManagerError();
            }


            // Allocate 


            stl.AddStatement(GenerateAllocateClientDataCode());//Allocate client data

            // Clearing the flag that AddInternalDecls declares TRUE tells SetClientData that
            // Initialize has run, so it does not call Initialize(0) a second time.
            stl.AddStatement(string.Format("{0} := FALSE;", _genVariables.InitializationVar));//Initialization has succesfully finished
            // The first input of Initialize is the parent visualization. AfterInitializeHelper and
            // FB_Exit compare the stored parent with 0 to treat a parentless block as top level.
            stl.AddStatement(string.Format("{0} := {1};", "_VisParent", mh.Declaration.GetVar(Operator.Var_Input, 0).name));//Initialise visparent

            // Stores the checksum constant returned by GetInitializeVersion. SetClientData later
            // compares it with a fresh call and reinitializes when the two differ.
            stl.AddStatement(string.Format("{0} := {1}();", "_uiLastFoundVersion", "GetInitializeVersion"));

            // The duplicate-name check runs only under GE_V32_1_20, and its messages are appended
            // in place rather than placed at the front.
            if (CompilerVersions.GE_V32_1_20)
            {
                CheckForDuplicateInstanceNames(errorHandler, _cgContext.AllElementsFlat);
            }

            // array of element ids
            VisuBlobElemIdInitialization_Textual blobElemIds = new VisuBlobElemIdInitialization_Textual("ElemIdArray");
            // Slot i of IElemArray receives the i-th top-level element, so the array order equals
            // VisualElemList order. Only elements implementing IVisualElem6 contribute ids to
            // ElemIdArray.
            for (int i = 0; i < _cgContext.VisualElemList.Count; i++)
            {
                IVisualElem ive = _cgContext.VisualElemList[i];
                if (CompilerVersions.GE_V32_0_4)
                {
                    stl.AddStatement(string.Format("{0}[{1}] := {2};", "IElemArray", i,
                                                   _elementInstanceNameHelper.GetArrayInstanceName(ive.InstanceName)));
                }
                else
                {
                    stl.AddStatement(string.Format("{0}[{1}] := {2};", "IElemArray", i,
                                                   ive.InstanceName));
                }

                IVisualElem6 ive6 = ive as IVisualElem6;
                if (ive6 != null)
                    blobElemIds.AddElemId(ive6.Id);
            }


            // The cast expects the textual multiple-usage type. Any other type trips only the
            // debug assert in debug builds and then throws a NullReferenceException at
            // GetAssignments.
            MultipleUsageInstances_Textual textualMultipleInsts =
                usedAnims.UsedDynamicInstances.MultipleUsages as MultipleUsageInstances_Textual;
            Debug.Assert(textualMultipleInsts != null, "textualMultipleInsts != null");
            foreach (string s in textualMultipleInsts.GetAssignments())
            {
                stl.AddStatement(s);
            }
            

            // Visu elements

            VisuBlobInitInitialization_Textual visuBlobInit = new VisuBlobInitInitialization_Textual(_cgContext);
            List<string> vars = new List<string>();
            // Initialization values are reported back to the caller only under GE_V31_3_2. The
            // per-element code is generated either way.
            bool bExecutionForAllInstances = CompilerVersions.GE_V31_3_2;
            // Running index over the flat element list. It starts at -1 so the first element gets
            // 0, and tells the blob initializer which element the visitor is currently working on.
            int visuelemCounter = -1;

            foreach (FlatVisualElementEntry entry in _cgContext.AllElementsFlat)
            {
                visuelemCounter++;
                IVisualElem ive = entry.Element;
                string stInstName = ive.InstanceName;
                if (CompilerVersions.GE_V32_0_4)
                {
                    stInstName = _elementInstanceNameHelper.GetArrayInstanceName(stInstName);
                }

                ITypeNodeTree desc = _cgContext.DescriptionTrees.GetTypeNodeTree(ive.Identification);

                visuBlobInit.CurrentElementNumber = visuelemCounter;
                // The visitor is created with its third argument true here, while GenerateUpdate
                // passes false. Only this call passes the blob initializer and the interface info.
                // It yields the element's assignments, extra temporaries for Initialize, and
                // whether instance lazies are used.
                var visitor = new VarAssignGeneratorVisitor_Textual(stInstName,
                                                                    usedAnims.UsedDynamicInstances, true, m_FbGenerator,
                                                                    Utilities.NeedsCenter(desc), visuBlobInit, _cgContext.InterfaceInfo, _cgContext, null);
                desc.Accept(visitor);
                if (bExecutionForAllInstances)
                {
                    vars.AddRange(visitor.AssignmentValuesInit);
                }

                mh.Declaration.AddVariables(visitor.AdditionalVariables);
                if (visitor.UsingInstanceLazies)
                {
                    // Writing the key with a null value only marks Initialize as using instance
                    // lazies. Repeating it for several elements leaves a single entry.
                    mh.Attributes[CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES] = null;
                }

                string[] anims = visitor.GetAssignments();


                // Every statement of this element receives a source position derived from the
                // element's index or id, so each generated line can be traced back to its element.
                var instancePosition = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
                instancePosition.AnyGeneratedMethod = true;

                foreach (string anim in anims)
                {
                    var sourcepos = visitor.GetSourcePosition(anim, instancePosition);


                    stl.AddStatement(anim, sourcepos);
                }

                // Input type node initialization is generated for every element. Complex element
                // initialization code is added only when some complex init instance exists.
                List<IAdditionalGeneration> gens = new List<IAdditionalGeneration>(2)
                                                       {new InputTypeNodeInitialisationGenerator()};
                if (usedAnims.UsedDynamicInstances.HasComplexInitInstances())
                {
                    gens.Add(new ComplexElementInitializationGenerator());
                }
                var addVisitor = new AdditionalCodeGeneratorVisitor(_cgContext, ive, stInstName, gens,
                                                                    usedAnims.UsedDynamicInstances);
                desc.Accept(addVisitor);
                foreach (string genexpr in addVisitor.GeneratedExpressions)
                {
                    stl.AddStatement(genexpr);
                }

                // Complex input assignments go into Initialize only under LT_V33_1_0;
                // GenerateUpdate emits them under GE_V33_1_0. The out parameter serves as
                // per-element scratch here and is overwritten after the loop.
                if (CompilerVersions.LT_V33_1_0)
                {
                    AddComplexInputAssignments(ive, stl, usedAnims.UsedDynamicInstances, instancePosition,
                                               _cgContext.IdentifierGenerator, out assignedValues);
                    vars.AddRange(assignedValues);
                }

                // Every flat element, frame or not, is registered with the shared frames counter.
                framesCounter.AddElement(entry.Element);
                
            }

            assignedValues = vars.ToArray();


            // When GE_V33 holds, element numbers are assigned after the input, complex and nested
            // initializations; otherwise they are assigned before them.
            bool bAssignElemNumbersAfterInits = CompilerVersions.GE_V33;
            if (!bAssignElemNumbersAfterInits)
            {
                AddAssignElemNumbersCode(stl);
            }

            AddInputInitializeCode(stl);

            AddComplexInitializsationInitializeCode(stl, usedAnims.UsedDynamicInstances);

            // The nested element list is converted once. It is used both for the nested element
            // setup and for the blob initialization code.
            NestedElementChildInfo[] nestedElementChildInfo = Fun.ToArr<NestedElementChildInfo>(usedAnims.UsedDynamicInstances.NestedElements);
            this.AddNestedElementInitializations(stl, errorHandler, nestedElementChildInfo);

            if (bAssignElemNumbersAfterInits)
            {
                AddAssignElemNumbersCode(stl);
            }

            // Blob
                StatementList loopStatements = new StatementList();

                {
                    // Body of the final element loop: each top-level element's Initialize receives
                    // THIS^. AddBlobInitAssignments may append a per-element blob assignment to
                    // this same body.
                    Statement loopStatement = new Statement(
                        string.Format("{0}[{1}].{2}(THIS^);", "IElemArray", m_TemplForHelper.RunVar, "Initialize"));
                    loopStatements.AddStatement(loopStatement);
                }

            this.AddBlobInitAssignments(fb, mh, stl, visuBlobInit, blobElemIds, nestedElementChildInfo, loopStatements, 
                nestedElementChildInfo);

            // 
            stl.AddStatement(GenerateElementForControlledStatement(loopStatements));
            errorHandler.AddErrorMessages(!visuBlobInit.Empty);

            // The frames count array is declared on the block and initialized only when GE_V33_1_0
            // holds and the counter reports it as necessary.
            if (CompilerVersions.GE_V33_1_0 && framesCounter.Necessary())
            {
                fb.Declaration.AddVariable(framesCounter.GetDeclaration());
                stl.AddStatement(framesCounter.GetInitializationCode(_cgContext.Identifiers,
                                             _elementInstanceNameHelper));
            }
            // The after-initialize code is appended last, after the element loop and the frames
            // counter setup.
            AfterInitializeHelper afterInitHelper = new AfterInitializeHelper(mh, this);
            stl.AddStatement(afterInitHelper.MethodCode);


            mh.Statements = stl;
        }

        /// <summary>
        /// Under LT_V33, any nested element produces only the groups-not-supported error. Otherwise
        /// one library check is added, then one block per nested element that fills its child
        /// interface array in order and links the array to the parent. For a group G with children
        /// c1 and c2, the block sets arr[0] and arr[1] to their mapped names, then sets G's
        /// children structure pReferences to ADR(arr), and, when counts are written, iCount to 2.
        /// </summary>
        private void AddNestedElementInitializations(StatementList stmts,
                                                   ErrorHandler errh, NestedElementChildInfo[] nestedElementChildInfo)
        {
            Debug.Assert(nestedElementChildInfo != null);

            



            if (nestedElementChildInfo.Length != 0 && CompilerVersions.LT_V33)
            {
                errh.AddGroupsNotYetSupportedError();
            }
            else
            {
                if (nestedElementChildInfo.Length != 0)
                {
                    errh.AddGroupsLibrayCheck();

                    foreach (NestedElementChildInfo nfi in nestedElementChildInfo)
                    {
                        
                        StringBuilder sbInit = new StringBuilder(1000);
                        sbInit.AppendLine("{implicit on}");
                        {
                            int ix = 0;
                            foreach (string stChildInstanceName in nfi.ChildInstanceNames)
                            {
                                string stChildRef 
                                    = _elementInstanceNameHelper.GetArrayInstanceName(stChildInstanceName);


                                sbInit.AppendLine(string.Format("{0}[{1}] := {2};"
                                    , nfi.InterfaceArrayName, ix, stChildRef));
                                ix++;
                            }
                            
                        }

                        string stParentVar 
                            = _elementInstanceNameHelper.GetArrayInstanceName(nfi.NestedElement.InstanceName);
                        
                        sbInit.AppendLine(string.Format("{0}.{1}.pReferences := ADR({2});"
                            , stParentVar, nfi.ChildrenStructureVarName, nfi.InterfaceArrayName));

                        // Element id addresses are linked only for Version_1, whose blocks also
                        // declare the id arrays in AddBlobInitAssignments.
                        if (this._cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_1)
                        {
                            sbInit.AppendLine(string.Format("{0}.{1}.pElemIds := ADR({2});"
                                , stParentVar, nfi.ChildrenStructureVarName, nfi.ChildrenElemIdsVarName));
                        }
                        
                        // Whether iCount is written depends on the compiler version and the
                        // language model version; see GenerateNumberOfGroupedElementAssignment.
                        if (GenerateNumberOfGroupedElementAssignment())
                        {
                            sbInit.AppendLine(string.Format("{0}.{1}.iCount := {2};"
                                , stParentVar, nfi.ChildrenStructureVarName, nfi.ChildInstanceNames.Count));
                        }

                        sbInit.AppendLine("{implicit off}");
                        
                        stmts.AddStatement(sbInit.ToString());
                    }
                }
            }
        }


        private bool GenerateNumberOfGroupedElementAssignment()
        {

            Version vCompilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
            Version vCompVersion3_3_0_0 = new Version(3, 3, 0, 0);
            Version vCompVersion3_3_0_0_SP10 = new Version(3, 3, 0, 10);
            Version vCompVersion3_3_0_0_SP20 = new Version(3, 3, 0, 20);

            if (vCompilerVersion >= vCompVersion3_3_0_0_SP20)
            {
                return true;
            }
            if (vCompilerVersion >= vCompVersion3_3_0_0 && vCompilerVersion < vCompVersion3_3_0_0_SP10)
            {
                return true;
            }

            if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_1
                && vCompilerVersion >= vCompVersion3_3_0_0_SP10 && vCompilerVersion < vCompVersion3_3_0_0_SP20)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Appends a VAR_STAT section to the block's additional declarations while keeping the
        /// existing text, which includes the interface reference text that CreateVarDecls assigns.
        /// This method must therefore run after CreateVarDecls. The section holds the blob
        /// variables when there are any, and for Version_1 the element id array plus each nested
        /// element's id array.
        /// </summary>
        private void AddBlobInitAssignments(FbHelper fb, MethodHelper mh, StatementList stmts, VisuBlobInitInitialization_Textual blobinit, VisuBlobElemIdInitialization_Textual blobinitElemIds,
            NestedElementChildInfo[] nestedElementInfo, StatementList loopstmts, NestedElementChildInfo[] nestedElementChildInfo)
        {

            {
                StringBuilder sb = new StringBuilder(fb.Declaration.AdditionalDeclarations);
                sb.AppendLine("VAR_STAT");

                if (!blobinit.Empty)
                {
                    sb.Append(blobinit.GetVariableDeclaration());
                }


                if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_1)
                {
                    sb.Append(blobinitElemIds.GetVariableDeclaration());
                    foreach (NestedElementChildInfo nfi in nestedElementInfo)
                    {
                        VisuBlobElemIdInitialization_Textual vbei =
                            nfi.BlobInitElemIds as VisuBlobElemIdInitialization_Textual;
                        if (vbei != null)
                            sb.Append(vbei.GetVariableDeclaration());
                    }
                }


                sb.AppendLine("END_VAR");
                fb.Declaration.AdditionalDeclarations = sb.ToString();
            }


            // The element info temporary is declared only when blob content exists. Without nested
            // elements, or under LT_V33, the invariant assignment goes before the element loop and
            // the per-element assignment joins the shared Initialize loop body. Otherwise
            // dedicated FOR loops are generated recursively and appended directly, and the shared
            // loop body receives no blob assignment.
            if (!blobinit.Empty)
            {
                mh.Declaration.AddVariable(
                Operator.Temporary, _cgContext.Identifiers.Visu_StructElementInfo,
                "_visu_elementinfo_locvar");
            

                if (CompilerVersions.LT_V33 || nestedElementChildInfo.Length == 0)
                {
                    string stInvariantAssign;
                    string stAssignIElemInfo = blobinit.GenerateAssignment(
                        "IElemArray", m_TemplForHelper.RunVar, "_visu_elementinfo_locvar", 0,
                        out stInvariantAssign);

                    stmts.AddStatement(stInvariantAssign);
                    loopstmts.AddStatement((stAssignIElemInfo));
                }
                else
                {      
                    string stLoopVar = m_TemplForHelper.RunVar;

                    // Keyed by each nested element's Guid. Dictionary.Add throws ArgumentException
                    // if two entries share a Guid.
                    Dictionary<Guid, NestedElementChildInfo> dictNestedElemGuid2Children
                        = new Dictionary<Guid, NestedElementChildInfo>();
                    foreach (NestedElementChildInfo nfi in nestedElementChildInfo)
                    {
                        dictNestedElemGuid2Children.Add(nfi.NestedElement.Identification, nfi);
                    }


                    // Capacity hint only. Integer division makes it 0 for fewer than 20 elements,
                    // and the builder grows as needed.
                    StringBuilder sb = new StringBuilder(_cgContext.VisualElemList.Count / 20 * 150);
                    IVisualElem[] visuElements = Utilities.VisualElemList2Array(_cgContext.VisualElemList);

                    int iNumInitializedElems = 0;
                    {
                        string stInvariantAssign;
                        GenerateBlobInitCodeRecursive(sb, 0, visuElements, 
                            "IElemArray", stLoopVar, blobinit, 
                            dictNestedElemGuid2Children, true, out iNumInitializedElems,    
                            out stInvariantAssign);

                        stmts.AddStatement(stInvariantAssign);
                        stmts.AddStatement(sb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Splits the list into runs of ordinary elements separated by nested elements and emits
        /// one FOR loop per run. For each nested element it recurses into the children with that
        /// element's interface array. The counter numbers entries consecutively across levels, and
        /// a nested element is counted in the run after its children. For top level [A, B, G(c1,
        /// c2)] starting at 0, it emits FOR 0 TO 1, then FOR 2 TO 3 from the recursion, then FOR 4
        /// TO 4 for G, and returns 5.
        /// </summary>
        private void GenerateBlobInitCodeRecursive(StringBuilder sb, int iLoopStartIndex, 
            IVisualElem[] visuElements, string stItfArray, string stLoopVar,
            VisuBlobInitInitialization_Textual blobinit, Dictionary<Guid, NestedElementChildInfo> dictNestedElemGuid2Children, 
            bool bTopLevel, out int iNumInitializedElems, out string stInvariant)
        {
            Debug.Assert(sb != null);
            Debug.Assert(visuElements != null);

            int iLoopIndex = iLoopStartIndex;
            

            
            IVisualElem5 visuElemGroup;
            IVisualElem[] visuElemChildren;
            int n = 0;
            bool bLastWasNested = false;
            iNumInitializedElems = 0;
            int iInvariantIx = 0;
            stInvariant = string.Empty;
            // Each pass builds the assignment for the current invariant index and then scans
            // forward. A nested element ends the scan unless the pass just recursed into it; in
            // that case it counts as an ordinary entry, and its children are dropped so they are
            // not entered again.
            while (n < visuElements.Length)
            {
                // At top level the invariant index is the number of children already initialized
                // by recursion; at nested levels it is offset by the loop start. In the example,
                // the second top-level pass uses 2, and the recursion for G starts at 2 + 0.
                int iInvariantNumerator = bTopLevel ? iInvariantIx : iLoopStartIndex + iInvariantIx;
                string stInvariantAssign = blobinit.GenerateAssignment(
                            stItfArray, stLoopVar, "_visu_elementinfo_locvar", iInvariantNumerator, out stInvariant);

                visuElemGroup = null;
                visuElemChildren = null;
                int iNumSingleEntries = 0;
                for (; n < visuElements.Length; n++)
                {
                    if (Utilities.IsNestedElement(visuElements[n], out visuElemGroup, out visuElemChildren) && !bLastWasNested)
                    {
                        break;
                    }
                    else
                    {
                        iNumSingleEntries++;
                        if (bLastWasNested)
                        {                            
                            visuElemChildren = null;
                        }
                        bLastWasNested = false;
                    }

                }


                iNumInitializedElems += iNumSingleEntries;
                // A run of zero entries emits no loop, for example when the list begins with a
                // nested element.
                if (iNumSingleEntries > 0)
                {
                    sb.AppendLine(string.Format("FOR {0} := {1} TO {2} DO",
                               stLoopVar, iLoopIndex, iLoopIndex + iNumSingleEntries - 1));
                       
                    sb.AppendLine(stInvariantAssign);

                    sb.AppendLine("END_FOR");
                    iLoopIndex += iNumSingleEntries;
                }


                // The lookup throws KeyNotFoundException if the nested element was not registered
                // in the dictionary. The returned child count advances the loop index, the running
                // total and the invariant index, so later runs continue after the children.
                if (visuElemChildren != null)
                {
                    Debug.Assert(visuElemGroup != null);
                    NestedElementChildInfo nfi =
                        dictNestedElemGuid2Children[visuElemGroup.Identification];
                    Debug.Assert(nfi != null);
                    string stDummy;
                    int iSubNumInitialized;
                    this.GenerateBlobInitCodeRecursive(sb, iLoopIndex, 
                        visuElemChildren, nfi.InterfaceArrayName, stLoopVar,blobinit,dictNestedElemGuid2Children,
                        false, out iSubNumInitialized, out stDummy);

                    iInvariantIx += iSubNumInitialized;
                    
                    iNumInitializedElems += iSubNumInitialized;

                    iLoopIndex += iSubNumInitialized;
                    bLastWasNested = true;
                }

            }
        }


        /// <summary>
        /// Emits one call of the element-number function with the array address, the top-level
        /// element count and 0. With 3 elements it reads Fct(ADR(IElemArray), 3, 0);, where Fct
        /// stands for the identifier from the table.
        /// </summary>
        private void AddAssignElemNumbersCode(StatementList stmts)
        {
            stmts.AddStatement(
                string.Format("{3}(ADR({0}), {1}, {2});", new object[]
                                                              {
                                                                  "IElemArray",
                                                                  _cgContext.VisualElemList.Count,
                                                                  0,
                                                                  _cgContext.Identifiers.Visu_FctAssignElemNumbers
                                                              }));
       
      
        }

        /// <summary>
        /// Adds Statemens for initializing the inputs variables
        /// </summary>
        /// <returns></returns>
        private void AddInputInitializeCode(StatementList stmts)
        {
            // GenInp is initialized with THIS before any binding. Each redirected interface
            // variable x then yields GenInp.x REF= x; and non-redirected variables produce
            // nothing.
            stmts.AddStatement(string.Format("{0}.Initialize(THIS);", "GenInp"));

            VarInfo[] infos = null;
            if (_cgContext.InterfaceInfo != null) infos = _cgContext.InterfaceInfo.Variables;

            if (infos != null )
            {
                
                for (int i = 0; i < infos.Length; i++)
                {
                    if (_cgContext.InterfaceInfo.IsRedirectedVariable(infos[i]))
                    {
                        stmts.AddStatement(string.Format("{0}.{1} REF= {1};{2}", "GenInp",
                                                infos[i].name, Environment.NewLine));
                    }
                }
            }
        }

        /// <summary>
        /// Adds Statemens for initializing the inputs variables
        /// </summary>
        /// <returns></returns>
        private void AddComplexInitializsationInitializeCode(StatementList stmts, DynamicInstancesList_Base dynInsts)
        {
            

            // Iterates over each top-level element, each non-empty complex init instance name and
            // each redirected interface variable, and emits inst.var REF= var; for every
            // combination. Two instances and three redirected variables give six statements.
            // Nothing is emitted without interface info or variables.
            int visuElementsCount = _cgContext.VisualElemList.Count;
            IVisualElem ive = null;
            string[] informationClassInstances = null;
            VarInfo[] infos = null;
            if (_cgContext.InterfaceInfo != null) infos = _cgContext.InterfaceInfo.Variables;

            if (infos != null)
            {
                for (int i = 0; i < visuElementsCount; i++)
                {
                    ive = _cgContext.VisualElemList.GetVisualElem(i);
                    informationClassInstances = dynInsts.GetComplexInitInstances(ive);

                    if (informationClassInstances != null && informationClassInstances.Length > 0)
                    {
                        foreach (string informationClassInstance in informationClassInstances)
                        {
                            if (!string.IsNullOrEmpty(informationClassInstance))
                            {
                                for (int j = 0; j < infos.Length; j++)
                                {
                                    if (_cgContext.InterfaceInfo.IsRedirectedVariable(infos[j]))
                                    {
                                        stmts.AddStatement(
                                            string.Format("{0}.{1} REF= {1};{2}", informationClassInstance,
                                                          infos[j].name, Environment.NewLine));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Creates the update method.
        /// Used in every cycle to calculate the visualization.
        /// </summary>
        /// <param name="fb"></param>
        /// <param name="usedAnims"></param>
        /// <param name="assignedValues">returns a list of the used external visu variables (as string expressions)</param>
        /// <returns></returns>
        private void GenerateUpdate(FbHelper fb, FindDynamicInstancesVisitor usedAnims, out string[]  assignedValues)
        {
            // Follows the per-element part of GenerateInit, but the visitor gets false as its
            // third argument and no blob or interface data. Every assignment value is collected.
            // The method ends with one loop calling Update() on every top-level element, after all
            // element assignments.
            MethodHelper mh = fb.GetMethod("Update");

            StatementList stl = new StatementList();

            ArrayList vars = new ArrayList();

            foreach (FlatVisualElementEntry entry in _cgContext.AllElementsFlat)
            {
                ITypeNodeTree desc = _cgContext.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
                IVisualElem ive = entry.Element;
                string stInsname = entry.Element.InstanceName;
                if (CompilerVersions.GE_V32_0_4)
                {
                    stInsname = _elementInstanceNameHelper.GetArrayInstanceName(stInsname);
                }

                // Unlike in Initialize, the center flag is always true here, and no additional
                // generators or instance-array assignments are added.
                var visitor = new VarAssignGeneratorVisitor_Textual(stInsname,
                    usedAnims.UsedDynamicInstances, false, m_FbGenerator, true, null, null, _cgContext, null);
                desc.Accept(visitor);
                vars.AddRange(visitor.AssignmentValues);
                
                mh.Declaration.AddVariables(visitor.AdditionalVariables);
                if (visitor.UsingInstanceLazies)
                {
                    mh.Attributes[CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES] = null;
                }

                string[] anims = visitor.GetAssignments();

                var instancePosition = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
                instancePosition.AnyGeneratedMethod = true;

                foreach (string anim in anims)
                {
                    var sourcepos = visitor.GetSourcePosition(anim, instancePosition);

                    stl.AddStatement(anim, sourcepos);
                }  


                // Under GE_V33_1_0, complex input assignments are made here in Update rather than
                // in Initialize, and their values are reported as well.
                if (CompilerVersions.GE_V33_1_0)
                {
                    this.AddComplexInputAssignments(ive, stl, usedAnims.UsedDynamicInstances, 
                        instancePosition, _cgContext.IdentifierGenerator, out assignedValues);
                    vars.AddRange(assignedValues);
                }
            }

            assignedValues = new string[vars.Count];
            vars.CopyTo(assignedValues);

            Statement statement = new Statement(
                string.Format("{0}[{1}].{2}();", "IElemArray", m_TemplForHelper.RunVar, "Update"));

            // With no top-level elements this adds an empty statement instead of the loop.
            stl.AddStatement(GenerateElementForControlledStatement(statement));
            
            mh.Statements = stl;
        }

        /// <summary>
        /// When hotkeys are handled, the key event call comes before the element loop, so GenInp
        /// sees the event before any element does.
        /// </summary>
        private void GenerateHandleInput(FbHelper fb)
        {
            MethodHelper mh = fb.GetMethod("HandleInput");

            StatementList stl = new StatementList();

            // HandleInput must take exactly one input, the event. Its name is passed to GenInp and
            // to every element.
            System.Diagnostics.Debug.Assert(mh.Declaration.GetVarCount(Operator.Var_Input) == 1);
            string stEventParam = mh.Declaration.GetVar(Operator.Var_Input, 0).name;

            const string stGenHandleKeyEvent = "HandleKeyEventIf";

            if (_cgContext.VisualObject.Hotkeys.ConfiguredHotkeys.Count > 0
                && CompilerVersions.GE_V33_1_0)
            {
                string stMsg = Strings.Error_LibVersion_NoHotkeySupport;

                string stHandlKeyString = string.Format(
                    "\r\n{{IF defined(variable:{0})}}\r\n\t{1}.{5}({2}, {3});\r\n{{ELSE}}\r\n\t{{error '{4}' show_compile}}\r\n{{END_IF}}"
                    , _cgContext.Identifiers.VersionIdentifiers.VisuInputs_3_3_1_0
                    , "GenInp"
                    , stEventParam
                    , "_pCurrentClientData"
                    , stMsg
                    , stGenHandleKeyEvent);
                stl.AddStatement(stHandlKeyString);
            }

            string handleInputString = GenerateHandleInputElementLoop(fb, mh, stEventParam);

            stl.AddStatement(handleInputString);

            mh.Statements = stl;
        }

        /// <summary>
        /// Visits the top-level elements from last to first; with 3 elements the order is 2, 1, 0.
        /// Each call's value is written to the method result, and the loop exits as soon as one
        /// call returns TRUE. With no elements the loop runs from -1 down to 0 and does nothing.
        /// </summary>
        private string GenerateHandleInputElementLoop(FbHelper fb, MethodHelper mh, string stEventParam)
        {
            const string stElementIndex = "_visu_localloop_element_index";
            string stCallHandleInput = string.Format("{0} := {1}[{2}].{3}({4});", mh.Name, "IElemArray",
                                                     stElementIndex, "HandleInput", stEventParam);
            mh.Declaration.AddVariable(Operator.Temporary, "INT", stElementIndex);
            return string.Format("FOR {0} := {1} TO 0 BY -1 DO\r\n\t{2};\r\n\tIF {3} THEN\r\n\t\tEXIT;\r\n\tEND_IF\r\nEND_FOR\r\n", stElementIndex, _cgContext.VisualElemList.Count - 1, stCallHandleInput, mh.Name);
        }

        /// <summary>
        /// Creates the SetStaticState method.
        /// Forwards this method call to all other elements.
        /// SetStaticState is called on visualisation update, if the current visuObj is the movingContainer
        /// </summary>
        /// <param name="fb"></param>
        private void GenerateSetStaticState(FbHelper fb)
        {
            // Simply forwards SetStaticState to every top-level element through the shared loop
            // template.
            MethodHelper mh = fb.GetMethod("SetStaticState");

            StatementList stl = new StatementList();

            Statement statement = new Statement(
                string.Format("{0}[{1}].{2}();", "IElemArray", m_TemplForHelper.RunVar, "SetStaticState"));

            stl.AddStatement(GenerateElementForControlledStatement(statement));

            mh.Statements = stl;
        }

        /// <summary>
        /// Creates the paint method.
        /// Collects all the paint methods of the inner elements.
        /// Paint method get called from the runtime.
        /// </summary>
        /// <param name="fb"></param>
        private void GeneratePaint(FbHelper fb)
        {
            // The background code is emitted before the element loop, so it runs first in every
            // Paint call.
            MethodHelper mh = fb.GetMethod("Paint");

            StatementList stl = new StatementList();

            string stPaintBackground = GeneratePaintBackground(mh);
            stl.AddStatement(stPaintBackground);
            


            // MethodString
            string stPaint = string.Format("{0}[{1}].{2}(", "IElemArray", m_TemplForHelper.RunVar, "Paint");
            // Forwards every Paint input in declaration order; inputs a, b and c give
            // IElemArray[index].Paint(a,b,c);.
            int iInputCount = mh.Declaration.GetVarCount(Operator.Var_Input);

            for (int i = 0; i < iInputCount; i++)
            {
                stPaint += string.Format("{0}", mh.Declaration.GetVar(Operator.Var_Input, i).name);

                if (i < iInputCount - 1)
                    stPaint += ",";
            }

            stPaint += ");";

            Statement statement = new Statement(stPaint);

            stl.AddStatement(GenerateElementForControlledStatement(statement));

            mh.Statements = stl;
        }

        private void GenerateContainsPoint(FbHelper fb)
        {
            MethodHelper mh = fb.GetMethod("ContainsPoint");
            mh.Statements = new Statement();

        }


        /// <summary>
        /// Walks the top-level elements in runs. Each run of single-entry elements becomes a FOR
        /// loop that calls GetUpdateRects and increments the index by one per element. Any other
        /// element gets a direct call, followed by adding its nested entry count expression. For
        /// [s, s, G] the method emits FOR 0 TO 1, then a call on IElemArray[2] and index := index +
        /// G's count.
        /// </summary>
        private void GenerateGetUpdateRects(FbHelper fb, FramesMaximalElementCounterHelp framesCounter)
        {
            MethodHelper mh = fb.GetMethod("GetUpdateRects");

            StatementList stl = new StatementList();

            const string stElementIndex = "_visu_localloop_element_index";

            System.Diagnostics.Debug.Assert(mh.Declaration.GetVarCount(Operator.Var_Input) == 1);
            string stVarUpdateIndex = mh.Declaration.GetVar(Operator.Var_Input, 0).name;

            mh.Declaration.AddVariable(Operator.Temporary, "INT", stElementIndex);

            IVisualElemList visuelems = _cgContext.VisualElemList;
            int count = visuelems.Count;
            int ix = 0; 
            // The do loop emits at least one FOR statement. For an empty list, or one that starts
            // with a non-single element, that loop is FOR ... 0 TO -1, which runs no iterations.
            do
            {
                int iStartIx = ix;
                for (; ix < count && Utilities.IsSingleEntryElement(visuelems[ix]); ix++) { }


                string stLoopBody = string.Format("{0}[{1}].{2}({3});\r\n{3} := {3} + 1;\r\n",
                    "IElemArray", stElementIndex, "GetUpdateRects", stVarUpdateIndex);
                stl.AddStatement(
                    string.Format("FOR {0} := {1} TO {2} DO\r\n{3};\r\nEND_FOR", stElementIndex,
                        iStartIx, ix - 1, stLoopBody));


                // Stops after the last run; ix then equals count.
                if (ix >= count)
                    break;
                IVisualElem visuelem = visuelems[ix];
                if (!Utilities.IsSingleEntryElement(visuelem))
                {
                    // The count is an ST expression, so frame maxima resolved at runtime can
                    // appear in the sum.
                    string stNumNestedElems = GetNestedElementCount(visuelem, framesCounter);

                    stl.AddStatement(string.Format("{0}[{1}].{2}({3})", "IElemArray", ix, "GetUpdateRects",
                                                   stVarUpdateIndex));
                    stl.AddAssignment(stVarUpdateIndex,  stVarUpdateIndex + " + " + stNumNestedElems);

                    ix++;
                }

            } while (ix < count);
               
            


            mh.Statements = stl;

        }

        /// <summary>
        /// Returns an ST expression rather than a number. Frames use the counter's maximum under
        /// GE_V33_1_0 and otherwise a count computed now. Groups count themselves plus 1 for each
        /// single-entry child, add one sub-expression per other child, and put the constant last. A
        /// group with s1, s2 and a subgroup holding s3 yields 2 + 3.
        /// </summary>
        private string GetNestedElementCount(IVisualElem elem, FramesMaximalElementCounterHelp framesCount)
        {
            Debug.Assert(elem != null);

            if (elem.IsFrame)
            {
                if (CompilerVersions.GE_V33_1_0)
                    return framesCount.GetMaxElementCount(elem);

                // The project handle stays -1 unless GE_V33_0_20 holds.
                int iProjectHandle = -1;
                if (CompilerVersions.GE_V33_0_20)
                {
                    iProjectHandle = _cgContext.VisualObject.MetaObject.ProjectHandle;
                }
                int iNumElements = ObsoleteUtilities.CalculateMaximalElementCountInElement(elem, iProjectHandle);
                return iNumElements.ToString();
            }
            // An element that is neither a frame nor an IVisualElem5 with non-null NestedElements
            // counts as 1.
            IVisualElem5 visuElemGroup = elem as IVisualElem5;
            IVisualElem[] visuElemChildren = visuElemGroup != null ? visuElemGroup.NestedElements : null;
            if (visuElemChildren != null)
            {
                int inNumChildElems = 1;

                List<string> subtermList = new List<string>();
                foreach (IVisualElem ive in visuElemChildren)
                {
                    if (Utilities.IsSingleEntryElement(ive))
                    {
                        inNumChildElems++;
                    }
                    else
                    {
                        subtermList.Add(GetNestedElementCount(ive, framesCount));
                    }
                }
                string[] sts = new string[1 + subtermList.Count];
                subtermList.CopyTo(sts);
                sts[sts.Length - 1] = inNumChildElems.ToString();

                return string.Join(" + ", sts);
            }

            return "1";
        }



        /// <summary>
        /// Creates the SetClientData method.
        /// Forwards this method call to all other elements.
        /// SetClientData is called if the client data for detailed identification changes (eg. because of a new project-download).
        /// </summary>
        /// <param name="fb"></param>
        private void GenerateSetClientData(FbHelper fb)
        {
            // SetClientData re-runs initialization when needed, then stores the client data
            // pointer and forwards the call to every top-level element.
            MethodHelper mh = fb.GetMethod("SetClientData");

            StatementList stl = new StatementList();

            string stPerhapsInvalidateAll = string.Empty;
            if (CompilerVersions.GE_V33_2_0)
            {
                stPerhapsInvalidateAll =
                    string.Format("{{IF defined(variable:{0})}}\r\n    {1}();\r\n{{END_IF}}",
                                  _cgContext.Identifiers.VersionIdentifiers.VisuElemBase_3_3_2_0,
                                  _cgContext.Identifiers.Visu_HandleOnlineChangeForClients);
            }
            string stExitInit = string.Empty;
            if (CompilerVersions.GE_V35)
            {
                stExitInit = "\r\n    FB_Exit(FALSE);\r\n    FB_Init(TRUE, FALSE);\r\n";
            }


            // When the version recorded by Initialize no longer matches GetInitializeVersion(),
            // the code stores the new value and, under GE_V35, runs FB_Exit(FALSE) and
            // FB_Init(TRUE, FALSE). It then calls Initialize with the parent and SetStaticState,
            // invalidates everything for the given client data, and, under GE_V33_2_0, calls the
            // online change handler when it is defined.
            stl.AddStatement(
                string.Format("\r\nIF {0} <> {1}() THEN\r\n\t{0} := {1}();\r\n    {8}\r\n\t{2}({3});\r\n\t{4}();\r\n\t{6}({5});\r\n    {7}\r\nEND_IF",
                              "_uiLastFoundVersion", "GetInitializeVersion", "Initialize", "_visParent",
                              "SetStaticState", mh.Declaration.GetVar(Operator.Var_Input, 0).name, _cgContext.Identifiers.Visu_FctInvalidateAll, stPerhapsInvalidateAll, stExitInit));

            // If Initialize has never run, the flag is still TRUE. Initialize(0) and
            // SetStaticState() then run before the client data pointer is stored.
            stl.AddStatement(string.Format("\r\nIF {0} THEN\r\n\t\t{1}(0);\r\n\t\t{2}();\r\nEND_IF", _genVariables.InitializationVar, "Initialize", "SetStaticState"));

            //Save initialized clientdata as member
            stl.AddStatement(string.Format("{0} := {1};", "_pCurrentClientData", mh.Declaration.GetVar(Operator.Var_Input, 0).name));

            // MethodString
            string stSetClientData = string.Format("{0}[{1}].{2}(", "IElemArray", m_TemplForHelper.RunVar, "SetClientData");
            // Forwards every SetClientData input in declaration order, separated by commas.
            int iInputCount = mh.Declaration.GetVarCount(Operator.Var_Input);

            for (int i = 0; i < iInputCount; i++)
            {
                stSetClientData += string.Format("{0}", mh.Declaration.GetVar(Operator.Var_Input, i).name);

                if (i < iInputCount - 1)
                    stSetClientData += ",";
            }

            stSetClientData += ");";

            Statement statement = new Statement(stSetClientData);

            stl.AddStatement(GenerateElementForControlledStatement(statement));

            mh.Statements = stl;
        }

        /// <summary>
        /// Creates the GetSize method. Its a simple get method.
        /// </summary>
        /// <param name="fb"></param>
        private void GenerateGetSize(FbHelper fb)
        {
            // The method name also names the result. A 640 by 480 object gives GetSize.iX := 640;
            // and GetSize.iY := 480;.
            MethodHelper mh = fb.GetMethod("GetSize");

            StatementList stl = new StatementList();

            Size size = _cgContext.VisualObject.Size;

            stl.AddStatement(string.Format("{0}.iX := {1};", mh.Name, size.Width));
            stl.AddStatement(string.Format("{0}.iY := {1};", mh.Name, size.Height));

            mh.Statements = stl;
        }

        /// <summary>
        /// Adds an ElemenInfo method to the visualization.
        /// </summary>
        private void GenerateElementInfo(string[] assignedValues)
        {
            // GetMethod with true may return null when the template lacks ElementInfo. In that
            // case an INT method with a pointer input pData is created and added. Either way the
            // body is replaced by the helper's CASE statement.
            MethodHelper mh = m_FbGenerator.GetMethod("ElementInfo", true);

            if (mh == null)
            {
                mh = new MethodHelper("ElementInfo", "INT");

                mh.Declaration.AddVariable(
                    Operator.Var_Input, "pData",
                    string.Format("POINTER TO {0}", _cgContext.Identifiers.Visu_StructElementInfo));

                m_FbGenerator.AddMethod(mh);
            }

            ElementInfoHelper elementInfoHelper = new ElementInfoHelper(mh, this, assignedValues);
            mh.Statements = new Statement(elementInfoHelper.MethodCode);
        }

        /// <summary>
        /// Creates the GetClientData method. Its a simple get method.
        /// </summary>
        /// <param name="fb"></param>
        private void GenerateGetClientData(FbHelper fb)
        {
            MethodHelper mh = fb.GetMethod("GetClientData");

            StatementList stl = new StatementList();

            stl.AddStatement("(*nothing todo*)");

            mh.Statements = stl;
        }

        /// <summary>
        /// Creates the GetTranslator method. Its a simple get method.
        /// </summary>
        /// <param name="fb"></param>
        private void GenerateGetTranslator(FbHelper fb)
        {
            MethodHelper mh = fb.GetMethod("GetTranslator");

            StatementList stl = new StatementList();

            // Returns the dynamic text translator reference from the identifier table.
            stl.AddAssignment(mh.Name, _cgContext.Identifiers.DynamicTextTranslatorInstRef);

            mh.Statements = stl;
        }

        private void GenerateGetNamespace(FbHelper fb)
        {
            MethodHelper mh = fb.GetMethod("GetNamespace");

            StatementList stl = new StatementList();

            // Returns the address of the namespace variable whose unique name AddInternalDecls
            // chose.
            stl.AddAssignment(mh.Name, string.Format("ADR({0})", _genVariables.NamespaceVar));

            mh.Statements = stl;
        }

        /// <summary>
        /// Creates the GetClientSpecificData method. Its a simple get method.
        /// </summary>
        private void GenerateGetClientSpecificData()
        {
            MethodHelper mh = m_FbGenerator.GetMethod("GetClientSpecificData");

            StatementList stl = new StatementList();

            stl.AddStatement("(*nothing todo*)");

            mh.Statements = stl;
        }

        private void GenerateSetVisuFlagsInternal()
        {
            // If the template lacks SetVisuFlagsInternal, it is created as a BOOL method with the
            // helper's two DWORD inputs.
            MethodHelper mh = m_FbGenerator.GetMethod("SetVisuFlagsInternal", true);
            if (mh == null)
            {
                mh = new MethodHelper("SetVisuFlagsInternal", "BOOL");
                mh.Declaration.AddVariable(Operator.Var_Input, SetVisuFlagsInternalHelper.Param1Type,
                    SetVisuFlagsInternalHelper.Param1);
                mh.Declaration.AddVariable(Operator.Var_Input, SetVisuFlagsInternalHelper.Param2Type,
                    SetVisuFlagsInternalHelper.Param2);

                m_FbGenerator.AddMethod(mh);
            }

            

                // Reading MethodCode may add the pBool temporary to this method's declaration.
                SetVisuFlagsInternalHelper setVisuFlagsHelper =
                    new SetVisuFlagsInternalHelper(this,mh);

                StatementList stl = new StatementList();
                stl.AddStatement(setVisuFlagsHelper.MethodCode);
                mh.Statements = stl;


        }

        //Get_Visu_Name_For_Debugging
        private void GenerateGetName()
        {
            // When bFullName is FALSE, the emitted code returns the visualization name alone. When
            // it is TRUE, the namespace and a dot are prefixed if the namespace is non-empty. With
            // namespace N and full name X the result is CONCAT(N, '.X'); with an empty namespace
            // it is 'X'.
            MethodHelper mh = m_FbGenerator.GetMethod("GetName", true);
            var varName = "bFullName";
            if (mh == null)
            {
                mh = new MethodHelper("GetName", "STRING");
                mh.Declaration.AddVariable(Operator.Var_Input, "BOOL", varName);
                m_FbGenerator.AddMethod(mh);
            }

            StatementList stl = new StatementList();

            bool longNameSupport = CompilerVersions.GE_V33; // not GE V33_1_20 because at this point we don't have enough information about which version will be used
            //calculates full name including path or just the visu name
            var fullname = VisuNameUtils.GetFullVisuname(_cgContext.VisualObject, Guid.Empty, !longNameSupport);
            // The short name is also used as the full name for library projects under GE_V32_0_4.
            var visuname = _cgContext.VisualObject.MetaObject.Name;

            //project is compiled as library, don't output the project name instead of the full visuname
            if (CompilerVersions.GE_V32_0_4 && APEnvironment.Engine.Projects.GetProjectByHandle(_cgContext.VisualObject.MetaObject.ProjectHandle).Library)
                fullname = visuname;

            if (fullname.Length >= 80 || visuname.Length >= 80) // 2 * 80 characters is the max length of the full name
                stl.AddStatement(string.Format("{{warning '{0}'}}", APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TooLongVisuPath_Warning")));

            string stlLine;
            // Under GE_V33_1_20 the length and concatenation functions come from the identifier
            // table; otherwise plain LEN and CONCAT are written.
            if (CompilerVersions.GE_V33_1_20)
            {
                stlLine = string.Format(CultureInfo.InvariantCulture, "\r\nIF {0} THEN\r\n\tIF {5}({2}) > 0 THEN\r\n\t\t{1} := {6}({2}, '.{3}');\r\n\tELSE\r\n\t\t{1} := '{3}';\r\n\tEND_IF\r\nELSE\r\n\t{1} := '{4}';\r\nEND_IF", varName, "GetName", _genVariables.NamespaceVar, fullname, visuname, _cgContext.Identifiers.StandardLen, _cgContext.Identifiers.StandardConcat);
            }
            else
            {
                stlLine = string.Format(CultureInfo.InvariantCulture, "\r\nIF {0} THEN\r\n\tIF LEN({2}) > 0 THEN\r\n\t\t{1} := CONCAT({2}, '.{3}');\r\n\tELSE\r\n\t\t{1} := '{3}';\r\n\tEND_IF\r\nELSE\r\n\t{1} := '{4}';\r\nEND_IF", varName, "GetName", _genVariables.NamespaceVar, fullname, visuname);
            }

            stl.AddStatement(stlLine);

            mh.Statements = stl;
        }

        /// <summary>
        /// Creates the ReInit method. Wont compile without.
        /// </summary>
        private void GenerateReInit()
        {
            // FB_Reinit reruns Initialize with 0 as the parent argument.
            m_FbGenerator.GetMethod("FB_Reinit").Statements = new Statement("Initialize(0);");
        }

        /// <summary>
        /// Creates the FB_Exit method.
        /// </summary>
        private void GenerateExit()
        {
            // The client data slot registered in Initialize is released only when FB_Exit's first
            // input is FALSE and the index is not -1. Resetting the index to -1 lets a later
            // Initialize register a slot again.
            MethodHelper mh = m_FbGenerator.GetMethod("FB_Exit");

            StatementList stl = new StatementList();

            stl.AddStatement(new Statement(string.Format("\r\nIF NOT {0} AND {1} <> -1 THEN\r\n\t{2}.UnregisterClientData({1});\r\n\t{1} := -1;\r\nEND_IF", mh.Declaration.GetVar(Operator.Var_Input, 0).name, "_iBackgroundVarClientIndex", _cgContext.Identifiers.AddtionalClientDataManagerInst)));

            // Resource cleanup is called only for a parentless block, where _visParent = 0, and
            // only if the resources table variable is defined.
            if (CompilerVersions.GE_V32_1_1)
            {   // Note: FB_Exit is not symmetric with FB_Init
                //       There, we initialize the next later than the other elements
                //       It is safe to check the local frames first.
                stl.AddStatement(
                    string.Format(
                    "\r\n{{IF defined(variable:{1}.ResourcesTable)}}\r\n\tIF {0} = 0 THEN\r\n\t\t{2}(THIS^);\r\n\tEND_IF\r\n{{END_IF}}",
                        "_visParent", _cgContext.Identifiers.Visu_Resources, _cgContext.Identifiers.Visu_FctResourcesExitHelp));
            }
            mh.Statements = stl;
        }

        private void GenerateGetInitializeVersion()
        {
            // The returned constant is the content checksum of the visual object plus its
            // timestamp offset, cast to uint. SetClientData compares this value with the one
            // stored by Initialize to detect that the content has changed.
            var mh = m_FbGenerator.GetMethod("GetInitializeVersion");
            uint checksum = 0;
            checksum = (uint)((ChecksumTools.ObjectContentChecksum.CalculateObjectChecksum(_cgContext.VisualObject.MetaObject.Object as IArchivable, APEnvironment.CreateBinaryArchiveWriter(), null))
                + _cgContext.VisualObject._iTimestampOffset);
            mh.Statements = new Statement(string.Format("{0} := {1}", "GetInitializeVersion", checksum));
            m_FbGenerator.AddMethod(mh);
        }

        private void GenerateGetElementArray()
        {
            // Returns the address of IElemArray and writes the top-level element count to
            // nElementCount, for example 5 for five elements.
            MethodHelper mh = m_FbGenerator.GetMethod("GetElementArray");
            string stAssignArray = string.Format(@"
{0} := ADR({1});
nElementCount := {2};
",
                    "GetElementArray"
                    , "IElemArray", _cgContext.VisualElemList.Count
                    );
            mh.Statements = new Statement(stAssignArray);
        }

        private void GenerateGetElementIdArray()
        {
            // Same pattern as GenerateGetElementArray, but returns the address of ElemIdArray,
            // which AddBlobInitAssignments declares for Version_1.
            MethodHelper mh = m_FbGenerator.GetMethod("GetElementIdArray");
            string stAssignArray = string.Format(@"
{0} := ADR({1});
nElementCount := {2};
",
                    "GetElementIdArray"
                    , "ElemIdArray", _cgContext.VisualElemList.Count
                    );
            mh.Statements = new Statement(stAssignArray);
        }


        /// <summary>
        /// Creates the GetIVisualisationDialog-Method (Interface).
        /// </summary>
        /// <param name="itfInfo"></param>
        private void GenerateDialogGetInterface(VisualizationInterfaceInfo itfInfo)
        {
            // Version_0 names the method GETINTERFACE, other versions GetDialogInterface, and the
            // same name serves as the result variable. When interface variables exist, a non-zero
            // pInterface is stored and each variable v is copied as _pInterface^.v := v. The
            // method returns TRUE in every case.
            string stItfMethodnameLower = (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_0) ?
                "GetInterface".ToUpperInvariant() : "GetDialogInterface";
            MethodHelper mh = m_FbGenerator.GetMethod(stItfMethodnameLower);

            StringBuilder sbStatements = new StringBuilder(50);
            if (itfInfo != null && itfInfo.Variables.Length > 0)
            {
                sbStatements.EnsureCapacity(50 + 50 * itfInfo.Variables.Length);
                sbStatements.Append("IF pInterface <> 0 THEN\r\n");

                sbStatements.Append("_pInterface := pInterface;\r\n");
                foreach (VarInfo vi in itfInfo.Variables)
                {
                    sbStatements.AppendFormat("_pInterface^.{0} := {0};\r\n", vi.name);
                }
                sbStatements.Append("END_IF\r\n");
            }
            
            sbStatements.Append(stItfMethodnameLower + " := TRUE;");

            mh.Statements = new Statement(sbStatements.ToString());
            
        }

        /// <summary>
        /// Creates the UpdateDialogInterface-Method (Interface).
        /// </summary>
        /// <param name="itfInfo"></param>
        private void GenerateDialogSetInterface(VisualizationInterfaceInfo itfInfo)
        {
            // Mirror of the interface getter: each variable v is read back as v := _pInterface^.v,
            // guarded by a non-zero pInterface. The method returns TRUE in every case.
            string stItfMethodnameLower = (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_0) ?
                "SetInterface".ToUpperInvariant() : "SetDialogInterface";
            MethodHelper mh = m_FbGenerator.GetMethod(stItfMethodnameLower);

            StringBuilder sbStatements = new StringBuilder();
            if (itfInfo != null && itfInfo.Variables.Length > 0)
            {
                sbStatements.EnsureCapacity(50 + 50 * itfInfo.Variables.Length);
                sbStatements.Append("IF pInterface <> 0 THEN\r\n");

                sbStatements.Append("_pInterface := pInterface;\r\n");
                foreach (VarInfo vi in itfInfo.Variables)
                {
                    sbStatements.AppendFormat("{0} := _pInterface^.{0};\r\n", vi.name);
                }
                sbStatements.Append("END_IF\r\n");
            }
            
            sbStatements.Append(stItfMethodnameLower + " := TRUE;");

            mh.Statements = new Statement(sbStatements.ToString());
            
        }

        private void GenerateDialogGetInterfaceSize(VisualizationInterfaceInfo itfInfo)
        {
            // Returns SIZEOF of the dialog structure named after the visualization plus the dialog
            // extension, or 0 when there are no interface variables.
            string stItfSizeMethodnameLower 
                = (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_0) ?
                
                    "GetInterfaceSize".ToUpperInvariant() 
                    : "GetDialogInterfaceSize";
            
            MethodHelper mh = m_FbGenerator.GetMethod(stItfSizeMethodnameLower);
            if (itfInfo != null && itfInfo.Variables.Length > 0)
            {
                mh.Statements = new Statement(string.Format(CultureInfo.InvariantCulture,
                                                            "{0} := SIZEOF({1});", stItfSizeMethodnameLower,
                                                            _cgContext.VisualObject.MetaObject.Name +
                                                            Common.DIALOG_DUT_EXTENSION));
            }
            else
            {
                mh.Statements = new Statement(stItfSizeMethodnameLower + " := 0;");
            }
        }


        private void GenerateDialogGetInstance()
        {
            MethodHelper mh = m_FbGenerator.GetMethod("GetInstance");
            mh.Statements = new Statement("GETINSTANCE := THIS;");
        }

        /// <summary>
        /// GetResult and SetResult read and write _result, which CreateVarDecls declares for dialog
        /// usage types only.
        /// </summary>
        private void GenerateDialogGetSetResult()
        {
            MethodHelper mhGetResult = m_FbGenerator.GetMethod("GetResult");
            mhGetResult.Statements = new Statement("GETRESULT := _result;");

            MethodHelper mhSetResult = m_FbGenerator.GetMethod("SetResult");
            mhSetResult.Statements = new Statement("_result := result;");
        }


        /// <summary>
        /// Building the variable declarations for the fb out of the used instances.
        /// </summary>
        /// <param name="decl">declaration of the function block</param>
        /// <param name="usedDynInstances">used anything of project.</param>
        private void CreateVarDecls(DeclarationHelper decl,
            out FindDynamicInstancesVisitor usedDynInstances, VisualUsageType usageType)
        {
            // The dynamic-instance list is built from the context and the already filled complex
            // initialization. The visitor over it is returned to Generate through the out
            // parameter.
            DynamicInstancesList_Base usedInstances 
                = _cgContext.ObjectFactory.CreateDynamicInstancesList(this._cgContext, 
                _complexElemInit);

            usedDynInstances = new FindDynamicInstancesVisitor(_cgContext,
                usedInstances, null, _elementInstanceNameHelper, null);

            // Dialogs get a _pInterface pointer when interface info exists and either LT_V34 holds
            // or the interface has variables. Every dialog gets a _result variable.
            bool bUseDialogResult = Utilities.IsDialogVisualization(usageType);
            if (bUseDialogResult)
            {
                if (_cgContext.InterfaceInfo != null)
                {
                    if (CompilerVersions.LT_V34 || (_cgContext.InterfaceInfo.Variables != null && _cgContext.InterfaceInfo.Variables.Length > 0))
                    {
                        decl.AddVariable("POINTER TO " + _cgContext.VisualObject.MetaObject.Name +
                                         Common.DIALOG_DUT_EXTENSION, "_pInterface");
                    }
                }

                decl.AddVariable(_cgContext.Identifiers.Visu_DialogResult, "_result");
            }

            // Under GE_V32_0_4 the name helper declares the element instances. Under LT_V32_0_4
            // each element gets its own variable, with a position marked as an element name.
            if (CompilerVersions.GE_V32_0_4)
            {
                _elementInstanceNameHelper.AddDeclarations(decl);
            }

            ITypeNodeTree desc = null;
            foreach (FlatVisualElementEntry entry in _cgContext.AllElementsFlat)
            {
                IVisualElem ive = entry.Element;
                string type = ive.TypeName;
                Debug.Assert(type != null && type.Length > 0);
                var instancePosition = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
                instancePosition.ElementName = true;
                if (CompilerVersions.LT_V32_0_4)
                {
                decl.AddVariable(type, ive.InstanceName, instancePosition);
                }

                // For each element the visitor is pointed at the element and its input
                // configuration, then collects the dynamic instances the element uses.
                usedDynInstances.CurrentElement = ive;

                desc = _cgContext.DescriptionTrees.GetTypeNodeTree(ive.Identification);

                usedDynInstances.SetTypeNodeTree(desc, ive.InputConfiguration);
                desc.Accept(usedDynInstances);


                IVisualElem5 visuElement;
                IVisualElem[] visuElementChildren;
                // Nested elements are registered with their children here; Initialize later reads
                // this list for the group setup and the blob code.
                if (Utilities.IsNestedElement(entry.Element, out visuElement, out visuElementChildren))
                {
                    usedDynInstances.UsedDynamicInstances.AddNestedElement(visuElement, visuElementChildren);
                }
            }


            // IElemArray bounds come from the top-level count: 5 elements declare ARRAY [0..4] OF
            // the element interface type.
            const string stArrayDescription = "ARRAY [0..{0}] OF {1}";
            string stVarType = string.Format(stArrayDescription, _cgContext.VisualElemList.Count - 1,
                                             _cgContext.Identifiers.Interfaces.IVisualElement);
            decl.AddVariable(stVarType, "IElemArray");


            IEnumerable<VarInfo> infos = usedDynInstances.UsedDynamicInstances.GetDeclarations();
            foreach (VarInfo var in infos)
            {
                decl.AddVariable(var);
            }

            // Must come after the dynamic instances are declared. It sets the names in
            // _genVariables that the later generators use.
            AddInternalDecls(_cgContext.IdentifierGenerator, Utilities.IsDialogVisualization(usageType));

            if (_cgContext.InterfaceInfo != null)
            {
                // AdditionalDeclarations is overwritten here with the interface reference text;
                // AddBlobInitAssignments later appends to it.
                decl.AdditionalDeclarations = _cgContext.InterfaceInfo.InterfaceAsReferenceString;
                VarInfo[] itfVars = this._cgContext.InterfaceInfo.Variables;
                if (itfVars != null)
                {
                    //Invalidate all variable names in interface, so that the input parameters
                    //can have this name without main compiler conflict.
                    decl.InvalidateVarNames(itfVars);
                }
            }
        }


        /// <summary>
        /// Adds additional input-variables definitions to the generator.
        /// </summary>
        /// <param name="elem">Element with the inputs.</param>
        /// <param name="stmts"></param>
        /// <param name="dynInsts">Object with all information about programm variables.</param>
        private void AddComplexInputAssignments(IVisualElem elem, StatementList stmts, 
            DynamicInstancesList_Base dynInsts,
            VisualSourcePosition sourcePos, UniqueIdentifierGenerator uidgen, out string[] assignedValues)
        {            
            // Each complex input of the element becomes the target GenInp.<instance name>, with
            // the instance name taken from the per-element lookup. The input's own description
            // tree drives a visitor that emits the assignments, positioned relative to sourcePos,
            // and the visitors' AssignmentValues are returned.
            IComplexInput[] iCInputs
                = Utilities.GetInputConfiguration(elem, _cgContext.DescriptionTrees).ComplexInputs;

            List<string> vars = new List<string>();
            foreach (IComplexInput iCInput in iCInputs)
            {
                Guid elemID = elem.Identification;
                // The indexer takes the element Guid and the implementation name.
                string stImplementationName = _complInputInsts[elemID, iCInput.ImplementationName];
                string stDesignator = string.Format("{0}.{1}", "GenInp", stImplementationName);

                ITypeNodeTree tnTree = iCInput.DescriptionTree;
                VarAssignGeneratorVisitor_Textual visitorST = new VarAssignGeneratorVisitor_Textual(stDesignator,
                    null, true, m_FbGenerator, true, null, null, 
                    _cgContext,tnTree);
                tnTree.Accept(visitorST);

                string[] assignedValuesNow = visitorST.GetAssignments();
                vars.AddRange(visitorST.AssignmentValues);

                foreach (string assignment in assignedValuesNow)
                {
                    var sourcepos = visitorST.GetSourcePosition(assignment, sourcePos);

                    stmts.AddStatement(assignment, sourcepos);
                }
            }
            assignedValues = vars.ToArray();
        }

        /// <summary>
        /// Duplicates the template so each method gets its own loop around its own body. With no
        /// top-level elements, an empty statement is returned instead of a loop.
        /// </summary>
        private IStStatement GenerateElementForControlledStatement(IStStatement ist)
        {
            if (_cgContext.VisualElemList.Count > 0)
            {
                ForHelper forLoop = m_TemplForHelper.Duplicate();
                forLoop.SetControlledStatement(ist);
                return forLoop;
            }
            return new Statement();
        }

        /// <summary>
        /// Returns the element's variable path followed by a dot, using the mapped array name under
        /// GE_V32_0_4. For instance Btn it gives Btn. when that flag is off.
        /// </summary>
        private string GetVarPath(IVisualElem ive)
        {
            if (CompilerVersions.GE_V32_0_4)
            {
                return string.Format("{0}.", _elementInstanceNameHelper.GetArrayInstanceName(ive.InstanceName));
            }
            else
            {
                return string.Format("{0}.", ive.InstanceName);
            }
        }


        /// <summary>
        /// The two temporaries are declared on Paint even when no background code is produced.
        /// </summary>
        private string GeneratePaintBackground(MethodHelper mhPaintMethod)
        {
            const string stTempPoint = "ptTemp";
            const string stTempFlags = "dwBgFlagsTemp";

            mhPaintMethod.Declaration.AddVariable(Operator.Temporary, _cgContext.Identifiers.VisuStructPoint, stTempPoint);
            mhPaintMethod.Declaration.AddVariable(Operator.Temporary, "DWORD", stTempFlags);
            


            var visuElemListWithBackGround 
                = _cgContext.VisualElemList as IVisualElemList3;


            IBackgroundSettings backgroundSettings
                = visuElemListWithBackGround != null
                ? visuElemListWithBackGround.Background
                : null;
            
            if (backgroundSettings == null)
                return string.Empty; // currently old visualizations don't contain any 
                                // background information, so we have to ignore them
            
            // 3.2.0.0 everything is 3.2.0.0
            StringBuilder stl = new StringBuilder(500);

            // After this step stBitmap is never null: it holds the bitmap id when a non-empty one
            // is used, and is empty otherwise. ptTemp is set only when both the image pool and the
            // image are found.
            string stBitmap = backgroundSettings.UseBackgroundBitmap ? backgroundSettings.BackgroundBitmapId : null;
            if (stBitmap != null && stBitmap.Length > 0)
            {
                IImagePoolObject imagePool = Utilities.GetImagePoolFromId(stBitmap, _cgContext.VisualObject.MetaObject.ProjectHandle, 
                    _cgContext.VisualObject.MetaObject.ObjectGuid);

                if (imagePool != null)
                {
                    System.Drawing.Image bitmapimage = imagePool.GetImageFromID(stBitmap);

                    if (bitmapimage != null)
                    {
                        stl.AppendFormat("{0}.iX := {1};\r\n{0}.iY := {2};\r\n", stTempPoint,
                            bitmapimage.Width, bitmapimage.Height);
                    }
                }
            }
            else
            {
                stBitmap = string.Empty;
            }

            // The flags start as the fixed background flag; the no-color flag may be ORed in
            // below.
            stl.AppendFormat("{0} := {1};\r\n", stTempFlags, _cgContext.Identifiers.Visu_Dbf_Fixed);


            // When no background color is used, the no-color flag is added, but only if the
            // library defines it.
            if (!backgroundSettings.UseBackgroundColor)
            {
                stl.AppendFormat("{{IF defined(variable:{1})}}\r\n\t{0} := {0} OR {1};\r\n{{END_IF}}\r\n", 
                    stTempFlags, _cgContext.Identifiers.Visu_Dbf_NoBgColor);
            }




            string lastSignatureVar = mhPaintMethod.Declaration.GetVar(Operator.Var_Input, 0).name;

            // The background is drawn when the first Paint input has the Background bit set.
            string stIfCondition = string.Format(" ({0} AND {1}.Background) <> 0 ", 
                lastSignatureVar, _cgContext.Identifiers.Visu_EnumPaintFlags);
            // Version_0 instead draws when its second and third Paint inputs are both FALSE.
            if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_0)
            {
                string stOtherNg1 = mhPaintMethod.Declaration.GetVar(Operator.Var_Input, 1).name;
                string stOutherNg2 = mhPaintMethod.Declaration.GetVar(Operator.Var_Input, 2).name;
                stIfCondition = string.Format(" {0} = FALSE AND {1} = FALSE ", stOtherNg1, stOutherNg2);
            }


            // Only the low 24 bits of the color are written, in hex, so 0xFF336699 becomes
            // 16#336699.
            stl.AppendFormat(
                "IF {0} THEN\r\n" +
                "{7}({2} (* pclientdata*), {3} (* bgFlagClientDataIndex *), THIS^, '{4}' (* stBmp *),\r\n" +
                "\t\tptTemp, {5}\t(* dwBmpFlags *), 16#{6:X} (*dwBgColor*));\r\n" +
                "END_IF"
                , stIfCondition
                , "" // foreseen for the other thing
                , "_pCurrentClientData"
                , "_iBackgroundVarClientIndex"
                , stBitmap // the image pool (*bm_:g10/21c17ec0-9d1d-4eb9-88b6-db36e8e9493d*)
                , stTempFlags
                , backgroundSettings.BackgroundColor & 0x00FFFFFF // color can only be 24 bit in this release
                , _cgContext.Identifiers.Visu_FctHandleVisuBackground);

            return stl.ToString();
        }

        /// <summary>
        /// Emits code that registers one byte of client data only while the index is -1. If
        /// registration still returns -1, it logs a warning naming the visualization, provided
        /// LogAdd exists.
        /// </summary>
        private string GenerateAllocateClientDataCode()
        {
            const string strSizeOfBool = "1 (* SIZEOF(BOOL) *)";

            string stCodeVisuManagerallocationIfNeeded = string.Empty;
            if (CompilerVersions.LT_V33)
            {
                // V3.x: LogAdd is always available
                stCodeVisuManagerallocationIfNeeded = string.Format(
                    "\r\n\t\t\t\t{{IF defined(pou:LogAdd)}}\r\n\t\t\t\t\tLogAdd(LOG_STD_LOGGER, '', LOG_WARNING, 0, 0, '{0}'); \r\n\t\t\t\t{{END_IF}}",
                    "Visu <" + _cgContext.VisualObject.MetaObject.Name + "> was not able to allocate data for the handling of the background");
            } else
            {
                // V3.3+: LogAdd needs a Log-class argument
                stCodeVisuManagerallocationIfNeeded = string.Format(
                    "\r\n\t\t\t\t{{IF defined(pou:LogAdd)}}\r\n\t\t\t\t\t{{IF defined(variable:LOG_WARNING)}}\r\n\t\t\t\t\t\tLogAdd(LOG_STD_LOGGER, '', LOG_WARNING, 0, 0, '{0}');\r\n\t\t\t\t\t{{ELSIF defined(variable:LogClass.LOG_WARNING)}}\r\n\t\t\t\t\t\tLogAdd(LOG_STD_LOGGER, '', UDINT_TO_DINT(LogClass.LOG_WARNING), 0, 0, '{0}');\r\n\t\t\t\t\t{{END_IF}}\r\n\t\t\t\t{{END_IF}}",
                    "Visu <" + _cgContext.VisualObject.MetaObject.Name + "> was not able to allocate data for the handling of the background");
            }

            string stGenerateAllocateCodeAndForceRepaint =

                string.Empty;
            return stGenerateAllocateCodeAndForceRepaint + string.Format("\r\nIF {0} = -1 THEN\r\n\t{0} := {1}.RegisterClientdata({2});\r\n\tIF {0} = -1 THEN\r\n\t\t{3}\r\n\t\t;\r\n\tEND_IF\r\nEND_IF\r\n",
                "_iBackgroundVarClientIndex", _cgContext.Identifiers.AddtionalClientDataManagerInst, strSizeOfBool,
                stCodeVisuManagerallocationIfNeeded);
        }

        /// <summary>
        /// Declares the bookkeeping variables that the generated methods rely on, picks unique
        /// names through UniqueSignatureVariables, records them in _genVariables, and marks the
        /// block Implicit.
        /// </summary>
        private void AddInternalDecls(UniqueIdentifierGenerator uidgen, bool bDialog)
        {
            UniqueSignatureVariables uSignatureVars = new UniqueSignatureVariables(uidgen, _cgContext.VisualObject.MetaObject.Name);

            // pointer to visuframeinfo
            m_FbGenerator.Declaration.AddVariable(
                Operator.Temporary,
                string.Format("POINTER TO {0}", _cgContext.Identifiers.VisuStructClientData),
                "_pCurrentClientData");

            // allocated client data index, -1 -> not initialized
            m_FbGenerator.Declaration.AddVariable(Operator.Temporary, "DINT", "_iBackgroundVarClientIndex", "-1");

            //initialize flag
            _genVariables.InitializationVar= uSignatureVars.GetUniqueVarname("_bToInitialize");
            // Declared TRUE so that SetClientData can call Initialize(0) if Initialize has not run
            // yet; Initialize sets it to FALSE.
            m_FbGenerator.Declaration.AddVariable(Operator.Temporary, "BOOL", _genVariables.InitializationVar, "TRUE");

            // parent's IVisualisation
            m_FbGenerator.Declaration.AddVariable(Operator.Temporary,
                                                  _cgContext.Identifiers.Interfaces.IVisualization, "_visParent");

            m_FbGenerator.Declaration.AddVariable(Operator.Temporary,
            Common.GetVisuInputFbName(_cgContext.VisualObject.MetaObject.Name), "GenInp");
            m_FbGenerator.Implicit = true;

            // namespace-variable. info about its initial value can be found in the position
            _genVariables.NamespaceVar = uSignatureVars.GetUniqueVarname("_stNamespace");

            // The namespace variable is a STRING carrying the init_namespace attribute;
            // GetNamespace and GetName refer to it by its unique name.
            VarInfo initNamespaceVar = null;
            initNamespaceVar = VarInfo.Create();
            initNamespaceVar.name = _genVariables.NamespaceVar;
            initNamespaceVar.type = "STRING";
            initNamespaceVar.vartype = Operator.Temporary;
            initNamespaceVar.AddAttribute("init_namespace");
            m_FbGenerator.Declaration.AddVariable(initNamespaceVar);

            // The frames count array name is set only under GE_V33_1_0, the same condition
            // Generate checks before using it.
            if (CompilerVersions.GE_V33_1_0)
            {
                _genVariables.FramesCountArrayVar = uSignatureVars.GetUniqueVarname("_maxFrameChildren");
            }

            if (_cgContext.MajorLanguageModelVersion == MajorLanguageModelVersion.Version_1)
            {
                m_FbGenerator.Declaration.AddVariable(
                    Operator.Temporary, _cgContext.Identifiers.Interfaces.IVisualElement,
                    "_itfVisualElem");
                m_FbGenerator.Declaration.AddVariable(
                    Operator.Temporary, _cgContext.Identifiers.Interfaces.IVisualization,
                    "_itfVisualization");


                if (bDialog)
                {
                    m_FbGenerator.Declaration.AddVariable(
                    Operator.Temporary, _cgContext.Identifiers.Interfaces.IVisualizationDialog,
                    "_itfVisualizationDialog");
                }
            }

            // The internal flags variable is declared only under GE_V35.
            if (CompilerVersions.GE_V35)
            {
                // VFlags who are internal and must not be visible through the API
                _genVariables.VisuFlagsInternal = uSignatureVars.GetUniqueVarname("_uiVisuFlagsInternal");
                m_FbGenerator.Declaration.AddVariable(Operator.Temporary, "UDINT",
                    _genVariables.VisuFlagsInternal);
            }

        }

        /// <summary>
        /// Builds the SetVisuFlagsInternal body from two parts: repaint handling for this block,
        /// then forwarding of the same two parameters to every frame element.
        /// </summary>
        private class SetVisuFlagsInternalHelper
        {
            private STCodeGenerator _stGen;
            private MethodHelper _mh;

            /// <summary>
            /// The parameter names and types here are also used to declare the method's inputs when
            /// the template lacks the method.
            /// </summary>
            public  const string Param1 = "dwFlags";
            public  const string Param1Type = "DWORD";
            public const string Param2 = "dwParam";
            public const string Param2Type = "DWORD";

            private const string BoolPointer = "pBool";
            private const string BoolPointerType = "POINTER TO BOOL";



            public SetVisuFlagsInternalHelper(STCodeGenerator stgen, MethodHelper mh)
            {
                if (stgen == null)
                {
                    throw new ArgumentNullException("stgen2");
                }
                if (mh == null)
                {
                    throw new ArgumentNullException("mh");
                }

                _stGen = stgen;
                _mh = mh;
            }

            public string MethodCode
            {
                get
                {
                    StringBuilder sb = new StringBuilder(500);

                    sb.Append(RepaintHandling);
                    sb.Append(ForwardingToFramesCode);

                    return sb.ToString();
                }
            }

            /// <summary>
            /// Applies only to the full repaint flag and a registered slot. pBool is read from the
            /// client data's additional data at _iBackgroundVarClientIndex and, if it is not null,
            /// set with SEL(dwParam = 0, TRUE, FALSE). By IEC SEL this yields FALSE for dwParam 0
            /// and TRUE otherwise.
            /// </summary>
            private string RepaintHandling
            {
                get
                {
                    //add temporary

                    string variableBackup = string.Empty;
                    AssureHasTemporaryBoolPointerVar();
                    string statementString = string.Format(
                        "IF {0} = {5} THEN\r\nIF {1} <> -1 THEN\t\r\n\t{2} := {3}^.AdditionalElementsData.pAdditionalData^[{1}];\r\n\tIF {2} <> {6} THEN\r\n\t\t{2}^ := SEL({4} = 0, TRUE, FALSE);\r\n\tEND_IF\r\nEND_IF\r\nEND_IF\r\n",
                        Param1, "_iBackgroundVarClientIndex", BoolPointer, "_pCurrentClientData",
                        Param2, _stGen._cgContext.Identifiers.Visu_Vf_SetFullRepaint, _stGen._cgContext.Identifiers.Null);
                        return statementString;
                }
            }

            /// <summary>
            /// Frames are visited in flat list order. Without frames, the forwarding part is empty.
            /// </summary>
            private string ForwardingToFramesCode
            {
                get
                { 
                    StringBuilder sb = new StringBuilder(3 * _stGen._cgContext.AllElementsFlat.Count);

                    foreach (FlatVisualElementEntry entry in _stGen._cgContext.AllElementsFlat)
                    {
                        IVisualElem ive = entry.Element;
                        if (ive.IsFrame)
                        {
                            string stInstanceName = ive.InstanceName;
                            if (CompilerVersions.GE_V32_0_4)
                            {
                                stInstanceName = _stGen._elementInstanceNameHelper.GetArrayInstanceName(stInstanceName);
                            }
                            sb.AppendFormat("{0}.{1}({2}, {3});\r\n",
                                            stInstanceName, "SetVisuFlagsInternal", Param1, Param2);
                        }
                    }
                    return sb.ToString();
                }
            }



            /// <summary>
            /// Adds pBool as POINTER TO BOOL only when no temporary with that name and type exists,
            /// compared case-insensitively, so reading MethodCode twice does not declare it twice.
            /// </summary>
            private void AssureHasTemporaryBoolPointerVar()
            {
                for (int i = 0; i < _mh.Declaration.GetVarCount(Operator.Temporary); i++)
                {
                    VarInfo vi = _mh.Declaration.GetVar(Operator.Temporary, i);
                    if (String.Compare(vi.type, BoolPointerType,StringComparison.OrdinalIgnoreCase)==0
                        && String.Compare(vi.name, BoolPointer, StringComparison.OrdinalIgnoreCase)==0)
                    {
                        return;
                    }
                }
                _mh.Declaration.AddVariable(Operator.Temporary, BoolPointerType, BoolPointer);

            }
        }

        /// <summary>
        /// Builds the ElementInfo body as a CASE over pData^.iRequestedInfo. The result starts as
        /// the service-unknown code. The max sub element case fills dwParam1, the frame path case
        /// forwards to frames, and all other requests go to the visibility and data server part.
        /// </summary>
        private class ElementInfoHelper
        {
            private MethodHelper _mh;
            private STCodeGenerator _stGen;
            private string[] _stsUpdateExpressions;
            private ILibraryElementInfoIdentifiers _elemInfoIdents;

            private const string PointerToString = "pst";
            private const string BoolVarTemp = "bVar";
            private const string Suffix = "\r\nEND_CASE\r\n";
            private const string DataServerItemNameStringVar = "tempString";

            public const string Param = "pData";


            /// <summary>
            /// Declares the temporaries pst, tempString and bVar on ElementInfo. Every argument
            /// must be non-null.
            /// </summary>
            public ElementInfoHelper(MethodHelper mh, STCodeGenerator stGen,
                string[] stsUpdateExpressions)
            {
                if (mh == null)
                {
                    throw new ArgumentNullException("mh");
                }
                if (stGen == null)
                {
                    throw new ArgumentNullException("stGen");
                }
                if (stsUpdateExpressions == null)
                {
                    throw new ArgumentNullException("stsUpdateExpressions");
                }

                _mh = mh;
                _mh.Declaration.AddVariable(Operator.Temporary, "POINTER TO STRING(255)", PointerToString);

                _stsUpdateExpressions = stsUpdateExpressions;
                _mh.Declaration.AddVariable(Operator.Temporary, string.Format("STRING({0})", 255),
                                            DataServerItemNameStringVar);
                _mh.Declaration.AddVariable(Operator.Temporary, "BOOL", BoolVarTemp);

                _stGen = stGen;
                _elemInfoIdents = _stGen._cgContext.Identifiers.ElementInfoIdentifiers;
            }

            public string MethodCode
            {
                get
                {
                    StringBuilder sb = new StringBuilder(500 * _stGen._cgContext.AllElementsFlat.Count);

                    sb.Append(this.Prefix);
                    
                    sb.Append(this.MaxSubElementCount);
                    sb.Append(this.SetFramePath);

                    sb.Append("ELSE\r\n");
                    sb.Append(this.VisuVisibilityAndDataServerRegistration);
                    
                    sb.Append(Suffix);
                    return sb.ToString();
                }
            }

            private string Prefix
            {
                get
                {
                    return string.Format("\r\n{0} := {2};\r\nCASE {1}^.iRequestedInfo OF\r\n", _mh.Name, Param, _elemInfoIdents.ResultServiceUnknown);
                }
            }

            private string MaxSubElementCount
            {
                get
                {
                    // Writes the maximal element count of IElemArray into dwParam1 and returns OK.
                    // With 4 elements the call receives ADR(IElemArray) and 4.
                    return string.Format(
                        "\r\n\t{4}: \r\n\t\t{1}^.dwParam1 := {6}(ADR({2}), {3});\r\n\t\t{0} := {5};\r\n",
                        _mh.Name, Param, "IElemArray", _stGen._cgContext.VisualElemList.Count,
                        _elemInfoIdents.MaxSubElemCount, _elemInfoIdents.ResultOk
                        , _stGen._cgContext.Identifiers.Visu_FctGetMaximalElementsInList);
                }
            }

            /// <summary>
            /// Acts only when bRecursive is set. pst is loaded from dwParam1, and each frame, in
            /// flat order, receives THIS^, its instance name as text, the string at pst and
            /// dwParam2.
            /// </summary>
            private string SetFramePath
            {
                get
                {
                    StringBuilder sb = new StringBuilder(100 + 6 * _stGen._cgContext.AllElementsFlat.Count);

                    sb.AppendFormat("{0}:\r\n", _elemInfoIdents.SetFramePath);
                    sb.AppendFormat("IF {0}^.bRecursive THEN\r\n", Param);
                    sb.AppendFormat("{0} := {1}^.dwParam1;\r\n", PointerToString, Param);
                    foreach (FlatVisualElementEntry entry in _stGen._cgContext.AllElementsFlat)
                    {
                        IVisualElem ive = entry.Element;
                        if (ive.IsFrame)
                        {
                            string stInstanceName = ive.InstanceName;
                            if (CompilerVersions.GE_V32_0_4)
                            {
                                stInstanceName = _stGen._elementInstanceNameHelper.GetArrayInstanceName(stInstanceName);
                            }

                            sb.AppendFormat("{4}({0}, THIS^, '{1}', {2}^, {3}^.dwParam2);\r\n",
                                            stInstanceName, ive.InstanceName, PointerToString, Param, _stGen._cgContext.Identifiers.Visu_FctCallFrameSetPathElementInfo);
                        }
                    }

                    sb.AppendFormat("END_IF\r\n");

                    return sb.ToString();
                }
            }

            private string VisuVisibilityAndDataServerRegistration
            {
                get
                {
                    StringBuilder sb = new StringBuilder(400);

                    string stDataServerPrefix = string.Empty;
                    // Under GE_V32_1_1 the data server names are qualified with the internal GVL
                    // name and a dot.
                    if (CompilerVersions.GE_V32_1_1)
                    {
                        stDataServerPrefix = Common.GVL_DATASERVERINTERN + ".";
                    }

                    sb.Append("{implicit on}");
                    sb.AppendFormat("{{IF defined(variable:{1}g_DataServer) AND hasattribute(variable:{1}g_DataServer, '{0}')}}\r\n", "DataServerInstance" , stDataServerPrefix);

                    sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", _elemInfoIdents.DataServerConfiguration);
                    // For a data server configuration request, dwParam1 0 begins configuration
                    // with TRUE, 1 begins it with FALSE, 2 ends it, and other values do nothing.
                    sb.AppendFormat("IF {0}^.iRequestedInfo = {1} THEN\r\n", Param, _elemInfoIdents.DataServerConfiguration);
                    sb.AppendFormat("IF {0}^.dwParam1 = 0 THEN\r\n", Param);
                    sb.AppendFormat("{0}g_DataServer.BeginDataConfiguration(TRUE);\r\n", stDataServerPrefix);
                    sb.AppendFormat("ELSIF {0}^.dwParam1 = 1 THEN\r\n", Param);
                    sb.AppendFormat("{0}g_DataServer.BeginDataConfiguration(FALSE);\r\n", stDataServerPrefix);
                    sb.AppendFormat("ELSIF {0}^.dwParam1 = 2 THEN\r\n", Param);
                    sb.AppendFormat("{0}g_DataServer.EndDataConfiguration();\r\n", stDataServerPrefix);
                    sb.Append("END_IF\r\n");
                    sb.Append("END_IF\r\n");
                    sb.Append("{END_IF}\r\n");
                    if (CompilerVersions.GE_V34_3)
                    {
                        sb.Append("{END_IF}\r\n");
                    }

                    sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", _elemInfoIdents.VisuVisibility);
                    sb.AppendFormat("IF {0}^.iRequestedInfo = {1} THEN\r\n", Param, _elemInfoIdents.VisuVisibility);
                    if (CompilerVersions.GE_V34_3)
                    {
                        sb.AppendFormat("{{IF defined(variable:{1}g_DataServer) AND hasattribute(variable:{1}g_DataServer, '{0}')}}\r\n", "DataServerInstance", stDataServerPrefix);
                        sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", _elemInfoIdents.DataServerConfiguration);
                    }

                    // By IEC SEL, bVar is FALSE when dwParam1 is 1 or 3 and TRUE for any other
                    // value.
                    sb.AppendFormat(
                        "{0} := SEL({1}^.dwParam1 = 1 OR {1}^.dwParam1 = 3, TRUE, FALSE);\r\n", BoolVarTemp, Param);

                    VariableExpressionCollector collector =
                        new VariableExpressionCollector(_stsUpdateExpressions);
                    collector.Collect();

                    sb.EnsureCapacity(sb.Capacity + collector.CollectedExpressions.Length*200);
                    foreach (string updateExpression in collector.CollectedExpressions)
                    {
                        // All blanks are removed, so st. x becomes st.x before the interface check
                        // and the emitted literal.
                        string noBlankExpression = updateExpression.Replace(" ", "");// REMOVE white space
                        
                        bool bExplicitInputVar;
                        bool bIsInterfaceVar 
                            = Utilities.IsInterfaceVar(_stGen._cgContext.InterfaceInfo, noBlankExpression,
                                out bExplicitInputVar);
         

                        // Interface variables are activated through the frame manager's replaced
                        // path using dwParam2. Explicit input variables under GE_V32_2 emit
                        // nothing.
                        if (bIsInterfaceVar)
                        {
                            if (!bExplicitInputVar || !CompilerVersions.GE_V32_2)
                            {
                                sb.AppendFormat(
                                    "{0} := '{1}';\r\n{4}({3}g_DataServerFrameManager.GetReplacedPath(ADR({0}), pData^.dwParam2) , {2});\r\n",
                                    DataServerItemNameStringVar, noBlankExpression, BoolVarTemp, stDataServerPrefix,
                                    _stGen._cgContext.Identifiers.Visu_FctActivateDataServerVar);
                            }
                        }
                        else 
                        {
                            // Other expressions are passed as a literal's address under GE_V32;
                            // otherwise they are first copied into tempString.
                            if (CompilerVersions.GE_V32)
                            {
                                sb.AppendFormat(
                                    "{2}(ADR('{0}'), {1});\r\n",
                                    noBlankExpression, BoolVarTemp,
                                    _stGen._cgContext.Identifiers.Visu_FctActivateDataServerVar);
                            }
                            else
                            {
                                // preV32 and applicationVar+FORCED_VISU (constraint this expr has no dataserver config var)
                                sb.AppendFormat("{0} := '{1}';\r\n{3}(ADR({0}), {2});\r\n",
                                                DataServerItemNameStringVar, noBlankExpression, BoolVarTemp,
                                                _stGen._cgContext.Identifiers.Visu_FctActivateDataServerVar);
                            }
                        }
                    }
                    if (CompilerVersions.GE_V34_3)
                    {
                        sb.Append("{END_IF}\r\n");
                        sb.Append("{END_IF}\r\n");
                    }

                    // After the activations, the request is forwarded to all top-level elements
                    // with the array address and count.
                    sb.AppendFormat(
                        "{3}({0}, ADR({1}), {2});", Param, "IElemArray",
                        _stGen._cgContext.VisualElemList.Count, _stGen._cgContext.Identifiers.Visu_FctForwardElementInfoCall);
                    sb.Append("END_IF\r\n");
                    // This ELSE belongs to the check that the visibility identifier is defined;
                    // that branch only emits a compile warning.
                    sb.AppendFormat("{{ELSE}}\r\n{{warning '{0}' show_compile}}\r\n",
                                    APEnvironment.Engine.ResourceManager.GetString(typeof (Strings),
                                                                                   "VisuLibNotSupportingDataserver"));
                    sb.Append("{END_IF}");
                    if (CompilerVersions.LT_V34_3)
                    {
                        sb.Append("{END_IF}");
                    }

                    sb.Append("{implicit off}");
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Produces code appended at the end of Initialize, which runs only when the block has no
        /// parent. It derives maximal element counts unless VersionIdentifiers.VisuElemBase_3_1_2_0
        /// is defined, then sets each frame's path starting from an empty path and 0.
        /// </summary>
        private class AfterInitializeHelper
        {
            private MethodHelper _mhInit;
            private STCodeGenerator _stGen;

            public AfterInitializeHelper(MethodHelper mhInit, STCodeGenerator stGen)
            {
                if (mhInit == null)
                {
                    throw new ArgumentNullException("mhInit");
                }
                if (stGen == null)
                {
                    throw new ArgumentNullException("stGen");
                }

                _mhInit = mhInit;
                _stGen = stGen;
            }

            public string MethodCode
            {
                get
                {
                    StringBuilder sb = new StringBuilder(300);

                    sb.AppendFormat("IF {0} = 0 THEN\r\n", "_visParent");
                    sb.AppendLine(string.Format("\t{{IF NOT defined(variable:{0})}}", 
                        _stGen._cgContext.Identifiers.VersionIdentifiers.VisuElemBase_3_1_2_0));
                    sb.Append(this.DeriveElementCount);
                    sb.Append("\t{END_IF}");
                    sb.Append(this.SetFramePath);

                    sb.Append("\r\n;\r\nEND_IF");

                    return sb.ToString();
                }
            }

            private string DeriveElementCount
            {
                get
                {
                    return string.Format("{0}();", _stGen._cgContext.Identifiers.Visu_FctDeriveMaximalElementCountInAllVisus);
                }
            }

            /// <summary>
            /// Frames are visited in flat list order with their array name and their plain instance
            /// name as text. Without frames, this part is empty.
            /// </summary>
            private string SetFramePath
            {
                get
                {
                    StringBuilder sb = new StringBuilder(5 * _stGen._cgContext.AllElementsFlat.Count);
                    foreach (FlatVisualElementEntry entry in _stGen._cgContext.AllElementsFlat)
                    {
                        IVisualElem ive = entry.Element;
                        if (ive.IsFrame)
                        {
                            string stInstanceName = ive.InstanceName;
                            if (CompilerVersions.GE_V32_0_4)
                            {
                                stInstanceName = _stGen._elementInstanceNameHelper.GetArrayInstanceName(stInstanceName);
                            }

                            sb.AppendFormat("{2}({0}, THIS^, '{1}', '', 0);\r\n",
                                            stInstanceName, ive.InstanceName, _stGen._cgContext.Identifiers.Visu_FctCallFrameSetPathElementInfo);
                        }
                    }
                    return sb.ToString();
                }
            }
        }

        private class ErrorHandler
        {
            private STCodeGenerator _codeGen;
            private StatementList _stmts;

            public ErrorHandler(STCodeGenerator codegen, StatementList stmts)
            {
                if (codegen == null)
                {
                    throw new ArgumentNullException("codegen");
                }

                if (stmts == null)
                {
                    throw new ArgumentNullException("stmts");
                }

                _codeGen = codegen;
                _stmts = stmts;
            }

            public void AddErrorMessage(string st)
            {
                _stmts.AddStatement(st);
            }

            /// <summary>
            /// Placed at index 0, so the checks precede all of Initialize even though they are
            /// built last.
            /// </summary>
            public void AddErrorMessages(bool bBlobInitNeeded)
            {
                _stmts.InsertStatement(GetErrorMessages(bBlobInitNeeded), 0);
            }

            public void AddMissingVisualManagerError()
            {
                _stmts.AddStatement(GetMissingVisualManagerError());
            }

            public void AddGroupsNotYetSupportedError()
            {
                _stmts.AddStatement(GetGroupsNotYetSupportedError());
            }

            /// <summary>
            /// True whenever the visual object's meta object has a non-empty parent object Guid.
            /// </summary>
            public bool MissingVisualManagerErrorNeeded
            {
                get
                {
                    return _codeGen._cgContext.VisualObject.MetaObject.ParentObjectGuid != Guid.Empty;
                }
            }

            private string GetUnicodeError()
            {
                string codeNotSupported = string.Format("{{error'{0}' show_compile}}",
                                                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InconsistentUnicodeSettings_BeforeSP14"));

                string strNot = VisualOptionsWatcher.Singleton.UseUnicodeStrings ? "NOT" : "";
                string stCondition = string.Format(CultureInfo.InvariantCulture,
                                                   "{{IF {0} defined(VISU_USEWSTRING)}}", strNot);

                return string.Format("{0}\r\n{1}\r\n{{END_IF}}", stCondition, codeNotSupported);
            }

            /// <summary>
            /// Order of the front block: unicode check, library version checks, complex
            /// initialization errors, then, under GE_V32_1_1, the visual manager check and the
            /// interface attribute checks.
            /// </summary>
            private string GetErrorMessages(bool bNeeds3200)
            {
                StringBuilder sb = new StringBuilder(1000);

                sb.AppendLine(this.GetUnicodeError());
                sb.AppendLine(this.GetLibraryVersionError( bNeeds3200));

                if (_codeGen._complexElemInit.HasErrors)
                {
                    foreach (string message in _codeGen._complexElemInit.ErrorMessages)
                    {
                        sb.AppendLine(message);
                    }
                }

                if (CompilerVersions.GE_V32_1_1)
                {
                    
                    if (this.MissingVisualManagerErrorNeeded)
                    {
                        sb.AppendLine(this.GetMissingVisualManagerError());
                    }
                    sb.AppendLine(this.GetInterfaceErrorsIfNeeded(_codeGen._cgContext.InterfaceInfo));
                }

                return sb.ToString();
            }

            private string GetInterfaceErrorsIfNeeded(VisualizationInterfaceInfo itfInfo)
            {
                StringBuilder sb = new StringBuilder();


                if (itfInfo != null && itfInfo.Variables != null )
                {
                    VarInfo[] itfVars = itfInfo.Variables;
                    foreach (VarInfo vi in itfVars )
                    {
                        if (vi.GetAttributeValue("ParameterStringOf") != null)
                        {
                            List<string> subErrors = new List<string>();
                            
                            if (vi.vartype != Operator.Var_Input )
                            {
                                subErrors.Add(
                                    string.Format(Strings.ParameterStringOfOnlyOnInputs_Error_Pattern,
                                "ParameterStringOf"));
                            }

                            
                            // The type is trimmed and upper-cased and must begin with STRING, so
                            // string(80) passes.
                            if (!vi.type.Trim().ToUpperInvariant().StartsWith("STRING"))
                            {
                                // '{{attribute '{0}'}} ' can only be set on variables of type STRING or WSTRING
                                subErrors.Add(string.Format(Strings.ParameterStringOfOnlyOnStrings_Error_Pattern,
                                                "ParameterStringOf"));
                            }


                            string stAttValue = vi.GetAttributeValue("ParameterStringOf");
                            if (string.IsNullOrEmpty(stAttValue))
                            {
                               subErrors.Add
                                   (string.Format(Strings.ParameterStringOfMissingSource_Error_Pattern,
                                              "ParameterStringOf"));
                            }

                            // The source lookup runs only when the basic checks passed. It skips
                            // the variable itself and compares names case-insensitively, so
                            // ParameterStringOf 'iValue' on sLabel passes only if another
                            // interface variable is named iValue, in any case.
                            if (subErrors.Count == 0)
                            {
                                Debug.Assert(!string.IsNullOrEmpty(stAttValue));
                                bool bSourceVarFound = false;
                                for (int i = 0; i < itfVars.Length; i++)
                                {
                                    VarInfo viSrc = itfVars[i];
                                    if (string.Compare(viSrc.name, vi.name,
                                           StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        if (string.Compare(viSrc.name, stAttValue, StringComparison.OrdinalIgnoreCase)
                                            == 0)
                                        {
                                            bSourceVarFound = true;
                                            break;
                                        }
                                    }
                                }


                                if (!bSourceVarFound)
                                {
                                     subErrors.Add(string.Format(Strings.ParameterStringOfMissingSourceVar_Error_Pattern,
                                           stAttValue,"ParameterStringOf"));
                                }
                            }

                            if (subErrors.Count > 0)
                            {
                                sb.AppendLine(vi.sourceposition != null ? vi.sourceposition.PositionPragma : string.Empty);
                                foreach (string subErrorMessage in subErrors)
                                {
                                    sb.AppendLine(
                                        string.Format("{{error '{0}' show_compile}}", subErrorMessage));
                                }
                            }
                        }
                    }
                }

                return sb.ToString();
            }

            private string GetLibraryVersionError( bool bNeeds3200)
            {
                ILibraryVersionVariables lVersion = _codeGen._cgContext.Identifiers.VersionIdentifiers;
                Debug.Assert(lVersion != null);
                StringBuilder sb = new StringBuilder(4000);

                string stErrorMessage = string.Format(Strings.Error_LibVersionLessParam,
                                                      "3.1.3.0");
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                                            "{{IF NOT defined(variable:{1})}}\r\n\t{{error '{0}' show_compile}}\r\n{{END_IF}}",
                                            stErrorMessage, lVersion.VisuElemBase_3_1_3_0));

                if (bNeeds3200)
                {
                    stErrorMessage = string.Format(Strings.Error_LibVersionLessParam,
                                                   "3.2.0.0");
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                                                "\r\n{{IF NOT defined(variable:{1})}}\r\n\t{{error '{0}' show_compile}}\r\n{{END_IF}}",
                                                stErrorMessage, lVersion.VisuElemBase_3_2_0_0));
                }

                stErrorMessage = string.Format(Strings.Error_LibVersionCompilerVersion_Pattern,
                                               "3.2.0.0");
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                                            "{{IF COMPILERVERSION(GE, '3.2.0.0') AND NOT defined(variable:{1})}}\r\n\t{{error '{0}' show_compile}}\r\n{{END_IF}}",
                                            stErrorMessage, lVersion.VisuElemBase_3_2_0_0));
                return sb.ToString();
            }

            private string GetMissingVisualManagerError()
            {
                string codeNotSupported = string.Format("{{error'{0}' show_compile}}",
                                                        Strings.VisualManagerMissing);
                return string.Format("{{implicit on}}\r\n\t{{IF NOT defined(variable:{0})}}\r\n\t\t{1}\r\n\t{{END_IF}}\r\n{{implicit off}}\r\n", "g_LinMemManInit", codeNotSupported);

            }

            private string GetGroupsNotYetSupportedError()
            {
                return Strings.GroupsNotYetSupportedByCompiler_Error;
            }

            /// <summary>
            /// Emits a compile error if the VisuFbGroup POU is not defined. It is appended once per
            /// Initialize, whatever the number of nested elements.
            /// </summary>
            internal void AddGroupsLibrayCheck()
            {
                string stErrrorString = string.Format(
                    "{{IF NOT defined(pou:VisuFbGroup)}}\r\n\t{{error '{0}' show_compile}}\r\n{{END_IF}}", 
                    Strings.GroupsNotYetSupportedByLibrary_Error);

                _stmts.AddStatement(stErrrorString);
            }
        }


        #endregion Methods

    }
    #endregion STCodeGenerator


}
