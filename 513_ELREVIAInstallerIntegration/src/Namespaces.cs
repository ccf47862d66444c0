// Namespaces of the installer integration that its files name in using lines only, with no type of them
// used (placeholders, so the using lines resolve).

namespace ELREVIA.InstallerIntegration.Properties
{
    internal static class NamespaceDoc { }
}

namespace ELREVIA.InstallerIntegration.Shared
{
    internal static class NamespaceDoc { }
}
