namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Contains compilation attribute names that must have unique values between an old and a new plugin for compatibility
    /// </summary>
    internal static class CompileAttributesCompatibility
    {
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.AlarmClassCodeGenerator.ATTRIBUTE_ALLOW_ADD_OR_REMOVE_SIGNATURE"/>.
        /// </summary>
        internal const string ATTRIBUTE_ALLOW_ADD_OR_REMOVE_SIGNATURE = "allow_add_or_remove_signature";
    }
}
