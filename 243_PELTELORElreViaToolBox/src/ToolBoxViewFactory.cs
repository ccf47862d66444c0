/*
 * Factory that creates ToolBoxView instances and supplies their name, description and icons from
 * the engine resource manager. Name and small icon use the same resource keys as the view's
 * Caption and SmallIcon, and LargeIcon reuses the small icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ToolBox
{
	[TypeGuid("{1C243B97-28C7-494b-BF6C-4B158342FA86}")]
	public class ToolBoxViewFactory : IViewFactory
	{
		#region IViewFactory Members
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolBox_Description"); }
		}

		/// <summary>
		/// Each call builds a new view with its own model and polling timer.
		/// </summary>
		public IView Create()
		{
			return new ToolBoxView();
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolBox_Name"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico");}
		}
		#endregion
	}
}
