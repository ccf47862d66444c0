/*
 * A data type that can also list its component variables for a given converter context.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IStruct : IDataType
    {
        IVariable[] GetStructureComponents(IConverterContext converterContext);
    }
}
