namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    /// <summary>
    /// Node classes the add form can create.
    /// </summary>
    public enum NodeClassType
    {
        Object,
        Variable,
        Method
    }
}
