namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    using System;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using static PELTELOR.ElreVia.VisualObject.Utilities;

    /// <summary>
    /// Helper class providing constant variable names for the trace generated code.
    /// </summary>
    public abstract class VariableNames
    {
        /// <summary>
        /// The name of the variable for accessing plot lib functions.
        /// </summary>
        public const string PlotLib = "m_plotLib";

        /// <summary>
        /// The name of the variable holding the axis system.
        /// </summary>
        public const string AxisSystem = "axisSystem";

        /// <summary>
        /// The name of the variable holding the axis system configuration.
        /// </summary>
        public const string AxisSystemConfig = "axisSystemConfig";

        /// <summary>
        /// The name of the variable holding the line graph.
        /// </summary>
        public const string LineGraph = "arrLineGraph";

        /// <summary>
        /// The name of the variable holding the graph type configuration.
        /// </summary>
        public const string GraphTypeConfig = "arrGraphTypeConfig";

        /// <summary>
        /// The name of the variable holding the distance of the static axis to the o-axis.
        /// </summary>
        public const string StaticPosition = "m_StaticPosition";

        /// <summary>
        /// The name of the variable holding the sub division vector for the x-axis.
        /// </summary>
        public const string SubDivisionVectorX = "subDivX";

        /// <summary>
        /// The name of the variable holding the sub division vector for the y-axis.
        /// </summary>
        public const string SubDivisionVectorY = "subDivY";
    }
}
