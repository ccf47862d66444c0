using System;
using System.Xml;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    ///     Node of variable type.
    /// </summary>
    public class UaVariableModel : UaInstanceModel
    {
        public UaVariableModel(NodeId nodeId) : base(nodeId)
        {
        }

        public override string NodeClass { get; } = Nodeset.NodeClass.Variable;

        /// <summary>
        ///     Defines whether a Variable supports read/write from a user execution context and whether the value contains historical information.
        /// </summary>
        public byte AccessLevel { get; set; }

        /// <summary>
        ///     String to store custom array representation (ex: 1,7).
        /// </summary>
        public string ArrayDimensions { get; set; }

        /// <summary>
        ///     DataType of Variable node. Can be of a system datatype like "Boolean" or of another referenced DataType.
        /// </summary>
        public NodeId DataType { get; set; }

        /// <summary>
        ///     UaDataTypeModel to asign the reference level of the DataType defintion. If Null, is of system
        ///     type like Byte. If not Null, is of type enumeration or structure.
        /// </summary>
        public UaNodeModel DataTypeNode { get; set; }

        /// <summary>
        ///     Defines whether an Attribute should have a historical value or not.
        /// </summary>
        public bool Historizing { get; set; }

        /// <summary>
        ///     Defines the minimum sampling interval that a Historical Server guarantees. Please check 5.6.3 for a description about the special values.
        /// </summary>
        public double MinimumSamplingInterval { get; set; }

        /// <summary>
        ///     Defines whether a Variable supports read/write from a client defined execution context and whether the value contains historical information.
        ///     This is an additional restriction to the AccessLevel, so UserAccessLevel must not provide more access rights.
        ///     This means that the bits set in UserAccessLevel must also be set in the AccessLevel Attribute.
        /// </summary>
        public byte UserAccessLevel { get; set; }

        /// <summary>
        ///     Indicator for the number of dimensions of the value (the length of ArrayDimensions).
        ///     Possible values are:
        ///     n > 0 Value is an array with the specified number of dimensions
        ///     OneDimension = 1 Value is an array with one dimension
        ///     OneOrMoreDimensions = 0 Value is an array with one or more dimensions
        ///     Scalar = -1 Value is a scalar
        ///     Any = - 2 Value can be scalar or array with any number of dimensions
        ///     ScalarOrOneDimension = -3 Value can be scalar or a array with one dimension
        /// </summary>
        public int ValueRank { get; set; }

        /// <summary>
        ///     Actual value of the Variable node. Null if no value is asigned.
        /// </summary>
        public XmlElement Value { get; set; }
    }
}
