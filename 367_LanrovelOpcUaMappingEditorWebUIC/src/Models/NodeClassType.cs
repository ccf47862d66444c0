namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    /// <summary>
    /// Node classes the add form can create.
    /// </summary>
    public enum NodeClassType
    {
        Object,
        Variable,
        Method,
        // The names the mapping editor back end (550) uses.
        UaObject = Object,
        UaVariable = Variable,
        UaMethod = Method
    }
}
