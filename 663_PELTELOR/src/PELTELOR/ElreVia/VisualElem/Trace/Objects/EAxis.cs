/*
 * Tells which axis of a trace a setting belongs to; it is byte-sized and has fixed values.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// Axis type
    /// </summary>
    enum EAxis
        : byte
    {
        TimeAxis = 0,
        YCommon = 1,
        AdditionalYAxis = 2
    }
}
