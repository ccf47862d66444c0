using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// Interface for ICompareParameter
    /// </summary>
    /// <remarks>This interface is an facade to compare offline and factory settings</remarks> 
    public interface ICompareParameter
    {
        /// <summary>
        /// Compares the factory parameter.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>ICompareParameterResult</returns>
        ICompareParameterResult CompareFactoryParameter(IParameterValue parameterValue);

        /// <summary>
        /// Compares the oflline parameter.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>ICompareParameterResult</returns>
        ICompareParameterResult CompareOffineParameter(IParameterValue parameterValue);

        /// <summary>
        /// Determines whether [has linked device].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has linked device]; otherwise, <c>false</c>.
        /// </returns>
        bool HasLinkedDevice();
    }
}
