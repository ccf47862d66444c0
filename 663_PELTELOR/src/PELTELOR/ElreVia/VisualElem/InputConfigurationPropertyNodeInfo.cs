/*
 * Value pair of a simplified-view flag and a rank order.
 */
namespace PELTELOR.ElreVia.VisualElem
{

	public struct InputConfigurationPropertyNodeInfo
	{
		public bool IsSimplifiedView { get; set; }
		public int RankOrder { get; set; }
	}
}
