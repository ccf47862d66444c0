/*
 * Adds to the context whether an extension is generated and that extension's name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConverterContext2 : IConverterContext
    {
        bool GenerateExtension
        {
            get;
        }

        string ExtensionName
        {
            get;
        }
    }
}
