using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIFeaturesNavigatorFactory is a factory for HMIViewFeaturesNavigators in the main HMI perspective.
	/// </summary>
	[TypeGuid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}")]
	//----------------------------------------------------------------------------
	public class HMIFeaturesNavigatorFactory : AbstractHMINavigatorFactory
	{
		//class members
		internal static readonly Guid HMIFeaturesSV_Guid = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		//------------------------------------------------------------------------ 
		public HMIFeaturesNavigatorFactory()
			: base(Strings.HMIFeatures_Name, Strings.HMIFeatures_Description, HMICommon.ICON_HMI_SMALL, HMICommon.ICON_DEVICES_LARGE, DockingPosition.Left | DockingPosition.Right, new Guid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}"), false, "HMIFeatures", HMIFeaturesSV_Guid)
		{ }

	}
}
