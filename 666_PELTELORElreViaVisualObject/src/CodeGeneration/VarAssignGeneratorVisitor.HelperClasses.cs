/*
 * Nested helpers for VarAssignGeneratorVisitor that build language-model statements assigning
 * frame interface variables and track traversal state. FrameInterfaceAssignmentCaseGenerator
 * collects statements per visu reference key through AddCaseStatement, then
 * GenerateCodeIfNecessary emits one of four results: nothing, the single key's statements, a case
 * statement over an index variable, or a bare GetVisuStartEndIndex call.
 * SelectableStructuredTypeNodeStack mirrors the nesting of structured type nodes and reports
 * whether any enclosing selectable node is unselected. AssignFunctionHelper records whether code
 * targets the init or the update method, with a stack of update regions that changes its Init and
 * Update answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
    {
        /// <summary>
        /// This class generates assignments for all the visu references of a single frame
        /// it generates a case statement that switches on the currently active visu reference
        /// ; the class ultimately generates variable assignments for all the variables of all
        /// the visu refs of the frame
        /// </summary>
        private class FrameInterfaceAssignmentCaseGenerator
        {
            CodeGenContext _context;
            IExpression _instance;
            IExpression[] _frameVisuIndexes;
            IExpression _clientData;
            /// <summary>
            /// First-seen order of the distinct keys; a key's position here becomes its case label
            /// in GenerateCaseStatement.
            /// </summary>
            List<string> _visuRefs = new List<string>();
            /// <summary>
            /// Keys compare ignoring case, so "Ref" and "ref" share one list; each list keeps
            /// statements in the order they were added.
            /// </summary>
            Dictionary<string, List<IStatement>> _visuRefExpressions = new Dictionary<string, List<IStatement>>(StringComparer.OrdinalIgnoreCase);

            public FrameInterfaceAssignmentCaseGenerator(CodeGenContext context,
                                                                IExpression instance,
                                                                IExpression[] frameIndexes,
                                                                IExpression clientData)
            {
                _context = context;
                _instance = instance;
                // GenerateCaseStatement reads element 0 as the case selector and loop variable,
                // and elements 1 and 2 as start and end index in the newer path, so three elements
                // are needed there and at least one in the older path.
                _frameVisuIndexes = frameIndexes;
                _clientData = clientData;
            }

            private ILanguageModelBuilder3 LMBuilder
            {
                get { return LMHelp.Builder; }
            }

            private LanguageModelHelper LMHelp
            {
                get { return _context.LMHelp; }
            }

            /// <summary>
            /// The first statement for a key creates its list and records the key in _visuRefs;
            /// later ones only append. Example: adding keys "A", "b", "a" gives _visuRefs ["A",
            /// "b"] with two statements under "A".
            /// </summary>
            public void AddCaseStatement(string instInfo, IStatement stmt)
            {
                List<IStatement> ref_exp_list;
                if(_visuRefExpressions.TryGetValue(instInfo, out ref_exp_list) == false)
                {
                    ref_exp_list = new List<IStatement>();
                    ref_exp_list.Add(stmt);
                    _visuRefExpressions[instInfo] = ref_exp_list;
                    _visuRefs.Add(instInfo);
                }
                else
                    ref_exp_list.Add(stmt);
            }

            /// <summary>
            /// determines whether the generate code is a simple assignment or a case statement
            /// </summary>
            private bool UseSimpleAssignment
            {
                get
                {                    
                    // True when exactly one distinct key was added, whatever the number of
                    // statements under it.
                    return _visuRefs.Count == 1;
                }
            }

            /// <summary>
            /// determines whether there are any relevant case blocks i.e. empty statements
            /// that are not relevant to generate code for
            /// this can happen for example for newly added structs into the interface, where the struct
            /// is not set yet, and there is 2 or more visu refs
            /// </summary>
            private bool UseNoArgumentAssignments
            {
                get
                {                    
                    // Flattens every key's list and is true only if all collected statements are
                    // IEmptyStatement.
                    return _visuRefExpressions.Values.SelectMany(refs => refs).All(exp => exp is IEmptyStatement);
                }
            }

            /// <summary>
            /// Returns the statements of the first key found in the dictionary; since
            /// AddCaseStatement adds a key to _visuRefs only together with its list, null is
            /// reached only when _visuRefs is empty.
            /// </summary>
            private ISequenceStatement2 GenerateSimpleAssignment()
            {                
                foreach (string visuInfo in _visuRefs)
                {
                    List<IStatement> stmts;
                    if (_visuRefExpressions.TryGetValue(visuInfo, out stmts))
                        return LMHelp.CreateSequenceStatement(stmts.ToArray());
                }

                return null;
            }

            private ISequenceStatement2 GenerateCaseStatement()
            {
                //iterate over all visuinfos
                List<ICase> cases = new List<ICase>();

                // Counts only keys that have a list, so labels run 0, 1, 2 in _visuRefs order.
                // Example: keys ["A", "B"] give case 0 with A's statements and case 1 with B's.
                int i = 0;
                foreach (string visuInfo in _visuRefs)
                {
                    ISequenceStatement2 sequenceStmt = null;
                    List<IStatement> stmts;
                    if(_visuRefExpressions.TryGetValue(visuInfo, out stmts))
                    {
                        //create sequence expression
                        sequenceStmt = LMHelp.CreateSequenceStatement(stmts.ToArray());

                        //create case label expression
                        List<IExpression> caseLabelExpressions = new List<IExpression>();
                        caseLabelExpressions.Add(LMBuilder.CreateLiteralExpression(null, (long)i));
                        ICaseLabelStatement caseLabelExpr = LMBuilder.CreateCaseLabelStatement(null, caseLabelExpressions);

                        //create case and add is to list
                        ICase currentCase = LMBuilder.CreateCase(caseLabelExpr, sequenceStmt);
                        cases.Add(currentCase);
                        i++;
                    }
                }

                //create case statement
                ICaseStatement caseStmt = LMBuilder.CreateCaseStatement(null, LMHelp.Duplicate(_frameVisuIndexes[0]), cases, null);

                if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 14, 0))
                {
                    // GetVisuStartEndIndex(i)
                    IStatement call = GenerateCallGetVisuStartEndIndex();

                    // for iStart := iStartIndex to iEndIndex
                    IAssignmentExpression forInit = LMBuilder.CreateAssignmentExpression(null, LMHelp.Duplicate(_frameVisuIndexes[0]), LMHelp.Duplicate(_frameVisuIndexes[1]));
                    // Loops _frameVisuIndexes[0] from _frameVisuIndexes[1] to _frameVisuIndexes[2]
                    // in steps of 1, so the case body runs once per index and picks that index's
                    // visu reference assignments each time; the range values come from the call
                    // emitted just before it.
                    IForStatement forloop = (IForStatement)LMBuilder.CreateForStatement(null, forInit, LMHelp.Duplicate(_frameVisuIndexes[2]), LMBuilder.CreateLiteralExpression(null, 1L), caseStmt);

                    // The call must come first in the sequence so the start and end index
                    // variables hold values before the loop reads them.
                    return LMHelp.CreateSequenceStatement(call, forloop);
                }
                else
                {
                    // iVisuIndex := GetVisuIndex(i)
                    IExpression call = LMHelp.CreateMethodCallExpression(LMHelp.Duplicate(_instance), "GetVisuIndex", LMHelp.Duplicate(_clientData));
                    // Older path: one index is fetched per call with the client data as argument,
                    // and the case statement then runs once for it.
                    IStatement assign = LMBuilder.CreateAssignmentStatement(null, LMHelp.Duplicate(_frameVisuIndexes[0]), call);

                    return LMHelp.CreateSequenceStatement(assign, caseStmt);
                }
             }

             private IStatement GenerateCallGetVisuStartEndIndex()
             {
                 // Binds the callee's iStartIndex output to _frameVisuIndexes[1] and its iEndIndex
                 // output to _frameVisuIndexes[2]; each use of an index expression goes through
                 // Duplicate rather than reusing the same instance.
                 IAssignmentExpression[] outputs = new IAssignmentExpression[2];
                 outputs[0] = LMBuilder.CreateAssignmentExpression(null, LMBuilder.CreateVariableExpression(null, "iStartIndex"), LMHelp.Duplicate(_frameVisuIndexes[1]));
                 outputs[1] = LMBuilder.CreateAssignmentExpression(null, LMBuilder.CreateVariableExpression(null, "iEndIndex"), LMHelp.Duplicate(_frameVisuIndexes[2]));

                 return LMHelp.CreateMethodCallStatement(LMHelp.Duplicate(_instance), "GetVisuStartEndIndex", new IExpression[] { LMHelp.Duplicate(_clientData) }, outputs);
             }

             /// <summary>
             /// Used when every collected statement is empty in the update method: only the index
             /// range is fetched, with no loop or case emitted.
             /// </summary>
             private ISequenceStatement2 GenerateCallGetVisuStartEndIndexOnly()
             {
                 return LMHelp.CreateSequenceStatement(GenerateCallGetVisuStartEndIndex());
             }

             /// <summary>
             /// Generates code if possible, null otherwise
             /// </summary>
        internal ISequenceStatement2 GenerateCodeIfNecessary(AssignFunctionHelper assignLocation)
        {
            // Only a Debug.Assert guards this; in release builds a null argument fails later at
            // assignLocation.UpdateMethod.
            Debug.Assert(assignLocation != null, "assignLocation != null");

            // No AddCaseStatement call was made, so there is nothing to generate.
            if (!_visuRefs.Any())
                return null;

            if (UseSimpleAssignment)
                return GenerateSimpleAssignment();

            // Reached only with two or more keys whose statements are all empty; the init method
            // gets no code, the update method still gets the index range call.
            if (UseNoArgumentAssignments)
            {
                if (assignLocation.UpdateMethod)
                    return GenerateCallGetVisuStartEndIndexOnly();

                return null;
            }

            return GenerateCaseStatement();
        }
    }

        /// <summary>
        /// Interface to represent a structured type node selected or not selected
        /// </summary>
        private interface ISelectableStructuredTypeNode
        {
            /// <summary>
            /// A node with Selectable false never makes WithinSelectableStructuredTypeNode false,
            /// whatever Selected returns.
            /// </summary>
            bool Selectable { get; }
            bool Selected { get; }
            string CompletePath { get; }
        }

        /// <summary>
        /// Class to represent a structured type node selected or not selected
        /// </summary>
        private class SelectableStructuredTypeNode : ISelectableStructuredTypeNode
        {
            /// <summary>
            /// Only the selection flag and the node's CompletePath are kept; the node object itself
            /// is not stored.
            /// </summary>
            bool _bSelected = false;
            string _stCompletePath;

            internal SelectableStructuredTypeNode(IStructuredTypeNode structuredTypeNode, bool bSelected)
            {
                _bSelected = bSelected;
                _stCompletePath = structuredTypeNode.CompletePath;
            }

            #region ISelectableStructuredTypeNode Members

            public bool Selectable
            {
                get { return true; }
            }

            public bool Selected
            {
                get { return _bSelected; }
            }

            public string CompletePath
            {
                get { return _stCompletePath; }
            }

            #endregion
        }

        /// <summary>
        /// Class to represent a not selectable structured type node
        /// </summary>
        private class NormalStructuredTypeNode : ISelectableStructuredTypeNode
        {
            string _stCompletePath;

            internal NormalStructuredTypeNode(IStructuredTypeNode structuredTypeNode)
            {
                _stCompletePath = structuredTypeNode.CompletePath;
            }

            #region ISelectableStructuredTypeNode Members

            public bool Selectable
            {
                get { return false; }
            }

            /// <summary>
            /// Reports selected so a plain structured node never counts as an unselected ancestor.
            /// </summary>
            public bool Selected
            {
                get { return true; }
            }

            public string CompletePath
            {
                get { return _stCompletePath; }
            }

            #endregion
        }

        /// <summary>
        /// Class to store the current selectable- and selected information 
        /// </summary>
        private class SelectableStructuredTypeNodeStack
        {
            bool _bElementHasSelectableStructuredTypeNodes = false;
            Stack<ISelectableStructuredTypeNode> _selectedStack;

            /// <summary>
            /// Contructor, bElementHasSelectableStructuredTypeNodes will define besides the constructor
            /// whether this object stores any information or does nothing
            /// </summary>
            internal SelectableStructuredTypeNodeStack(bool bElementHasSelectableStructuredTypeNodes)
            {
                // When false, _selectedStack stays null and every push, pop and query below skips
                // it, so the query answers true.
                _bElementHasSelectableStructuredTypeNodes = bElementHasSelectableStructuredTypeNodes;
                if (bElementHasSelectableStructuredTypeNodes)
                    _selectedStack = new Stack<ISelectableStructuredTypeNode>();
            }

            /// <summary>
            /// Push a selectable structured type node on this stack which has a selected information with it
            /// </summary>
            internal void PushSelectableAndSelectedStructuredTypeNode(IStructuredTypeNode structuredTypeNode, bool bSelected)
            {
                // Each push must be matched by one Pop when leaving the node, otherwise later
                // queries see stale ancestors.
                if (_bElementHasSelectableStructuredTypeNodes)
                    _selectedStack.Push(new SelectableStructuredTypeNode(structuredTypeNode, bSelected));
            }

            /// <summary>
            /// Push a not selectable structured type node on this stack
            /// </summary>
            internal void PushNormalStructuredTypeNode(IStructuredTypeNode structuredTypeNode)
            {
                if (_bElementHasSelectableStructuredTypeNodes)
                    _selectedStack.Push(new NormalStructuredTypeNode(structuredTypeNode));
            }

            /// <summary>
            /// Remove the last pushed TypeNode
            /// </summary>
            internal void Pop()
            {
                // Stack.Pop throws InvalidOperationException on an empty stack, so an unmatched
                // Pop fails only when tracking is enabled.
                if (_bElementHasSelectableStructuredTypeNodes)
                    _selectedStack.Pop();
            }

            internal bool WithinSelectableStructuredTypeNode
            {
                get
                {
                    // Defaults to true, which is the answer when tracking is off or the stack is
                    // empty.
                    bool bWithinSelectableStructuredTypeNode = true;
                    if (_bElementHasSelectableStructuredTypeNodes)
                    {
                        bool bFoundNotSelectedStructuredTypeNode = false;

                        // ToArray lists nodes from the most recently pushed to the oldest, so the
                        // innermost nodes are checked first.
                        ISelectableStructuredTypeNode[] selectableTypeNode = _selectedStack.ToArray();
                        if (selectableTypeNode != null)
                        {
                            int i = 0;
                            while (!bFoundNotSelectedStructuredTypeNode && i < selectableTypeNode.Length)
                            {
                                // Stops at the first node that is selectable but not selected.
                                // Example: a stack holding a NormalStructuredTypeNode over an
                                // unselected SelectableStructuredTypeNode yields false.
                                bFoundNotSelectedStructuredTypeNode = selectableTypeNode[i].Selectable && !selectableTypeNode[i].Selected;
                                if (!bFoundNotSelectedStructuredTypeNode) i++;
                            }
                            bWithinSelectableStructuredTypeNode = !bFoundNotSelectedStructuredTypeNode;
                        }
                    }
                    return bWithinSelectableStructuredTypeNode;
                }
            }
        }

        /// <summary>
        /// Combines a fixed init-or-update flag chosen at construction with a stack of UPDATE
        /// markers pushed while generating update code.
        /// </summary>
        private class AssignFunctionHelper
        {
            enum AssignLocation
            {
                UPDATE
            }

            private Stack _LocationStack = new Stack();
            private bool _bInit;

            public AssignFunctionHelper(bool bInit)
            {
                _bInit = bInit;
            }

            public void PushUpdate()
            {
                _LocationStack.Push(AssignLocation.UPDATE);
            }

            public void PopUpdate()
            {
                // The check that the top is UPDATE runs only in debug builds; in release any top
                // element is popped, and an empty stack throws.
                Debug.Assert(_LocationStack.Count > 0 && (AssignLocation)_LocationStack.Peek() == AssignLocation.UPDATE, "Invalid call to this method, check the caller");
                _LocationStack.Pop();
            }

            public bool Init
            {
                get
                {
                    // True only for an init helper with no UPDATE pushed; pushing an update makes
                    // it false until the matching pop.
                    return _LocationStack.Count == 0 && _bInit;
                }
            }

            public bool Update
            {
                get
                {
                    // Example: with bInit false, after PushUpdate this is true and after PopUpdate
                    // false again; an init helper always answers false.
                    return !_bInit && _LocationStack.Count > 0 && (AssignLocation)_LocationStack.Peek() == AssignLocation.UPDATE;
                }
            }

            public bool InitMethod
            {
                get
                {
                    // Unlike Init and Update, InitMethod and UpdateMethod ignore the stack and
                    // depend only on the constructor argument.
                    return _bInit;
                }
            }

            public bool UpdateMethod
            {
                get
                {
                    return !_bInit;
                }
            }
        }
    }
}
