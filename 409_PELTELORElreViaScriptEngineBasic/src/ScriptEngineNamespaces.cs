// Namespaces of the script engine that its files open with a using line, with no type of them in this part.
// Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.ScriptEngine.Scripting
{
    internal static class NamespaceDoc { }
}
