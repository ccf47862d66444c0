using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.CompilerTypes;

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
