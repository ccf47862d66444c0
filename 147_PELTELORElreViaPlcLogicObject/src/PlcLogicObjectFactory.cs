/*
 * Factory that creates PlcLogicObject instances and supplies their catalog data: a name and
 * description from resources, embedded icons, and the base name "PLCLogic". It has no wizard page
 * or name control, and batch arguments are ignored. Once a new object exists in a project,
 * ObjectCreated may add an application object as its child. It skips this if a child application
 * already exists. The child's name comes from the target settings of the root device, with
 * "Application" as the fallback.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Progress=PELTELOR.ElreVia.Core.Progress;
using System.Drawing;
using s = PELTELOR.ElreVia.PlcLogicObject.Strings;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    [TypeGuid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}")]
	public class PlcLogicObjectFactory : IObjectFactory
	{
        /// <summary>
        /// Default for automatic application creation; an OEM customization boolean with the
        /// category and setting below overrides it when present.
        /// </summary>
        private const bool AutomaticallyCreateApplicationObject = true;
        private const string CreateApplicationOEMCustomizationCategory = "PlcLogicObject";
        private const string CreateApplicationOEMCustomizationSetting = "AutomaticallyCreateApplicationObject";
        
        /// <summary>
        /// Reads the attribute from PlcLogicObjectFactory itself, not from a derived type, and
        /// returns Guid.Empty when no TypeGuid attribute is found.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                object[] o = typeof(PlcLogicObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                TypeGuidAttribute[] tgs = o as TypeGuidAttribute[];
                if (tgs != null && tgs.Length > 0)
                    return tgs[0].Guid;
                return Guid.Empty;
            }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(s), "ObjectName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(s), "ObjectDescription"); }
        }

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PlcLogicObject.Resources.SmallIcon.ico"); }
		}

		public Icon LargeIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PlcLogicObject.Resources.LargeIcon.ico"); }
		}

		public Control WizardPage
		{
            get { return null; }
		}

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "PLCLogic"; }
        }

		public virtual IObject Create()
		{
			return new PlcLogicObject();
		}

        /// <summary>
        /// If the stub for the new object is null, the duplicate check is skipped and an
        /// application is still added under the default name, because the name lookup receives
        /// null.
        /// </summary>
        public virtual void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            bool automaticallyCreateApp = AutomaticallyCreateApplicationObject;
            if (APEnvironment.Engine.OEMCustomization.HasValue(CreateApplicationOEMCustomizationCategory, CreateApplicationOEMCustomizationSetting))
                automaticallyCreateApp = APEnvironment.Engine.OEMCustomization.GetBoolValue(CreateApplicationOEMCustomizationCategory, CreateApplicationOEMCustomizationSetting);
            if (automaticallyCreateApp)
                {
                IMetaObjectStub plclogic = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                if (plclogic != null)
                {
                    // Stops without adding anything as soon as one existing child's type
                    // implements IApplicationObject, so calling this twice does not create two
                    // applications.
                    foreach (Guid child in plclogic.SubObjectGuids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, child);
                        if (stub != null)
                        {
                            if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                                return;
                        }
                    }
                }
                IApplicationObject app = APEnvironment.CreateApplicationObject();
                {
                    String appName = GetApplicationNameFromTargetSettings(plclogic);
                    // The application is added under the PLC logic object with a freshly generated
                    // guid.
                    APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), app, appName, -1);
                }
            }
        }

		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

        public virtual Type ObjectType
        {
            get
            {
                return typeof(PlcLogicObject);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return false;
        }

        /// <summary>
        /// Virtual, so subclasses can change the name used when the target settings give none.
        /// </summary>
        public virtual string DefaultApplicationName
        {
            get { return "Application"; }
        }

        /// <summary>
        /// Returns the fixed name only if the root device's max_number_of_apps is exactly 1 and
        /// fixed_app_name is not empty. Example: max 1 with fixed "Main" gives "Main"; max 2, or a
        /// fixed name of "", gives DefaultApplicationName. Any exception while reading the device
        /// or its settings is swallowed, and the default is returned.
        /// </summary>
        protected string GetApplicationNameFromTargetSettings(IMetaObjectStub mos)
        {
            if (mos != null)
            {               
                // Climbs to the root of the tree, so an object under a nested device uses the
                // settings of the top-level object, and that object must itself be a device.
                while (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                }
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {                   
                    try
                    {
                        IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
                        if (device != null)
                        {
                            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                            if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(ts) == 1)
                            {
                                String appName = LocalTargetSettings.FixedAppName.GetStringValue(ts);
                                if (appName != String.Empty)
                                    return appName;
                            }
                        }
                    }
                    catch {}
                }
            }
            return DefaultApplicationName;
        }
	}
}
