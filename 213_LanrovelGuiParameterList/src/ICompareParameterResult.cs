using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// Interface for Compare Parameter Result
    /// </summary>
    /// <remarks>This interface is an facade to compare offline and factory settings</remarks>
    public interface ICompareParameterResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is different.
        /// </summary>
        /// <value>
        ///	<c>true</c> if this instance is different; otherwise, <c>false</c>.
        /// </value>
        bool IsDifferent { get; set; }

        /// <summary>
        /// Gets or sets the compared parameter value.
        /// </summary>
        /// <value>The compared parameter value.</value>
        IParameterValue ComparedParameterValue { get; set;}
    }

}
