// Stand-in for the platform namespaces that the device editor contracts (138) import; the host
// program is not rebuilt. A namespace only exists in an assembly through a public type.
namespace PELTELOR.ElreVia.Core.DeviceRepository
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ObjectManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Reflection
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Undo
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Properties
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DataBuffer
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.GenericControl
{
   public static class NamespaceDoc { }
}
