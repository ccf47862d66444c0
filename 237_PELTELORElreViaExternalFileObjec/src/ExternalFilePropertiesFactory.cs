/*
 * Registers the external file properties view with the host. AcceptsObjectType returns false for a
 * null type and true for any type assignable to IExternalFileObject, ignoring the embedded types.
 * Create then returns a fresh ExternalFileProperties, which the host must still initialize with an
 * editor. The name, description and icons come from resources.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PlcLogicObject;
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
namespace PELTELOR.ElreVia.ExternalFileObject
{
    [TypeGuid("{AB392B3E-DF7C-46d8-8C3C-7CE899C248FB}")]
    public class ExternalFilePropertiesFactory : IPropertiesEditorViewFactory, IEditorViewFactory
    {
        #region IPropertiesEditorViewFactory Members

        /// <summary>
        /// Each call gives a new control; the stub is not used.
        /// </summary>
        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            return new ExternalFileProperties();
        }

        #endregion
        #region IEditorViewFactory

        /// <summary>
        /// Returns whether this factory can create an editor for or show the properties of the specified object type
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            if (objectType == null)
                return false;
            return typeof(IExternalFileObject).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// There is no separate large icon; the small one is returned.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExternalFilePropertiesFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExternalFilePropertiesFactory_Name"); }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ExternalFileObject.Resources.ExternalFileSmall.ico");
            }
        }
        #endregion
    }
}
