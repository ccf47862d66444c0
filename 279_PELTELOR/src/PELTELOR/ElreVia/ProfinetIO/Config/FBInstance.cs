/*
 * Holds three strings, an instance type, a diagnosis instance type and an init method name, each
 * empty by default.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class FBInstance
    {
        internal string instanceType = string.Empty;
        internal string instanceTypeDiag = string.Empty;
        internal string initMethodName = string.Empty;
    }
}
