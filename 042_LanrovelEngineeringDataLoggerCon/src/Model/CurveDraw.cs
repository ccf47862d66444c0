/*
 * Which curve data to draw: none, horizontal, vertical or all, with All aliasing AllData.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum CurveDraw
    {
        None,
        HorizontalDataOnly,
        VerticalDataOnly,
        AllData,
        All = AllData
    }
}
