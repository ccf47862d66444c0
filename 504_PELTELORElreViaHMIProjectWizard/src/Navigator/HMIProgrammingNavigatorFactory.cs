using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIProgrammingNavigatorFactory is a factory for HMIProgrammingNavigators in the main HMI perspective.
	/// </summary>
	[TypeGuid("{348B44DE-D995-4E78-83E0-1ADF258144A2}")]
	//----------------------------------------------------------------------------
	public class HMIProgrammingNavigatorFactory : AbstractHMINavigatorFactory
	{
		//------------------------------------------------------------------------
		public HMIProgrammingNavigatorFactory()
			: base(Strings.HMIProgramming_Name, Strings.HMIProgramming_Description, HMICommon.ICON_APPLICATION_SMALL, HMICommon.ICON_APPLICATION_LARGE, DockingPosition.Left | DockingPosition.Right, new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}"), false, "HMIProgramming", new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{ }
	}
}
