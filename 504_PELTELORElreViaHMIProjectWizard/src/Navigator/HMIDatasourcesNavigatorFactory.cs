using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIDatasourcesNavigatorFactory is a factory for HMIDatasourcesNavigators in the main HMI perspective.
	/// </summary>
	[TypeGuid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}")]
	//----------------------------------------------------------------------------
	public class HMIDatasourcesNavigatorFactory : AbstractHMINavigatorFactory
	{
		//------------------------------------------------------------------------ 
		public HMIDatasourcesNavigatorFactory()
			: base(Strings.HMIDatasources_Name, Strings.HMIDatasources_Description, HMICommon.ICON_DEVICES_SMALL, HMICommon.ICON_DEVICES_LARGE, DockingPosition.Left | DockingPosition.Right, new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}"), false, "HMIDatasources", new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{ }
	}
}
