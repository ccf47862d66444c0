/*
 * Extends IUtilities with overloads that also take a signature; the base interface marks its
 * two-argument GetDataType and IsExplicitlyOverridenDatatype obsolete in favor of these.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IUtilities2 : IUtilities
    {
        string GetDataType(IConverterContext converterContext, IVariable variable, ISignature signature);

        bool IsExplicitlyOverridenDatatype(IConverterContext converterContext, IVariable variable, ISignature signature);
    }
}
