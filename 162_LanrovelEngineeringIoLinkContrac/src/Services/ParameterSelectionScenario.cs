namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Influences filtering of parameters that can be used as signal consumers as well as polling the most appropriate parameter based on whether or not signal assignments should be input or output. 
    /// </summary>
    public enum ParameterSelectionScenario
    {
        /// <summary>
        /// Selects filtering for direct input mapping, direct output mapping, or the source
        /// parameter for an output.
        /// </summary>
        DirectInputMapping,
        DirectOutputMapping,
        SourceParameterForOutputSav,

        // The terminal configuration assistant's (502) names for the direct mappings.
        Input = DirectInputMapping,
        Output = DirectOutputMapping
    }
}
