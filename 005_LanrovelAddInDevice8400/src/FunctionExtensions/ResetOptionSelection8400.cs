namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    /// <summary>
    /// Class containing different values of properties, to specify the options for reset
    /// </summary>
    public class ResetOptionSelection8400
    {
        /// <summary>
        /// Specify whether to remove the value from "Write protection"
        /// </summary>
        public bool RemoveProtection { get; set; }

        /// <summary>
        /// Specify whether to load the parameter set as backup in the device
        /// </summary>
        public bool LoadSavedParameterSet { get; set; }

        /// <summary>
        /// Specify whether to load factory setting
        /// </summary>
        public bool LoadFactorySetting { get; set; }

        /// <summary>
        /// Specify whether to save parameter set after loading
        /// </summary>
        public bool SaveParameterSetAfterLoading { get; set; }

        /// <summary>
        /// Specify whether to delete the logbook
        /// </summary>
        public bool DeleteLogbook { get; set; }

        /// <summary>
        /// Specify whether the resest is initiated from "Reset network node" or other places
        /// </summary>
        public bool CanResetNode { get; set; }
    }
}
