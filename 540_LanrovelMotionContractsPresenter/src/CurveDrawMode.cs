/*
 * Lists the curve view's editing modes: pointer selection and the curve shapes that can be drawn.
 * Each of these carries a Description label, and aliases and two extra modes follow without one.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// The members are exclusive modes; OR-ing them gives no combination, since 1 | 2 is 3, which
    /// is DrawThirdDegreePolynomial.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum CurveDrawMode
    {
        [Description("Pointer")]
        MouseSelection = 0,
        [Description("Point")]
        DrawPoint = 1,
        [Description("Straight Line")]
        DrawLine = 2,
        [Description("Polynomial 2")]
        DrawSecondDegreePolynomial = 3,
        [Description("Polynomial 3")]
        DrawThirdDegreePolynomial = 4,
        [Description("Polynomial 5")]
        DrawFifthDegreePolynomial = 5,
        /// <summary>
        /// No member has the value 6 or 8, so casting either number yields an undefined mode.
        /// </summary>
        [Description("Polynomial 7")]
        DrawSeventhDegreePolynomial = 7,
        [Description("Sine Line Combination")]
        DrawSineLineCombination = 9,
        [Description("Simple Sine")]
        DrawSimpleSine = 10,
        [Description("Tappet")]
        DrawTappet = 11,
        [Description("Quadratic Parabola")]
        DrawQuadraticParabola = 12,
        [Description("Sloped Sine")]
        DrawSlopedSine = 13,
        [Description("Modified Sine")]
        DrawModifiedSine = 14,
        [Description("Modified Acceleration Trapezoid")]
        DrawModifiedAccelerationTrapezoid = 15,
        [Description("Interpolation")]
        DrawInterpolation = 16,
        [Description("Modified Acceleration Trapezoid DR")]
        DrawModifiedAccelerationTrapezoidDR = 17,
        [Description("Harmonic Combination VR")]
        DrawHarmonicCombinationVR = 18,
        [Description("Harmonic Combination RV")]
        DrawHarmonicCombinationRV = 19,

        // The graph and tappet views (548) name these modes.
        NormalCurve = MouseSelection,
        /// <summary>
        /// Both aliases equal 11, so Enum.ToString on 11 may return any of the three names, and the
        /// aliases have no Description.
        /// </summary>
        Tappet = DrawTappet,
        CurveTappet = DrawTappet,
        /// <summary>
        /// The values 20 and 21 are new modes with no Description.
        /// </summary>
        CamShaft = 20,
        Symmetric = 21,
    }
}
