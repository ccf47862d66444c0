using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// An element that stands in a segment: a step, transition, branch, jump or macro.
	/// Written from its callers (ISFCSegment, ISFCStep, ISFCTransition, ISFCBranch, ISFCMacro); no part declares it.
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCSegmentElement : ISFCElement
	{
	}	//ISFCSegmentElement

	/// <summary>
	/// A jump to a step of the chart. Written from its callers (ISFCElementFactory, ISFCElementVisitor); no part declares it.
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCJump : ISFCSegmentElement
	{
	}	//ISFCJump
}	//namespace
