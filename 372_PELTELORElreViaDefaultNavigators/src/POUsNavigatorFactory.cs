/*
 * Sets up the left-docked POUs navigator through the base factory under the same Guid it declares
 * as its TypeGuid, passing "POUs", which equals WellKnownFilters.POUs. Unlike the device
 * navigator, it subscribes to no events.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Project;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Online;

	[TypeGuid("{21AF5390-2942-461a-BF89-951AAF6999F1}")]
	public class POUsNavigatorFactory : AbstractNavigatorFactory
	{
		#region Constructor

		public POUsNavigatorFactory()
			: base("POUs_Name",
			"POUs_Description",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.POUsSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.POUsLarge.ico",
			DockingPosition.Left,
			new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"),
			false,
			"POUs",
			new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"))
		{
		}

		#endregion
	}
}
