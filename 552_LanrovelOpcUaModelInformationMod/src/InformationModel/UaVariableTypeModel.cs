/*
 * A variable type node that fixes NodeClass to VariableType and adds a data type node id. All
 * other behaviour is inherited.
 */
namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaVariableTypeModel : UaTypeModel
    {
        public UaVariableTypeModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.VariableType;

        /// <summary>
        ///     DataType reference type.
        /// </summary>
        public NodeId DataType { get; set; }
    }
}
