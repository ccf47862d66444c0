// Namespaces of this plug-in that its files name in using lines and no file of it declares; nothing of them is used.

namespace PELTELOR.ElreVia.PLCopenXML.Export
{
   static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.PLCopenXML2
{
   static class NamespaceDoc { }
}
