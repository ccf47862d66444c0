/*
 * An object type node whose NodeClass is fixed to ObjectType. Everything else comes from
 * UaTypeModel.
 */
namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaObjectTypeModel : UaTypeModel
    {
        public UaObjectTypeModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.ObjectType;
    }
}
