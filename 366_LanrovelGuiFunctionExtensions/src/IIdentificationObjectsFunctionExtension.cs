/*
 * Declares a function strategy that reads a firmware version, wrapped in an IResult, from an
 * optional parameter data source.
 */
using System.Runtime.CompilerServices;
using Lanrovel.Engineering;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.FunctionExtensions
{
    public interface IIdentificationObjectsFunctionExtension : IFunctionStrategy
    {
        IResult<System.Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource);
    }  
}
