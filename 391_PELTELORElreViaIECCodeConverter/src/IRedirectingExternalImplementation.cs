/*
 * Describes an external implementation by a function name, parameter strings and a result cast
 * string built per context; CheckCalledFunction returns a bool and a normalized name as an out
 * value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IRedirectingExternalImplementation
    {
        string FunctionName { get; }

        string[] GetParameters(IConverterContext converterContext);

        string GetResultDataTypeCast(IConverterContext converterContext);

        bool CheckCalledFunction(string stFunctionName, IIdentifierGenerator identifierGenerator, out string stNormalizedFunctionName);
    }
}
