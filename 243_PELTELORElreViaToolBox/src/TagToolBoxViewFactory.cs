/*
 * Plugs the tag toolbox into the view framework. Create builds a new TagToolBoxView on each call,
 * while the name, description and icons are read from the engine's resource manager under fixed
 * keys. Both icon sizes resolve to the same resource.
 */
using System.Text;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Selection;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ToolBox
{
	[TypeGuid("{BB2DDB9F-7490-4702-962C-E63194E7BD94}")]
	public class TagToolBoxViewFactory : IViewFactory
	{
		#region IViewFactory Members

		/// <summary>
		/// Returns the small icon, so a view host asking for either size gets the same image.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolBox_Description"); }
		}

		public PELTELOR.ElreVia.Core.Views.IView Create()
		{
			return new TagToolBoxView();
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolBox_Name"); }
		}

		public System.Drawing.Icon SmallIcon
		{
			// Each get asks the resource manager again; nothing is cached in this factory.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico"); }
		}
		#endregion
	}
}
