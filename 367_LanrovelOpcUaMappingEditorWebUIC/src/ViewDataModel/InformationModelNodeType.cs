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
        ObjectContainingEventTypeNotifiers,
        // The names the mapping editor back end (550) gives the tree nodes.
        ExtensionObjectInput = MethodInputArguments,
        ExtensionObjectOutput = MethodOutputArguments,
        EventTypeNotifier = ObjectContainingEventTypeNotifiers,
        Normal
    }
}
