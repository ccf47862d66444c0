/*
 * Pairs a parameter identifier with a method that formats a parameter value as text.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Model.ServiceDataUpload
{
    public interface ICurrentTimeInfo
    {
        ParameterId ParameterId { get; }
        string GetValueText(IParameterValue parameterValue);
    }
}
