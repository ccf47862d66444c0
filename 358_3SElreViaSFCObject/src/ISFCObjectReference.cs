using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	///<summary>SFC Object reference for enumeration</summary>
	public enum SFCReferencedObjectType
	{
		///<summary>The referenced object is the main action field of an SFC step</summary>
		[ReleasedEnumMember()]
		StepMain,
		///<summary>The referenced object is the entry action field of an SFC step</summary>
		[ReleasedEnumMember()]
		StepEntry,
		///<summary>The referenced object is the exit action field of an SFC step</summary>
		[ReleasedEnumMember()]
		StepExit,
		///<summary>The referenced object is a SFC action association</summary>
		[ReleasedEnumMember()]
		Association,
		///<summary>The referenced object is a SFC transition field</summary>
		[ReleasedEnumMember()]
		Transition
	}

	/// <summary>SFC Object reference</summary>
	[ReleasedInterface()]
	public interface ISFCObjectReference
	{
		/// <summary>Name</summary>
		string Name {get; set;}
		/// <summary>Guid of referenced object</summary>
		Guid ObjectGuid {get; set;}
		/// <summary>Guid of owner object</summary>
		Guid OwnerObjectGuid {get; set;}
		/// <summary>Reference type</summary>
		SFCReferencedObjectType RefType {get; set;}
		/// <summary>Attribute</summary>
		ISFCAttribute Attribute {get; set;}
		/// <summary>Transition</summary>
		ISFCTransition Transition {get; set;}
		/// <summary>Step</summary>
		ISFCStep Step {get; set;}
		/// <summary>Is referenced object embedded</summary>
		bool Embedded {get; set;}
	}
}	//namespace
