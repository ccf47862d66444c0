/*
 * Identifies a curve by a curve id and a target key, plus a freely settable Name.
 */
using Lanrovel.Motion.Contracts.Model;


namespace Lanrovel.Motion.Implementations.Model;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
public struct TypeOfCurve : ICurveKey
{
    public TypeOfCurve(int curveId, int targetKey)
    {
        // Zeroes every field first, so Name starts null and the struct is fully assigned before
        // the setters run.
        this = new TypeOfCurve();

        CurveId = curveId;
        TargetKey = targetKey;
    }

    public int CurveId { get; private set; }

    public int TargetKey { get; private set; }

    public string Name { get; set; }
}
