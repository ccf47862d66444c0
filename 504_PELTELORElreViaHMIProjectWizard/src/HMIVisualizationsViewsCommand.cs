/*
 * Exposes the visualizations navigator as a view command. Its name, description and icons reuse
 * the navigator's strings and icons. The batch form is "view hmivisualizationsview", and
 * FactoryGuid points at the navigator factory.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.HMIProjectWizard.Navigator;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
	[TypeGuid("{321F5799-B306-4556-B7B7-DCA9429A0436}")]
	public class HMIVisualizationsViewsCommand : AbstractViewCommand
	{
		/// <summary>
		/// Has to equal the TypeGuid of HMIVisualizationsNavigatorFactory, otherwise the command
		/// targets a different view.
		/// </summary>
		private static readonly Guid GUID_HMIVISUALIZATIONSNAVIGATORFACTORY = new Guid("{163DE20D-EA47-47BD-A24F-F1F15B7C78B9}");
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmivisualizationsview" };

		public override Icon LargeIcon
		{
			get { return HMICommon.ICON_HMI_LARGE; }
		}

		public override string Description
		{
			get { return Strings.HMIVisualizations_Description; }
		}

		public override string Name
		{
			get { return Strings.HMIVisualizations_Name; }
		}

		public override Icon SmallIcon
		{
			get { return HMICommon.ICON_HMI_SMALL; }
		}

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		protected override Guid FactoryGuid
		{
			get { return GUID_HMIVISUALIZATIONSNAVIGATORFACTORY; }
		}

		/// <summary>
		/// The command is never offered in context menus. Elsewhere it is shown only while the HMI
		/// perspective option is enabled.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu) // don't allow to open multiple instances of the view into a split editor view-region
			{
				return false;
			}
			return OptionHelper.UseHmiPerspective;
		}
	}
}
