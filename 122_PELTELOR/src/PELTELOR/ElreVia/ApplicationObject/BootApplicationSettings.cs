/*
 * Keeps four boolean choices about boot applications. Each flag is stored and deep-copied through
 * the serialization and duplication attributes on its field, and is exposed by a plain property
 * with no checks. The parameterless constructor leaves every flag false. The device constructor
 * looks up the device's target settings and seeds three of the flags from them.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ApplicationObject
{
    [TypeGuid("{2C29EA75-7CEA-4f41-BAB2-3128068C5387}")]
    [StorageVersion("3.3.0.20")]
    public class BootApplicationSettings :  GenericObject2, IBootApplicationSettings2
    {
        public BootApplicationSettings()
        {
        }

        /// <summary>
        /// A null device leaves all flags false. Any exception from the lookup or from a
        /// GetBoolValue call is swallowed, so flags assigned before the failure keep their values
        /// and the rest stay false. For example, if reading the online-change default throws, the
        /// download flag keeps its seeded value while the online-change and reminder flags stay
        /// false.
        /// </summary>
        public BootApplicationSettings(PELTELOR.ElreVia.DeviceObject.IDeviceObject devobj)
        {
            try
            {
				if(devobj != null)
				{
                    // The first read of APEnvironment.TargetSettingsMgr also creates and injects
                    // the shared DependencyBag.
                    ITargetSettings tgset = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devobj.DeviceIdentification);

					CreateBootApplicationOnDownload     = PELTELOR.ElreVia.ApplicationObject.LocalTargetSettings.BootProjectOnDownloadDefault.GetBoolValue(tgset);
					CreateBootApplicationOnOnlineChange = PELTELOR.ElreVia.ApplicationObject.LocalTargetSettings.BootProjectOnOnlineChangeDefault.GetBoolValue(tgset);
					RemindBootApplicationOnProjectClose = PELTELOR.ElreVia.ApplicationObject.LocalTargetSettings.RemindBootProjectDefault.GetBoolValue(tgset);
				}
            }
            catch
            {
                // catch exception on getting wrong TargetSettings
            }
        }

        /// <summary>
        /// Holds the same GUID string as the TypeGuid attribute on the class, and the static Guid
        /// property returns it.
        /// </summary>
        public static readonly Guid My_Guid = new Guid("{2C29EA75-7CEA-4f41-BAB2-3128068C5387}");
        public static Guid Guid
        {
            get { return My_Guid; }
        }
        [DefaultSerialization("CreateAtDownload"), DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.0.20")]
        bool _bCreateAtDownload = false;
        public bool CreateBootApplicationOnDownload
        {
            get{
                return _bCreateAtDownload;
            }
            set{
                _bCreateAtDownload = value;
            }
        }
        
        [DefaultSerialization("CreateAtOnlineChange"), DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.0.20")]
        bool _bCreateAtOnlineChange = false;
        public bool CreateBootApplicationOnOnlineChange
        {
            get{
                return _bCreateAtOnlineChange;
            }
            set{
                _bCreateAtOnlineChange = value;
            }
        }
        
        /// <summary>
        /// Stored under the key EnableSystemCall, although the property concerns a reminder on
        /// project close. The serialization attribute uses this key string, not the field name.
        /// </summary>
        [DefaultSerialization("EnableSystemCall"), DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.0.20")]
        bool _bRemindAtProjectClose = false;
        public bool RemindBootApplicationOnProjectClose
        {
            get{
                return _bRemindAtProjectClose;
            }
            set{
                _bRemindAtProjectClose = value;
            }
        }

	    /// <summary>
	    /// This flag carries a later storage version and a StorageDefaultValue of false. The device
	    /// constructor does not seed it, so it starts false from either constructor.
	    /// </summary>
	    [DefaultSerialization("VerifyAfterCreation"), DefaultDuplication(DuplicationMethod.Deep)]
	    [StorageVersion("3.5.14.0"), StorageDefaultValue(false)]
	    private bool                         _bVerifyAfterCreation = false;
		public bool VerifyBootApplicationAfterCreation
        {
            get
            {
                return _bVerifyAfterCreation;
            }
            set
            {
                _bVerifyAfterCreation = value;
            }
        }
    }
}
