/*
 * An obsolete view kind with a read-only IsVisible flag; IFrame10's ConsiderOccasionalViews is
 * obsolete alongside it.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	[Obsolete("Since SP14 Occasional views are not supported any more.")]
	public interface IOccasionalView : IView
	{
		bool IsVisible { get; }
	}
}
