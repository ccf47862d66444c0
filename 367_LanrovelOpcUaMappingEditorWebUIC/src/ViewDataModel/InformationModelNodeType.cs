namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    /// <summary>
    /// Kind of node shown in the information model tree, including the argument containers under a
    /// method.
    /// </summary>
    public enum InformationModelNodeType
    {
        Object,
        Variable,
        Method,
        MethodInputArguments,
        MethodOutputArguments,
        MethodArgument,
        ObjectContainingEventTypeNotifiers
    }
}
