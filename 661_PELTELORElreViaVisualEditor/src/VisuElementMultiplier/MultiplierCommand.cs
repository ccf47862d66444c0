/*
 * Copies one selected visual element into a grid of new elements, each bound to a different array
 * index, and places them next to the original. Both Enabled and ExecuteBatch call
 * CanExecuteMultiplyCommand, which needs a frame, exactly one selected element, a creator with a
 * position accessor, and an element type outside the static exclusion dictionary. ExecuteBatch
 * then collects every configuration value that holds an array expression with $FIRSTDIM$, requires
 * all found arrays to match the first in structure, and shows a dialog whose MultiplierResult
 * drives ExecuteMultiplicationActions. That method groups the work in one compound undo action:
 * the static grid walker computes indices and positions, the per-copy DuplicateElement offsets
 * each copy and ModifyVisualElem writes its indices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier.VisualElemPositionAccessor;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
    /// <summary>
    /// Command plugin to multiply visual elements in a row/vertical orientation
    /// </summary>
    [TypeGuid("{984B26EE-E427-4C2F-836F-32A02F9A95E7}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_multiply_visualization_element.htm")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_multiply_visu_element.htm")]
    public class MultiplierCommand : ElreVia.Core.Commands.IStandardCommand, ElreVia.Core.Commands.ICommand
    {
        #region Constant declarations

        /// <summary>
        /// Constant for the first index placeholder
        /// </summary>
        internal const string FIRSTDIM_PLACEHOLDER = "$FIRSTDIM$";
        /// <summary>
        /// Constant for the second index placeholder
        /// </summary>
        internal const string SECONDDIM_PLACEHOLDER = "$SECONDDIM$";

        /// <summary>
        /// Message keys passed with the localized text to MessageService.Error, one for each
        /// failure ExecuteBatch reports: no array found, arrays of different structure, and an
        /// element that cannot be multiplied.
        /// </summary>
        private const string MsgKeyMultiplyCommandNoArray_Error = "MultiplyCommandNoArray_Error";
        private const string MsgKeyMultiplyCommandIncompatibleArray_Error = "MultiplyCommandIncompatibleArray_Error";
        private const string MsgKeyMultiplyCommandInvalidVisuElement_Error = "MultiplyCommandInvalidVisuElement_Error";
        
        private const int UNUSED_INT_PARAM = -1;

        #endregion

        #region Member declarations

        /// <summary>
        /// The dictionary with explicitly excluded visu elements
        /// </summary>
        private static Dictionary<ElementDescription, object> s_htExplicitlyExcludedElements;

        #endregion

        #region Class constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        static MultiplierCommand( )
        {
            // explicitly exclude the dynamic elements from multiplication
            s_htExplicitlyExcludedElements = new Dictionary<ElementDescription, object> ();
            // Only the keys matter; the values are null. Each key pairs the element name with the
            // type name, and CanExecuteMultiplyCommand builds the same pair from the selection, so
            // a match depends on how ElementDescription compares. Dictionary.Add throws on a
            // duplicate key, which here would make the type initializer fail.
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "AlarmTable", "VisuFbElemAlarmTable" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "AlarmBanner", "VisuFbElemAlarmBanner" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "ComboBoxInteger", "VisuFbComboBoxInteger" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "ComboBoxTable", "VisuFbComboBoxArray" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "Table", "VisuFbElemTable" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "Trace", "VisuFbElemRuntimeTrace" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "Trend", "VisuFbElemTrend" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "LegendDisplayer", "VisuFbElemLegendDisplayer" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "DateRangeSelector", "VisuFbElemDateRangeSelector" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "TimeSelector", "VisuFbElemTimeSelector" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "TextEditor", "VisuFbElemTextEditor" ), null );
            s_htExplicitlyExcludedElements.Add (new ElementDescription( "XYChart", "VisuFbElemXYChart" ), null );
        }
        #endregion

        #region ICommand Members
        /// <summary>
        /// No batch arguments are produced; ExecuteBatch ignores its arguments and works only on
        /// the current editor selection.
        /// </summary>
        public string[] CreateBatchArguments ()
        {
            return new string[ ] { };
        }
        public void AddedToUI ()
        {
            // nothing to do
        }
        public string[] BatchCommand
        {
            // The two words form the batch command path under which this command is registered.
            get { return new string[ ] { "visu", "mulitplyelements" }; }
        }
        public System.Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        public string Description 
        {
            get { return Strings.MultiplyCommand_Description; }
        }

        /// <summary>
        /// The whole selection check runs again on each query; the creator and element it returns
        /// are thrown away, so Enabled reflects the current frame and selection every time.
        /// </summary>
        public bool Enabled 
        {
            get
            {
                // Locals exist only to satisfy the out parameters of CanExecuteMultiplyCommand.
                ElreVia.VisualElem.IVisualElemCreator VisuElemCreator = default(ElreVia.VisualElem.IVisualElemCreator);
                ElreVia.VisualElem.IVisualElem visuElement = default(ElreVia.VisualElem.IVisualElem);
                return CanExecuteMultiplyCommand(out VisuElemCreator, out visuElement);
            }
        }

        /// <summary>
        /// Validates the selection, gathers array references, checks that they agree, then asks the
        /// user for layout settings and multiplies. The arguments array is not read.
        /// </summary>
        public void ExecuteBatch (string[] arguments)
        {
            ElreVia.VisualElem.IVisualElemCreator VisuElemCreator = default(ElreVia.VisualElem.IVisualElemCreator);
            ElreVia.VisualElem.IVisualElem visuElement = default(ElreVia.VisualElem.IVisualElem);
            // The creator returned here is not needed later; only the selected element goes on to
            // the analysis and the copying.
            bool bCanExecuteMultiplyCommand = CanExecuteMultiplyCommand(out VisuElemCreator, out visuElement);
            
            // Stays null when validation fails or no compound editor is in front; together with
            // the flag it keeps the dialog at the end from opening.
            List<IArrayConfigurationEntry> configuredArrays = null;
            if (bCanExecuteMultiplyCommand)
            {
                // When the front view is not a compound visual editor, the flag stays true but
                // configuredArrays stays null, so nothing happens and no message is shown.
                ICompoundVisualEditor editor = APEnvironment.Engine.Frame.EditorViewInFront as ICompoundVisualEditor;
                if (editor != null)
                {
                    try
                    {
                        // check whether we could find arrays
                        configuredArrays = AnalyzeArrayVariables ((IEditor)editor, visuElement);
                        // Counts configuration entries, not distinct arrays: the same array used
                        // in a member and in an input snippet yields two entries that are compared
                        // like different arrays.
                        switch (configuredArrays.Count)
                        {
                            // An element whose values contain no array expression with $FIRSTDIM$
                            // cannot be multiplied.
                            case 0:
                                APEnvironment.MessageService.Error (Strings.MultiplyCommandNoArray_Error, MsgKeyMultiplyCommandNoArray_Error);
                                bCanExecuteMultiplyCommand = false;
                                break;
                            case 1:
                                break;
                            // Several entries must all share the first entry's structure, because
                            // the dialog and the copying read their limits from entry 0 only. The
                            // loop stops at the first mismatch; with entries A, B, C where B
                            // differs, it ends at index 1 and C is never compared.
                            default:
                                ArrayInformation arrayInfo = configuredArrays [ 0 ].ConfiguredArray;
                                bool bHasSimilarStructures = true;
                                int iIndexInArray = 1;
                                while (bHasSimilarStructures && iIndexInArray < configuredArrays.Count)
                                {
                                    ArrayInformation otherInfo = configuredArrays [ iIndexInArray ].ConfiguredArray;
                                    bHasSimilarStructures = arrayInfo.HasSameStructure (otherInfo);
                                    if (bHasSimilarStructures)
                                    {
                                        ++iIndexInArray;
                                    }
                                }
                                if (!bHasSimilarStructures)
                                {
                                    APEnvironment.MessageService.Error (Strings.MultiplyCommandIncompatibleArray_Error, MsgKeyMultiplyCommandIncompatibleArray_Error);
                                    bCanExecuteMultiplyCommand = false;
                                }
                                bCanExecuteMultiplyCommand = bHasSimilarStructures;
                                break;
                        }
                    }
                    catch (IncompatibleArrayException)
                    {
                        // If the analysis throws IncompatibleArrayException, the same
                        // incompatibility message is shown and the command stops.
                        APEnvironment.MessageService.Error (Strings.MultiplyCommandIncompatibleArray_Error, MsgKeyMultiplyCommandIncompatibleArray_Error);
                        bCanExecuteMultiplyCommand = false;
                    }
                }
            }
            else
            {
                // Reached when the selection check failed: no frame, not exactly one element, no
                // position accessor, or an excluded element type.
                APEnvironment.MessageService.Error (Strings.MultiplyCommandInvalidVisuElement_Error, MsgKeyMultiplyCommandInvalidVisuElement_Error);
            }

            if (bCanExecuteMultiplyCommand && configuredArrays != null)
            {
                // determine the count of horizontal elements to create depending
                // on the number of the array's elements
                MultiplyElementDialog dlg = new MultiplyElementDialog(configuredArrays [ 0 ].ConfiguredArray);
                // The dialog receives the first entry's array so its choices follow that array's
                // dimensions and limits; the copying runs only when the user confirms with OK.
                if (dlg.ShowDialog( APEnvironment.FrameForm ) == DialogResult.OK)
                {
                    ExecuteMultiplicationActions ( visuElement, dlg.Result, configuredArrays );
                }
            }
        }

        #region Command can be executed

        /// <summary>
        /// Check if multiply command can be executed
        /// </summary>
        private bool CanExecuteMultiplyCommand(out ElreVia.VisualElem.IVisualElemCreator elementCreator, out ElreVia.VisualElem.IVisualElem selectedElem)
        {
            // Each check runs only if all earlier ones passed, so both outputs stay null on an
            // early failure. elementCreator can be non-null while the result is false, when the
            // accessor is missing or the type is excluded.
            bool bCanExecute = true;
            selectedElem = null;
            elementCreator = null;

            if( null == APEnvironment.Engine.Frame )
                bCanExecute = false;
            
            if (bCanExecute)
            {
                ICompoundVisualEditor editor = APEnvironment.Engine.Frame.EditorViewInFront as ICompoundVisualEditor;
                // Exactly one selected element is required; GetSelectedElement relies on that and
                // asserts it.
                if( null != editor && 1 == editor.VisualEditor.SelectionCount)
                    selectedElem = GetSelectedElement( editor );

                bCanExecute = null != selectedElem;
            }

            if (bCanExecute)
            {
                ElreVia.VisualElem.IVisualElemCreatorFactory factory = APEnvironment.CreateVisualElemCreatorFactory();
                try
                {
                    // An ArgumentException from the creator factory or the accessor factory counts
                    // as an element that cannot be multiplied rather than an error.
                    elementCreator = factory.CreateInstance( selectedElem );
                    // The element must expose a position accessor because every copy is placed by
                    // moving its rectangle and center through one.
                    bCanExecute = null != VisualElemPositionAccessorFactory.CreateInstance( elementCreator );
                }
                catch (ArgumentException)
                {
                    bCanExecute = false;
                }
            }

            if (bCanExecute)
            {
                // Exclusion is checked last and compares element name and type name of the
                // selection against the static dictionary.
                ElementDescription desc = new ElementDescription (selectedElem.ElementName, selectedElem.TypeName);
                bCanExecute = !s_htExplicitlyExcludedElements.ContainsKey( desc );
            }

            return bCanExecute;
        }

        #endregion
        #region Array Analysis

        /// <summary>
        /// Only values containing both "[" and $FIRSTDIM$ are handed to GetIfArray, which resolves
        /// them in the editor's project and object; it may still return null. For example
        /// "arr[$FIRSTDIM$]" is checked, while "arr[1]" or a value with only $SECONDDIM$ is
        /// skipped.
        /// </summary>
        private ArrayInformation DetermineArrayInformation ( string stConfigurationValue, IEditor editor)
        {
            ArrayInformation arrayInfo = null;
            if (!string.IsNullOrEmpty( stConfigurationValue ) && stConfigurationValue.Contains( "[" ) && stConfigurationValue.Contains( FIRSTDIM_PLACEHOLDER ))
            {
                arrayInfo = ArrayInformation.GetIfArray ( editor.ProjectHandle, editor.ObjectGuid, stConfigurationValue );
            }
            return arrayInfo;
        }

        /// <summary>
        /// This function takes a TypeNode and searches it and its children for arrays.
        /// </summary>
        /// <param name="typeNode"></param>
        /// <param name="lstArrayConfiguration"></param>
        private void CheckTypeNode ( IEditor editor, int iIndexComplexInput, ITypeNode typeNode, List<IArrayConfigurationEntry> lstArrayConfiguration )
        {
            // Depth-first walk: a node that is not a basic node is searched through each child in
            // order, and a basic node has its value tested. Each match is recorded with the
            // complex input's index and the node's CRCIdNumber, so the same node can be located
            // again on every copy.
            IBasicTypeNode basic = (typeNode as IBasicTypeNode);
            if (null == basic)
            {
                // not a basic node has to have childs
                int iChildCount = typeNode.ChildCount;
                for (int i = 0; i < iChildCount; ++i)
                {
                    ITypeNode subNode = typeNode.GetChild (i);
                    CheckTypeNode ( editor, iIndexComplexInput, subNode, lstArrayConfiguration );
                }
            }
            else
            {
                // Values that are not strings become null and are skipped by
                // DetermineArrayInformation.
                ArrayInformation arrayInfo = DetermineArrayInformation (basic.Value as string, editor);
                if (null != arrayInfo)
                {
                    lstArrayConfiguration.Add (new ComplexInputArrayConfigurationEntry (arrayInfo, iIndexComplexInput, typeNode.CRCIdNumber ));
                }
            }
        }

        //<summary>
        // This function takes a visual element to check wheter it contains arrays
        //</summary>
        //<param name="elem"></param>
        //<returns>A list of all array variables</returns>
        private List<IArrayConfigurationEntry> AnalyzeArrayVariables (IEditor editor, IVisualElem elem)
        {
            // The assertion works only in debug builds; in other builds the cast below throws
            // InvalidCastException for an element that is not IVisualElem5.
            System.Diagnostics.Debug.Assert (elem is IVisualElem5, "elem is IVisualElem5");
            IVisualElem5 elem5 = (IVisualElem5)elem;

            // Entries are added in a fixed order: members first, then input action snippets, then
            // complex input nodes. That order matters because configuredArrays[0] is the reference
            // array for the dialog, the structure check and the index limits.
            List<IArrayConfigurationEntry> lstConfiguredArrays = new List<IArrayConfigurationEntry> ();

            // go through all variables
            for (int iIndex = 0; iIndex < elem5.MemberList.Count; ++iIndex)
            {
                // Member entries are identified by member Id so the same member can be found on
                // each copy.
                IVisualElemMember member = elem5.MemberList [ iIndex ];
                
                ArrayInformation arrayInfo = DetermineArrayInformation ( member.Value as string, editor);
                if (null != arrayInfo)
                {
                    lstConfiguredArrays.Add( new VisualElemMemberArrayConfigurationEntry (arrayInfo, member.Id) );
                }
            }

            // The input configuration is optional; without it only the member values are searched.
            IInputConfiguration conf = elem.InputConfiguration;
            if (null != conf)
            {
                IInputEvent[ ] events = conf.InputEvents;
                IComplexInput[ ] complexInputs = conf.ComplexInputs;

                if (null != events)
                {
                    for (int iEvent = 0; iEvent < events.Length; ++iEvent)
                    {
                        // Events without actions are skipped.
                        IInputAction[ ] actions = events [ iEvent ].Actions;
                        
                        if (null != actions)
                        {
                            for (int iActions = 0; iActions < actions.Length; ++iActions)
                            {
                                // Only IInputAction4 actions carry ST snippets; other action types
                                // are not searched. After the is-check the as-cast yields a
                                // non-null action.
                                if (actions[iActions] is IInputAction4)
                                {
                                    IInputAction4 action = actions [ iActions ] as IInputAction4;
                                    if (null != action)
                                    {
                                        foreach (IInputCodeSnippet snippet in action.STSnippets)
                                        {
                                            ArrayInformation arrayInfo = DetermineArrayInformation (snippet.Code, editor);
                                            if (null != arrayInfo)
                                            {
                                                // The entry keeps the event index, the action index
                                                // and the snippet tag, which together locate the
                                                // snippet on each copy.
                                                lstConfiguredArrays.Add (new InputArrayConfigurationEntry (arrayInfo, iEvent, iActions, snippet.Tag));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (null != complexInputs)
                {
                    // The complex input's position i is passed down so every node entry found
                    // under it knows which input it belongs to.
                    for (int i = 0; i < complexInputs.Length; ++i)
                    {
                        ITypeNodeTree typeNodes = complexInputs [ i ].DescriptionTree;
                        if (null != typeNodes)
                        {
                            ITypeNode[ ] nodes = typeNodes.TypeNodes;
                            if (null != nodes)
                            {
                                for (int iNodes = 0; iNodes < nodes.Length; ++iNodes)
                                {
                                    CheckTypeNode (editor, i, nodes [ iNodes ], lstConfiguredArrays);
                                }
                            }
                        }
                    }
                }
            }

            return lstConfiguredArrays;
        }

        #endregion
        
        /// <summary>
        /// Walks the requested grid and computes the array indices for each cell. Cell (1,1) is the
        /// original and is never copied. When bOnlySimulation is true no element is created and
        /// only the overflow flags are computed. Returns true when the array has one or two
        /// dimensions, otherwise false with both flags false.
        /// </summary>
        internal static bool DuplicateElement(MultiplierResult config, ArrayInformation arrayInformation, out bool bIndex1stDimOverflow, out bool bIndex2ndDimOverflow,
            bool bOnlySimulation, IVisualObject visu, VisualEditor editor, IVisualElem orgElement, List<IArrayConfigurationEntry> configuredArrays, IVisualElemList vel)
        {
            bIndex1stDimOverflow = false;
            bIndex2ndDimOverflow = false;
            bool retVal = false;

            int newIndex1stDim = config.StartIndex1stDim;
            int newIndex2ndDim = config.StartIndex2ndDim;
            // Sign of each grid step: a cell's position is its count times this sign. For FromLeft
            // and FromRight the vertical sign is 0, so every row lands at the same height; for
            // FromTop and FromBottom the columns do likewise. An arrangement not listed leaves
            // both signs 0, which puts all copies on the original's spot.
            int dirX = 0;
            int dirY = 0;
            switch (config.ElementArrangement)
            {
                case EElementArrangement.FromTopLeft:
                    dirX = 1;
                    dirY = 1;
                    break;
                case EElementArrangement.FromTopRight:
                    dirX = -1;
                    dirY = 1;
                    break;
                case EElementArrangement.FromBottomLeft:
                    dirX = 1;
                    dirY = -1;
                    break;
                case EElementArrangement.FromBottomRight:
                    dirX = -1;
                    dirY = -1;
                    break;
                case EElementArrangement.FromLeft:
                    dirX = 1;
                    dirY = 0;
                    break;
                case EElementArrangement.FromRight:
                    dirX = -1;
                    dirY = 0;
                    break;
                case EElementArrangement.FromTop:
                    dirX = 0;
                    dirY = 1;
                    break;
                case EElementArrangement.FromBottom:
                    dirX = 0;
                    dirY = -1;
                    break;
            }

            // Two-dimensional array: one loop advances the first index and the other the second.
            // An index grows only when another cell follows, and once it passes the array maximum
            // the flag ends that loop, so no copy ever receives an index above the maximum.
            if (arrayInformation.Is2Dim)
            {
                newIndex1stDim = config.StartIndex1stDim;
                bool bReachedMax1stDimImlp = false;
                bool bReachedMax2ndDimImlp = false;
                int posCountX = 1, posCountY = 1;
                switch (config.ElementOrientation)
                {
                    // Outer loop over columns advances the first index, inner loop over rows
                    // advances the second. With starts 0/0, increments 1 and a 2x2 grid, cell
                    // (1,2) gets [0,1], (2,1) gets [1,0] and (2,2) gets [1,1]. With start 1,
                    // increment 1, Max2ndDimension 3 and five rows, only indices 1 to 3 are used
                    // and bIndex2ndDimOverflow is set.
                    case EElementOrientation.LineByLine:
                        for (; posCountX <= config.CountElementsX && !bReachedMax1stDimImlp; ++posCountX)
                        {
                            // The second index restarts for each column and its overflow flag is
                            // cleared, so one short column does not stop the next.
                            newIndex2ndDim = config.StartIndex2ndDim;
                            bReachedMax2ndDimImlp = false;
                            for (posCountY = 1; posCountY <= config.CountElementsY && !bReachedMax2ndDimImlp; ++posCountY)
                            {
                                if (1 != posCountX || 1 != posCountY)
                                {
                                    if (!bOnlySimulation)
                                    {
                                        DuplicateElement(orgElement, visu, editor, config, configuredArrays, newIndex1stDim, newIndex2ndDim, posCountX * (dirX), posCountY * (dirY), dirX, dirY);
                                    }
                                }
                                if (posCountY < config.CountElementsY)
                                {
                                    newIndex2ndDim += config.Increment2ndDim;
                                    bReachedMax2ndDimImlp = newIndex2ndDim > arrayInformation.Max2ndDimension;
                                    if (bReachedMax2ndDimImlp)
                                    {
                                        bIndex2ndDimOverflow = true;
                                    }
                                }
                            }
                            if (posCountX < config.CountElementsX)
                            {
                                newIndex1stDim += config.Increment1stDim;
                                bReachedMax1stDimImlp = newIndex1stDim > arrayInformation.Max1stDimension;
                                if (bReachedMax1stDimImlp)
                                {
                                    bIndex1stDimOverflow = true;
                                }
                            }
                        }
                        break;
                    // Outer loop over rows advances the first index, inner loop over columns
                    // advances the second, which restarts on each row. Here the inner loop stops
                    // on the flag set when the second index passes Max2ndDimension, and the outer
                    // loop stops on the flag set when the first index passes Max1stDimension.
                    case EElementOrientation.ColumnByColumn:
                        for (; posCountY <= config.CountElementsY && !bReachedMax2ndDimImlp; ++posCountY)
                        {
                            newIndex2ndDim = config.StartIndex2ndDim;
                            bReachedMax1stDimImlp = false;
                            for (posCountX = 1; posCountX <= config.CountElementsX && !bReachedMax1stDimImlp; ++posCountX)
                            {
                                if (1 != posCountX || 1 != posCountY)
                                {
                                    if (!bOnlySimulation)
                                    {
                                        DuplicateElement(orgElement, visu, editor, config, configuredArrays, newIndex1stDim, newIndex2ndDim, posCountX * (dirX), posCountY * (dirY), dirX, dirY);
                                    }
                                }
                                if (posCountX < config.CountElementsX)
                                {
                                    newIndex2ndDim += config.Increment2ndDim;
                                    bReachedMax1stDimImlp = newIndex2ndDim > arrayInformation.Max2ndDimension;
                                    if (bReachedMax1stDimImlp)
                                    {
                                        bIndex2ndDimOverflow = true;
                                    }
                                }
                            }
                            if (posCountY < config.CountElementsY)
                            {
                                newIndex1stDim += config.Increment1stDim;
                                bReachedMax2ndDimImlp = newIndex1stDim > arrayInformation.Max1stDimension;
                                if (bReachedMax2ndDimImlp)
                                {
                                    bIndex1stDimOverflow = true;
                                }
                            }
                        }
                        break;
                }
                retVal = true;
            }
            else if (arrayInformation.Is1Dim)
            {
                // decrement to be in sync in the first loop
                newIndex1stDim = config.StartIndex1stDim - config.Increment1stDim;
                // The index is advanced before each cell, including the original's, so cells count
                // up from the start index. Example: start 2, increment 3, Max1stDimension 10, 2x2
                // grid: cells get 2 (the original), 5 and 8; the fourth reaches 11, sets the
                // overflow flag and is not created.
                bool bReachedMax = false;
                int posCountX = 0, posCountY = 0;
                switch (config.ElementOrientation)
                {
                    // Fills row by row: the inner loop runs along X, so with a 3x2 grid the first
                    // row takes the first three indices.
                    case EElementOrientation.LineByLine:
                        for (posCountY = 1; posCountY <= config.CountElementsY && !bReachedMax; ++posCountY)
                        {
                            for (posCountX = 1; posCountX <= config.CountElementsX && !bReachedMax; ++posCountX)
                            {
                                newIndex1stDim += config.Increment1stDim;
                                bReachedMax = newIndex1stDim > arrayInformation.Max1stDimension;
                                if (bReachedMax)
                                {
                                    bIndex1stDimOverflow = true;
                                }
                                if (1 != posCountX || 1 != posCountY)
                                {
                                    // A copy is made only while the index is within range. The
                                    // second index is passed as -1, so a $SECONDDIM$ placeholder
                                    // in the configuration would become "-1".
                                    if (!bOnlySimulation && !bReachedMax)
                                    {
                                        DuplicateElement(orgElement, visu, editor, config, configuredArrays, newIndex1stDim, -1, posCountX * (dirX), posCountY * (dirY), dirX, dirY);
                                    }
                                }
                            }
                        }
                        break;
                    case EElementOrientation.ColumnByColumn:
                        // Fills column by column: the inner loop runs along Y, so with a 3x2 grid
                        // the first column takes the first two indices.
                        for (posCountX = 1; posCountX <= config.CountElementsX && !bReachedMax; ++posCountX)
                        {
                            for (posCountY = 1; posCountY <= config.CountElementsY && !bReachedMax; ++posCountY)
                            {
                                newIndex1stDim += config.Increment1stDim;
                                bReachedMax = newIndex1stDim > arrayInformation.Max1stDimension;
                                if (bReachedMax)
                                {
                                    bIndex1stDimOverflow = true;
                                }
                                if (1 != posCountX || 1 != posCountY)
                                {
                                    if (!bOnlySimulation && !bReachedMax)
                                    {
                                        DuplicateElement(orgElement, visu, editor, config, configuredArrays, newIndex1stDim, -1, posCountX * (dirX), posCountY * (dirY), dirX, dirY);
                                    }
                                }
                            }
                        }
                        break;
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Finds the open visual editor, first inside a compound element list and then the compound
        /// editor in front, and returns silently if there is none. It then duplicates into the
        /// object obtained for modification, inside one compound undo action.
        /// </summary>
        private void ExecuteMultiplicationActions(IVisualElem orgElement, MultiplierResult config, List<IArrayConfigurationEntry> configuredArrays)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if(null == editor)
            {
                editor = null != VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront ? VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront.VisualEditor as VisualEditor : null;
            }
            if (null == editor)
                return;

			// The editor is saved before its object is fetched for modification; the same Save is
			// called again in the finally block once the copies exist.
			editor.Save(true);

            IMetaObject metaObject = editor.GetObjectToModify();
            bool bUpdateViews = false;

            IVisualObject visu = (IVisualObject)metaObject.Object;

            // The undo manager is optional. When present, all copies and the index update are
            // grouped into one compound action, and EndCompoundAction runs in finally so the group
            // is closed even if copying throws.
            IUndoManager undoMgr = editor.UndoManager;
            try
            {
                if (null != undoMgr)
                {
                    undoMgr.BeginCompoundAction ("MultiplierCommand");
                }

                // The first entry is the reference array whose dimensions and limits bound the
                // index walk for all entries.
                ArrayInformation arrayInformation = configuredArrays[0].ConfiguredArray;
                IVisualElemList list = editor.CurrentVisualElemList;
                bool bGridBottom = false;
                bool bGridRight = false;

                // Runs the real walk with simulation off; the returned flag is true when the
                // reference array had one or two dimensions and decides whether views are
                // refreshed.
                bUpdateViews = DuplicateElement(config, arrayInformation, out bGridRight, out bGridBottom, false, visu, editor, orgElement, configuredArrays, list);
                // notify listeners, because the selection may have changed due to multiplication
                // if only one element is selected update index configuration
                if (bUpdateViews)
                {
                    // When exactly one element is still selected, an
                    // UpdateArrayConfigurationAction is built for it with the start indices. Redo
                    // applies it at once, and AddAction records it so it is undone together with
                    // the copies.
                    if (1 == list.SelectedElements.Length)
                    {
                        IUndoableAction ludAction = new UpdateArrayConfigurationAction (editor, list.SelectedElements [ 0 ], configuredArrays, config.StartIndex1stDim, config.StartIndex2ndDim);
                        ludAction.Redo ();
                        if (null != undoMgr)
                        {
                            undoMgr.AddAction (ludAction);
                        }
                    }
                }
            }
            finally
            {
                if (null != undoMgr)
                {
                    undoMgr.EndCompoundAction ();
                }

                // Saves with the result flag, and repaints the editor only when elements were
                // actually produced.
                editor.Save (bUpdateViews);
                if (bUpdateViews)
                {
                    editor.UpdateAndInvalidate();
                }
            }
        }

        //<summary>
        //[IStandardCommand.IsVisible]
        //</summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility follows the shared rule for visual editor commands, including the
            // context-menu case.
            return VisualCommandHelper.IsVisualEditorCommandVisible (bContextMenu);
        }
        
        //<summary>
        //[IStandardCommand.LargeIcon]
        //</summary>
        public System.Drawing.Icon LargeIcon
        {
            // The large icon reuses the small one.
            get { return this.SmallIcon; }
        }

        public string Name
        {
            get { return Strings.MultiplyCommand_Name; }
        }
        
        public void RemovedFromUI ()
        {
            // nothing to do
        }
        
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // The icon is looked up through the resource manager on every access, using this
                // type's assembly and the embedded resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon (this.GetType (), "PELTELOR.ElreVia.VisualEditor.Resources.MultiplyElementSmall.ico");
            }
        }

        public string ToolTipText
        {
            // The tooltip shows the same text as the command description.
            get { return Description; }
        }

        #endregion

        /// <summary>
        /// Get selected visu element
        /// </summary>
        /// <param name="editor"></param>
        /// <returns></returns>
        private IVisualElem GetSelectedElement ( ICompoundVisualEditor editor)
        {
            // Reads the selection from the element list of the object obtained for reading. The
            // assertion is debug-only; with no selected element, index 0 throws
            // IndexOutOfRangeException.
            ElreVia.VisualObject.IVisualObject visuObj = ( ElreVia.VisualObject.IVisualObject )((IEditor)editor).GetObjectToRead().Object;

            Debug.Assert (visuObj.VisualElemList.SelectedElements.Length == 1, "Unexpected selection of visu elements");

            return visuObj.VisualElemList.SelectedElements[ 0 ];
        }

        /// <summary>
        /// Modify the visu element by replacing $FIRSTDIM$/$SECONDDIM$ with the given index
        /// and saving it to the list of modified arrays
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="iIndex1stDim"></param>
        /// <param name="iIndex2ndDim"></param>
        private static void ModifyVisualElem(IVisualElem elem, List<IArrayConfigurationEntry> configuredArrays, int iIndex1stDim, int iIndex2ndDim)
        {
            // For each entry, reads that entry's value from the copy, replaces both placeholders
            // with the decimal form of the indices and writes it back; empty values are left
            // alone. Example: "arr[$FIRSTDIM$,$SECONDDIM$].x" with 3 and 4 becomes "arr[3,4].x".
            // The cast throws for an element that is not IVisualElem5.
            IVisualElem5 visuElem5 = (IVisualElem5)elem;
            for( int i = 0 ; i < configuredArrays.Count ; i++ )
            {
                string stConfigurationEntry = configuredArrays[i].GetConfigurationEntry(visuElem5);
                if (!string.IsNullOrEmpty(stConfigurationEntry))
                {
                    stConfigurationEntry = stConfigurationEntry.Replace(FIRSTDIM_PLACEHOLDER, iIndex1stDim.ToString() );
                    stConfigurationEntry = stConfigurationEntry.Replace(SECONDDIM_PLACEHOLDER, iIndex2ndDim.ToString() );
                    configuredArrays[i].SetConfigurationEntry(visuElem5, stConfigurationEntry);
                }
            }
        }

        /// <summary>
        /// Duplicates the template visual element and modify the array indices and the position.
        /// </summary>
        /// <param name="templateElement">Visual element used as template</param>
        /// <param name="visu">Visu object</param>
        /// <param name="visualEditor">Visual editor</param>
        /// <param name="config">Configuration dialog</param>
        /// <param name="configuredArrays">Array configuration</param>
        /// <param name="iIndex1stDim">New array index 1st dimension</param>
        /// <param name="iIndex2ndDim">New array index 2nd dimension</param>
        /// <param name="iPosX">New visu element position x-index</param>
        /// <param name="iPosY">New visu element position y-index</param>
        /// <param name="iDirectionX">Direction of increment in x</param>
        /// <param name="iDirectionY">Direction of increment in y</param>
        private static void DuplicateElement(IVisualElem templateElement, IVisualObject visu, VisualEditor visualEditor, MultiplierResult config, 
            List<IArrayConfigurationEntry> configuredArrays, int iIndex1stDim, int iIndex2ndDim, int iPosX, int iPosY, int iDirectionX, int iDirectionY)
        {
            // create new element and set the position accordingly
            IVisualElemCreator creator = APEnvironment.CreateVisualElemCreatorFactory().CreateInstance(templateElement);
            // A fresh creator is built from the template for each copy, so every copy starts from
            // the template's own position and settings. Without a position accessor no element is
            // created at all.
            IVisualElemPositionAccessor posAccessor = VisualElemPositionAccessorFactory.CreateInstance(creator);
            if (null != posAccessor)
            {
                Rectangle origRect = posAccessor.SurroundingRectangle;
                Point center = posAccessor.Center;

                // A negative width or height is normalised so X and Y name the top-left corner:
                // X=100 with width -40 becomes X=60 with width 40. The step size below then uses
                // the positive size.
                if (0 > origRect.Width)
                {
                    origRect.X += origRect.Width;
                    origRect.Width = Math.Abs (origRect.Width);
                }
                if (0 > origRect.Height)
                {
                    origRect.Y += origRect.Height;
                    origRect.Height = Math.Abs (origRect.Height);
                }
                int iWidth = origRect.Width;
                int iHeight = origRect.Height;

                // The incoming position is count times direction; subtracting the direction gives
                // (count-1) times direction, so the first cell is zero steps away. Example:
                // FromRight, third column: -3 minus -1 gives -2; with width 40 and
                // HorizontalOffset 10 the copy moves 100 pixels left.
                iPosX -= iDirectionX;
                iPosY -= iDirectionY;

                // Rectangle and Point are value types, so the local copies are shifted by the same
                // amount and then written back through the accessor's setters.
                origRect.Offset (iPosX * (iWidth + config.HorizontalOffset), iPosY * (iHeight + config.VerticalOffset) );
                center.Offset (iPosX * (iWidth + config.HorizontalOffset), iPosY * (iHeight + config.VerticalOffset));
                posAccessor.SurroundingRectangle = origRect;
                posAccessor.Center = center;
                // Only creators implementing IVisualElemCreator3 receive an editor context
                // carrying the editor's project handle and object Guid.
                IVisualElemCreator3 elementCreator3 = creator as IVisualElemCreator3;
                if (null != elementCreator3)
                {
                    elementCreator3.EditorContext =  new MultiplierEditorContext(visualEditor.ProjectHandle, visualEditor.ObjectGuid);
                }
                // The casts to IVisualElem6 and IVisualObject3 throw if either is missing. The new
                // element takes its Id from the visual object's UniqueId and gets a new
                // Identification Guid, so copies do not share the template's.
                IVisualElem newElement = creator.CreateVisualElement(visu.UniqueIdentifier);
                ((IVisualElem6)newElement).Id = ((ElreVia.VisualObject.IVisualObject3)visu).UniqueId;
                // make identification unique
                newElement.Identification = System.Guid.NewGuid ();

                // now set array index correctly
                ModifyVisualElem( newElement, configuredArrays, iIndex1stDim, iIndex2ndDim);
                // The element is added with its array indices already replaced, so each copy
                // enters the editor bound to its own index.
                visualEditor.AddVisualElement((IVisualElementCreator)null, newElement, false, false);

            }
        }
    }

    /// <summary>
    /// Class to hold the result of the array multiplication dialog
    /// </summary>
    internal sealed class MultiplierResult
    {
        /// <summary>
        /// Plain holder for the dialog's settings: grid counts, pixel gaps, arrangement,
        /// orientation, start indices and increments for both dimensions, and grid limits. The
        /// multiplication code only reads it.
        /// </summary>
        private int _iCountElementsX;
        private int _iCountElementsY;
        private int _iHorizontalOffset;
        private int _iVerticalOffset;
        private EElementArrangement _eElementArrangement;
        private EElementOrientation _eElementOrientation;

        private int _iStartIndex1stDim;
        private int _iIncrement1stDim;
        private int _iStartIndex2ndDim;
        private int _iIncrement2ndDim;

        // Available grid space
        private int _iMaxCountHorizontalElements;    // width
        private int _iMaxCountVerticalElements; // height

        /// <summary>
        /// Count of elements in x direction
        /// </summary>
        internal int CountElementsX
        {
            get { return _iCountElementsX; }
            set { _iCountElementsX = value; }
        }

        /// <summary>
        /// Count of elements in y direction
        /// </summary>
        internal int CountElementsY
        {
            get { return _iCountElementsY; }
            set { _iCountElementsY = value; }
        }

        /// <summary>
        /// Start index of the (first) array
        /// </summary>
        internal int StartIndex1stDim
        {
            get { return _iStartIndex1stDim; }
            set { _iStartIndex1stDim = value; }
        }

        /// <summary>
        /// Increment of the (first) array
        /// </summary>
        internal int Increment1stDim
        {
            get { return _iIncrement1stDim; }
            set { _iIncrement1stDim = value; }
        }

        /// <summary>
        /// Start index of the second dimension of the (first) array
        /// </summary>
        internal int StartIndex2ndDim
        {
            get { return _iStartIndex2ndDim; }
            set { _iStartIndex2ndDim = value; }
        }

        /// <summary>
        /// Increment of the second dimension of the (first) array
        /// </summary>
        internal int Increment2ndDim
        {
            get { return _iIncrement2ndDim; }
            set { _iIncrement2ndDim = value; }
        }

        /// <summary>
        /// Offset in horizontal direction
        /// </summary>
        internal int HorizontalOffset
        {
            get { return _iHorizontalOffset; }
            set { _iHorizontalOffset = value; }
        }

        /// <summary>
        /// Offset in vertical direction
        /// </summary>
        internal int VerticalOffset
        {
            get { return _iVerticalOffset; }
            set { _iVerticalOffset = value; }
        }

        /// <summary>
        /// Element arrangement
        /// </summary>
        internal EElementArrangement ElementArrangement
        {
            get { return _eElementArrangement; }
            set { _eElementArrangement = value; }
        }

        /// <summary>
        /// Element orientation
        /// </summary>
        internal EElementOrientation ElementOrientation
        {
            get { return _eElementOrientation; }
            set { _eElementOrientation = value; }
        }

        /// <summary>
        /// Maximum grid size in x-direction
        /// </summary>
        internal int MaxCountHorizontalElements
        {
            get { return _iMaxCountHorizontalElements; }
            set { _iMaxCountHorizontalElements = value; }
        }

        /// <summary>
        /// Maximum grid size in y-direction
        /// </summary>
        internal int MaxCountVerticalElements
        {
            get { return _iMaxCountVerticalElements; }
            set { _iMaxCountVerticalElements = value; }
        }

        /// <summary>
        /// Update from other source
        /// </summary>
        internal void Update(MultiplierResult source)
        {
            // Every field is copied one by one; all are ints or enums, so source and target stay
            // independent after the call.
            _iCountElementsX = source._iCountElementsX;
            _iCountElementsY = source._iCountElementsY;
            _iHorizontalOffset = source._iHorizontalOffset;
            _iVerticalOffset = source._iVerticalOffset;
            _eElementArrangement = source._eElementArrangement;
            _eElementOrientation = source._eElementOrientation;
            _iStartIndex1stDim = source._iStartIndex1stDim;
            _iIncrement1stDim = source._iIncrement1stDim;
            _iStartIndex2ndDim = source._iStartIndex2ndDim;
            _iIncrement2ndDim = source._iIncrement2ndDim;
            _iMaxCountHorizontalElements = source._iMaxCountHorizontalElements;
            _iMaxCountVerticalElements = source._iMaxCountVerticalElements;
        }

        /// <summary>
        /// True only for a single column with more than one row; a 1x1 grid makes this and the two
        /// properties below all false.
        /// </summary>
        internal bool IsLayoutOnlyColumn
        {
            get
            {
                return 1 == _iCountElementsX && 1 < _iCountElementsY;
            }
        }

        /// <summary>
        /// True only for a single row with more than one column, for example a 4x1 grid.
        /// </summary>
        internal bool IsLayoutOnlyRow
        {
            get
            {
                return 1 < _iCountElementsX && 1 == _iCountElementsY;
            }
        }

        /// <summary>
        /// True when both directions hold more than one element, for example a 3x2 grid; exactly
        /// one of the three layout properties is true for any grid larger than 1x1.
        /// </summary>
        internal bool IsLayoutTabular
        {
            get
            {
                return 1 < _iCountElementsX && 1 < _iCountElementsY;
            }
        }
    }
}
