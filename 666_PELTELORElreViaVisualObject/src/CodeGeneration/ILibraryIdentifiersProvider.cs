/*
 * Two filter contracts for type nodes: one decides using the current generation info as well as
 * the node, the other decides from the node alone.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    interface ITypeNodeFilter
    {
        bool AcceptsTypeNode(ICurrentGenerationInfoProvider infoProv, PELTELOR.ElreVia.VisualElem.ITypeNode tn);
    }

    interface ITypeNodeFilterCondition
    {
        bool Accepts(PELTELOR.ElreVia.VisualElem.ITypeNode tn);
    }

}
