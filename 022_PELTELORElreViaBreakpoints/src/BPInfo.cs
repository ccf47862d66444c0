/*
 * Describes a breakpoint's location in a project object, and the menu actions available for it.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;

	public struct BPInfo
	{
		public int nProjectHandle;
		public Guid objectGuid;
		public long nPosition;	
		public int nLength;
	}

	public enum MenuActionType
	{
		None = 0,
		GoToSourceCode = 1,
	}
}
