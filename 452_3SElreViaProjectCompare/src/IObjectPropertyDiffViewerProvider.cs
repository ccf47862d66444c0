/*
 * Input and factory for property diff viewers: the context struct names both projects, member
 * objects and property guids, and a provider turns it into any number of viewers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	#region IObjectPropertyDiffViewerProvider

	public struct ObjectPropertyDiffViewerProviderContext
	{
		public int LeftProjectHandle;
		public Guid LeftMemberGuid;
		public int RightProjectHandle;
		public Guid RightMemberGuid;
		public Guid LeftPropertyGuid;
		public Guid RightPropertyGuid;
	}

	[ReleasedInterface]
	public interface IObjectPropertyDiffViewerProvider
	{
		IEnumerable<IObjectPropertyDiffViewer> CreateObjectPropertyDiffViewers(ObjectPropertyDiffViewerProviderContext ctx);
	}

	#endregion
}
