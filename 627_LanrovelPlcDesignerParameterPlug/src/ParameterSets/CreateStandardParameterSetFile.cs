namespace Lanrovel.PlcDesigner.Parameter.Plugin.ParameterSets
{
    /// <summary>
    /// The file kinds of the parameter set files the plug-in reads.
    /// </summary>
    internal static class CreateStandardParameterSetFile
    {
        /// <summary>
        /// Type field of a file with several selectable parameter sets (the plain files carry a
        /// ParameterSetType); ours, above every ParameterSetType.
        /// </summary>
        internal const int SelPmsFileType = 2000;
    }
}
