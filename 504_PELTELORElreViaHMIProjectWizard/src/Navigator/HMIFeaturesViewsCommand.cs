using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIFeaturesViewsCommand activates the the tab of the HMIFeaturesNavigator
	/// </summary>
	[TypeGuid("{B9DCA5DC-1772-4D17-828E-EF23A5B53FC8}")]
	//----------------------------------------------------------------------------
	public class HMIFeaturesViewsCommand : AbstractViewCommand
	{
		//class members
		private static readonly Guid GUID_HMIFEATURESNAVIGATORFACTORY = new Guid("{19F2A202-F945-4F96-A8E0-2DD63C6F97EE}");
		/// <summary>
		/// Batch name used to open the features view from a command line; keep it distinct from the
		/// other HMI views.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmifeaturesview" };

		public override Icon LargeIcon
		{
			get
			{
				return HMICommon.ICON_HMI_LARGE;
			}
		}
		public override string Description
		{
			get
			{
				return Strings.HMIFeatures_Description;
			}
		}
		public override string Name
		{
			get
			{
				return Strings.HMIFeatures_Name;
			}
		}
		public override Icon SmallIcon
		{
			get
			{
				return HMICommon.ICON_HMI_SMALL;
			}
		}
		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		/// <summary>
		/// Must equal the type guid of HMIFeaturesNavigatorFactory so the right navigator tab is
		/// activated.
		/// </summary>
		protected override Guid FactoryGuid
		{
			get
			{
				return GUID_HMIFEATURESNAVIGATORFACTORY;
			}
		}
		//implementation of ElreVia.Core.Commands.ICommand

		/// <summary>
		/// Determines whether a command is visible or hidden.
		/// </summary>
		/// <param name="bContextMenu"><c>true</c>, if the command is displayed in a context menu; otherwise, <c>false</c>.</param>
		/// <returns><c>true</c>, if the command is visible; otherwise, <c>false</c>.</returns>
		public override bool IsVisible(bool bContextMenu)
		{
			// Shown only in regular menus, and only while the HMI perspective option is enabled.
			return !bContextMenu && OptionHelper.UseHmiPerspective;
		}
	}	
}
