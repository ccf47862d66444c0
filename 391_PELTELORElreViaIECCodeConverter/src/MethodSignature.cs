/*
 * Delegate that builds a method signature string from the converter context alone.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedDelegate]
    public delegate string MethodSignature(IConverterContext converterContext);
}
