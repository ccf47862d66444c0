using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	///<summary>Kinds of objects to be collected</summary>
	[System.Flags]
	public enum ObjectsCollectorModes
	{
		///<summary>Nothing</summary>
		[ReleasedEnumMember()]
		None = 0,
		///<summary>Main actions of steps</summary>
		[ReleasedEnumMember()]
		StepMain = 1,
		///<summary>Entry actions of steps</summary>
		[ReleasedEnumMember()]
		StepEntry = 2,
		///<summary>Exit actions of steps</summary>
		[ReleasedEnumMember()]
		StepExit = 4,
		///<summary>All actions of steps</summary>
		[ReleasedEnumMember()]
		StepInternal = 7,
		///<summary>Action associations</summary>
		[ReleasedEnumMember()]
		Association = 8,
		///<summary>Transitions</summary>
		[ReleasedEnumMember()]
		Transition = 16,
		///<summary>All actions</summary>
		[ReleasedEnumMember()]
		AllActions = 15,
		///<summary>All actions and transitions</summary>
		[ReleasedEnumMember()]
		All = 31
	}
}	//namespace
