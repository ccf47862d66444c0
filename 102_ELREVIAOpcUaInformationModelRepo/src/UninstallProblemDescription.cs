namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Describes a problem that caused a failure of <see cref="IOpcUaInformationModelRepository.UninstallOpcUaInformationModel"/>.
    /// </summary>
    public class UninstallProblemDescription
    {
        /// <summary/>
        internal UninstallProblemDescription(string stDescription, EUninstallProblem eUninstallProblem)
        {
            // An immutable pairing of a text with its problem kind, for reporting a failed
            // uninstall.
            Description = stDescription;
            UninstallProblem = eUninstallProblem;
        }

        /// <summary>
        /// Description of the problem.
        /// </summary>
        internal string Description { get; private set; }

        /// <summary>
        /// The precise problem.
        /// </summary>
        internal EUninstallProblem UninstallProblem { get; private set; }
    }
}
