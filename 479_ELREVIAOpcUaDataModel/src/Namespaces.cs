// Namespaces of the OPC UA data model that its files name in using lines only, with no type of them
// used (placeholders, so the using lines resolve).

namespace ELREVIA.OpcUaDataModel.Properties
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaDataModel.Resources
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaStandardNodeSets
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaDataModel.Domain.InformationModelRepository
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaDataModel.UI.Identification
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaDataModel.External.OpcFoundation
{
    internal static class NamespaceDoc { }
}
