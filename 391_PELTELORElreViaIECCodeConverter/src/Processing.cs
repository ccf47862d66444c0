/*
 * Delegate that returns a string for a data type path component within a converter context.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedDelegate]
    public delegate string Processing(IConverterContext converterContext, IDataTypePathComponent dataTypePathComponent);
}
