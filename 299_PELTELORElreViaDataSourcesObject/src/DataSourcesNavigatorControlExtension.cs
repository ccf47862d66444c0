/*
 * Adds a decoration to the project navigator for objects that carry an AutoGenProperty: a
 * decorating icon showing whether the object has been made editable, and dark green text. Only the
 * rendering callback is supplied, and the other callback getters return null.
 */
namespace PELTELOR.ElreVia.DataSourcesObject
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.NavigatorControl;
	using System.Drawing;

	[TypeGuid("{311F1828-D6FE-4F98-A05C-601640C4A557}")]
	public class DataSourcesNavigatorControlExtension : INavigatorControlExtension3 {
		public NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control)
		{
			return null;
		}

		public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
		{
			return null;
		}

		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
			return null;
		}

		public void RenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			//simulate construction of metaobject on demand
			IMetaObjectStub metaObjectOnDemand;
			// Objects without the property are drawn unchanged.
			AutoGenProperty agp = ObjHelper.GetAutoGenProperty(metaObject.ProjectHandle, metaObject.ObjectGuid, out metaObjectOnDemand);
			if (agp != null) {
				Icon icon;
				if (agp.Editable) {
					icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DataSourcesObject.Resources.AutoGenEdited.ico");
				} else {
					icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DataSourcesObject.Resources.AutoGen.ico");
				}
				// Appends to the icons left by other extensions instead of replacing them. A null
				// array becomes a one-element array; an array of 2 grows to 3, and this icon lands
				// at index 2.
				if (decoratingIcons == null) {
					decoratingIcons = new Icon[1];
				} else {
					System.Array.Resize(ref decoratingIcons, decoratingIcons.Length + 1);
				}
				decoratingIcons[decoratingIcons.Length - 1] = icon;
				foreColor = Color.DarkGreen;
			}
		}
		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
		{
			return new NavigatorRenderingCallback(this.RenderingCallback);
		}
	}
}
