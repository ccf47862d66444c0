using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Tells whether a visualization is in the call tree of a start visualization, caching what it
    /// found for the next question (one instance lives for one check run of the constraint
    /// checkers; the visual editor implements it).
    /// </summary>
    [ReleasedInterface]
    public interface IVisuUsageCheckerCached
    {
        bool IsInCallTreeOfStartVisu(string stStartVisu, int nProjectHandleVisuManager, Guid gdAppl, Guid gdVisu, int nProjectHandleVisu, bool bIgnoreLibraries);
    }
}
