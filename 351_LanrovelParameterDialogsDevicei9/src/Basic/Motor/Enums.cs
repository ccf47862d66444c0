using System.Linq;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    /// <summary>
    /// status of the EDS search
    /// </summary>
    internal enum SearchMotorWithEdsStatus
    {
        /// <summary>
        /// reading the index to get referenced EDSs
        /// </summary>
        ReadingIndex = 0,
        /// <summary>
        /// reading EDSs from the device
        /// </summary>
        ReadingEdsFromDevice,
        /// <summary>
        /// searching for matching entries in the ProductInfoHub by speed and kerner frequency
        /// </summary>
        SearchingMatchingProductInfoHubEntries,
        /// <summary>
        /// Searching for matching entries in the MotorDescription by Power, Voltage and current
        /// </summary>
        SearchingMatchingMotorDescriptionIndexEntries,
        /// <summary>
        /// searching for matching encoder in the local encoderDescription
        /// </summary>
        SearchingMatchingEncoderDescription,
        /// <summary>
        /// Cleanup and store 
        /// </summary>
        Done,
    }

    /// <summary>
    /// Results of the parameter wizard
    /// </summary>
    internal enum WizardReportResult
    {
        /// <summary>
        /// Zero value, so a default or never-set result reads as Undefined rather than as a real
        /// outcome.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Wizard ran through all steps.
        /// </summary>
        Finished,
        /// <summary>
        /// Wizard stopped because a step failed, as opposed to the user cancelling.
        /// </summary>
        AbortedAfterErrors,
        /// <summary>
        /// Wizard stopped on the user's request.
        /// </summary>
        AbortedByUserRequest,
    }

    /// <summary>
    /// Circuit configuration for the motor as defined in the EDS and EDS extensions
    /// </summary>
    internal enum CircuitConfiguration
    {
        /// <summary>
        /// Windimg connection configuration. Y-shape.
        /// </summary>
        Y,
        /// <summary>
        /// Windimg connection configuration. Delta-Shape.
        /// </summary>
        D
    }
}
