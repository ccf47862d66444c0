/*
 * Generates a language-model program that registers frame data for datasources. The constructor
 * builds the visualization call tree once, updates every node with the datasources, and prepares a
 * helper and an empty program for the application. When datasources exist, Create declares the
 * frame data array and node variables before it emits the implementation, because the Initialize
 * call needs the frame data total. Attributes are always added, and the program always goes into
 * the language model, even when it declares nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    internal class DatasourcesLanguageModelContextSensitive
    {
        private readonly IVisualCallTreeNode[] _callTreeNodes;

        private readonly LanguageModelHelper _lmh;

        private readonly IEnumerable<IDataSourceObject> _dataSources;

        private readonly Program _program;

        internal DatasourcesLanguageModelContextSensitive(int projectHandleDataSources, Guid objectGuidDataSources, IEnumerable<IDataSourceObject> dataSources, ILanguageModelBuilder6 lmBuilder)
        {
            CachingVisualizationAlgorithmHelper cachingVisualizationAlgorithms = new CachingVisualizationAlgorithmHelper();
            // The call tree is computed once here and reused by both fill steps; it is empty when
            // any visualization manager reports NOT_USE_VISUTREE.
            this._callTreeNodes = CommonDatasources.CreateFrameTable(projectHandleDataSources, objectGuidDataSources, cachingVisualizationAlgorithms);

            this._lmh = new LanguageModelHelper(lmBuilder, Utilities.GetApplicationGuid(projectHandleDataSources, objectGuidDataSources), objectGuidDataSources, projectHandleDataSources);
            this._dataSources = dataSources;
            this._program = new Program("__datasourcesFrameVisualCallTree");
            this._program.LanguageModelGuid = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, objectGuidDataSources, "__FrameVisualCallTreeProgramGuid");
            
            //Initialized all visualization variables
            foreach (var node in _callTreeNodes)
            {
                // Every node is updated with the datasources before any declaration or
                // implementation is generated from it.
                node.Update(dataSources);    
            }            
        }

        private void AddTopLevelAndInitcallAttributes()
        {
            // Registers the program for the call-after-global-init slot 500 and sets the signature
            // flag attribute to the given value as decimal text.
            _program.AddAttribute("call_after_global_init_slot", 500.ToString());
            _program.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L.ToString());
        }

        /// <summary>Generates the language model.</summary>
        /// <returns>Returns the generated language model</returns>
        internal ILanguageModel Create()
        {
            if (_dataSources.Any())
            {
                // The same map is passed to every node's FillDeclarations first and then to
                // FillImplementation, so both steps see it in this order.
                var itemName2Var = new Dictionary<string, VarInfo>(); //KEY = item name in the language model and VALUE = VarInfo

                int frameData;
                // frameData comes out as the total counted over all nodes; it sizes __arrFrameData
                // and is passed to Initialize.
                FillFrameManagerInterface(itemName2Var, out frameData);
                FillFrameManagerImplementation(itemName2Var, frameData);
            }
            
            AddTopLevelAndInitcallAttributes();

            _program.AddToLanguageModel(_lmh.Builder, _lmh.LanguageModel, false);
            return _lmh.LanguageModel;
        }

        #region Frame manager implementation

        private void FillFrameManagerImplementation(Dictionary<string, VarInfo> itemName2Var, int frameData)
        {
            if (_dataSources.Any())
            {
                // Without call-tree nodes no implementation is assigned to the program here.
                if (_callTreeNodes != null && _callTreeNodes.Length > 0)
                {
                    var gvlStatement = _lmh.Builder.CreateSequenceStatement(null);

                    foreach (var node in _callTreeNodes)
                    {
                        node.FillImplementation(gvlStatement, _lmh, itemName2Var);
                    }

                    //Add call to initialize
                    var initializeCall = _lmh.CreateMethodCallStatement(_lmh.CreateVarExpr("g_DatasourcesFramePathManager"), "Initialize",
                        new IExpression[] { _lmh.CreateAdrOfVar("__arrFrameData"), _lmh.LIT(frameData) });
                    // The Initialize call comes after all node implementations and passes the
                    // address of __arrFrameData and the frame data total.
                    gvlStatement.AddStatement(initializeCall);

                    //Additionally call the initialization of VisuDataSourceManager.FramePathManager
                    var itfVar = (IExpression) _lmh.CreateVarExpr("g_ElemDatasourcesItf");
                    var exprItfVar = _lmh.Builder6.CreateDefinedExpression(null, ((ILanguageModelBuilder)_lmh.Builder6).CreateVariableReference(null, itfVar));

                    var globalVarCall = _lmh.CreateSequenceStatement(null, //If
                        //Then
                        _lmh.Builder.CreateAssignmentStatement(null, _lmh.Duplicate(itfVar), _lmh.CreateVarExpr("g_Datasources")),
                        _lmh.Builder.CreateAssignmentStatement(null, (IExpression) _lmh.CreateVarExpr("g_ElemDatasourcesFramePathManagerItf"),
                            _lmh.CreateVarExpr("g_DatasourcesFramePathManager"))
                        //End
                        );
                    gvlStatement.AddStatement(_lmh.Builder.CreatePragmaIfStatement(null, exprItfVar, globalVarCall, null));

                    this._program.Implementation = gvlStatement;
                }
            }
        }
        #endregion

        #region Frame manager interface

        private void FillFrameManagerInterface(Dictionary<string, VarInfo> itemName2Var, out int frameData)
        {
            frameData = 0;
            if (_dataSources.Any())
            {
                if (_callTreeNodes != null && _callTreeNodes.Length > 0)
                {
                    int frameCount = 0;
                    foreach (var node in _callTreeNodes)
                    {
                        // Each node adds to both running totals; only frameData is used
                        // afterwards.
                        node.CountFrameData(ref frameData, ref frameCount);
                    }

                    // The array bounds are zero-based: a total of 3 gives ARRAY[0..2].
                    _program.DeclareVariable(VarInfo.Create("__arrFrameData", string.Format("ARRAY[0..{0}] OF {1}", frameData - 1,
                        "VisuElems.FrameRegistrationDataHashTableElement")));

                    List<VarInfo> varInfos = new List<VarInfo>();

                    foreach (var node in _callTreeNodes)
                    {
                        node.FillDeclarations(varInfos, _lmh, itemName2Var);
                    }

                    // The variables gathered from all nodes are declared in one call after the
                    // frame array.
                    _program.DeclareVariables(varInfos);
                }
            }
        }
        #endregion

        /// <summary>The generated code.</summary>
        /// <value>The generated language model.</value>
        public ILanguageModel LanguageModel
        {
            // Returns the helper's language model, the same object that Create returns.
            get { return _lmh.LanguageModel; }
        }
    }
}
