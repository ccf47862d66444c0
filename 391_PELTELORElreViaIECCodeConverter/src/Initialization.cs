/*
 * Delegate that produces initialization text as a string from a converter context.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedDelegate]
    public delegate string Initialization(IConverterContext converterContext);
}
