using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// The HMIDatasourcesViewsCommand activates the the tab of the HMIDatasourcesNavigator
	/// </summary>
	[TypeGuid("{36C3EBCA-445E-4946-8011-026E62BE9790}")]
	//----------------------------------------------------------------------------
	public class HMIDatasourcesViewsCommand : AbstractViewCommand
	{
		//class members
		private static readonly Guid GUID_HMIDATASOURCESNAVIGATORFACTORY = new Guid("{9F1BFF80-59CD-47DC-B4D0-C8C4F386CF1F}");
		/// <summary>
		/// Batch name used to open this view from a command line; it must stay unique among view
		/// commands.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "hmidatasourcesview" };

		public override Icon LargeIcon
		{
			get
			{
				return HMICommon.ICON_DEVICES_LARGE;
			}
		}
		public override string Description
		{
			get
			{
				return Strings.HMIDatasources_Description;
			}
		}
		public override string Name
		{
			get
			{
				return Strings.HMIDatasources_Name;
			}
		}
		public override Icon SmallIcon
		{
			get
			{
				return HMICommon.ICON_DEVICES_SMALL;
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
		/// Must match the type guid of HMIDatasourcesNavigatorFactory, or the command opens no
		/// pane.
		/// </summary>
		protected override Guid FactoryGuid
		{
			get
			{
				return GUID_HMIDATASOURCESNAVIGATORFACTORY;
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
			// Hidden in context menus and whenever the HMI perspective option is off.
			return !bContextMenu && OptionHelper.UseHmiPerspective;
		}
	}	
}
