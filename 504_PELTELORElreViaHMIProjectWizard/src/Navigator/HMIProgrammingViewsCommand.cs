using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIProgrammingViewsCommand activates the the tab of the HMIProgrammingNavigator
	/// </summary>
	[TypeGuid("{A37956B2-67C2-44FA-82B9-C062CDDB36DB}")]
	//----------------------------------------------------------------------------
	public class HMIProgrammingViewsCommand : AbstractViewCommand
	{
		//class members
		private static readonly Guid GUID_HMIPROGRAMMINGNAVIGATORFACTORY = new Guid("{348B44DE-D995-4E78-83E0-1ADF258144A2}");
		/// <summary>
		/// Batch name for opening the programming view from a command line; keep it unique.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmiprogrammingview" };

		public override Icon LargeIcon
		{
			get
			{
				return HMICommon.ICON_APPLICATION_LARGE;
			}
		}
		public override string Description
		{
			get
			{
				return Strings.HMIProgramming_Description;
			}
		}
		public override string Name
		{
			get
			{
				return Strings.HMIProgramming_Name;
			}
		}
		public override Icon SmallIcon
		{
			get
			{
				return HMICommon.ICON_APPLICATION_SMALL;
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
		/// Must equal the type guid of HMIProgrammingNavigatorFactory.
		/// </summary>
		protected override Guid FactoryGuid
		{
			get
			{
				return GUID_HMIPROGRAMMINGNAVIGATORFACTORY;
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
			// Hidden in context menus and when the HMI perspective option is off.
			return !bContextMenu && OptionHelper.UseHmiPerspective;
		}
	}//class
}
