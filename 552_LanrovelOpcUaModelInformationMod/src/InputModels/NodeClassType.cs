namespace Lanrovel.OpcUaModel.InformationModel.InputModels
{
    /// <summary>
    ///     This enumeration is used to identify the node as either an Object, Variable or Method.
    /// </summary>
    public enum NodeClassType
    {
        /// <summary>
        /// The order gives the underlying values 0, 1, 2; persisted data may rely on them.
        /// </summary>
        Object,
        Variable,
        Method,
        // The name the mapping editor back end (550) gives an object.
        UaObject = Object
    }
}
