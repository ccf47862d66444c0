using System.Linq;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Extension methods for <see cref="ParameterAttributes"/>.
    /// </summary>
    public static class ParameterAttributesExtensions
    {
        /// <summary>
        /// Has read access <see cref="ParameterAttributes.AccessRead"/>.
        /// </summary>
        /// <returns></returns>
        public static bool HasReadAccess(this ParameterAttributes parameterAttributes)
        {
            // Each check tests a single flag bit, so the result does not depend on any other flags
            // that are set.
            return (parameterAttributes & ParameterAttributes.AccessRead) != 0;
        }

        /// <summary>
        /// Has write access.
        /// </summary>
        /// <returns></returns>
        public static bool HasWriteAccess(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.AccessWrite) != 0;
        }

        /// <summary>
        /// Has the CINH dependent flag <see cref="ParameterAttributes.CinhDependent"/>.
        /// </summary>
        public static bool IsCinhDependent(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.CinhDependent) != 0;
        }

        /// <summary>
        /// Has the PLCStop dependent flag <see cref="ParameterAttributes.PlcStopDependent"/>.
        /// </summary>
        public static bool IsPlcStopDependent(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.PlcStopDependent) != 0;
        }

        /// <summary>
        /// Has the Access-Write flag and does not have the ExcludeFromDownload flag <see cref="ParameterAttributes.AccessWrite"/>.
        /// </summary>
        public static bool IsDownloadable(this ParameterAttributes parameterAttributes)
        {
            // A parameter is downloadable only when it is writable and not excluded. A read-only
            // parameter is never downloadable, even without ExcludeFromDownload.
            return ((parameterAttributes & ParameterAttributes.AccessWrite) != 0)
                   && ((parameterAttributes & ParameterAttributes.ExcludeFromDownload) == 0);
        }

        /// <summary>
        /// Is a setting (is downloadable) <see cref="IsDownloadable"/>.
        /// </summary>
        public static bool IsSetting(this ParameterAttributes parameterAttributes)
        {
            // This uses the same expression as IsDownloadable, so the two must be changed together
            // to keep them in agreement.
            return ((parameterAttributes & ParameterAttributes.AccessWrite) != 0)
                   && ((parameterAttributes & ParameterAttributes.ExcludeFromDownload) == 0);
        }

        /// <summary>
        /// Is excluded from download.
        /// </summary>
        public static bool IsExcludeFromDownload(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.ExcludeFromDownload) != 0;
        }

        /// <summary>
        /// Read and writable i.e. not downloadable (an other writing parameter).
        /// </summary>
        public static bool IsOtherWriting(this ParameterAttributes parameterAttributes)
        {
            // This is the complement of IsDownloadable among writable parameters. Every writable
            // parameter is either a setting or an other writing parameter, never both.
            return ((parameterAttributes & ParameterAttributes.AccessWrite) != 0)
                   && ((parameterAttributes & ParameterAttributes.ExcludeFromDownload) != 0);
        }

        /// <summary>
        /// Is read only (not writable).
        /// </summary>
        public static bool IsReading(this ParameterAttributes parameterAttributes)
        {
            // A parameter with neither access flag set is not counted as reading. Write-only
            // parameters are excluded as well.
            return ((parameterAttributes & ParameterAttributes.AccessRead) != 0)
                   && ((parameterAttributes & ParameterAttributes.AccessWrite) == 0);
        }

        /// <summary>
        /// Is a communication parameter. i.e. a parameter that is element of the communication parameter list
        /// e.g. system bus parameters.
        /// </summary>
        public static bool IsCommunicationParameter(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.ReferencedByCommunicationParameterGroup) != 0;
        }

        /// <summary>
        /// Is a motor parameter i.e. a parameter that is element of the motor parameter list.
        /// </summary>
        public static bool IsMotorParameter(this ParameterAttributes parameterAttributes)
        {
            return (parameterAttributes & ParameterAttributes.ReferencedByMotorParameterGroup) != 0;
        }
    }
}
