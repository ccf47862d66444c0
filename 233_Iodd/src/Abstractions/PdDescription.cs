using System.Diagnostics.CodeAnalysis;

namespace Iodd.Abstractions
{
    /// <summary>
    /// On IODD-Level a PD (Process Data) description is a combination of PDI (Process Data Input) and PDO (Process Data Output) for an IO-Link Device
    /// </summary>
    public class PdDescription
    {
        /// <summary>
        /// Unique id of the PD description.
        /// There can exist multiple PDs with the same Id but with different conditions.
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// Condition under which the PD is valid 
        /// </summary>
        public Condition Condition { get; set; }
        /// <summary>
        /// PD description for input signals
        /// </summary>
        public PdiDescription PdiInDescription { get; set; }
        /// <summary>
        /// PD description for output signals
        /// </summary>
        public PdiDescription PdiOutDescription { get; set; }

        /// <summary>
        /// Builds one process data description from its raw definition; input and output parts are
        /// read independently and either may stay null when the definition lacks it.
        /// </summary>
        [SuppressMessage("Code quality", "IDE0051:Remove unused private members", Justification = "Prepared for later use.")]
        internal static PdDescription Read(IoLinkDeviceDescription ioLinkDeviceDescription, ProcessDataT processData, string languageId)
        {
            var pdDescription = new PdDescription
            {
                Id = processData.Id,
            };
            // Without a condition the description applies unconditionally and Condition stays
            // null.
            if (processData.Condition != null)
            {
                pdDescription.Condition = new Condition
                {
                    VariableId = processData.Condition.VariableId,
                    Value = processData.Condition.Value,
                };
                // SubIndex is only copied when the raw condition carries one, so the default of
                // the Condition object is kept otherwise.
                if (processData.Condition.Subindex.HasValue)
                {
                    pdDescription.Condition.SubIndex = processData.Condition.Subindex.Value;
                }
            }
            if (processData.ProcessDataIn != null)
            {
                pdDescription.PdiInDescription = PdiDescription.Read(ioLinkDeviceDescription, processData.ProcessDataIn, PdiDescription.Direction.In, languageId);
            }
            if (processData.ProcessDataOut != null)
            {
                pdDescription.PdiOutDescription = PdiDescription.Read(ioLinkDeviceDescription, processData.ProcessDataOut, PdiDescription.Direction.Out, languageId);
            }
            return pdDescription;
        }
    }
}
