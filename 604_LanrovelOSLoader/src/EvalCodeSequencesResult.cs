namespace Lanrovel.OSLoader
{
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.OpcUaClient.Errors;

    /// <summary>
    /// Result of running a code sequence on a device: whether it connected, whether every step
    /// passed, and the read and write results with the code each item stands for.
    /// </summary>
    internal class EvalCodeSequencesResult
    {
        public bool Connected { get; set; }

        public OpcUaError ExtendedConnectionError { get; set; }

        public bool MasterResult { get; set; }

        public bool IndexAsId { get; set; }

        public Dictionary<IItemDefinition, CodeDescriptionTag> ItemCodeDescriptionManagement { get; set; }

        public ReadOnlyCollection<IResult<IItemDefinition, object>> ReadResults { get; set; }

        public ReadOnlyCollection<IResult<IItemDefinition, bool>> WriteResults { get; set; }
    }
}
