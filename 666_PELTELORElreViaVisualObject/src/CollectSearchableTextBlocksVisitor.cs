/*
 * Walks a visualization object and turns its editable texts into SearchableTextBlock entries, each
 * paired with an encoded VisualSourcePosition that locates the text. The public
 * visit(IVisualObject) is the entry point. It first takes the interface text line by line. Then,
 * for each flattened element, it takes the animation settings and the instance name, walks the
 * element's type-node description tree through the ITypeNodeVisitor callbacks, and finally walks
 * the input configuration. The current element is held in _elemIndexOrID, and every position built
 * during that element's visits reads it. Blocks accumulate in one list exposed through Result.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Only visit(IVisualObject) sets the element context, so a node visit called on its own builds
    /// positions for whichever element was processed last.
    /// </summary>
    internal class CollectSearchableTextBlocksVisitor : ITypeNodeVisitor
    {
        /// <summary>
        /// Returns the accumulating list itself, not a snapshot, so visiting several objects with
        /// one instance appends all their blocks to the same list.
        /// </summary>
        public IList<SearchableTextBlock> Result
        {
            get { return _result; }
        }

        public void visit(IVisualObject visualObject)
        {
            if (visualObject.Interface.Text != null && visualObject.Interface.Text.Length > 0)
            {
                string[] splittedContent = visualObject.Interface.Text.Split(new char[] { '\n' });
                for (int i = 0; i < splittedContent.Length; i++)
                {
                    VisualSourcePosition sourcePos = CreateInterfaceLineSourcePos(i);
                    AddSearchableText(splittedContent[i], sourcePos);
                }
            }

            FlatVisualElementList visualElementList = new FlatVisualElementList(visualObject.VisualElemList);
            // iIndex counts every flattened entry, including entries without a description tree.
            int iIndex = 0;

            foreach (FlatVisualElementEntry visualElementListEntry in visualElementList)
            {
                ITypeNodeTree treeRoot = visualElementListEntry.Element.DescriptionTree;
                IClientObjectConfiguration clientObjectConfiguration = (visualElementListEntry.Element as IVisualClientObject)?.ClientObjectConfiguration;

                // This must be set before any position is built for the element, because the
                // helpers below and the nested tree visits all read it.
                _elemIndexOrID = visualElementListEntry.ElementIndexOrID;

                // "" and "0" count as not configured. A null value passes both comparisons, but
                // AddSearchableText then drops it.
                if (clientObjectConfiguration != null && clientObjectConfiguration.AnimationDuration != "" && clientObjectConfiguration.AnimationDuration != "0")
                {
                    var sourcePos = CreateAnimationLineSourcePos(_elemIndexOrID._iElemIndexOrID, (ushort)ANIMATION_POSITION);
                    AddSearchableText(clientObjectConfiguration.AnimationDuration, sourcePos);
                }

                if (clientObjectConfiguration != null && clientObjectConfiguration.BringToForeground != "" && clientObjectConfiguration.BringToForeground != "0")
                {
                    var sourcePos = CreateAnimationLineSourcePos(_elemIndexOrID._iElemIndexOrID, (ushort)BRING_TO_FOREGROUND_POSITION);
                    AddSearchableText(clientObjectConfiguration.BringToForeground, sourcePos);
                }

                if (treeRoot != null)
                {
                    // Only entries with a tree are written here, while iIndex counts all entries:
                    // for [A without tree, B with tree], B gets 1.
                    visualElementListEntry.ElementIndexAll = iIndex;

                    var sourcePos = CreateElementLineSourcePos(_elemIndexOrID._iElemIndexOrID);
                    AddSearchableText(visualElementListEntry.Element.InstanceName, sourcePos);

                    // The description tree is walked before the input configuration, and both
                    // walks use the same _elemIndexOrID.
                    treeRoot.Accept(this);
                    CreateVisualSourcePosition(visualElementListEntry.Element.InputConfiguration, visualElementListEntry.Element, visualObject.MetaObject);
                }

                iIndex++;
            }
        }

        public void visit(IBasicTypeNode node)
        {
            if (Utilities.NodeIsVisible(node))
                CreateVisualSourcePosition(node);
        }

        /// <summary>
        /// The node's own text and its children are checked separately, so an invisible pointer
        /// with visible children still has those children walked.
        /// </summary>
        public void visit(IPointerTypeNode node)
        {
            if (Utilities.NodeIsVisible(node))
                CreateVisualSourcePosition(node);
            if (Utilities.NodeHasVisibleChilds(node))
            {
                foreach (ITypeNode aNodes in node)
                    aNodes.Accept(this);
            }
        }

        public void visit(IArrayTypeNode node)
        {
            if (Utilities.NodeIsVisible(node))
                CreateVisualSourcePosition(node);
            if (Utilities.NodeHasVisibleChilds(node))
            {
                foreach (ITypeNode aNodes in node)
                    aNodes.Accept(this);
            }
        }

        public void visit(IStructuredTypeNode node)
        {
            if (Utilities.NodeIsVisible(node))
                CreateVisualSourcePosition(node);
            if (Utilities.NodeHasVisibleChilds(node))
            {
                foreach (ITypeNode aNodes in node)
                    aNodes.Accept(this);
            }
        }

        /// <summary>
        /// A dynamic array adds no text of its own; only its children are visited.
        /// </summary>
        public void visit(IDynamicArrayNode node)
        {
            if (Utilities.NodeHasVisibleChilds(node))
            {
                foreach (ITypeNode aNodes in node)
                    aNodes.Accept(this);
            }
        }

        public void visit(IVisualizationNode node)
        {
            // Unlike the other composite nodes, here the children are walked only when the node
            // itself is visible, and NodeHasVisibleChilds plays no part.
            if (Utilities.NodeIsVisible(node))
            {
                string sName = string.Empty;
                if (node.Name != null && node.Name.Length > 0)
                    sName = node.Name;

                // also get the value of reference pointers
                sName = node.ReferencedVisualization;

                foreach (ITypeNode aNodes in node)
                    aNodes.Accept(this);
            }
        }

        /// <summary>
        /// The calculator turns an editor position plus an index into one element-specific
        /// position, and the index tells repeated fields apart, such as several axes. Null or empty
        /// text adds nothing.
        /// </summary>
        private void CreateTextBlock(EEditorPosition eEditorPosition, int iIndex, string stText)
        {
            EEditorPosition readOverEditorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(eEditorPosition, iIndex);
            VisualSourcePosition sourcePos = new VisualSourcePosition();
            sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
            sourcePos.SetElementSpecificPosition((ushort)readOverEditorPosition);
            SearchableTextBlock txtBlock = new SearchableTextBlock();

            if (!string.IsNullOrEmpty(stText))
            {
                txtBlock.Text = stText;
                // Blocks built in this class share this shape: the first position id is -1, the
                // second is the encoded position, and both offsets are zero.
                txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                txtBlock.PositionOffsets = new int[] { 0, 0 };
                if (txtBlock.Text.Length > 0)
                {
                    _result.Add(txtBlock);
                }
            }
        }

        /// <summary>
        /// The value comes from a basic node first, otherwise from a structured node that has a
        /// value. If it is an IConstantWithOptionalExpression, its expression text is added at the
        /// node id with IsSubValue set.
        /// </summary>
        private void CreateVisualSourcePositionForConstantWithOptionalExpression(ITypeNode node)
        {
            object value = null;
            IBasicTypeNode basicNode = node as IBasicTypeNode;
            if (basicNode != null && basicNode.Value != null)
            {
                value = basicNode.Value;
            }
            else
            {
                IStructuredTypeNodeHasValue structNode = node as IStructuredTypeNodeHasValue;
                if (structNode != null && structNode.Value != null)
                {
                    value = structNode.Value;
                }
            }
            if (value is IConstantWithOptionalExpression)
            {
                string displayText = (value as IConstantWithOptionalExpression).Expression.ToString();
                SearchableTextBlock txtBlock = new SearchableTextBlock();
                VisualSourcePosition sourcePos = new VisualSourcePosition();
                sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
                sourcePos.TypeNodeId = node.IdNumber;
                sourcePos.IsSubValue = true;
                txtBlock.Text = displayText;
                txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                txtBlock.PositionOffsets = new int[] { 0, 0 };
                if (txtBlock.Text.Length > 0)
                {
                    _result.Add(txtBlock);
                }
            }
        }

        private void CreateVisualSourcePosition(ITypeNode node)
        {
            IBasicTypeNode basicNode = node as IBasicTypeNode;

            // This runs for every visible node before the value-type branches. A basic node whose
            // value is such a constant can also reach the general case below and add its ToString
            // text as a second block.
            CreateVisualSourcePositionForConstantWithOptionalExpression(node);

            if (basicNode != null && basicNode.Value != null)
            {
                // A variable with conversion gives two blocks at the same node id: the variable
                // text unflagged, then the conversion text flagged IsSubValueConversion.
                if (basicNode.Value is IVariableWithConversion)
                {
                    IVariableWithConversion varWithConvVal = basicNode.Value as IVariableWithConversion;

                    string displayText = varWithConvVal.Variable.ToString();

                    SearchableTextBlock txtBlock = new SearchableTextBlock();
                    VisualSourcePosition sourcePos = new VisualSourcePosition();
                    sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
                    sourcePos.TypeNodeId = node.IdNumber;
                    txtBlock.Text = displayText;
                    txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                    txtBlock.PositionOffsets = new int[] { 0, 0 };
                    if (txtBlock.Text.Length > 0)
                    {
                        _result.Add(txtBlock);
                    }
                    // When Conversion is empty, displayText keeps the variable text, so the second
                    // block carries that text under the conversion flag.
                    if (varWithConvVal.Conversion != string.Empty)
                    {
                        displayText = varWithConvVal.Conversion;
                    }

                    txtBlock = new SearchableTextBlock();
                    sourcePos = new VisualSourcePosition();
                    sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
                    sourcePos.TypeNodeId = node.IdNumber;
                    sourcePos.IsSubValueConversion = true;
                    txtBlock.Text = displayText;
                    txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                    txtBlock.PositionOffsets = new int[] { 0, 0 };
                    if (txtBlock.Text.Length > 0)
                    {
                        _result.Add(txtBlock);
                    }
                }
                else if (basicNode.Value is ITraceMgrPacketContainer)
                {
                    //TrendDiagram
                    IAppearanceSettings appearanceSettings = ((ITraceMgrPacketContainer)basicNode.Value).Packet.Appearance;
                    IDiagramSettings5 trendSettings = appearanceSettings?.Diagram as IDiagramSettings5;
                    IAxisSettings5 YAxis = appearanceSettings?.YAxisCommon as IAxisSettings5;
                    // The common Y axis uses index 0, and additional axes start at 1. The index
                    // advances even for axes that are not IAxisSettings5, so positions follow list
                    // order: [X5, plain, Y5] map to 1, 2 and 3, with nothing at 2. Additional axes
                    // are read only when the common axis is IAxisSettings5.
                    if (YAxis != null)
                    {
                        int index = 0;
                        CreateTextBlock(EEditorPosition.MinimumVariable, index, YAxis.MinimumVariable);
                        CreateTextBlock(EEditorPosition.MaximumVariable, index, YAxis.MaximumVariable);
                        index++;
                        IDiagramSettings4 diagramSettings = appearanceSettings.Diagram as IDiagramSettings4;
                        if (diagramSettings != null)
                        {
                            foreach (IAxisSettings aY in diagramSettings.AdditionalYAxes)
                            {
                                IAxisSettings5 additionalYSettings = aY as IAxisSettings5;
                                if (additionalYSettings != null)
                                {
                                    CreateTextBlock(EEditorPosition.MinimumVariable, index, additionalYSettings.MinimumVariable);
                                    CreateTextBlock(EEditorPosition.MaximumVariable, index, additionalYSettings.MaximumVariable);
                                }
                                index++;
                            }
                        }
                    }

                    IList<ITrendVariableDisplayInfo> variablesList = trendSettings?.VariableSettings;

                    if (variablesList != null)
                    {
                        // Each trend variable gets a name block at its list index. A visibility
                        // block is added only when the visibility value is non-empty, and it
                        // starts from the element's compile position rather than a blank position.
                        for (int index = 0; index < variablesList.Count; index++)
                        {
                            EEditorPosition readOverEditorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.TrendDisplaySettingVariableName, index);
                            VisualSourcePosition sourcePos = new VisualSourcePosition();
                            sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
                            sourcePos.SetElementSpecificPosition((ushort)readOverEditorPosition);
                            SearchableTextBlock txtBlock = new SearchableTextBlock();
                            txtBlock.Text = variablesList[index].VariableName;
                            txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                            txtBlock.PositionOffsets = new int[] { 0, 0 };
                            if (txtBlock.Text.Length > 0)
                            {
                                _result.Add(txtBlock);
                            }

                            if (!String.IsNullOrEmpty(variablesList[index].VisibilityValue))
                            {
                                readOverEditorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EEditorPosition.TrendDisplaySettingVariableVisibility, index);
                                sourcePos = VisualSourcePosition.GetCompilePositionForElement(_elemIndexOrID);
                                sourcePos.SetElementSpecificPosition((ushort)readOverEditorPosition);
                                txtBlock = new SearchableTextBlock();
                                txtBlock.Text = variablesList[index].VisibilityValue;
                                txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                                txtBlock.PositionOffsets = new int[] { 0, 0 };
                                if (txtBlock.Text.Length > 0)
                                {
                                    _result.Add(txtBlock);
                                }
                            }
                        }
                    }
                }
                else if (node.Name == "XYChart")
                {
                    // The XY chart is recognised by node name, not by value type. The configurator
                    // returns finished blocks, which are appended as they are without the
                    // empty-text check used elsewhere.
                    IXYChartPropertiesPacket properties = ((IXYChartPropertiesPacketContainer)basicNode.Value)?.Packet;
                    if (properties != null)
                    {
                        var variablesList = APEnvironment.XYChartConfigurator.GetSearchableVariables(properties, 
                                                                                                     _elemIndexOrID._iElemIndexOrID);
                        if (variablesList != null)
                        {
                            _result.AddRange(variablesList);
                        }
                    }
                }
                else
                {
                    //general case
                    SearchableTextBlock txtBlock = new SearchableTextBlock();
                    VisualSourcePosition sourcePos = new VisualSourcePosition();
                    sourcePos.ElementNumber = (short)_elemIndexOrID._iElemIndexOrID;
                    sourcePos.TypeNodeId = node.IdNumber;
                    // General case: the value's ToString text, located by element number and node
                    // id.
                    txtBlock.Text = basicNode.Value.ToString();
                    txtBlock.PositionIds = new long[] { -1, sourcePos.Position };
                    txtBlock.PositionOffsets = new int[] { 0, 0 };
                    if (txtBlock.Text.Length > 0)
                    {
                        _result.Add(txtBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a compile position inside the input definition at the given interface line.
        /// </summary>
        private VisualSourcePosition CreateInterfaceLineSourcePos(int iLine)
        {
            return new VisualSourcePosition()
            {
                CompilePosition = true,
                VisuInputdefinition = true,
                VisuInputLine = iLine,
            };
        }

        /// <summary>
        /// Flags the element name, so the instance name is located by element number alone.
        /// </summary>
        private VisualSourcePosition CreateElementLineSourcePos(int number)
        {
            return new VisualSourcePosition()
            {
                ElementName = true,
                ElementNumber = (short)number
            };
        }

        /// <summary>
        /// The additional element position selects the slot: 0 for animation duration and 1 for
        /// bring to foreground, per the constants below.
        /// </summary>
        private VisualSourcePosition CreateAnimationLineSourcePos(int number, ushort animationPos)
        {
            var position = new VisualSourcePosition();
            position.ElementNumber = (short)number;
            position.SetAdditionalElementPosition(animationPos);
            return position;
        }

        /// <summary>
        /// This is the only empty-text guard for interface lines, instance names and animation
        /// values.
        /// </summary>
        private void AddSearchableText(string st, VisualSourcePosition pos)
        {
            if (st != null && st.Length > 0)
            {
                SearchableTextBlock txtBlock = new SearchableTextBlock();
                txtBlock.Text = st;
                txtBlock.PositionIds = new long[] { -1, pos.Position };
                txtBlock.PositionOffsets = new int[] { 0, 0 };
                _result.Add(txtBlock);
            }
        }

        /// <summary>
        /// Complex inputs' trees go through this same visitor, so their blocks carry the current
        /// element number. Event numbers count only events that have actions: [no actions, two
        /// actions, one action] gives event numbers 0 and 1.
        /// </summary>
        private void CreateVisualSourcePosition(IInputConfiguration inputConfig, IVisualElem elem, IMetaObject mo)
        {
            if (inputConfig != null)
            {
                foreach (IComplexInput complexInput in inputConfig.ComplexInputs)
                    complexInput.DescriptionTree.Accept(this);

                IInputEvent[] inputEvents = inputConfig.InputEvents;
                int iEvent = 0;
                foreach (IInputEvent ev in inputEvents)
                {
                    if (CreateVisualSourcePosition(ev, iEvent, elem, mo))
                        ++iEvent;
                }
            }
        }

        /// <summary>
        /// Returns true exactly when the event has at least one action, since the loop then always
        /// runs.
        /// </summary>
        private bool CreateVisualSourcePosition(IInputEvent ev, int iEvent, IVisualElem elem, IMetaObject mo)
        {
            if (ev.Actions.Length == 0)
                return false;

            // to be edited by double click in the visu element list.
            VisualSourcePosition clickPosition = VisualSourcePosition.GetCompilePositionForElement(_elemIndexOrID);
            clickPosition.ConfiguredInput = true;
            // vars for navigation
            clickPosition.ConfiguredInputEventNr = (int)iEvent;

            int count = 0;
            foreach (IInputAction action in ev.Actions)
            {
                // The clone gives each action its own action number while the element and event
                // fields stay shared.
                VisualSourcePosition actionPos = (VisualSourcePosition)clickPosition.Clone();
                // var for navigation
                actionPos.ConfiguredInputActionNr = count;

                if (action is IFindReplace)
                {
                    foreach (SearchableTextBlock textBlock in (action as IFindReplace).GetSearchableTextBlocks())
                    {
                        if (textBlock.PositionIds != null)  // must use positon guid (bit 8 or above) from input action position but valid line number and sub value position from textBlock.
                        {                                      // otherwise action may not be found if it is declared after the current search start position                            
                            // Only the low six bits of the block's own position are kept. For
                            // example, if those bits are 0x05, the new id is the action's position
                            // OR 0x05.
                            long searchBeyondLine = textBlock.PositionIds[1] & 0x3F;
                            textBlock.PositionIds[1] = (actionPos.Position | searchBeyondLine);
                            _result.Add(textBlock);
                        }
                    }
                }
                else
                {
                    SearchableTextBlock textBlock = new SearchableTextBlock();

                    string declarationText = "";

                    // Version 4 supplies FB variables on its own. Versions 3, 2 and the plain
                    // interface are alternatives tried in that order, and only the plain one
                    // yields declaration text, which is placed in front of the generated ST code.
                    IInputActionHasDeclaration4 inputActionWithDeclaration4 = action as IInputActionHasDeclaration4;
                    IInputActionHasDeclaration3 inputActionWithDeclaration3 = action as IInputActionHasDeclaration3;
                    IInputActionHasDeclaration2 inputActionWithDeclaration2 = action as IInputActionHasDeclaration2;
                    IInputActionHasDeclaration inputActionWithDeclaration = action as IInputActionHasDeclaration;
                    IVariableToDeclare[] fbVarsToDeclare = null;

                    if (inputActionWithDeclaration4 != null)
                    {
                        fbVarsToDeclare = inputActionWithDeclaration4.GetFbVariablesToDeclare(
                                                                            mo.ProjectHandle,
                                                                            mo.ObjectGuid,
                                                                            elem);
                    }

                    IVariableToDeclare[] localVarsToDeclare = null;

                    if (inputActionWithDeclaration3 != null)
                    {
                        localVarsToDeclare = inputActionWithDeclaration3.GetVariablesToDeclare(
                                                                            mo.ProjectHandle,
                                                                            mo.ObjectGuid,
                                                                            elem);
                    }
                    else if (inputActionWithDeclaration2 != null)
                    {
                        localVarsToDeclare = inputActionWithDeclaration2.GetVariablesToDeclare(elem);
                    }
                    else if (inputActionWithDeclaration != null)
                    {
                        declarationText = inputActionWithDeclaration.GenerateDeclarationSnippet(elem);
                    }

                    // The data is built after both variable lists are fetched, so dummy names are
                    // assigned before GenerateSTCode uses them.
                    IInputCodeGenerationData data = FillCodeGenVariablesData(mo, actionPos.Position, elem, localVarsToDeclare, fbVarsToDeclare);
                    string st = action.GenerateSTCode(data);

                    declarationText += st;
                    textBlock.Text = declarationText;
                    textBlock.PositionIds = new long[] { -1, actionPos.Position };
                    textBlock.PositionOffsets = new int[] { 0, 0 };
                    // An action with empty declaration and code adds no block, but count still
                    // advances, so later action numbers stay aligned.
                    if (declarationText.Length > 0)
                    {
                        _result.Add(textBlock);
                    }
                }
                count++;
            }
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// One counter runs across both lists, locals first. Locals [v with Count 2] and FB [w with
        /// Count 1] give v the names __internal_dummy1_0 and __internal_dummy1_1, and w the name
        /// __internal_dummy2_0. With neither list, the simpler base data object is returned.
        /// </summary>
        private IInputCodeGenerationData FillCodeGenVariablesData(IMetaObject mo, long basePosition, IVisualElem elem, IVariableToDeclare[] optLocalVars, IVariableToDeclare[] optFbVars)
        {
            System.Diagnostics.Debug.Assert(mo != null, "mo != null");

            if (optFbVars != null || optLocalVars != null)
            {
                int index = 0;
                AssignVariableNames(optLocalVars, ref index);
                AssignVariableNames(optFbVars, ref index);
            }

            if (optFbVars == null && optLocalVars == null)
            {
                return new InputActionCodeGenerationDataBase(basePosition, elem);
            }
            else
            {
                return new InputActionCodeGenerationData(mo.ProjectHandle, mo.ObjectGuid, basePosition, elem,
                                                         optLocalVars, optFbVars, 0);
            }
        }

        /// <summary>
        /// used to generate the names of the dummy local variables used for the dummy declaration. != null for FB input actions only
        /// </summary>
        private void AssignVariableNames(IVariableToDeclare[] optVars, ref int index)
        {
            if (optVars != null)
            {
                foreach (IVariableToDeclare v in optVars)
                {
                    // The counter is incremented before use, so numbering starts at 1: one number
                    // per variable, plus a second suffix from 0 to Count minus 1 per name.
                    index++;
                    List<string> listString = new List<string>();
                    for (int i = 0; i < v.Count; i++)
                    {
                        listString.Add(string.Format("{0}{1}_{2}", "__internal_dummy", index, i));
                    }
                    v.VariableNames = listString.ToArray();
                }
            }
        }

        #region my types and variables

        /// <summary>
        /// The list behind Result; it only grows during visits.
        /// </summary>
        LList<SearchableTextBlock> _result = new LList<SearchableTextBlock>();
        /// <summary>
        /// The current element context: set per entry in visit(IVisualObject) and read by every
        /// position builder.
        /// </summary>
        VisualElemIndexOrID _elemIndexOrID;

        /// <summary>
        /// Additional element position slots passed to CreateAnimationLineSourcePos.
        /// </summary>
        const int ANIMATION_POSITION = 0;
        const int BRING_TO_FOREGROUND_POSITION = 1;
        #endregion
    }
}
