/*
 * Names each trace setting that a comparison can report as differing. It covers record and trigger
 * settings, per-variable graph styling and warning limits, curve filling and gradients, axis
 * scaling and tick marks, background, and trend recording intervals.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare
{
    /// <summary>
    /// Describes one entity of a trace configuration, which is used to store
    /// a difference between one or two traces.
    /// </summary>
    public enum ConfigurationEntry
        : int
    {
        /// <summary>
        /// No member has an explicit value, so Undefined is zero and each later member is one more
        /// than the one before; inserting a member anywhere but the end shifts the number of every
        /// member after it.
        /// </summary>
        Undefined,
        Comment,
        TaskName,
        TriggerEnabled,
        TriggerVariable ,
        TriggerLevel ,
        TriggerEdge ,
        PostTriggerSamples,
        Condition,
        EveryNCycles,
        Autostart ,
        Microseconds,
        AdditionalRuntimeBufferForNMilliseconds,
        VariableName,
        GraphColor,
        /// <summary>
        /// Colors are kept as pairs of a plain color and a style color, as in GraphColor with
        /// GraphStyleColor, so a difference can be recorded in either one.
        /// </summary>
        GraphStyleColor,
        PointType ,
        LineType ,
        MaxWarningArea ,
        ActivateMaxWarning ,
        MaxColor ,
        MaxStyleColor ,
        MinWarningArea ,
        ActivateMinWarning ,
        MinColor ,
        MinStyleColor,
        VisibilityVariableName,
        LineStyle,
        LineWidth,
        CurveType,
        FillingType,
        FillingColor,
        FillingStyleColor,
        FillingAlphaColor,
        GradientType,
        GradientColor1,
        GradientStyleColor1,
        GradientColor2,
        GradientStyleColor2,
        GradientAngle,
        GradientCenterX,
        GradientCenterY,
        GradientUseTwoColors,
        GradientBrightness,
        GradientColorBrightness,
        GradientStyleColorBrightness,
        UseFillColor,
        RecordCondition,
        Mode,
        MinVal,
        MaxVal,
        Range,
        DrawDescription,
        Description,
        Color,
        Font,
        DrawGrid,
        GridColor,
        TickMarkFixedSpacing,
        TickMarkFixedDistance,
        TickMarkFixedSubdivisions,
        GridStyleColor,
        StyleFont,
        MinimumVariable,
        MaximumVariable,
        BgColor,
        UseBgColor,
        BgStyleColor,
        DrawBackground,
        TrendVariableSettingVisibilityValue,
        RecordByTask,
        RecordByInterval,
        IntervalTimeValue,
        IntervalTimeUnit,
        IntervalTaskPriority,
        MeasurementSlowdownFactor
    }
}
