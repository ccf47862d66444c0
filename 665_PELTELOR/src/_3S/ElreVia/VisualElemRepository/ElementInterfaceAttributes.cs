/*
 * Three attribute name strings, each beginning with visualelementinterface_, for explicit
 * selection, use and omit.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class ElementInterfaceAttributes
    {
        public const string EXPLICIT_SELECTION = "visualelementinterface_explicitely";
        public const string USE_EXPLICITELY = "visualelementinterface_use";
        public const string OMIT = "visualelementinterface_omit";
    }
}
