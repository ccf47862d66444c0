// Namespaces that the symbol publishing files name in using lines only, with no type of them used
// (placeholders, so the using lines resolve).

namespace ELREVIA.OpcUaSymbolPublishing.Resources
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaSymbolPublishing.Utils
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaInformationModelRepository.Infrastructure
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.OpcUaInformationModelRepository.Domain.NodeModel
{
    internal static class NamespaceDoc { }
}
