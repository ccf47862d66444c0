/*
 * Builds extra cross-reference nodes for visualization content in the primary project so that
 * names used only in visualizations can be found by a cross-reference search. For each
 * application, every visual object's flattened elements are scanned, and text candidates are
 * gathered from description trees or input configurations and from hotkeys. Each candidate is then
 * either parsed as an expression whose variables are resolved (integrated visualization) or looked
 * up as a single signature name. Trace and trend elements, and the start and login visualizations
 * of the visual manager's clients, are added directly as virtual nodes and skip the candidate
 * stage. The only shared state is a lazily created static information service, which decides per
 * application which resolution path is used.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.Refactoring
{
    /// <summary>
    /// Fixed type identifier attached to the provider; the public entry points are the two
    /// ProvideAdditionalCrossReferences overloads, and everything else is a private helper reached
    /// from them.
    /// </summary>
    [TypeGuid("{061B872E-DB9E-41A6-8709-9B058A7D6233}")]
    public sealed class VisualizationCrossReferenceProvider : ISimpleFilteredAdditionalCrossReferenceProvider
    {
        /// <summary>
        /// Position given by AddStartVisu to the virtual node for a client's start visualization;
        /// keeping it different from the login value stops the two virtual references in the same
        /// client object from sharing a position.
        /// </summary>
        internal const long STARTVISU_HARDCODED_POSITION = 1;
        /// <summary>
        /// Position used by AddWebVisuLoginVisu for a web visualization's login visualization, kept
        /// distinct from the start visualization position.
        /// </summary>
        internal const long LOGINVISU_HARDCODED_POSITION = 2;
        
        /// <summary>
        /// Immutable record of one variable occurrence found by VarVisitor: the expression node,
        /// how it is accessed, and the signature and variable resolved in the visited scope. Either
        /// resolved value may be null; consumers drop entries without a signature and treat a
        /// missing variable as a POU reference.
        /// </summary>
        private struct VarRefInfo
        {
            public readonly IVariableExpression varExp;
            public readonly AccessFlag access;
            public readonly ISignature sig;
            public readonly IVariable variable;
            /// <summary>
            /// Copies the four values as given; no validation, so null signature or variable are
            /// stored unchanged.
            /// </summary>
            public VarRefInfo(IVariableExpression varExp_, AccessFlag access_, ISignature sig_, IVariable variable_)
            {
                this.varExp = varExp_;
                this.access = access_;
                this.sig = sig_;
                this.variable = variable_;
            }
        }

        /// <summary>
        /// Visitor handed to VisitAllVariables by AnalyzeExpression; it resolves each reported
        /// variable expression against the scope at the moment it is visited and appends the
        /// result, so the list ends up in visit order.
        /// </summary>
        private class VarVisitor : IVariableVisitor
        {
            private List<VarRefInfo> _refs;
            internal VarVisitor()
            {
                _refs = new List<VarRefInfo>();
            }
            /// <summary>
            /// The hard cast to IVariableExpression2 throws for an expression that does not
            /// implement it; because visiting runs inside AnalyzeExpression's try block, such a
            /// failure makes the whole analysis return an empty result.
            /// </summary>
            public void visit(IVariableExpression varExp, AccessFlag access, IPrecompileScope5 scope)
            {
                var VarExp = (IVariableExpression2)varExp;
                IVariable variable = VarExp.GetVariable(scope);
                ISignature sig = VarExp.GetSignature(scope);
                _refs.Add(new VarRefInfo(varExp, access, sig, variable));
            }
            /// <summary>
            /// Exposes the internal list itself rather than a copy, so callers see every entry
            /// added during the visit.
            /// </summary>
            public IEnumerable<VarRefInfo> Refs
            {
                get { return _refs; }
            }
        }

        /// <summary>
        /// Shared across all provider instances; created on first use through the property below
        /// and then reused for every later call.
        /// </summary>
        private static IVisualInformationService s_VisualInformationService;

        /// <summary>
        /// Lazily creates the visualization information service the first time it is needed and
        /// returns the same instance afterwards.
        /// </summary>
        private static IVisualInformationService VisualInformationService
        {
            get
            {
                if (s_VisualInformationService == null)
                {
                    s_VisualInformationService = new VisualizationInformationService();
                }
                return s_VisualInformationService;
            }
        }

        /// <summary>
        /// Read afresh on every access; the result is null when the environment's utilities do not
        /// implement IPreCompileUtilities6, which AnalyzeExpression treats as nothing to report.
        /// </summary>
        private static IPreCompileUtilities6 PreCompileUtilities
        {
            get
            {
                return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6;
            }
        }

        /// <summary>
        /// Decides whether a trace variable text addresses a device parameter by parsing it with
        /// ParamLoc; when the parse yields a device path, the device name is the first
        /// dot-separated segment of that path, so a path rendered as "Dev.Sub" gives "Dev". Returns
        /// false with a null name when Parse returns null or the location has no device path.
        /// </summary>
        private bool IsDeviceParameter(string stVariable, out string stDeviceName)
        {
            bool bIsDeviceParameter = false;
            stDeviceName = null;

            ParamLoc paramLoc = ParamLoc.Parse(stVariable);

            if (paramLoc != null)
            {
                DPath pathToDevice = paramLoc.DevicePath;

                if (pathToDevice != null)
                {
                    // Splitting always yields at least one element, so index 0 is present even
                    // when the path text has no dot; then the whole text becomes the name.
                    string[] astDevicePath = pathToDevice.ToString().Split('.');
                    stDeviceName = astDevicePath[0];
                    bIsDeviceParameter = true;
                }
            }

            return bIsDeviceParameter;
        }

        /// <summary>
        /// Turns one trace setting into a candidate for the string resolution path. Null or empty
        /// text is ignored. The editor position is derived from the setting kind and the variable
        /// index (-1 for packet-level settings), and the source position marks the element, any
        /// generated method and that element-specific slot so a hit leads back to the right trace
        /// field. When the optional index is omitted it is 0.
        /// </summary>
        private void AddTraceVariable(FlatVisualElementEntry flatVisualElementEntry, List<CrossReferenceCandidate> lstCrossReferenceCandidates, EEditorPosition eEditorPosition, string stVariable, [global::System.Runtime.InteropServices.Optional]int iVariableIndex)
        {
            if (!string.IsNullOrEmpty(stVariable))
            {
                EEditorPosition eIntermediatePosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(eEditorPosition, iVariableIndex);
                VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                newSourcePos.AnyGeneratedMethod = true;
                // The calculated editor position is narrowed to 16 bits to fit the
                // element-specific part of the source position.
                newSourcePos.SetElementSpecificPosition((UInt16)eIntermediatePosition);
                CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(stVariable, newSourcePos);

                lstCrossReferenceCandidates.Add(newCrossRefCandidate);
            }
        }

        /// <summary>
        /// Depth-first walk of one type node and all its descendants, node before children, adding
        /// a candidate for each value that may name code: non-numeric strings, trace packet
        /// settings, variable/conversion pairs, the expression of a constant, and referenced
        /// visualizations.
        /// </summary>
        private void CollectBasicTypeNodes(FlatVisualElementEntry flatVisualElementEntry, ITypeNode typeNode, List<CrossReferenceCandidate> lstCrossReferenceCandidates)
        {
            IBasicTypeNode basicTypeNode = typeNode as IBasicTypeNode;

            if (basicTypeNode != null)
            {
                if (basicTypeNode.Value is string)
                {
                    string stVal = (string)basicTypeNode.Value;
                    if (!string.IsNullOrEmpty(stVal))
                    {
                        long value = 0;
                        // Text that parses as a long is a numeric literal, not a name, so "42" is
                        // skipped while "x" is kept; nodes carrying the AllocateText attribute are
                        // skipped as well, whatever their text.
                        if (!long.TryParse(stVal, out value) && !typeNode.Attributes.HasAttribute("AllocateText"))
                        {
                            VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                            newSourcePos.AnyGeneratedMethod = true;
                            // The node's IdNumber is stored in the position so a match can be
                            // traced back to this exact property of the element.
                            newSourcePos.SetTypeNodeId(typeNode.IdNumber);
                            CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(stVal, newSourcePos);

                            lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                        }
                    }
                }
                else if (basicTypeNode.Value is ITraceMgrPacketContainer)
                {
                    ITraceMgrPacket packet = ((ITraceMgrPacketContainer)basicTypeNode.Value).Packet;
                    // Trigger and record condition belong to the whole packet rather than to one
                    // variable, so they use index -1.
                    int iVariableIndex = -1;

                    AddTraceVariable(flatVisualElementEntry, lstCrossReferenceCandidates, EEditorPosition.TriggerVariable, packet.TriggerVariable, iVariableIndex);
                    AddTraceVariable(flatVisualElementEntry, lstCrossReferenceCandidates, EEditorPosition.RecordCondition, packet.Condition, iVariableIndex);

                    ITraceMgrVariable[] variables = packet.Variables;

                    if (variables != null)
                    {
                        // Each recorded variable passes its own index into the position
                        // calculation, so the same setting kind on different variables gets
                        // different positions.
                        for (int iIndex = 0; iIndex < variables.Length; iIndex++)
                        {
                            AddTraceVariable(flatVisualElementEntry, lstCrossReferenceCandidates, EEditorPosition.Variable, variables[iIndex].VariableName, iIndex);

                            // Visibility variables exist only on variables implementing
                            // ITraceMgrVariable3; other variable objects contribute just their
                            // name.
                            ITraceMgrVariable3 traceMgrVariable3 = variables[iIndex] as ITraceMgrVariable3;
                            if (traceMgrVariable3 != null)
                            {
                                AddTraceVariable(flatVisualElementEntry, lstCrossReferenceCandidates, EEditorPosition.VisibilityVariable, traceMgrVariable3.VisibilityVariableName, iIndex);
                            }

                            // Per-variable record conditions are read only from variables
                            // implementing ITraceMgrVariable8.
                            ITraceMgrVariable8 traceMgrVariable8 = variables[iIndex] as ITraceMgrVariable8;
                            if (traceMgrVariable8 != null)
                            {
                                AddTraceVariable(flatVisualElementEntry, lstCrossReferenceCandidates, EEditorPosition.VariableRecordCondition, traceMgrVariable8.RecordCondition, iIndex);
                            }
                        }
                    }
                } 
                else if (basicTypeNode.Value is IVariableWithConversion)
                {
                    // Two candidates come from the same node, the variable and then the
                    // conversion; they share element and node id and differ only in
                    // IsSubValueConversion (false, then true). Unlike the string branch,
                    // AnyGeneratedMethod is not set here.
                    var variableWithConversion = (IVariableWithConversion)basicTypeNode.Value;
                    var newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                    newSourcePos.SetTypeNodeId(typeNode.IdNumber);
                    newSourcePos.IsSubValueConversion = false;
                    CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(variableWithConversion.Variable, newSourcePos);
                    lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                    
                    newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                    newSourcePos.SetTypeNodeId(typeNode.IdNumber);
                    newSourcePos.IsSubValueConversion = true;
                    newCrossRefCandidate = new CrossReferenceCandidate(variableWithConversion.Conversion, newSourcePos);
                    lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                }
                else if (basicTypeNode.Value is IConstantWithOptionalExpression)
                {
                    // Only the optional expression part becomes a candidate, flagged with
                    // IsSubValue; the constant itself is not added.
                    var variableWithConversion = (IConstantWithOptionalExpression)basicTypeNode.Value;
                    var newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                    newSourcePos.SetTypeNodeId(typeNode.IdNumber);
                    newSourcePos.IsSubValue = true;
                    CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(variableWithConversion.Expression, newSourcePos);
                    lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                }
            }

            // Checked independently of the basic-type branch, so a node implementing both
            // interfaces adds candidates from both. The candidate text is the referenced name with
            // "__vis" appended, so "Main" becomes "Main__vis".
            IVisualizationNode visualization = typeNode as IVisualizationNode;
            if (visualization != null)
            {
                VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                newSourcePos.SetTypeNodeId(visualization.IdNumber);
                CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(visualization.ReferencedVisualization + "__vis", newSourcePos);
                lstCrossReferenceCandidates.Add(newCrossRefCandidate);
            }

            // Recursion covers every child regardless of whether the current node produced
            // anything.
            for (int iChildIndex = 0; iChildIndex < typeNode.ChildCount; iChildIndex++)
            {
                ITypeNode childNode = typeNode.GetChild(iChildIndex);
                CollectBasicTypeNodes(flatVisualElementEntry, childNode, lstCrossReferenceCandidates);
            }
        }

        /// <summary>
        /// Used instead of the type-tree walk when the application does not use integrated
        /// visualization. Input events are read only from elements implementing IVisualElem8; any
        /// other element adds nothing. Every code object of every action that uses code literals
        /// becomes one candidate.
        /// </summary>
        private void CollectLiteralsFromInputConfiguration(FlatVisualElementEntry flatVisualElementEntry, List<CrossReferenceCandidate> lstCrossReferenceCandidates)
        {
            IVisualElem visualElement = flatVisualElementEntry.Element;

            IInputEvent[] inputEvents = null;
            IVisualElem8 visualElement8 = visualElement as IVisualElem8;
            if (visualElement8 != null)
            {
                inputEvents = visualElement8.InputEvents;
            }

            if (inputEvents != null)
            {
                for (int iEventIndex = 0; iEventIndex < inputEvents.Length; iEventIndex++)
                {
                    // Events without actions, or with an empty action array, are skipped.
                    if (inputEvents[iEventIndex].Actions != null && inputEvents[iEventIndex].Actions.Length > 0)
                    {
                        for (int iActionIndex = 0; iActionIndex < inputEvents[iEventIndex].Actions.Length; iActionIndex++)
                        {
                            if (inputEvents[iEventIndex].Actions[iActionIndex] is IInputActionUsesCodeLiteral)
                            {
                                var action = (IInputActionUsesCodeLiteral)inputEvents[iEventIndex].Actions[iActionIndex];
                                foreach (var snippet in action.STCodeObjects)
                                {
                                    VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                                    newSourcePos.AnyGeneratedMethod = true;
                                    // The event and action indexes are stored so a match can be
                                    // traced to the exact configured input action of the element.
                                    newSourcePos.SetConfiguredInput(true);
                                    newSourcePos.ConfiguredInputEventNr = iEventIndex;
                                    newSourcePos.ConfiguredInputActionNr = iActionIndex;
                                    // The snippet tag is OR-ed into the position bits so several
                                    // snippets of one action get different positions; for example
                                    // a position of 0x100 with tag 0x2 becomes 0x102.
                                    long lPos = newSourcePos.Position | snippet.Tag;
                                    newSourcePos.Position = lPos;
                                    CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(snippet.Code, newSourcePos);

                                    lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Element-level walk for integrated visualization: first every root node of the element's
        /// description tree, then the input configuration's events with their IInputAction4
        /// snippets, then the description trees of the complex inputs.
        /// </summary>
        private void CollectBasicTypeNodes(FlatVisualElementEntry flatVisualElementEntry, List<CrossReferenceCandidate> lstCrossReferenceCandidates)
        {
            IVisualElem visualElement = flatVisualElementEntry.Element;

            ITypeNodeTree descriptionTree = visualElement.DescriptionTree;
            if (descriptionTree != null)
            {
                foreach (ITypeNode typeNode in descriptionTree.TypeNodes)
                {
                    CollectBasicTypeNodes(flatVisualElementEntry, typeNode, lstCrossReferenceCandidates);
                }
            }

            IInputConfiguration inputConfiguration = null;
            // When the element implements IVisualElem4 and has a description tree, the input
            // configuration is derived from that tree; otherwise the element's own
            // InputConfiguration property is used.
            IVisualElem4 visualElement4 = visualElement as IVisualElem4;
            if (visualElement4 != null && descriptionTree != null)
            {
                inputConfiguration = visualElement4.GetInputConfiguration(descriptionTree);
            } 
            else
            {
                inputConfiguration = visualElement.InputConfiguration;
            }

            if (inputConfiguration != null)
            {
                // Skips all input processing when the configuration has neither events nor complex
                // inputs.
                if (inputConfiguration.InputEvents != null || inputConfiguration.ComplexInputs != null)
                {
                    IInputEvent[] inputEvents = inputConfiguration.InputEvents;
                    if (inputEvents != null && inputEvents.Length > 0)
                    {
                        for (int iEventIndex = 0; iEventIndex < inputEvents.Length; iEventIndex++)
                        {
                            if (inputEvents[iEventIndex].Actions != null && inputEvents[iEventIndex].Actions.Length > 0)
                            {
                                for (int iActionIndex = 0; iActionIndex < inputEvents[iEventIndex].Actions.Length; iActionIndex++)
                                {
                                    // Only actions implementing IInputAction4 carry snippets;
                                    // other actions are ignored.
                                    IInputAction4 action = inputEvents[iEventIndex].Actions[iActionIndex] as IInputAction4;
                                    if (action != null)
                                    {
                                        foreach (var snippet in action.STSnippets)
                                        {
                                            VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                                            newSourcePos.AnyGeneratedMethod = true;
                                            newSourcePos.SetConfiguredInput(true);
                                            newSourcePos.ConfiguredInputEventNr = iEventIndex;
                                            newSourcePos.ConfiguredInputActionNr = iActionIndex;

                                            // Same tag-into-position combination as for code
                                            // literals, so each snippet of one action has its own
                                            // position.
                                            long lPos = newSourcePos.Position | snippet.Tag;
                                            newSourcePos.Position = lPos;

                                            CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(snippet.Code, newSourcePos);

                                            lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    IComplexInput[] complexInputs = inputConfiguration.ComplexInputs;
                    if (complexInputs != null && complexInputs.Length > 0)
                    {
                        for (int iComplexInputIndex = 0; iComplexInputIndex < complexInputs.Length; iComplexInputIndex++)
                        {
                            // Reuses the local for each complex input's own tree; the element tree
                            // has already been walked above. Candidates found here carry the
                            // element's position, not an index of the complex input.
                            descriptionTree = complexInputs[iComplexInputIndex].DescriptionTree;
                            if (descriptionTree != null)
                            {
                                foreach (ITypeNode typeNode in descriptionTree.TypeNodes)
                                {
                                    CollectBasicTypeNodes(flatVisualElementEntry, typeNode, lstCrossReferenceCandidates);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers snippets from hotkeys whose action is a standard action wrapping an
        /// IInputAction4. Positions are built from the hotkey id, flagged as hotkey positions, with
        /// the snippet tag OR-ed in, so matches point to the hotkey rather than to an element.
        /// </summary>
        private void CollectInputActions(IHotkeysConfiguration hotkeys, List<CrossReferenceCandidate> lstCrossReferenceCandidates)
        {
            foreach (IHotkeyInput configuredHotkey in hotkeys.ConfiguredHotkeys)
            {
                var executeStandardAction = configuredHotkey.InputAction as IExecuteStandardAction;
                if (executeStandardAction != null)
                {
                    var inputAction = executeStandardAction.InputAction as IInputAction4;
                    if (inputAction != null)
                    {
                        foreach (var snippet in inputAction.STSnippets)
                        {
                            VisualSourcePosition newSourcePosition = new VisualSourcePosition(configuredHotkey.Id);
                            newSourcePosition.IsHotkeyActionPosition = true;
                            long lPos = newSourcePosition.Position | snippet.Tag;
                            newSourcePosition.Position = lPos;

                            CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(snippet.Code, newSourcePosition);
                            lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of CollectInputActions for standard actions whose inner action uses code
        /// literals; a null code-object enumeration is skipped. For visual objects both collectors
        /// run; for the visual manager only this one does.
        /// </summary>
        private void CollectLiteralsFromInputActions(IHotkeysConfiguration hotkeys, List<CrossReferenceCandidate> lstCrossReferenceCandidates)
        {
            foreach (IHotkeyInput configuredHotkey in hotkeys.ConfiguredHotkeys)
            {
                var executeStandardAction = configuredHotkey.InputAction as IExecuteStandardAction;
                if (executeStandardAction != null)
                {
                    var inputAction = executeStandardAction.InputAction as IInputActionUsesCodeLiteral;
                    if (inputAction != null)
                    {
                        var STCodeEnumeration = inputAction.STCodeObjects;
                        if (STCodeEnumeration != null)
                        {
                            foreach (var snippet in STCodeEnumeration)
                            {
                                VisualSourcePosition newSourcePosition = new VisualSourcePosition(configuredHotkey.Id);
                                newSourcePosition.IsHotkeyActionPosition = true;
                                long lPos = newSourcePosition.Position | snippet.Tag;
                                newSourcePosition.Position = lPos;

                                CrossReferenceCandidate newCrossRefCandidate = new CrossReferenceCandidate(snippet.Code, newSourcePosition);
                                lstCrossReferenceCandidates.Add(newCrossRefCandidate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one virtual node for a start visualization name at the fixed start position; null
        /// or empty names add nothing.
        /// </summary>
        private void AddStartVisu(List<ICrossReferenceNode> additionalCrossReferences, string stStartVisu, IMetaObject metaObject, Guid gdApplication)
        {
            if (!string.IsNullOrEmpty(stStartVisu))
            {
                ICrossReferenceNode crossReferenceNode = CreateVirtualCrossReference(metaObject, gdApplication, stStartVisu, STARTVISU_HARDCODED_POSITION);
                additionalCrossReferences.Add(crossReferenceNode);
            }
        }

        /// <summary>
        /// Start visualization of the first target visualization below the application's visual
        /// manager. The manager's meta object is read without a null check, so the caller must
        /// ensure a visual manager exists; the name must pass the prefilter before a node is added.
        /// </summary>
        private void AddTargetVisuStartVisu(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApplication, int iProjectHandle, Predicate<string> prefiltering)
        {
            IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(iProjectHandle, gdApplication);
            ITargetVisualizationObject targetVisuObj = Utilities.FindFirstChildObject<ITargetVisualizationObject>(iProjectHandle, visualManager.MetaObject.ObjectGuid);
            if (targetVisuObj != null)
            {
                string stStartVisu = targetVisuObj.ViewSettings.StartVisu;
                if (!string.IsNullOrEmpty(stStartVisu))
                {
                    if (prefiltering(stStartVisu))
                    {
                        AddStartVisu(additionalCrossReferences, stStartVisu, targetVisuObj.MetaObject, gdApplication);
                    }
                }
            }
        }

        /// <summary>
        /// Every web visualization below the visual manager contributes its start visualization, so
        /// several web clients can add several nodes.
        /// </summary>
        private void AddWebVisuStartVisu(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApplication, int iProjectHandle, Predicate<string> prefiltering)
        {
            IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(iProjectHandle, gdApplication);
            IEnumerable<Guid> subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(visualManager.MetaObject.ProjectHandle, visualManager.MetaObject.ObjectGuid).SubObjectGuids;
            foreach(Guid subObjectGuid in subObjectGuids)
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, subObjectGuid);
                // Tests the runtime type of the stored object against the interface; objects of
                // other kinds are skipped.
                if (typeof(IWebVisualizationObject).IsAssignableFrom(metaObject.Object.GetType()))
                {
                    var WebVisuObject = (IWebVisualizationObject)metaObject.Object;
                    string stStartVisu = WebVisuObject.ViewSettings.StartVisu;
                    if (!string.IsNullOrEmpty(stStartVisu))
                    {
                        if (prefiltering(stStartVisu))
                        {
                            AddStartVisu(additionalCrossReferences, stStartVisu, WebVisuObject.MetaObject, gdApplication);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Login visualizations are read only from web visualizations whose view settings implement
        /// IWebVisualizationViewSettings7. A null read result is tolerated here, and the node uses
        /// the login position instead of going through AddStartVisu.
        /// </summary>
        private void AddWebVisuLoginVisu(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApplication, int iProjectHandle, Predicate<string> prefiltering)
        {
            IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(iProjectHandle, gdApplication);
            IEnumerable<Guid> subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(visualManager.MetaObject.ProjectHandle, visualManager.MetaObject.ObjectGuid).SubObjectGuids;
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                var WebVisuObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, subObjectGuid)?.Object as IWebVisualizationObject;
                if (WebVisuObject != null)
                {
                    var settings = WebVisuObject.ViewSettings as IWebVisualizationViewSettings7;
                    if (settings != null)
                    {
                        string stLoginVisu = settings.LoginVisu;
                        if (!string.IsNullOrEmpty(stLoginVisu))
                        {
                            if (prefiltering(stLoginVisu))
                            {
                                ICrossReferenceNode crossReferenceNode = CreateVirtualCrossReference(WebVisuObject.MetaObject, gdApplication, stLoginVisu, LOGINVISU_HARDCODED_POSITION);
                                additionalCrossReferences.Add(crossReferenceNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start visualization of each HMI visualization below the visual manager, read from the
        /// common view settings. The cast to IVisualizationClientObject2 assumes every HMI
        /// visualization object implements it; otherwise it throws.
        /// </summary>
        private void AddHMIStartVisu(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApplication, int iProjectHandle, Predicate<string> prefiltering)
        {
            IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(iProjectHandle, gdApplication);
            IEnumerable<Guid> subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(visualManager.MetaObject.ProjectHandle, visualManager.MetaObject.ObjectGuid).SubObjectGuids;
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, subObjectGuid);
                if (typeof(IHMIVisualizationObject).IsAssignableFrom(metaObject.Object.GetType()))
                {
                    var HMIVisuObject = (IHMIVisualizationObject)metaObject.Object;
                    string stStartVisu = ((IVisualizationClientObject2)HMIVisuObject).CommonViewSettings.StartVisu;
                    if (!string.IsNullOrEmpty(stStartVisu))
                    {
                        if (prefiltering(stStartVisu))
                        {
                            AddStartVisu(additionalCrossReferences, stStartVisu, HMIVisuObject.MetaObject, gdApplication);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start visualization of each remote target visualization; objects without view settings
        /// are skipped.
        /// </summary>
        private void AddRemoteTargetVisuStartVisu(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApplication, int iProjectHandle, Predicate<string> prefiltering)
        {
            IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(iProjectHandle, gdApplication);
            IEnumerable<Guid> subObjectGuids = APEnvironment.ObjectMgr.GetMetaObjectStub(visualManager.MetaObject.ProjectHandle, visualManager.MetaObject.ObjectGuid).SubObjectGuids;
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, subObjectGuid);
                if (typeof(IRemoteTargetVisualizationObject).IsAssignableFrom(metaObject.Object.GetType()))
                {
                    var remoteTargetVisuObject = (IRemoteTargetVisualizationObject)metaObject.Object;
                    IRemoteTargetVisualizationViewSettings visuClientSettings = remoteTargetVisuObject.ViewSettings;
                    if (visuClientSettings != null)
                    {
                        string stStartVisu = visuClientSettings.StartVisu;
                        if (!string.IsNullOrEmpty(stStartVisu))
                        {
                            if (prefiltering(stStartVisu))
                            {
                                AddStartVisu(additionalCrossReferences, stStartVisu, remoteTargetVisuObject.MetaObject, gdApplication);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk like CollectBasicTypeNodes, but only for trace packets and only for
        /// settings that address device parameters. Nodes go straight into the result list as
        /// virtual references, so the caller's prefilter is not applied to them.
        /// </summary>
        private void TraverseBasicTypeNodesForVirtualCrossReferences(FlatVisualElementEntry flatVisualElementEntry, ITypeNode typeNode, List<ICrossReferenceNode> additionalCrossReferences, IMetaObject moVisu, Guid gdApplication)
        {
            IBasicTypeNode basicTypeNode = typeNode as IBasicTypeNode;

            if (basicTypeNode != null)
            {
                if (basicTypeNode.Value is ITraceMgrPacketContainer)
                {
                    ITraceMgrPacket packet = ((ITraceMgrPacketContainer)basicTypeNode.Value).Packet;
                    // As in CollectBasicTypeNodes, packet-level settings use index -1.
                    int iVariableIndex = -1;

                    AddTraceVariableForDeviceParameter(flatVisualElementEntry, additionalCrossReferences, EEditorPosition.TriggerVariable, packet.TriggerVariable, moVisu, gdApplication, iVariableIndex);
                    AddTraceVariableForDeviceParameter(flatVisualElementEntry, additionalCrossReferences, EEditorPosition.RecordCondition, packet.Condition, moVisu, gdApplication, iVariableIndex);

                    ITraceMgrVariable[] variables = packet.Variables;

                    if (variables != null)
                    {
                        for (int iIndex = 0; iIndex < variables.Length; iIndex++)
                        {
                            AddTraceVariableForDeviceParameter(flatVisualElementEntry, additionalCrossReferences, EEditorPosition.Variable, variables[iIndex].VariableName, moVisu, gdApplication, iIndex);

                            ITraceMgrVariable3 traceMgrVariable3 = variables[iIndex] as ITraceMgrVariable3;
                            if (traceMgrVariable3 != null)
                            {
                                AddTraceVariableForDeviceParameter(flatVisualElementEntry, additionalCrossReferences, EEditorPosition.VisibilityVariable, traceMgrVariable3.VisibilityVariableName, moVisu, gdApplication, iIndex);
                            }

                            ITraceMgrVariable8 traceMgrVariable8 = variables[iIndex] as ITraceMgrVariable8;
                            if (traceMgrVariable8 != null)
                            {
                                AddTraceVariableForDeviceParameter(flatVisualElementEntry, additionalCrossReferences, EEditorPosition.VariableRecordCondition, traceMgrVariable8.RecordCondition, moVisu, gdApplication, iIndex);
                            }
                        }
                    }
                }
            }

            for (int iChildIndex = 0; iChildIndex < typeNode.ChildCount; iChildIndex++)
            {
                ITypeNode childNode = typeNode.GetChild(iChildIndex);
                TraverseBasicTypeNodesForVirtualCrossReferences(flatVisualElementEntry, childNode, additionalCrossReferences, moVisu, gdApplication);
            }
        }

        /// <summary>
        /// Starts the device-parameter walk at every root node of the element's description tree;
        /// elements without a tree add nothing.
        /// </summary>
        private void TraverseBasicTypeNodesForVirtualCrossReferences(FlatVisualElementEntry flatVisualElementEntry, List<ICrossReferenceNode> additionalCrossReferences, IMetaObject moVisu, Guid gdApplication)
        {
            ITypeNodeTree descriptionTree = flatVisualElementEntry.Element.DescriptionTree;

            if (descriptionTree != null)
            {
                foreach (ITypeNode typeNode in descriptionTree.TypeNodes)
                {
                    TraverseBasicTypeNodesForVirtualCrossReferences(flatVisualElementEntry, typeNode, additionalCrossReferences, moVisu, gdApplication);
                }
            }
        }

        /// <summary>
        /// Creates a name-only usage node for text that is not parsed: the source position spans
        /// the whole text from offset 0 at the given position, access is Verbatim, and the node is
        /// searched as a POU by name. The signature attached is the first one of the application's
        /// precompile context, so that context must be an IPreCompileContext9 holding at least one
        /// signature.
        /// </summary>
        private ICrossReferenceNode CreateVirtualCrossReference(IMetaObject metaObject, Guid gdApplication, string stTextualSnippet, long lPosition)
        {
            ISourcePosition pos = APEnvironment.CrossReferenceService.CreateSourcePosition(
                metaObject.ProjectHandle,
                metaObject.ObjectGuid,
                lPosition,
                0,
                (short)stTextualSnippet.Length);
            IAccessInfo2 access = (IAccessInfo2)APEnvironment.CrossReferenceService.CreateAccessInfo(
                pos,
                AccessFlag.Verbatim,
                metaObject.ParentObjectGuid,
                metaObject.ObjectGuid);

            ISignature signature = ((IPreCompileContext9)APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication)).AllSignatures[0];

            return APEnvironment.CrossReferenceService.CreateNode(stTextualSnippet, access, null, signature, CrossRefSearchType.POU, CrossRefOccurence.Usage, CrossReferenceMatchType.Name);
        }

        /// <summary>
        /// Adds a virtual node for a trace setting only when its text addresses a device parameter;
        /// the node's name is the device name from IsDeviceParameter, not the full variable text,
        /// while the position is built as in AddTraceVariable.
        /// </summary>
        private void AddTraceVariableForDeviceParameter(FlatVisualElementEntry flatVisualElementEntry, List<ICrossReferenceNode> additionalCrossReferences, EEditorPosition eEditorPosition, string stVariable, IMetaObject moVisu, Guid gdApplication, [global::System.Runtime.InteropServices.Optional]int iVariableIndex)
        {
            string stDeviceName = null;
            if (!string.IsNullOrEmpty(stVariable) && IsDeviceParameter(stVariable, out stDeviceName))
            {
                EEditorPosition eIntermediatePosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(eEditorPosition, iVariableIndex);
                VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
                newSourcePos.AnyGeneratedMethod = true;
                newSourcePos.SetElementSpecificPosition((UInt16)eIntermediatePosition);

                ICrossReferenceNode crossReferenceNode = CreateVirtualCrossReference(moVisu, gdApplication, stDeviceName, newSourcePos.Position);
                additionalCrossReferences.Add(crossReferenceNode);
            }
        }

        /// <summary>
        /// Same as the filtered overload with a filter that accepts every name.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            return ProvideAdditionalCrossReferences(s => true);
        }

        /// <summary>
        /// Main entry: throws for a null filter and returns an empty list when there is no primary
        /// project. The list is built completely before it is returned, including the lazily
        /// produced trace references consumed through AddRange.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(Predicate<string> prefiltering)
        {
            if (prefiltering == null)
            {
                throw new ArgumentNullException(nameof(prefiltering));
            }
            List<ICrossReferenceNode> additionalCrossReferences = new List<ICrossReferenceNode>();
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject != null)
            {
                foreach (var applications in APEnvironment.ObjectManagerUtilities.GetAllObjects(primaryProject.Handle, typeof(IApplicationObject)))
                {
                    var gdApp = applications.MetaObject.ObjectGuid;
                    int ipj = applications.MetaObject.ProjectHandle;

                    // This flag selects both how candidates are gathered per element and how each
                    // candidate is resolved later.
                    bool visualInberited = VisualInformationService.UsesIntegratedVisualization(ipj, gdApp);

                    // Visual objects are searched below the current application, so each candidate
                    // is resolved in that application's context.
                    foreach (var visuObj in APEnvironment.ObjectManagerUtilities.GetAllObjects(primaryProject.Handle, typeof(IVisualObject), gdApp))
                    {
                        var visuObject = (IVisualObject)visuObj.MetaObject.Object;
                        var visuObject4 = visuObject as IVisualObject4;
                        // A fresh candidate list per visual object, because candidates are
                        // resolved against that object's meta object.
                        var crossReferenceCandidates = new List<CrossReferenceCandidate>();

                        var visuElemList = visuObject.VisualElemList;
                        // Each flat entry supplies the element and its index or id, which all
                        // positions for that element are built from.
                        foreach (var flatVisualElementEntry in new FlatVisualElementList(visuElemList))
                        {
                            if (visualInberited) 
                            {
                                CollectBasicTypeNodes(flatVisualElementEntry, crossReferenceCandidates);
                            }
                            else 
                            {
                                CollectLiteralsFromInputConfiguration(flatVisualElementEntry, crossReferenceCandidates);
                            }

                            // Device-parameter references are taken only from elements recognized
                            // as trace or trend elements; the trace-specific references below are
                            // queried for every element and yield nothing when the element has no
                            // trace packet.
                            if (IsTraceElement(flatVisualElementEntry.Element))
                            {
                                TraverseBasicTypeNodesForVirtualCrossReferences(flatVisualElementEntry, additionalCrossReferences, visuObj.MetaObject, gdApp);
                            }

                            // Virtual references are added directly and bypass the prefilter
                            // applied to candidates.
                            additionalCrossReferences.AddRange(GetTraceSpecificVirtualCrossReferences(flatVisualElementEntry, visuObj.MetaObject, gdApp));
                        }

                        // Hotkeys are read only from visual objects implementing IVisualObject4.
                        if (visuObject4 != null)
                        {
                            CollectInputActions(visuObject4.Hotkeys, crossReferenceCandidates);
                            CollectLiteralsFromInputActions(visuObject4.Hotkeys, crossReferenceCandidates);
                        }

                        // Candidates with empty text are dropped; the filter sees the raw text
                        // before any parsing.
                        foreach (var crossReferenceCandidate in crossReferenceCandidates)
                        {
                            if (!string.IsNullOrEmpty(crossReferenceCandidate.ConfiguredCodeSnippet))
                            {
                                if (prefiltering(crossReferenceCandidate.ConfiguredCodeSnippet))
                                {
                                    this.AddCrossReferenceNodes(additionalCrossReferences, gdApp, crossReferenceCandidate, visuObj.MetaObject, visualInberited);
                                }
                            }
                        }
                    }
                    // Client start and login visualizations and manager hotkeys are handled only
                    // for applications that have a visual manager, which the helpers below depend
                    // on.
                    if (Utilities.IsApplicationWithVisuManager(ipj, gdApp))
                    {
                        //TargetVisu StartVisu
                        AddTargetVisuStartVisu(additionalCrossReferences, gdApp, ipj, prefiltering);
                        //WebVisu StartVisu
                        AddWebVisuStartVisu(additionalCrossReferences, gdApp, ipj, prefiltering);
                        //WebVisu LoginVisu
                        AddWebVisuLoginVisu(additionalCrossReferences, gdApp, ipj, prefiltering);
                        //HMI StartVisu
                        AddHMIStartVisu(additionalCrossReferences, gdApp, ipj, prefiltering);
                        //RemoteTarget StartVisu
                        AddRemoteTargetVisuStartVisu(additionalCrossReferences, gdApp, ipj, prefiltering);

                        IVisualManagerObject visualManager = Utilities.FindAccordingVisualManager(ipj, gdApp);
                        // Manager hotkeys need IVisualManagerObject2; their candidates are
                        // resolved against the manager's meta object, using the same integrated
                        // flag as the visual objects.
                        if (visualManager is IVisualManagerObject2)
                        {
                            var visualManager2 = (IVisualManagerObject2)visualManager;
                            var crossReferenceCandidates = new List<CrossReferenceCandidate>();

                            CollectLiteralsFromInputActions(visualManager2.Hotkeys, crossReferenceCandidates);

                            foreach (var crossReferenceCandidate in crossReferenceCandidates)
                            {
                                if (!string.IsNullOrEmpty(crossReferenceCandidate.ConfiguredCodeSnippet)) {
                                    if (prefiltering(crossReferenceCandidate.ConfiguredCodeSnippet))
                                    {
                                        this.AddCrossReferenceNodes(additionalCrossReferences, gdApp, crossReferenceCandidate, visualManager.MetaObject, visualInberited);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return additionalCrossReferences;
        }

        /// <summary>
        /// A trend element needs both the expected element name and type name, while a trace
        /// element needs only one of them; an element named "Trace" of any type counts, but one
        /// named "Trend" counts only with the trend type name or the trace type name.
        /// </summary>
        private bool IsTraceElement(IVisualElem visualElem)
        {
            bool TrendElem = "Trend".Equals(visualElem.ElementName) && "VisuFbElemTrend".Equals(visualElem.TypeName);
            bool TraceElem = "Trace".Equals(visualElem.ElementName) || "VisuFbElemTrace".Equals(visualElem.TypeName);
            return TrendElem || TraceElem;
        }

        /// <summary>
        /// Lazily yields nodes for the variables in one trace axis or display setting. The
        /// expression is analyzed with an empty signature id, each variable with a resolved
        /// signature becomes a node at its offset and length inside the text, searched as a
        /// variable when one was resolved and as a POU otherwise. AnyGeneratedMethod is not set on
        /// these positions.
        /// </summary>
        private IEnumerable<ICrossReferenceNode> GetTraceVariableSpecificVirtualCrossReferences(EEditorPosition eEditorPosition, int iIndex, FlatVisualElementEntry flatVisualElementEntry, IMetaObject moVisu, Guid gdApplication, string stVariableName)
        {
            EEditorPosition eIntermediatePosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(eEditorPosition, iIndex);
            VisualSourcePosition newSourcePos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElementEntry.ElementIndexOrID);
            newSourcePos.SetElementSpecificPosition((UInt16)eIntermediatePosition);
            
            // Any parse or analysis failure yields an empty sequence, so an unusable setting text
            // simply adds no nodes.
            var varInfoEnum = AnalyzeExpression(gdApplication, Guid.Empty, stVariableName);
            foreach (var variableInfo in varInfoEnum)
            {
                if (variableInfo.sig != null)
                {
                    string name = variableInfo.varExp.ToString();
                    ISourcePosition pos = CreateSourcePos(moVisu, newSourcePos.Position, (short)name.Length, variableInfo.varExp.Position.PositionOffset);
                    CrossRefSearchType searchType = CrossRefSearchType.POU;
                    if (variableInfo.variable != null)
                    {
                        searchType = CrossRefSearchType.Variable;
                    }
                    ICrossReferenceNode node = CreateCrossReferenceNode(moVisu, variableInfo.varExp.ToString(), variableInfo.variable, variableInfo.sig, pos, searchType,
                        CrossReferenceMatchType.Name, variableInfo.access
                    );
                    if (node != null)
                    {
                        yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields nodes for the element's "Trace" member: the common Y axis minimum and
        /// maximum at index 0, then each additional axis at index 1 upward, then each variable
        /// display setting at its own index. Nothing is produced until the caller enumerates the
        /// result.
        /// </summary>
        private IEnumerable<ICrossReferenceNode> GetTraceSpecificVirtualCrossReferences(FlatVisualElementEntry flatVisualElementEntry, IMetaObject moVisu, Guid gdApplication)
        {
            var traceMgrPacketContainer =  flatVisualElementEntry.Element.GetVisualElemMember("Trace")?.Value as ITraceMgrPacketContainer;
            // Variable settings exist only when the diagram implements IDiagramSettings5; a
            // missing member, packet or appearance gives null here.
            var variableSettings = (traceMgrPacketContainer?.Packet?.Appearance?.Diagram as IDiagramSettings5)?.VariableSettings;
            IEnumerable<ICrossReferenceNode> backgroundCrossRefs = null;
            IAxisSettings5 yAxisCommon = traceMgrPacketContainer?.Packet?.Appearance.YAxisCommon as IAxisSettings5;
            // Axis references require the common axis to implement IAxisSettings5; additional axes
            // are examined only in that case.
            if (yAxisCommon != null)
            {
                var packet = traceMgrPacketContainer.Packet;
                backgroundCrossRefs = GetTraceVariableSpecificVirtualCrossReferences(EEditorPosition.MinimumVariable, 0, flatVisualElementEntry, moVisu, gdApplication, yAxisCommon.MinimumVariable);
                foreach (var crossReference in backgroundCrossRefs)
                {
                    if (crossReference != null)
                    {
                        yield return crossReference;
                    }
                }
                backgroundCrossRefs = GetTraceVariableSpecificVirtualCrossReferences(EEditorPosition.MaximumVariable, 0, flatVisualElementEntry, moVisu, gdApplication, yAxisCommon.MaximumVariable);
                foreach (var crossReference in backgroundCrossRefs)
                {
                    if (crossReference != null)
                    {
                        yield return crossReference;
                    }
                }

                // Index 0 belongs to the common axis, so additional axes start at 1.
                int iIndex = 1;
                var diagram = traceMgrPacketContainer?.Packet?.Appearance.Diagram as IDiagramSettings4;
                if (diagram != null)
                {
                    var additionalAxes = diagram.AdditionalYAxes;
                    foreach (var axisSettings in additionalAxes)
                    {
                        var axisSettings5 = axisSettings as IAxisSettings5;
                        if (axisSettings5 != null)
                        {
                            backgroundCrossRefs = GetTraceVariableSpecificVirtualCrossReferences(EEditorPosition.MinimumVariable, iIndex, flatVisualElementEntry, moVisu, gdApplication, axisSettings5.MinimumVariable);
                            foreach (var crossReference in backgroundCrossRefs)
                            {
                                if (crossReference != null)
                                {
                                    yield return crossReference;
                                }
                            }
                            backgroundCrossRefs = GetTraceVariableSpecificVirtualCrossReferences(EEditorPosition.MaximumVariable, iIndex, flatVisualElementEntry, moVisu, gdApplication, axisSettings5.MaximumVariable);
                            foreach (var crossReference in backgroundCrossRefs)
                            {
                                if (crossReference != null)
                                {
                                    yield return crossReference;
                                }
                            }
                        }
                        // Incremented for every additional axis, even ones that do not implement
                        // IAxisSettings5, so the index always matches the axis's place in the list
                        // plus one; the third additional axis uses index 3.
                        iIndex++;
                    }
                }
            }

            // Display settings are handled whether or not any axis settings were found.
            if (variableSettings != null)
            {
                for (int iVariableDisplayInfoIndex = 0; iVariableDisplayInfoIndex < variableSettings.Count; iVariableDisplayInfoIndex++)
                {
                    backgroundCrossRefs = GetTraceVariableSpecificVirtualCrossReferences(
                        EEditorPosition.TrendDisplaySettingVariableName, iVariableDisplayInfoIndex, flatVisualElementEntry, moVisu, gdApplication, variableSettings[iVariableDisplayInfoIndex].VariableName);
                    foreach (var crossReference in backgroundCrossRefs)
                    {
                        if (crossReference != null)
                        {
                            yield return crossReference;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses text into a single expression with all scanner options passed as false and
        /// multiple underscores in identifiers allowed; the parser result may be null, which
        /// AnalyzeExpression handles.
        /// </summary>
        private static IExpression ParseExpression(string stExpression)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            scanner.AllowMultipleUnderlines = true;
            IParser2 parser = (IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner);
            IExpression expression = parser.ParseExpression();
            return expression;
        }

        /// <summary>
        /// Wraps the position in access information that ties it to the visualization object and
        /// its parent, then creates a usage node with the given name, variable, signature and
        /// search type.
        /// </summary>
        private ICrossReferenceNode CreateCrossReferenceNode(IMetaObject moVisu, string stName, IVariable variable, ISignature signature, ISourcePosition pos, CrossRefSearchType searchType, CrossReferenceMatchType matchType, AccessFlag access)
        {
            IAccessInfo2 access2 = (IAccessInfo2)APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, moVisu.ParentObjectGuid, moVisu.ObjectGuid);
            return APEnvironment.CrossReferenceService.CreateNode(stName, access2, variable, signature, searchType, CrossRefOccurence.Usage, matchType);
        }

        private ISourcePosition CreateSourcePos(IMetaObject mosVisu, long lPosition, short sLength, short sOffset)
        {
            // The service takes the offset before the length, the opposite of this helper's own
            // parameter order.
            return APEnvironment.CrossReferenceService.CreateSourcePosition(mosVisu.ProjectHandle, mosVisu.ObjectGuid, lPosition, sOffset, sLength);
        }

        /// <summary>
        /// Resolves one candidate into nodes. Whitespace-only text is skipped. With integrated
        /// visualization the text is parsed and every variable with a resolved signature becomes a
        /// node at its own offset and length, resolved in the scope of the visualization object's
        /// signature. Otherwise the whole text is looked up as one signature name and becomes a POU
        /// node spanning the full text.
        /// </summary>
        private void AddCrossReferenceNodes(List<ICrossReferenceNode> additionalCrossReferences, Guid gdApp, CrossReferenceCandidate crossReferenceCandidate, IMetaObject moVisu, bool bUsesIntegratedVisualization)
        {
            string stTextualSnippet = crossReferenceCandidate.ConfiguredCodeSnippet;
            if (!string.IsNullOrEmpty(stTextualSnippet.Trim()))
            {
                if (bUsesIntegratedVisualization)
                {
                    var varInfoEnum = AnalyzeExpression(gdApp, moVisu.ObjectGuid, stTextualSnippet);
                    foreach (var variableInfo in varInfoEnum) 
                    {
                        // Offset and length locate the variable inside the snippet, while the long
                        // position identifies where the snippet itself lives.
                        short sOffset = variableInfo.varExp.Position.PositionOffset;

                        string name = variableInfo.varExp.ToString();
                        short sLength = (short)name.Length;

                        long lPos = crossReferenceCandidate.Position.Position;

                        if (variableInfo.sig != null)
                        {
                            CrossRefSearchType searchType = CrossRefSearchType.Variable;
                            // A resolved signature without a variable means the name refers to a
                            // POU rather than to a variable.
                            if (variableInfo.variable == null) 
                            {
                                searchType = CrossRefSearchType.POU;
                            }
                            ICrossReferenceNode node = CreateCrossReferenceNode(moVisu, name, variableInfo.variable, variableInfo.sig, CreateSourcePos(moVisu, lPos, sLength, sOffset), searchType, CrossReferenceMatchType.Name, variableInfo.access);
                            additionalCrossReferences.Add(node);
                        }
                    }
                }
                else
                {
                    IPreCompileContext9 precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;

                    if (precompileContext != null)
                    {
                        ISignature[] findedSignature = precompileContext.FindSignature(crossReferenceCandidate.ConfiguredCodeSnippet);
                        findedSignature = precompileContext.FindSignature(crossReferenceCandidate.ConfiguredCodeSnippet);
                        // Only an unambiguous name adds a node; no match, or several matching
                        // signatures, add nothing.
                        if (findedSignature != null && findedSignature.Length == 1)
                        {
                            long lPos = crossReferenceCandidate.Position.Position;

                            ISourcePosition pos = APEnvironment.CrossReferenceService.CreateSourcePosition(moVisu.ProjectHandle,
                                                                                                            moVisu.ObjectGuid,
                                                                                                            lPos,
                                                                                                            0,
                                                                                                            (short)crossReferenceCandidate.ConfiguredCodeSnippet.Length);
                            IAccessInfo2 access = (IAccessInfo2)APEnvironment.CrossReferenceService.CreateAccessInfo(pos,
                                                                                                                     AccessFlag.Verbatim, moVisu.ParentObjectGuid,
                                                                                                                     moVisu.ObjectGuid);

                            ICrossReferenceNode node = CreateCrossReferenceNode(moVisu, crossReferenceCandidate.ConfiguredCodeSnippet, null, findedSignature[0], pos, CrossRefSearchType.POU, CrossReferenceMatchType.Name, AccessFlag.Verbatim);

                            additionalCrossReferences.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the variable occurrences of an expression in the scope of the signature with the
        /// given id. It returns an empty array when the application has no IPreCompileContext9,
        /// when the utilities are missing, when parsing gives null, or when anything in parsing or
        /// visiting throws. Visiting completes inside the try block, so the returned list is
        /// complete.
        /// </summary>
        private IEnumerable<VarRefInfo> AnalyzeExpression(Guid gdApp, Guid gdSig, string stExpression)
        {
            IPreCompileContext9 context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            if (context == null)
            {
                return new VarRefInfo[] { };
            }

            IPreCompileUtilities6 preCompileUtilities6 = PreCompileUtilities;
            if (preCompileUtilities6 == null)
            {
                return new VarRefInfo[] { };
            }

            try
            {
                IExpression expr = ParseExpression(stExpression);
                if (expr == null)
                {
                    return new VarRefInfo[] { };
                }

                // The signature may be null when the id matches nothing or the result is not
                // ISignature4, as with the empty id used for trace settings; it is passed on
                // unchanged.
                ISignature4 sig = context.GetSignature(gdSig) as ISignature4;

                VarVisitor varVisitor = new VarVisitor();
                preCompileUtilities6.VisitAllVariables(varVisitor, sig, context, expr);
                return varVisitor.Refs;
            }
            catch (Exception)
            {
                return new VarRefInfo[] { };
            }
        }
    }
}
