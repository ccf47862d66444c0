// Namespaces of the library manager plug-in that its files open with a using line, with no type of them in this part.
// Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.LibManObject.Properties
{
	internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibManObject.Interfaces
{
	internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibManObject.LibRepos
{
	internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibManObject.APEnvironment_LibMan
{
	internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibManObject.Events
{
	internal static class NamespaceDoc { }
}
