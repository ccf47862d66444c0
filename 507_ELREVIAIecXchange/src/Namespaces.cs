// The platform-prefixed name of this plug-in's namespace, which some of its files name in using lines and no file
// declares; nothing of it is used.

namespace PELTELOR.ElreVia.IecXchange
{
   static class NamespaceDoc { }
}
