/*
 * Function-strategy contract that exposes a list of identification parameters, typed by the
 * parameter model contracts.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions
{
    public interface IServiceDataFunctionExtension : IFunctionStrategy
    {
        IList<IParameter> IdentificationParameters { get; }
    }
}
