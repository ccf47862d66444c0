using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The algorithm is compatible to before ElreVia 3.3.
	/// </summary>
	[TypeGuid("{E45135BE-7B83-4d53-99D7-9685403410C6}")]
    public class CompatibilityCachingVisualizationAlgorithmHelper : VisualizationAlgorithmHelper 
    {
    }
}
