/*
 * An implementation object that keeps its routing paths in a settable connection path table.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCRoutingImplementationObject : ICFCImplementationObject
	{
		ICFCConnectionPathTable RoutingPaths { get; set; }
	}

    /// <summary>
    /// The second version adds a settable flag telling whether the elements are space optimized.
    /// </summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCRoutingImplementationObject2 : ICFCRoutingImplementationObject
    {
        bool AreElementsSpaceOptimized { get; set; }
    }
}
