/*
 * Gathers what the code generator needs to know about the variables that visualizations use.
 * Text-list helpers turn row IDs, or enumeration values evaluated from row defaults, into
 * structured-text array declarations with matching initializer entries. Variable helpers resolve a
 * name to its declaring signature and compiled type, trying frame interface parameters first and a
 * global lookup second. They also follow alias chains, register structured types and raise
 * counting factors based on element size. The frame walk recurses through referenced
 * visualizations, while the shared context holds a reference stack that blocks recursion and a
 * parameter stack that is pushed before and popped after each nested frame.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.VisualizationChecking;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject {
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11, IVisualManagerObject10, IVisualManagerObject9, IVisualManagerObject8, IVisualManagerObject7, IVisualManagerObject6, IVisualManagerObject5, IVisualManagerObject4, IVisualManagerObject3, IVisualManagerObject2, IVisualManagerObject {
        /// <summary>
        /// Appends two things for one text list: a structured-text array declaration of its numeric
        /// text IDs to sb, and a matching record initializer entry to arrayInit. A null text object
        /// or an empty list writes nothing.
        /// </summary>
        private void AddExpressionToFilterIdsWithoutTextListEntry(System.Text.StringBuilder sb, List<string> arrayInit, IComboboxTextlistInfo info, ElreVia.TextList.ITextListObject2 textObj) {
            if (textObj != null) {
                var strName = string.Empty;
                var stDeclaration = string.Empty;
                if (textObj.Count > 0) {
                    List<long> ids;

                    // Text lists marked as belonging to an enumeration take their IDs from the
                    // evaluated row defaults rather than from the row ID strings.
                    if (info is IComboboxTextlistInfo3 infoExtended3 && infoExtended3.BelongsToTextListEnumeration) {
                        GetTextIdsForTextListEnumeration(textObj, out ids);
                    }
                    else {
                        ids = new List<long>();

                        for (int i = 0; i < textObj.Count; ++i) {
                            ElreVia.TextList.ITextListRow row = textObj.GetTextListRowAt(i);
                            if (!string.IsNullOrEmpty(row.ID)) {
                                // From the checked element base version onward, IDs are parsed as
                                // 64-bit values. Before it, only values that fit a 32-bit int are
                                // accepted, so a row ID such as "3000000000" is skipped there.
                                // Rows whose ID doesn't parse are dropped in both branches.
                                if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0)) {
                                    if (long.TryParse(row.ID, out var id)) {
                                        ids.Add(id);
                                    }
                                }
                                else {
                                    if (int.TryParse(row.ID, out int id)) {
                                        ids.Add(id);
                                    }
                                }
                            }
                        }
                    }

                    // Sorting emits the IDs in ascending order, e.g. rows "7", "2", "5" give
                    // [2,5,7].
                    ids.Sort();

                    // When this compiler flag is set, a list without any usable ID produces
                    // neither an initializer entry nor a declaration.
                    if (CodeGeneration.CompilerVersions.GE_V35_8_30 && ids.Count == 0) {
                        return;
                    }

                    // Dots in the text list name are replaced so the name can form part of an
                    // identifier, e.g. "Lib.Colors" becomes "Lib_Colors" and the array becomes
                    // "Lib_Colors_TextIds".
                    strName = info.TextlistName;
                    if (strName.Contains(".")) {
                        strName = strName.Replace('.', '_');
                    }

                    // The initializer record names the list, gives the ID count and points by
                    // address to the array declared below, so both uses of the name must stay
                    // identical.
                    string arrayInitEntry = string.Format("(sName:='{0}', iNumberEntries:={1}, pTextIdsArray:=ADR({2}_TextIds))",
                        strName, ids.Count, strName);
                    arrayInit.Add(arrayInitEntry);

                    // The element type follows the same version switch as the parsing: LINT for
                    // 64-bit IDs, DINT otherwise.
                    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0)) {
                        stDeclaration += string.Format("{0}_TextIds : ARRAY[0..{1}] of LINT := [", strName, ids.Count - 1);
                    }
                    else {
                        stDeclaration += string.Format("{0}_TextIds : ARRAY[0..{1}] of DINT := [", strName, ids.Count - 1);
                    }

                    // E.g. ids [2,5,7] build "X_TextIds : ARRAY[0..2] of LINT := [2,5,7," before
                    // the trailing comma is cut.
                    foreach (long i in ids) {
                        stDeclaration += i.ToString();
                        stDeclaration += ",";
                    }

                    // Drops the comma after the last element before the initializer is closed.
                    stDeclaration = stDeclaration.Remove(stDeclaration.Length - 1, 1);
                    stDeclaration += "];";

                    sb.AppendLine(stDeclaration);
                }
            }
        }

        /// <summary>
        /// Computes the IDs of enumeration-backed text lists the way enumeration values are
        /// numbered. A row with a default value takes that value, and a row without one takes the
        /// previous value plus one. Returns an empty list if the precompile utilities don't offer
        /// the needed interface.
        /// </summary>
        private void GetTextIdsForTextListEnumeration(ElreVia.TextList.ITextListObject2 textObj, out List<long> textids) {
            textids = new List<long>();

            if (!(APEnvironment.LanguageModelUtilities.PreCompileUtils is ElreVia.LanguageModelUtilities.IPreCompileUtilities4 precompileUtils))
                return;

            // The evaluation context spans both the text list's project and this object's project,
            // so constants in default values can be resolved from either.
            var evalContext = precompileUtils.CreateContext3(textObj.MetaObject.ProjectHandle, _metaObject.ProjectHandle, textObj.MetaObject.ObjectGuid, precompileUtils.CreateBufferLibInfo());
            var evaluator = precompileUtils.CreateConstantEvaluator(evalContext);

            // Starting at -1 makes the first row without a default get 0.
            var counter = -1L;
            for (int j = 0; j < textObj.Count; ++j) {
                ElreVia.TextList.ITextListRow row = textObj.GetTextListRowAt(j);
                if (string.IsNullOrEmpty(row.ID))
                    continue;

                // E.g. defaults "", "10", "" yield 0, 10, 11.
                if (string.IsNullOrEmpty(row.Default)) {
                    textids.Add(counter += 1);
                    continue;
                }

                // Only signed and unsigned integer results are used, and they also reset the
                // counter so that later rows continue from that value. Any other result skips the
                // row and leaves the counter unchanged.
                var val = evaluator.Evaluate(row.Default);
                switch(val.KindOf) {
                    case ElreVia.Core.LanguageModel.KindOfLiteral.SignedLong:
                        val.GetSignedLong(out counter);
                        textids.Add(counter);
                        break;
                    case ElreVia.Core.LanguageModel.KindOfLiteral.UnsignedLong:
                        val.GetUnsignedLong(out ulong result);
                        // Unsigned values above the signed range wrap into negative numbers
                        // instead of throwing.
                        counter = unchecked((long)result);
                        textids.Add(counter);
                        break;
                    default:
                        continue;
                }
            }

            return;
        }

        /// <summary>
        /// Reports whether the application uses the global client manager library. When the library
        /// is found through the library manager, it also returns the namespace under which the
        /// library is referenced.
        /// </summary>
        private bool HasVisuGlobalClientManagerLib(out string stNamespace) {
            stNamespace = string.Empty;

            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            
            // Only with this compiler flag is the library manager below the application searched,
            // and that path needs exactly one library manager object.
            if (CodeGeneration.CompilerVersions.GE_V35_12) {
                // Get library manager object to get all referenced libraries from library manager
                List<IObject> libMans = APEnvironment.ObjectManagerUtilities.GetAllObjects(iProjectHandle,
                    typeof(ElreVia.LibManObject.ILibManObject), _metaObject.ParentObjectGuid);
                if (libMans != null && libMans.Count == 1) {
                    ElreVia.LibManObject.ILibManObject libManObj = (ElreVia.LibManObject.ILibManObject)libMans[0];

                    ElreVia.LibManObject.ILibManItem[] libs = libManObj.GetAllLibraries(true);
                    bool bFound = false;
                    int i = 0;
                    // Linear search for the library by its exact name; when the loop ends with
                    // bFound set, i indexes the match.
                    while (!bFound && i < libs.Length) {
                        bFound = "#VisuGlobalClientManager".Equals(libs[i].Name);
                        if (!bFound) {
                            i += 1;
                        }
                    }

                    if (bFound) {
                        // Maps the library file to its loaded project handle so that its
                        // namespace, as seen from this application, can be looked up.
                        int iClientManagerProjectHandle =
                            ((ElreVia.LibManObject.ILibraryLoader2)APEnvironment.LibraryLoader).GetProjectHandle(libs[i].FileReference.GetAbsolutePath(false));
                        stNamespace = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher.GetNamespaceFromProject(
                            iProjectHandle, _metaObject.ParentObjectGuid, iClientManagerProjectHandle);
                        return true;
                    }
                }
            }

            // Fallback, also reached when the library manager search finds nothing: it matches the
            // referenced library names against the library identifier, and stNamespace stays empty
            // on this path.
            string[] libNamesForAppInPrimaryProject = APEnvironment.LibraryLoader.GetReferencedLibraries(
                iProjectHandle, _metaObject.ParentObjectGuid, null, null, false, true);
            return VisualModeHelperUtilities.FindCorrelatingLibIf("VisuGlobalClientManager, 3.5.0.0 (System)", libNamesForAppInPrimaryProject, out _) != null;
        }

        /// <summary>
        /// Picks the precompile context that knows the visualization. That is the context's own PCC
        /// for visualizations in the primary project, and otherwise the library context of the
        /// project that holds it. Returns null when no context is found.
        /// </summary>
        private ElreVia.Core.LanguageModel.ISignature GetSignatureFromVisualization(UsedVisualizationVariablesContext context,
            IMetaObjectStub mosVisu, out ElreVia.Core.LanguageModel.IPreCompileContext pcc)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            System.Diagnostics.Debug.Assert(mosVisu != null, "mosVisu != null");

            if (mosVisu.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle){
                pcc = context.PCC;
            }else {
                string stLibraryName = APEnvironment.Engine.Projects.GetProjectByHandle(mosVisu.ProjectHandle).Id;
                pcc = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(stLibraryName);
            }

            if (pcc == null) {
                return null;
            }

            return pcc.GetSignature(mosVisu.ObjectGuid);
        }

        /// <summary>
        /// For a variable that reaches this visualization through an interface parameter, finds the
        /// matching interface variable and derives its type. isInput tells the caller whether the
        /// match is an input variable; it is false when no unique match exists.
        /// </summary>
        private DeclarationInfo TryGetDeclarationInfoFromVisualizationNoInOut(UsedVisualizationVariablesContext context,
            VarInputVariableInfo varInputInfo, out bool isInput)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            System.Diagnostics.Debug.Assert(varInputInfo != null, "varInputInfo != null");

            IMetaObject visuAsMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(varInputInfo.Visualization.ProjectHandle,
                varInputInfo.Visualization.ObjectGuid);
            VisualInterfaceService visualInterfaceService = new VisualInterfaceService();
            visualInterfaceService.Initialize((IVisualObject)visuAsMetaObject.Object, false);

            // The root name is the part before the first member access, index or dereference, e.g.
            // "stData.aValues[2]" gives "stData".
            string mainVarName = varInputInfo.InputVariableName.Split('.', '[', '^')[0];

            var allMatches = visualInterfaceService.GetVariables(GetVariablesRequest.None)
                .Where(v => v.VariableType == ElreVia.Core.LanguageModel.Operator.Input
                            || v.VariableType == ElreVia.Core.LanguageModel.Operator.InOut)
                .Where(v => v.Name.Equals(mainVarName, StringComparison.OrdinalIgnoreCase));
            // Both zero and several case-insensitive matches among input and in-out variables
            // count as no match.
            if (allMatches.Count() != 1) {
                isInput = false;
                return null;
            }

            VisualElem.IVisualInterfaceVariable variable = allMatches.First();
            isInput = variable.VariableType == ElreVia.Core.LanguageModel.Operator.Input;

            ElreVia.Core.LanguageModel.ISignature sig = GetSignatureFromVisualization(context, varInputInfo.Visualization, out ElreVia.Core.LanguageModel.IPreCompileContext pccToUse);
            if (sig == null) {
                return null;
            }

            ElreVia.Core.LanguageModel.ICompiledType varType;
            // A plain name parses the declared type directly. Otherwise the remaining access path
            // is typed by casting a dummy value to the declared type and then applying the path,
            // e.g. "__CAST(1, MyStruct).aValues[2]".
            if (mainVarName == varInputInfo.InputVariableName) {
                varType = context.LMH.Builder.ParseType(variable.Type);
            }
            else {
                string remainder = varInputInfo.InputVariableName.Remove(0, mainVarName.Length);
                varType = pccToUse.GetExpressionInfo(Guid.Empty, "__CAST(1, " + variable.Type + ")" + remainder).Type as ElreVia.Core.LanguageModel.ICompiledType;
            }
            if (varType == null) {
                return null;
            }

            // No variable object is attached, so the caller's constant and forward-declared checks
            // don't apply to these results.
            return new DeclarationInfo(sig, null, varType);
        }

        /// <summary>
        /// Treats a lookup as unusable unless it yields exactly one identifier with both a
        /// signature and a type, and that signature is neither a program nor a namespace.
        /// </summary>
        private bool IsInvalidType(ElreVia.Core.LanguageModel.IIdentifierInfo[] identifiersInfos)
        {
            if (identifiersInfos == null || identifiersInfos.Length != 1 || identifiersInfos[0].Signature == null || identifiersInfos[0].Type == null || identifiersInfos[0].Signature.POUType == ElreVia.Core.LanguageModel.Operator.Program
                || identifiersInfos[0].Signature.POUType == ElreVia.Core.LanguageModel.Operator.Namespace) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries the interface-parameter route first and falls back to a lookup of the full
        /// variable name in the context. When the parameter route fails for a variable that isn't
        /// an input, the ref argument is cleared so the caller stops using its global parameter
        /// access path.
        /// </summary>
        private DeclarationInfo TryGetDeclarationInfo(UsedVisualizationVariablesContext context, string stVariableName, ref VarInputVariableInfo optVarInputInfo)
        {
            if (optVarInputInfo != null) {
                var di = TryGetDeclarationInfoFromVisualizationNoInOut(context, optVarInputInfo, out bool isInput);
                if (di != null) {
                    return di;
                }
                else {
                    if (!isInput) {
                        optVarInputInfo = null; //No longer valid
                    }
                }
            }

            ElreVia.Core.LanguageModel.IIdentifierInfo[] idInfos = context.PCC.GetIdentifierInfo(Guid.Empty, stVariableName);
            if (IsInvalidType(idInfos)){
                return null;
            }

            if (idInfos[0].Type is ElreVia.Core.LanguageModel.ICompiledType cType){
                return new DeclarationInfo(idInfos[0].Signature, idInfos[0].Variable, cType);
            }

            return null;
        }

        /// <summary>
        /// Searches the flattened element list of the visualization for the element whose id
        /// matches the variable info. Elements without the extended interface are ignored, and null
        /// is returned when none matches.
        /// </summary>
        private ElreVia.VisualElem.IVisualElem GetVisualElem(ElreVia.Core.Objects.IMetaObjectStub mosVisu, IVisualVariableInfo visualVariableInfo)
        {
            foreach (FlatVisualElementEntry el in new FlatVisualElementList((APEnvironment.ObjectMgr.GetObjectToRead(mosVisu.ProjectHandle, mosVisu.ObjectGuid).Object as IVisualObject).VisualElemList)){
                if (el.Element is ElreVia.VisualElem.IVisualElem6 vm6 && vm6.Id == visualVariableInfo.VisualElementId){
                    return vm6;
                }
            }

            return null;
        }

        /// <summary>
        /// Registers user-defined, structure, function block and subrange types, plus strings of
        /// non-default length, for type generation, and enlarges the counting factor for structured
        /// types. Constant and forward-declared variables are skipped.
        /// </summary>
        private void CheckForUserdefTypeToRegister(UsedVisualizationVariablesContext context, string stVariableName,
            VarInputVariableInfo optVarInputInfo, ElreVia.Core.Objects.IMetaObjectStub mosVisu, IVisualVariableInfo visualVariableInfo)
        {
            DeclarationInfo di = TryGetDeclarationInfo(context, stVariableName, ref optVarInputInfo);
            if (di == null) {
                return;
            }

            if (di.OptVariable != null) {
                if (di.OptVariable.GetFlag(ElreVia.Core.LanguageModel.VarFlag.Constant) || di.OptVariable.GetFlag(ElreVia.Core.LanguageModel.VarFlag.ForwardDeclared)) {
                    return;
                }
            }

            // Aliases are resolved first so that the category tests below see the underlying type,
            // and the qualified name is built against the signature that declares it.
            ElreVia.Core.LanguageModel.IType resolved = HandleAlias(context, di.SignDeclarer, di.Type, out ElreVia.Core.LanguageModel.ISignature signWithLibId);
            string asString = NativeElement.NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(
                context.PCC, resolved, signWithLibId, stVariableName);

            if (resolved.Class == ElreVia.Core.LanguageModel.TypeClass.Userdef 
                || resolved.Class == ElreVia.Core.LanguageModel.TypeClass.Structure 
                || resolved.Class == ElreVia.Core.LanguageModel.TypeClass.FB 
                || NativeElement.NativeElementTypeGeneratorHelperBase.IsStringWithNonDefaultLength(asString)
                || resolved is ElreVia.Core.LanguageModel.ISubrangeType) {
                if (visualVariableInfo.IsHtml5Control) {
                    // For HTML5 controls, the registered path is the global access path through
                    // frame instances when one was built, and otherwise the variable name itself.
                    string globalParameterReferencePath = optVarInputInfo != null ? optVarInputInfo.GlobalParameterAccess : stVariableName;
                    context.AddUserDefType(di.SignDeclarer, asString, globalParameterReferencePath);
                }

                AdjustFactorForVariableCounting(mosVisu, visualVariableInfo, resolved, signWithLibId);
            }
        }

        /// <summary>
        /// Estimates how many values a user-defined or structure variable may show from the
        /// element's size, and raises the factor to that estimate without ever lowering it.
        /// </summary>
        private void AdjustFactorForVariableCounting(ElreVia.Core.Objects.IMetaObjectStub mosVisu,
            IVisualVariableInfo visualVariableInfo, ElreVia.Core.LanguageModel.IType resolvedType,
            ElreVia.Core.LanguageModel.ISignature signWithLibId)
        {
            if (resolvedType.Class == ElreVia.Core.LanguageModel.TypeClass.Userdef 
                || resolvedType.Class == ElreVia.Core.LanguageModel.TypeClass.Structure) {
                if (signWithLibId.GetFlag(ElreVia.Core.LanguageModel.SignatureFlag.CodeContractEntity)) {
                    return; // Skip because code contract entity (no concrete implementation).
                }

                ElreVia.VisualElem.IVisualElem vm6 = GetVisualElem(mosVisu, visualVariableInfo);
                if (vm6 != null) {
                    Rectangle rect = new Rectangle();
                    vm6.GetRect(ref rect, true, true);

                    // E.g. a 300x95 element gives 95/30 = 3 lines and 300/50 = 6 columns, so the
                    // factor becomes at least 18. Because of integer division, an element under 30
                    // high or under 50 wide gives 0.
                    int nLines = rect.Height / 30;
                    int nColumns = rect.Width / 50;
                    int potentialCount = nLines * nColumns;

                    if (visualVariableInfo.Factor < potentialCount) {
                        visualVariableInfo.Factor = potentialCount;
                    }
                }
            }
        }

        private static ElreVia.Core.LanguageModel.IType HandleAlias(UsedVisualizationVariablesContext context, ElreVia.Core.LanguageModel.ISignature sig, 
            ElreVia.Core.LanguageModel.ICompiledType cType, out ElreVia.Core.LanguageModel.ISignature signOut)
        {
            /* Idea: Determine the library the type is declared in. Then determine the complete type information from this library.
             *       The language model wants they intended context to realise the type resolving. */

            signOut = sig;

            ElreVia.Core.LanguageModel.IPreCompileContext pccForLib = context.PCC; //First guess: Types come from the same library as variable declarations
            if (!string.IsNullOrEmpty(sig.LibraryPath)) { //Otherwise it was declared in another library.
                pccForLib = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(sig.LibraryPath);
            }

            // The scope is created without an object context; if it lacks the extended scope
            // interface, null is passed and the resolver returns no signature.
            var theScope = pccForLib.CreatePrecompileScope(Guid.Empty);
            
            var resolvedSig = GetFullyResolvedSignature(theScope as ElreVia.Core.LanguageModel.IPrecompileScope2, cType, context.LMH.Builder,
                out ElreVia.Core.LanguageModel.ICompiledType resolvedType, out ElreVia.Core.LanguageModel.ISignature signTypeDeclarer);
            if (resolvedSig != null) {
                signOut = resolvedSig;
            }

            return resolvedType;
        }

        /// <summary>
        /// Handles one visualization: it collects the visualization's own variables, then descends
        /// into its frames unless the visualization step reports that the top visualization is
        /// required.
        /// </summary>
        private void FillUsedVariables(VisuRegistrationCollection visuRegistrationCollection,
            VisualConstraintCheckerCache constraintCheckerCache,
            VisuRegistrationObject visuRegistrationObject, bool bTopLevel,
            ref UsedVisualizationVariablesContext context, VariableMapNode parent,
            bool countOnly, SpecialControlTagCountHelper tagCountHelper)
        {
            IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(visuRegistrationObject.ProjectHandle, visuRegistrationObject.ObjectGuid);
            if (bTopLevel) {
                context.TopLevelVisu = mosVisu;
            }

            FillUsedVariables_Visualizations(constraintCheckerCache, context, mosVisu, parent, tagCountHelper, out bool requiredTopVisu);
            if (!requiredTopVisu){
                FillUsedVariables_FrameVisualizations(visuRegistrationCollection, constraintCheckerCache, 
                    context, mosVisu, parent, countOnly, tagCountHelper);
            }
        }

        /// <summary>
        /// For each frame reference of the visualization, finds the registered visualization with
        /// the same namespace-qualified name and recurses into it with a new child node. Parameters
        /// are pushed before the recursion and popped after it in matching pairs, so nested frames
        /// see the parameter values of their parent.
        /// </summary>
        private void FillUsedVariables_FrameVisualizations(VisuRegistrationCollection visuRegistrationCollection, 
            VisualConstraintCheckerCache constraintCheckerCache, UsedVisualizationVariablesContext context,
            IMetaObjectStub mos, VariableMapNode parent, bool countOnly, SpecialControlTagCountHelper tagCountHelper)
        {
            foreach (IFrameVisualizationReferenceInfo frref in constraintCheckerCache.GetFrameVisualizationReferenceInfoList(mos)){
                string stRef = frref.VisualizationReference;
                PrependNamespace(ref stRef, mos.ProjectHandle, context.AppGuid);

                foreach (VisuRegistrationObject vro in visuRegistrationCollection.UsedVisus){
                    // Cuts five characters off the POU name, so the comparison relies on the name
                    // carrying a five-character extension.
                    string voName = vro.PouName.Remove(vro.PouName.Length - 5); //Remove extension
                    if (voName == stRef){
                        FillUsedVariables_FrameVisualizations_AddReference(context, frref);

                        // When only counting, every reference is walked again, so repeated frames
                        // are counted each time. The reference stack always blocks recursive
                        // frames, and otherwise visited visualizations are skipped.
                        if (!context.ReferenceStack.Contains(voName) && (countOnly || !AlreadyVisited(voName, context))){
                            context.ReferenceStack.Push(voName);

                            IFrameVisualizationReferenceInfo2 frref2 = (IFrameVisualizationReferenceInfo2)frref;
                            // The child's index path is the parent's path plus its position among
                            // the existing children, e.g. parent [0,2] with one child gives
                            // [0,2,1].
                            int[] newIdx = parent.IdxStack.Concat(new[] { parent.Children.Count() }).ToArray();
                            VariableMapNode cNode = new VariableMapNode(mos, voName, 0,
                                frref2.ElementId, parent, newIdx, false, VisualizationVariableInfoType.Frame);
                            FillUsedVariables(visuRegistrationCollection, constraintCheckerCache, vro, false, ref context,
                                cNode, countOnly, tagCountHelper);

                            // The child is attached after the recursion, so its index above is
                            // fixed before its own children are added.
                            parent.AddChild(cNode);

                            context.ReferenceStack.Pop();
                        }

                        FillUsedVariables_FrameVisualizations_PopStackAfterAddReference(context, frref);
                        // Only the first registered visualization that matches the reference is
                        // processed.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Qualifies a name with the namespace under which the given project is seen from the
        /// application; an empty or whitespace-only namespace leaves the name unchanged.
        /// </summary>
        private static void PrependNamespace(ref string stObject, int iProjectToLookFor, Guid gdSearchingApp){
            string stNamespace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(iProjectToLookFor, gdSearchingApp);
            if (!string.IsNullOrWhiteSpace(stNamespace)){
                stObject = stNamespace + "." + stObject; //namespace1.namespace2.visu
            }
        }

        private static void FillUsedVariables_FrameVisualizations_PopStackAfterAddReference(UsedVisualizationVariablesContext context, IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            // Mirrors the push in the add-reference step: a push happens only for references with
            // parameters, so a pop happens only for those too.
            if (frameVisualizationReferenceInfo.VisualizationParameters.Any() && context.ParameterStack.Count >= 1){                
                context.ParameterStack.Pop();
            }
        }

        /// <summary>
        /// When the reference has parameters and an outer frame exists, the parameter values are
        /// rewritten in terms of the outer frame before the push. Without an outer frame, they are
        /// pushed as given.
        /// </summary>
        private static void FillUsedVariables_FrameVisualizations_AddReference(UsedVisualizationVariablesContext context,
            IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            if (frameVisualizationReferenceInfo.VisualizationParameters.Count() > 0)
            {
                if (context.ParameterStack.Count >= 1)
                {
                    IFrameVisualizationReferenceInfo frref = FillUsedVariables_FrameVisualizations_UpdateValuesForParameterStack(context, frameVisualizationReferenceInfo);
                    context.ParameterStack.Push(frref);
                }
                else
                {
                    context.ParameterStack.Push(frameVisualizationReferenceInfo);
                }
            }
        }

        /// <summary>
        /// Works on a clone so the cached reference info keeps its original values. For each child
        /// parameter value that starts with a parent parameter name, every occurrence of that name
        /// is replaced by the parent's value with spaces removed. Only the first matching parent
        /// parameter is applied.
        /// </summary>
        private static IFrameVisualizationReferenceInfo FillUsedVariables_FrameVisualizations_UpdateValuesForParameterStack(UsedVisualizationVariablesContext context, IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            IFrameVisualizationReferenceInfo clonedBasedOnCurrentFrref = (IFrameVisualizationReferenceInfo)((ICloneable)frameVisualizationReferenceInfo).Clone();
            IFrameVisualizationReferenceInfo rfInfoParent = context.ParameterStack.Peek();

            foreach (IFrameParameterAssignmentInfo parameterInfoChild in clonedBasedOnCurrentFrref.VisualizationParameters) {
                foreach (IFrameParameterAssignmentInfo parameterInfoParent in rfInfoParent.VisualizationParameters) {
                    // E.g. parent parameter "pData" with value "PLC_PRG.stData" and child value
                    // "pData.iValue" give "PLC_PRG.stData.iValue".
                    if (parameterInfoChild.Value.Trim().StartsWith(parameterInfoParent.Parameter)) {
                        string stValParentNoSpace = FillUsedVariables_FrameVisualizations_ValueWithoutSpaces(parameterInfoParent);
                        parameterInfoChild.Value = parameterInfoChild.Value.Replace(parameterInfoParent.Parameter, stValParentNoSpace);

                        break;
                    }
                }
            }

            return clonedBasedOnCurrentFrref;
        }

        /// <summary>
        /// Removes all spaces from the parent's value; null or empty values are returned unchanged.
        /// </summary>
        private static string FillUsedVariables_FrameVisualizations_ValueWithoutSpaces(IFrameParameterAssignmentInfo parameterInfoParent)
        {
            string stValParentNoSpace = parameterInfoParent.Value;
            if (!string.IsNullOrEmpty(stValParentNoSpace))
            {
                while (stValParentNoSpace.Contains(" "))
                {
                    stValParentNoSpace = stValParentNoSpace.Replace(" ", "");
                }
            }

            return stValParentNoSpace;
        }

        /// <summary>
        /// Replaces interface parameters in the variable name by their full path. For HTML5
        /// controls inside a frame, it also builds an access path through the generated frame
        /// instances, from the top-level visualization down.
        /// </summary>
        private void HandleFramePlaceholderReplacements(UsedVisualizationVariablesContext context, IVisualVariableInfo variableInfo,
            bool bIsHtml5Control, ref string stVariableName, out string optGlobalParameterAccess)
        {
            string stVariableNameBeforeReplacement = stVariableName;
            stVariableName = FillUsedVariables_Visualizations_ReplaceInterfaceParameterForFullPath(context, variableInfo, stVariableName, out bool isInFrame);

            optGlobalParameterAccess = null;
            if (isInFrame && bIsHtml5Control){
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("visu__inst__{0}.", context.TopLevelVisu.Name);
                IFrameVisualizationReferenceInfo[] allParamStack = context.ParameterStack.ToArray();
                // ToArray on a stack lists the latest push first, so walking from the end goes
                // from the outermost frame to the innermost.
                for (int i = context.ParameterStack.Count - 1; i >= 0; i--)
                {
                    FrameVisualizationReferenceInfo currFlListEntry = allParamStack[i] as FrameVisualizationReferenceInfo;

                    string stListIdxSuffix = string.Empty;
                    // E.g. a reference escaped as E, element id 4 and list index 2 append
                    // "GEN_Instance_E_4_2."; with list index -1 the suffix is left off.
                    if (currFlListEntry.RefListIndex != -1)
                    {
                        //List idx -1 => no list entry
                        stListIdxSuffix = "_" + currFlListEntry.RefListIndex.ToString();
                    }

                    sb.AppendFormat("GEN_Instance_{0}_{1}{2}.", Utilities.EscapeIdent(currFlListEntry.VisualizationReference, true), currFlListEntry.ElementId, stListIdxSuffix);
                }

                // The unreplaced name is appended because the path ends inside the innermost frame
                // instance, where the name is valid as written.
                sb.Append(stVariableNameBeforeReplacement);
                optGlobalParameterAccess = sb.ToString();
            }
        }

        /// <summary>
        /// A stand-alone visualization from a project under the "VisuDialogs" namespace, whose
        /// library has the company "System", is added as one special dialog entry named after it.
        /// Returning true reports that it was handled here.
        /// </summary>
        private bool FillUsedVariables_SpecialDialogs(VisualUsageType vut, UsedVisualizationVariablesContext context, IMetaObjectStub mos, VariableMapNode parent){
            if (vut == VisualUsageType.StandAlone && ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(mos.ProjectHandle, context.AppGuid).Equals("VisuDialogs", StringComparison.InvariantCultureIgnoreCase)
                && CheckCompanyByLibrary(mos, context)){

                int dialogType = 5;

                AddVariableIfNecessary(context, mos, dialogType, "__SPECIAL_LIBRARY_DIALOGS_" + mos.Name, 0,
                    parent, true, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks through the cached library info of the primary project's application for the
        /// library loaded as the visualization's project, and checks that library's company. The
        /// cached search is ended in finally, so it is closed on an early return or an exception as
        /// well.
        /// </summary>
        private bool CheckCompanyByLibrary(IMetaObjectStub mos, UsedVisualizationVariablesContext context){
            ProjectHandleToNamespaceMapping.Singleton.StartCachedNamespaceSearch();
            try {
                var libInfoCache = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher?.LibInfoCache;
                if (libInfoCache != null){
                    foreach (var applicationLibrariesInfo in libInfoCache[APEnvironment.Engine.Projects.PrimaryProject.Handle, context.AppGuid, false]) {
                        ElreVia.LibManObject.ILibManNode node = applicationLibrariesInfo?.FindLibManNodeByProjectHandle(mos.ProjectHandle);
                        if (node != null && node.ManagedLibrary.Company.Equals("System", StringComparison.InvariantCultureIgnoreCase)){
                            return true;
                        }
                    }
                }
            }
            finally{
                ProjectHandleToNamespaceMapping.Singleton.EndCachedNamespaceSearch();
            }
            return false;
        }

        /// <summary>
        /// Resolves the last entry of the scope, that contains the custom type definition.
        /// </summary>
        public static ElreVia.Core.LanguageModel.ISignature GetFullyResolvedSignature(ElreVia.Core.LanguageModel.IPrecompileScope2 scope,
            ElreVia.Core.LanguageModel.IType type, ElreVia.Core.LanguageModel.ILanguageModelBuilder lmBuilder,
            out ElreVia.Core.LanguageModel.ICompiledType resolvedType, out ElreVia.Core.LanguageModel.ISignature originalSignature)
        {
            // Follows user-defined types through alias signatures until a non-alias signature is
            // found, then returns it and sets resolvedType to its name parsed as a type. A
            // non-user-defined type ends the walk with null and resolvedType parsed from its text.
            // originalSignature keeps the first signature found.
            HashSet<ElreVia.Core.LanguageModel.ISignature> seenSignatures = null;
            originalSignature = null;
            resolvedType = type as ElreVia.Core.LanguageModel.ICompiledType;

            do {
                if (type != null && type.Class != ElreVia.Core.LanguageModel.TypeClass.Userdef) {
                    resolvedType = lmBuilder.ParseType(type.ToString());
                }

                if (scope == null || type == null || type.Class != ElreVia.Core.LanguageModel.TypeClass.Userdef) {
                    // This is the (default) exit condition of the loop.
                    return null;
                }
                else {
                    ElreVia.Core.LanguageModel.IUserdefType2 udt = (ElreVia.Core.LanguageModel.IUserdefType2)type;
                    ElreVia.Core.LanguageModel.ISignature sig = scope.FindSignatureGlobal(udt.NameExpression);

                    if (sig == null) {
                        return null;
                    }
                    else {
                        if (originalSignature == null)
                        {
                            originalSignature = sig;
                        }

                        if (sig.GetFlag(ElreVia.Core.LanguageModel.SignatureFlag.Alias) == false) {
                            // We can resolve the type to a concrete name (:= the signature orgname).
                            resolvedType = lmBuilder.ParseType(sig.OrgName);

                            return sig;
                        }
                        else {
                            if (seenSignatures == null) {
                                seenSignatures = new HashSet<ElreVia.Core.LanguageModel.ISignature>();
                            }

                            // A repeated alias signature ends the walk with null, so cyclic
                            // aliases terminate.
                            if (seenSignatures.Add(sig) == false) {
                                return null; // Refuse to walk a seen type (endless recursion protection).
                            }


                            if (sig.All.Length == 0) {
                                return null; //shouldn't happen for an alias, but be safe
                            }

                            // The next step looks up the alias's base type in a scope local to the
                            // alias. E.g. if A aliases B and B aliases the structure C, the loop
                            // visits A and B and returns C's signature.
                            scope = scope.NewLocalScope(sig) as ElreVia.Core.LanguageModel.IPrecompileScope2;

                            // The type could be known under a different type alias level.
                            // Therefore we loop further to test the bottom most type declaration.
                            type = sig.All[0].Type;
                        }
                    }
                }
            }
            while (true);
        }
    }
}
