/*
 * Holds one internal string constant with the value "GetInitializeVersion".
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal static class GeneralMethods
    {
        public const string GETINITIALIZEVERSON = "GetInitializeVersion";
    }
}
