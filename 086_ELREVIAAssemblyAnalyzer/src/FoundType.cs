/*
 * Lists the five kinds a TypeInfo can be tagged with; values run 0 to 4.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal enum FoundType
    {
        Interface,
        Class,
        Enum,
        Delegate,
        Struct,
    }
}
