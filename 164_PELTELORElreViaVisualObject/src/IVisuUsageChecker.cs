/*
 * Tests whether a visualization lies in the call tree of a start visualization, with an option to
 * ignore libraries.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IVisuUsageChecker
    {
        bool IsInCallTreeOfStartVisu(IVisualObjectSearchAlgorithms2 searchHelper, 
            string stStartVisu, int nProjectHandleVisuManager, Guid gdAppl, Guid gdVisu, int nProjectHandleVisu, bool bIgnoreLibraries);
    }
}
