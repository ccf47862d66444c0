/*
 * Holds the string names of the node classes, which the NodeClass overrides of the node models
 * return. Note that the namespace is Nodeset, not InformationModel.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    public static class NodeClass
    {
        public const string ObjectType = "ObjectType";
        public const string Object = "Object";
        public const string Method = "Method";
        public const string Variable = "Variable";
        public const string VariableType = "VariableType";
        public const string ReferenceType = "ReferenceType";
        public const string DataType = "DataType";
        public const string Argument = "Argument";
    }
}
