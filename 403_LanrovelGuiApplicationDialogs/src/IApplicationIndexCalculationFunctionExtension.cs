using System;
using Engineering.ComponentModel.FunctionStrategies;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Gui.ApplicationDialogs
{
    /// <summary>
    /// SI function extension to calculate the application index.
    /// </summary>
    public interface IApplicationIndexCalculationFunctionExtension : IFunctionStrategy
    {
        #region Methods

        /// <summary>
        /// Calculates the index of the axis.
        /// </summary>
        /// <param name="index">The index to calculate.</param>
        /// <param name="axisNumber">The axis number.</param>
        /// <returns>The final index</returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "0#", Justification = "Index is meaningful in that context")]
        int ApplicationIndexCalculation(int index, int axisNumber);

        #endregion
    }
}
