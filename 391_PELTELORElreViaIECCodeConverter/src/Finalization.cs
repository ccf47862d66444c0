/*
 * Callback taking the converter context and returning text, passed to GetGenericMethod.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedDelegate]
    public delegate string Finalization(IConverterContext converterContext);
}
