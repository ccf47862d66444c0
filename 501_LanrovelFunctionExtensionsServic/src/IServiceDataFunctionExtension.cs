using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.FunctionExtensions.ServiceDataUpload
{
    /// <summary>
    /// Adds a contract to handle retrieving service data parameters events.
    /// </summary>
    public interface IServiceDataFunctionExtension : IFunctionStrategy
    {
        /// <summary>
        /// Gets the identification parameters.
        /// </summary>
        /// <value>
        /// The identification parameters.
        /// </value>
        IList<IParameter> IdentificationParameters { get; }
    }
}
