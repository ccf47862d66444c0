/*
 * Adds extra interface names plus implementation and using text, both built from the converter
 * context.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IAssemblyAccessExtension
    {
        string AdditionalInterfaces { get; }
        string GetAdditionalImplementation(IConverterContext converterContext);
        string GetAdditionalUsing(IConverterContext converterContext);
    }
}
