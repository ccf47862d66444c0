namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Constants for dynamic alarm variables, considered as code generation constants.
    /// </summary>
    internal static class AlarmClassVariables
    {
        /// <summary>
        /// Name of the constant that generated alarm class code declares for the acknowledge type.
        /// </summary>
        internal const string CONST_ACKNOWLEDGE_TYPE = "c_iACKNOWLEDGE_TYPE";
    }
}
