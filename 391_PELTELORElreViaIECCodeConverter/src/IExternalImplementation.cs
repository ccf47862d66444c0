/*
 * Externally provided implementation text for a function of a function block, plus the identifiers
 * it declares with their types.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IExternalImplementation
    {
        string GetImplementation(IConverterContext converterContext, string stFunctionBlockName, string stFunctionName);
        Dictionary<string, IdentifierType> GetDeclaredIdentifiers();
    }
}
