/*
 * A method instance node. Its only addition is to fix NodeClass to Method instead of the inherited
 * Object default.
 */
namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaMethodModel : UaInstanceModel
    {
        public UaMethodModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.Method;
    }
}
