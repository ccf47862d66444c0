/*
 * Holds the string keys used as ScNodeAttribute names, so the parser adds attributes and later
 * searches for them under the same spelling. ScNodeModel.Type looks up the literal "Type" instead
 * of using this field, so the two must stay equal.
 */
namespace Lanrovel.OpcUaModel.SymbolConfiguration.Project
{
    internal static class AttributeNames
    {
        internal static string Access = "Access";
        internal static string Area = "Area";
        internal static string BitOffset = "BitOffset";
        internal static string Calltype = "Calltype";
        internal static string Comment = "Comment";
        internal static string Directaddress = "Directaddress";
        internal static string IecName = "IecName";
        internal static string Name = "Name";
        internal static string Nodeflags = "Nodeflags";
        internal static string Offset = "Offset";
        internal static string Propertytype = "Propertytype";
        internal static string Size = "Size";
        internal static string SwapSize = "SwapSize";
        internal static string Type = "Type";
        internal static string TypeClass = "TypeClass";
    }
}
