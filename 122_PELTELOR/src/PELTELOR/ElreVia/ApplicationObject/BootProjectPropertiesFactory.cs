/*
 * Supplies the boot application properties view for any object type that implements
 * IOnlineApplicationObject5. Create asks the object itself when its type supports the
 * boot-properties-control interface, and returns null when the object asks not to show the view;
 * otherwise it returns a new BootProjectProperties.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ApplicationObject
{
	[TypeGuid("{C2B19761-48BA-4e42-B0D8-897B24E11255}")]
	public class BootProjectPropertiesFactory : IPropertiesEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
            // The object is opened for reading only when its type implements the interface, so
            // other objects are not loaded just to build the view.
            if (typeof(IApplicationObjectSupportingBootPropertiesControl).IsAssignableFrom(mos.ObjectType))
            {
                IApplicationObjectSupportingBootPropertiesControl obj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IApplicationObjectSupportingBootPropertiesControl;
                if (obj != null)
                    if (!obj.DisplayBootApplicationPropertiesInUI)
                        return null;
            }
			return new BootProjectProperties();
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
            // A null type is refused, and embeddedObjectTypes is not consulted.
            return objectType == null ? false : typeof(IOnlineApplicationObject5).IsAssignableFrom(objectType);
		}

		public Icon LargeIcon
		{
            // The large icon reuses the small application icon.
            get { return SmallIcon; }
		}
		
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BootAppPropertiesDescription"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BootAppPropertiesName"); }
		}

		public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
		}
	}
}
