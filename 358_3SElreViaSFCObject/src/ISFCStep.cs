using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC step interface
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCStep : ISFCSegmentElement, ISFCContainer
	{
		/// <summary>
		/// Attribute of SFCMainAction
		/// </summary>
		/// <remarks>
		/// Try use instead MainAction.Value != null
		/// </remarks>
		ISFCAttribute MainAction { get; }
		/// <summary>
		/// 		Attribute of SFCEntryAction
		/// </summary>
		/// <remarks>
		/// Try use instead EntryAction.Value != null
		/// </remarks>
		ISFCAttribute EntryAction { get; }
		/// <summary>
		/// Attribute of SFCExitAction
		/// </summary>
		/// <remarks>
		/// Try use instead ExitAction.Value != null
		/// </remarks>
		ISFCAttribute ExitAction { get; }
		/// <summary>
		/// 		Attribute of SFCDurationMin
		/// </summary>
		/// <remarks>
		/// Try use instead minTime != null
		/// </remarks>
		ISFCAttribute MinTime { get; }
		/// <summary>
		/// 		SFCStepTimeout Attribute
		/// </summary>
		/// <remarks>
		/// Try use instead MaxTime != null
		/// </remarks>
		ISFCAttribute MaxTime { get; }
		/// <summary>
		/// Init step flag
		/// </summary>
		bool InitStep {get;set;}
			
		/// <summary>
		/// Action associations are indexed separately from the container's Get and Remove
		/// positions.
		/// </summary>
		ISFCActionAssociation GetActionAssociation(Int32 idx);
		/// <summary>
		/// Insert position is an index into the association list, counted by ActionCount.
		/// </summary>
		void InsertActionAssociation(int idx, ISFCActionAssociation aa);
		void AppendActionAssociation(ISFCActionAssociation aa);
		/// <summary>
		/// Later associations shift down by one, so indices taken before removal are no longer
		/// valid.
		/// </summary>
		void RemoveActionAssociation(int idx);
		/// <summary>
		/// Counts action associations only; main, entry and exit actions are attributes and not
		/// included.
		/// </summary>
		int ActionCount{get;}
	}	//ISFCStep

	/// <summary>
	/// SFC Step
	/// </summary>
	/// <remarks>	Step actions may now be embedded IObjects </remarks>
	[ReleasedInterface()]
	public interface ISFCStep2 : ISFCStep
	{
		/// <summary>
		/// Main action
		/// </summary>
		IObject EmbeddedMainAction {get;set;}
		/// <summary>
		/// Get or set the IObjectProperties of the embedded main action IObject
		/// </summary>
		System.Collections.Generic.IList<IObjectProperty> EmbeddedMainActionProperties {get;}

		/// <summary>
		/// Entry action
		/// </summary>
		IObject EmbeddedEntryAction {get;set;}
		/// <summary>
		/// Get or set the IObjectProperties of the embedded entry action IObject
		/// </summary>
		System.Collections.Generic.IList<IObjectProperty> EmbeddedEntryActionProperties {get;}

		/// <summary>
		/// Exit action
		/// </summary>
		IObject EmbeddedExitAction {get;set;}
		/// <summary>
		/// Get or set the IObjectProperties of the embedded exit action IObject
		/// </summary>
		System.Collections.Generic.IList<IObjectProperty> EmbeddedExitActionProperties {get;}
	}	//ISFCStep2
}	//namespace
