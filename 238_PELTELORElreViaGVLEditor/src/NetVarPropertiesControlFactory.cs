/*
 * Supplies the network-variable properties page for global variable lists. It is offered for any
 * GVL type, but Create returns the page only when a set of checks passes. The list must not be
 * persistent or task-local, it must load, its direct parent must be an application, and that
 * application must have network-variable target settings with at least one protocol. If any check
 * fails, Create returns null.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ObjectsWin.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{5E681329-858F-4b28-8F8B-9E57F2E0541B}")]
    public class NetVarPropertiesControlFactory : IPropertiesEditorViewFactory
    {
        #region IPropertiesEditorView Members

        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
			// These two type checks need only the stub's type, so they reject persistent and
			// task-local lists before the object is loaded.
			if (typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
				return null; // we do not want to have network variables for persistent variables

			if (typeof(ITasklocalGVLObject).IsAssignableFrom(mos.ObjectType))
				return null; // we do not want to have network variables for task local variables

			// Loads the list so that FindApplication can walk to its parent through the loaded
			// MetaObject.
			IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if(metaObj == null)
				return null;
			IGVLObject2 gvl = (IGVLObject2)metaObj.Object;
			if (gvl == null)
				return null;
			// a little bit ugly but performance doesn't matter here, gvl is fully loaded, so we can use it
			IApplicationObject2 application = FindApplication(gvl);
			if (application == null)
				return null;
			INetVarTargetSettings ptargetSettings = application.NetVarTargetSettings;
			// A null settings object or a ProtocolCount of 0 means there is nothing to configure,
			// so the page is not created.
			if (ptargetSettings == null || ptargetSettings.ProtocolCount <= 0)
				return null;

			return new NetVarPropertiesControl();
        }

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			if (objectType == null)
				return false;
            // Accepts every GVL type and any embedded types; Create then narrows this down.
            return typeof(IGVLObject).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico");
            }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetworkPropertiesControlFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NetworkPropertiesControlFactory_Name"); }
        }


        #endregion

        #region Private methods

		/// <summary>
		/// Looks only one level up, at the stub of the list's parent. If that parent is not an
		/// application (for example, a folder), the result is null and no page is shown.
		/// </summary>
		private static IApplicationObject2 FindApplication(IGVLObject gvl)
		{
			int projHandle = gvl.MetaObject.ProjectHandle;
			IMetaObjectStub complStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
				projHandle, 
				gvl.MetaObject.ParentObjectGuid);
			if (typeof(IApplicationObject).IsAssignableFrom(complStub.ObjectType))
			{
				IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(
					projHandle, 
					gvl.MetaObject.ParentObjectGuid);
				if (meta == null)
					return null;

				return meta.Object as IApplicationObject2;
			}
			else
				return null;
		}
		#endregion
	}
}
