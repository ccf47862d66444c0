/*
 * Extends IFrame9 with a settable ShowBreadcrumbs switch and a ConsiderOccasionalViews flag that
 * is obsolete together with IOccasionalView.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame10 : IFrame9
	{
		bool ShowBreadcrumbs { get; set; }

		[Obsolete("Since SP14 Occasional views are not supported any more and this property will not be evaluated any more.")]
		bool ConsiderOccasionalViews { get; set; }
	}
}
