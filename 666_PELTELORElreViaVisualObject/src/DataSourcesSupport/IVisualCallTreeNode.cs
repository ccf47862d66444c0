/*
 * A tree of nodes used with data source objects. Each node has a name, a parent and indexed
 * children, can be refreshed from data source objects, and contributes declarations and
 * implementation statements. Both fill methods take the same item-name-to-variable dictionary, so
 * a variable recorded while declarations are filled can be looked up when the implementation is
 * written.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    interface IVisualCallTreeNode
    {
        String Name { get; }
        Int32 ChildCount { get; }
        IVisualCallTreeNode GetChild(Int32 nIndex);
        IVisualCallTreeNode Parent { get; set; }
        void AddNode(IVisualCallTreeNode node);
        void RemoveNode(IVisualCallTreeNode node);
        void RemoveAllNodes();
        IVisualCallTreeNode[] GetNodes();

        void Update(IEnumerable<IDataSourceObject> dataSourceObjects);
        /// <summary>
        /// The three strings here and the two counters below are passed by ref, so a node can read
        /// and overwrite the caller's values in place.
        /// </summary>
        void UpdateReplacementPath(ref String stVisu, ref String stName, ref String stReplacement);
        void CountFrameData(ref Int32 nFrameData, ref Int32 nReplacementInfo);
        void FillDeclarations(List<VarInfo> variables, LanguageModelHelper lmHelp, Dictionary<String, VarInfo> itemName2Var);
        void FillImplementation(ISequenceStatement2 result, LanguageModelHelper lmHelp, Dictionary<String, VarInfo> itemName2Var);
    }

    /// <summary>
    /// holds the name of variables
    /// </summary>
    public static class VariableNames
    {
        public const String DatasourcesFramePathManager = "g_DatasourcesFramePathManager";
        public const String DatasourcesFramePathManagerType = "VisuElems.VisuFbDatasourceFramePathManager";
    }
}
