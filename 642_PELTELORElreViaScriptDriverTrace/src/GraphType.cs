/*
 * Plot styles for a trace variable; add_trace_variable stores the chosen member's integer value in
 * nGraphType.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    public enum GraphType : int
    {
        NOTYPE = 0,
        LINES_POINTS = 1,
        CROSSES = 2,
        CURVES = 3,
        STEPS_POINTS = 4,
        POINTS = 5,
        CIRCLE_CROSSES = 6,
        BOXPOINTS = 7,
        LINES = 8,
        STEPS = 9,
        LINES_CROSSES = 10,
        STEPS_CROSSES = 11,
    }
}
