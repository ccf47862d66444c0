using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Helps to generate maximal elements count.
    /// </summary>
    internal class FramesMaximalElementCounterHelp
    {
        #region Fields

        /// <summary>
        /// The variable name
        /// </summary>
        private string _varName;

        /// <summary>
        /// The language model helper
        /// </summary>
        private LanguageModelHelper _lmHelp;

        /// <summary>
        /// The visu function block
        /// </summary>
        private FunctionBlock _visuFb;

        /// <summary>
        /// The calculated frames
        /// </summary>
        private Dictionary<IVisualElem, int> _dictCalculatedFrames = new Dictionary<IVisualElem, int>();

        /// <summary>
        /// Name of local variable for loop index
        /// </summary>
        private const string LOOP_VAR_FRAMES = "_visu_localloop_frame_index";
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="FramesMaximalElementCounterHelp" /> class.
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="lmHelp">The language model helper.</param>
        /// <param name="visuFb">The visu function block.</param>
        /// <exception cref="System.ArgumentNullException">varName</exception>
        internal FramesMaximalElementCounterHelp(string varName, LanguageModelHelper lmHelp, FunctionBlock visuFb)
        {
            if (varName == null)
            {
                throw new System.ArgumentNullException("varName");
            }
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");
            System.Diagnostics.Debug.Assert(visuFb != null, "visuFb != null");

            _varName = varName;
            _lmHelp = lmHelp;
            _visuFb = visuFb;
        }

        /// <summary>
        /// Adds the element to helper which method can use it.
        /// </summary>
        /// <param name="elem">The elem.</param>
        internal void AddElement(IVisualElem elem)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");
            if (elem.IsFrame)
            {
                // The value is the insertion order, so the frames get the dense indices 0..Count-1
                // that GetInitializationCode and GetMaxElementCount rely on. Adding the same
                // element twice throws ArgumentException.
                _dictCalculatedFrames.Add(elem, _dictCalculatedFrames.Count);
            }
        }

        /// <summary>
        /// Gets the initialization code.
        /// </summary>
        /// <param name="idents">The idents.</param>
        /// <returns>A sequence statement with initialization code for all frames</returns>
        public IStatement GetInitializationCode(ILibraryIdentifiers idents, ElementInstanceNameHelper instanceNames)
        {
            System.Diagnostics.Debug.Assert(idents != null, "idents != null");
            System.Diagnostics.Debug.Assert(instanceNames != null, "instanceNames != null");

            ISequenceStatement2 sequence = _lmHelp.CreateSequenceStatement();
            if (!Utilities.GenerateOverlayVisu)
            {
                // Inverts the map so the frames can be visited in index order; the indices are
                // dense, so dictTemp[i] exists for every i below Count.
                Dictionary<int, IVisualElem> dictTemp = new Dictionary<int, IVisualElem>();
                foreach (KeyValuePair<IVisualElem, int> p in _dictCalculatedFrames)
                {
                    dictTemp.Add(p.Value, p.Key);
                }
                List<string> listVisuFbFrame = new List<string>();
                List<string> listVisuFbTabControl = new List<string>();

                bool bUseTabControls = false;
                bool bUseOptimization = false;

                for (int i = 0; i < _dictCalculatedFrames.Count; i++)
                {
                    IExpression expName = instanceNames.GetArrayInstanceNameExpr(dictTemp[i].InstanceName);

                    // Only names with these two prefixes count toward choosing the loop form; any
                    // other name blocks it, since the chosen list must cover every frame.
                    if (expName.ToString().StartsWith("_visufbframe"))
                    {
                        listVisuFbFrame.Add(expName.ToString());
                    }
                    else if (expName.ToString().StartsWith("_visufbtabcontrol"))
                    {
                        listVisuFbTabControl.Add(expName.ToString());
                    }
                }
                // A loop is only emitted when all frames share one array prefix and there are at
                // least two, e.g. three _visufbframe names and no tab controls; a mix of both
                // kinds falls back to one statement per frame.
                if (listVisuFbFrame.Count > 1 && listVisuFbTabControl.Count == 0 && listVisuFbFrame.Count == _dictCalculatedFrames.Count)
                {
                    //we can use optimization and use _visufbframe for index
                    bUseOptimization = true;
                }
                else if (listVisuFbTabControl.Count > 1 && listVisuFbFrame.Count == 0 && listVisuFbTabControl.Count == _dictCalculatedFrames.Count)
                {
                    //we can use optimization and use _visufbtabcontrol for index
                    bUseTabControls = true;
                    bUseOptimization = true;
                }
                // With overlay generation nothing is emitted and the returned sequence stays
                // empty.
                GenerateGetMaximalElements(idents, instanceNames, sequence, dictTemp, bUseTabControls, bUseOptimization);
            }

            return sequence;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Generates the get maximal elements.
        /// </summary>
        /// <param name="idents">The idents.</param>
        /// <param name="instanceNames">The instance names.</param>
        /// <param name="result">The result.</param>
        /// <param name="dictTemp">The dictionary with calculated frames (index to element).</param>
        /// <param name="bUseTabControls">if set to <c>true</c> [using tab controls].</param>
        /// <param name="bUseOptimization">if set to <c>true</c> [using a loop instead of multiple commands].</param>
        private void GenerateGetMaximalElements(ILibraryIdentifiers idents, ElementInstanceNameHelper instanceNames, ISequenceStatement2 result, Dictionary<int, IVisualElem> dictTemp, bool bUseTabControls, bool bUseOptimization)
        {          
            // One statement per frame writes _varName[i]; with zero frames nothing is added.
            if (_dictCalculatedFrames.Count <= 1 || !bUseOptimization)
            {
                for (int i = 0; i < _dictCalculatedFrames.Count; i++)
                {
                    IExpression functionPara = instanceNames.GetArrayInstanceNameExpr(dictTemp[i].InstanceName);
                    IExpression functionCall = _lmHelp.CreateFunctionCallExpression(idents.Visu_FctGetMaximalElements, functionPara);
                    // The call result is converted from DWORD to INT to match the element type
                    // declared in GetDeclaration.
                    IExpression functionCallConv = _lmHelp.Builder.CreateConversionExpression(null, TypeClass.DWord, TypeClass.Int, functionCall);
                    IExpression callResAssignVar = _lmHelp.CreateLiteralArrayAccess(_varName, i);
                    result.AddStatement(_lmHelp.Builder.CreateAssignmentStatement(null, callResAssignVar, functionCallConv));
                }
            }
            else
            {
                // The loop index must be declared in the Initialize method of the visu block; the
                // generated FOR loop would otherwise reference an undeclared variable.
                _visuFb.GetMethod("Initialize").DeclareVariable(VarInfo.Create(LOOP_VAR_FRAMES, "INT"));
                IExpression functionPara;
                if (bUseTabControls)
                {
                    // The loop indexes the prefix array directly, so this assumes that the i-th
                    // frame sits at position i of that array, matching the index stored in
                    // _varName.
                    functionPara = _lmHelp.CreateVariableArrayAccess("_visufbtabcontrol", LOOP_VAR_FRAMES);
                }
                else
                {
                    functionPara = _lmHelp.CreateVariableArrayAccess("_visufbframe", LOOP_VAR_FRAMES);
                }
                IExpression functionCall = _lmHelp.CreateFunctionCallExpression(idents.Visu_FctGetMaximalElements, functionPara);
                IExpression functionCallConv = _lmHelp.Builder.CreateConversionExpression(null, TypeClass.DWord, TypeClass.Int, functionCall);
                IExpression callResAssignVar = _lmHelp.CreateVariableArrayAccess(_varName, LOOP_VAR_FRAMES);
                IStatement ifTrueStatement = _lmHelp.Builder.CreateAssignmentStatement(null, callResAssignVar, functionCallConv);
                // FOR bounds are inclusive, so four frames give FOR index := 0 TO 3 BY 1.
                IExpression to = _lmHelp.Builder.CreateLiteralExpression(null, _dictCalculatedFrames.Count - 1);
                result.AddStatement(_lmHelp.Builder.CreateForStatement(null, _lmHelp.Builder.CreateAssignmentExpression(null, _lmHelp.Builder.CreateVariableExpression(null, LOOP_VAR_FRAMES), _lmHelp.Builder.CreateLiteralExpression(null, 0)), to, _lmHelp.Builder.CreateLiteralExpression(null, 1), ifTrueStatement));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the maximal element count.
        /// </summary>
        /// <param name="elem">The elem.</param>
        /// <returns>The count of all elements</returns>
        public IExpression GetMaxElementCount(IVisualElem elem)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");
            int iCount;
            if (_dictCalculatedFrames.TryGetValue(elem, out iCount))
            {
                // Frames read their slot in the array filled at start-up.
                return _lmHelp.CreateLiteralArrayAccess(_varName, iCount);
            }
            // Elements that were never added as frames use the constant 1.
            return _lmHelp.Value_1_Literal;
        }

        /// <summary>
        /// Determines whether [is necessary].
        /// </summary>
        /// <returns></returns>
        public bool Necessary()
        {
            // Callers should check this before GetDeclaration, which with no frames would build
            // ARRAY[0..-1].
            return _dictCalculatedFrames.Count > 0;
        }

        /// <summary>
        /// Gets the declaration.
        /// </summary>
        /// <returns>The variable declaration for all calculated frames.</returns>
        internal VarInfo GetDeclaration()
        {
            VarInfo var = VarInfo.Create();
            var.vartype = Operator.VarLocal;
            // Upper bound is Count - 1; five frames give ARRAY[0..4] OF INT.
            var.type = string.Format("ARRAY[0..{0}] OF INT", _dictCalculatedFrames.Count - 1);
            var.name = _varName;
            return var;
        }

        #endregion
    }
}
