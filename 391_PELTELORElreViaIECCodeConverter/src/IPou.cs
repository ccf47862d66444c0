/*
 * Declares one method that turns a converter context, type information and an object variable
 * string into cast text.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IPou
    {
        string GetObjectCast(IConverterContext converterContext, ITypeInformation typeInformation, string stObjectVariable);
    }
}
