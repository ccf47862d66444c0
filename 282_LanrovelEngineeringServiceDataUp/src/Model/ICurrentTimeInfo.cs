/*
 * Names a parameter by ParameterId and formats a given parameter value as text.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface ICurrentTimeInfo
    {
        ParameterId ParameterId { get; }
        string GetValueText(IParameterValue parameterValue);
    }
}
