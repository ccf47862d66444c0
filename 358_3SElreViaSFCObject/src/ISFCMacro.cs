using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC macro interface
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCMacro : ISFCSegmentElement
	{
		/// <summary>
		/// Returns an ISFCSegment containing the segement of this macro
		/// </summary>
		/// <returns>ISFCSegment containing the elements of this macro</returns>
		ISFCSegment GetSegment();
	}	//ISFCMacro
}	//namespace
