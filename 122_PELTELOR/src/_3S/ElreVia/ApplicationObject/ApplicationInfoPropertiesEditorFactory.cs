/*
 * Registers the application info properties editor with the host. It accepts only object types
 * that implement IApplicationObject and builds a new control on every Create call, without using
 * the given stub. Its name and description come from localized string resources, and its icon is
 * loaded from an embedded resource.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ApplicationObject
{
	[TypeGuid("{E28DCB8D-767F-4192-85CA-3C6BE2251051}")]
	public class ApplicationInfoPropertiesEditorFactory : IPropertiesEditorViewFactory, IEditorViewFactory
	{

		#region IEditorViewFactory Members

		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new ApplicationInfoPropertiesControl();
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationInfoPropertiesName"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationInfoPropertiesDescription"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
		}

		public Icon LargeIcon
		{
			// No separate large icon exists, so the small one is returned for both sizes.
			get { return SmallIcon; }
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return (objectType != null) && (typeof(IApplicationObject).IsAssignableFrom(objectType));
		}

		#endregion
	}
}
