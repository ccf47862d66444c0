namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal static class CompilerVariables
    {
        /// <summary>
        /// Name of the compiler variable that generated code reads.
        /// </summary>
        internal const string ENUM_WITH_OFFSET = "uiEnumWithOffset";  // returns if a enumeration can be defined

        internal const string NAMESPACE_VARIABLE = "_stNamespace";  // the compiler variable of the current namespace
    }
}
