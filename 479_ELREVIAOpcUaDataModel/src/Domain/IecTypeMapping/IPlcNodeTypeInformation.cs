// Written from the callers in this part (declared by no part): a node of the PLC information model
// that names an OPC UA type, and the kind of IEC object that type becomes.
using Opc.Ua;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    public interface IPlcNodeTypeInformation
    {
        ExpandedNodeId TypeNodeId { get; }

        TypeClass IecTypeClass { get; }
    }

    public enum KindOfIecType
    {
        None,
        Simple,
        WellKnown,
        DUT,
        Enum,
        FunctionBlock,
        Function,
        Method
    }
}
