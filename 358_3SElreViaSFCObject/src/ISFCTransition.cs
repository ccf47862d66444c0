using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC Transition interface
	/// </summary>
	/// <remarks>
	/// This element is used to identify a transition point in SFC. The implementation
	/// details are stated in the POU itself. This element identifies the starting
	/// point for evaluation and the begin for executing actions.
	/// 
	/// <br></br><br></br><b>Attributes</b>
	/// <br></br>A segment of action associations has no attributes and must be used inside steps.
	/// <br></br>Transition name: identifier of transition for this purposes
	/// <br></br>Prio: priority for concurrent transitions
	/// Condition: used to define a transition condition in FBD or LD language except ST
	/// Condition ST: used to define a transition condition in ST, no other language
	/// can use this definition. Used to internal represent the condition from the ST editor
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCTransition : ISFCSegmentElement
	{
		/// <summary>
		/// Returns the ID of the transition interesting source
		/// </summary>
		long IDTransInteresting {get;}
		/// <summary>
		/// Attribute of SFCCondition
		/// </summary>
		/// <remarks>
		/// Try use condition instead Condition.Value != null
		/// </remarks>
		ISFCAttribute Condition { get;}
		/// <summary>
		/// Attribute of  SFCConditionST
		/// </summary>
		/// <remarks>
		/// Try use instead ConditionST != null
		/// </remarks>
		ISFCAttribute ConditionST { get;}
	}	//ISFCTransition

	/// <summary>
	/// SFC Transition
	/// </summary>
	/// <remarks>
	/// Transition conditions may now be embedded IObject as well as just text. Please note that
	/// either the embedded IObject or the ConditionST attributem will be used by the current
	/// version of the SFCImplementationObject.
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCTransition2 : ISFCTransition
	{
		/// <summary>
		/// Embedded object that represent the transition condition (in ST)
		/// </summary>
		IObject EmbeddedTransition {get;set;}
		
		/// <summary>
		/// Get or set the IObjectProperties of the embedded transition IObject
		/// </summary>
		System.Collections.Generic.IList<IObjectProperty> EmbeddedTransitionProperties {get;}
	}	//ISFCTransition2
}	//namespace
