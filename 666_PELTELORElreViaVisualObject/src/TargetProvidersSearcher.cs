/*
 * Chooses the hotkey provider and the target-constraints provider for a visualization object. The
 * choice depends on the object's parent in the project and on the options held by
 * VisualOptionsWatcher.Singleton. Initialize stores the project handle and the parent guid.
 * DeriveCurrentTargetProviders then branches on that parent: an empty parent leads to the library
 * paths, and an application parent with a matching visualization manager uses that manager's
 * providers. Results are arrays of length 2 or 4: slot 0 holds a hotkey provider, slot 1 a
 * constraints provider when one was found, and other slots stay null.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude />
    [TypeGuid("{E2788DE8-B588-4A7E-9E50-0FBE166D2557}")]
    public class TargetProvidersSearcher : ITargetProvidersSearcher
    {
        #region fields + ctor

        /// <summary>
        /// Set by Initialize; stays 0 if only the parameterless constructor was used.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Holds the parent's guid, not the searching object's own. Guid.Empty, which is also its
        /// value before Initialize, sends DeriveCurrentTargetProviders down the library paths.
        /// </summary>
        private Guid _gdParentObject;

        /// <summary>
        /// Without a later Initialize call both fields keep their defaults, and the object is then
        /// treated as having no parent.
        /// </summary>
        public TargetProvidersSearcher()
        {
        }

        public TargetProvidersSearcher(int nProjectHandle, Guid gdSearchingObject)
        {
            Initialize(nProjectHandle, gdSearchingObject);
        }

        #endregion fields + ctor

        #region public interface ITargetProzidersSercher

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="gdSearchingObject">The searching object.</param>
        public void Initialize(int nProjectHandle, Guid gdSearchingObject)
        {
            _nProjectHandle = nProjectHandle;
            // Only the parent guid is kept; everything later is derived from that parent.
            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSearchingObject);
            _gdParentObject = metaStub.ParentObjectGuid;
        }

        /// <summary>
        /// Gets the current target providers, first HotkeyProvider, second ConstraintsProvider.
        /// </summary>
        /// <returns></returns>
        public IAvailableTargetProvider[] DeriveCurrentTargetProviders()
        {
            // Four slots, of which only slot 0 is filled on the last fallback below; the other
            // return paths build their own arrays.
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[4];

            // A parent-less object has no application to search. The number of visualization
            // managers in the project picks the path: none leads to the plain library path, one or
            // more to the device-aware variant.
            if (_gdParentObject == Guid.Empty)
            {
                ICollection<IMetaObjectStub> allVisuManagerStubs = Utilities.FindAllVisualizationManagers(_nProjectHandle);
                if (allVisuManagerStubs.Count == 0)
                {
                    return CurrentTargetProvidersForLibVisus();
                }
                return CurrentTargetProvidersForLibVisusWithDevice(allVisuManagerStubs);
            }

            IMetaObjectStub parentObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdParentObject);

            // A manager is searched only when the parent is an application object. If none is
            // found, control falls through to the standard-keys result.
            if (typeof(IApplicationObject).IsAssignableFrom(parentObjectStub.ObjectType))
            {
                IMetaObjectStub visuManagerStub = Utilities.FindAccordingVisualManagerStub(_nProjectHandle, _gdParentObject);
                if (visuManagerStub != null)
                    return CurrentTargetProvidersForDeviceVisus(visuManagerStub.ObjectGuid);
            }

            // Slots 1 to 3 stay null here, so no constraints provider is returned on this path.
            targetProviders[0] = new Hotkeys.AllStandardKeysHotkeyProvider();
            return targetProviders;
        }

        #endregion public interface ITargetProzidersSercher


        #region private helper-functions

        /// <summary>
        /// Gettarget providers, when no visu manager exists.
        /// Usally this happens for library elements.
        /// </summary>
        /// <returns>The current target providers</returns>
        private IAvailableTargetProvider[] CurrentTargetProvidersForLibVisus()
        {
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[4];
            // Starts true, so the default providers win unless the device-option path explicitly
            // succeeds.
            bool bUseDefault = true;

            if (VisualOptionsWatcher.Singleton.UseDeviceSetting)
            {
                targetProviders = CurrentTargetProvidersForLibVisusUseDeviceOption(out bUseDefault);
            }

            // This check covers both cases: the device option is off, or it could not be resolved
            // to a known device.
            if (!VisualOptionsWatcher.Singleton.UseDeviceSetting || bUseDefault)
            {
                targetProviders = CurrentTargetProvidersForLibVisusDefault();
            }

            return targetProviders;
        }


        /// <summary>
        /// Gettarget providers, when no visu manager exists. Use setting from optionsmangager
        /// Usally this happens for library elements.
        /// </summary>
        /// <param name="bUseDefault">returns true, if no setting was available in options manager</param>
        /// <returns>The current target providers</returns>
        private IAvailableTargetProvider[] CurrentTargetProvidersForLibVisusUseDeviceOption(out bool bUseDefault)
        {
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[4];
            bUseDefault = true;

            // DeviceInfo is expected to hold hardware id, device name and class name separated by
            // semicolons. For example, "12;Name;Class" splits into three parts and gives hwId 12.
            // Any other part count leaves bUseDefault true.
            if (VisualOptionsWatcher.Singleton.DeviceInfo != string.Empty)
            {
                string[] deviceTripel = VisualOptionsWatcher.Singleton.DeviceInfo.Split(';');
                if (deviceTripel.Length == 3)
                {
                    // Convert.ToInt32 throws on a non-numeric first part, and nothing in this
                    // method catches it.
                    int hwId = Convert.ToInt32(deviceTripel[0]);
                    string deviceName = deviceTripel[1];
                    string className = deviceTripel[2];

                    IDeviceIdentification deviceId = APEnvironment.DeviceRepository.CreateDeviceIdentification(hwId, deviceName, className);

                    // If the repository does not know the device, bUseDefault stays true and the
                    // empty four-slot array is returned; the callers then replace it with the
                    // defaults.
                    if (APEnvironment.DeviceRepository.GetDevice(deviceId) != null) //option may be dirty
                    {
                        VisualizationTargetsettings visuSettings = new VisualizationTargetsettings();
                        // Initialized for this concrete device with false, whereas the default
                        // path passes a null device with true.
                        visuSettings.Initialize(deviceId, false);
                        // The unifying provider starts empty and collects the device's hotkeys
                        // through its joinable view. The same object is returned as slot 0.
                        IAvailableHotkeysProvider hotkeyProvider = new Hotkeys.UnifiingHotkeysProvider();
                        IJoinableHotkeysProvider hotkeyJoinable = (IJoinableHotkeysProvider)hotkeyProvider;

                        VisualizationTargetProperties visuTarProp = new VisualizationTargetProperties();
                        IAvailableHotkeysProvider devHotkeyProvider = visuTarProp.AvailableHotkeysByDeviceId(deviceId);
                        if (devHotkeyProvider != null)
                        {
                            hotkeyJoinable.Join(devHotkeyProvider);
                        }

                        bUseDefault = false;

                        targetProviders = new IAvailableTargetProvider[2];
                        targetProviders[0] = (IAvailableTargetProvider)hotkeyProvider;
                        targetProviders[1] = visuSettings;
                        return targetProviders;
                    }
                    else
                        bUseDefault = true;
                }
            }
            return targetProviders;
        }

        /// <summary>
        /// Default setting, when no visu manager exists. e.g. librarylements
        /// Usally this happens for library elements.
        /// </summary>
        /// <returns>The current target providers</returns>
        private IAvailableTargetProvider[] CurrentTargetProvidersForLibVisusDefault()
        {
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[2];

            targetProviders[0] = new Hotkeys.AllStandardKeysHotkeyProvider();
            targetProviders[1] = new VisualizationTargetsettings();
            // The Initialize call runs only when the settings object implements the init
            // interface; otherwise slot 1 is returned without it.
            if (targetProviders[1] is IAvailableTargetConstraintsProviderInit)
            {
                ((IAvailableTargetConstraintsProviderInit)targetProviders[1]).Initialize((IDeviceIdentification)null, true);
            }

            return targetProviders;
        }

        /// <summary>
        /// Gettarget providers, there exist one or more visu managers within the project.
        /// </summary>
        /// <param name="allVisuManagers">All visu managers within the project</param>
        /// <returns>The current target providers</returns>
        private IAvailableTargetProvider[] CurrentTargetProvidersForLibVisusWithDevice(ICollection<IMetaObjectStub> allVisuManagers)
        {
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[4];
            bool bUseDefault = true;

            // With a device option set and automatic derivation off, the option string decides,
            // just as for projects without managers.
            if (VisualOptionsWatcher.Singleton.UseDeviceSetting && !VisualOptionsWatcher.Singleton.DeriveDeviceAutomatically)
            {
                targetProviders = CurrentTargetProvidersForLibVisusUseDeviceOption(out bUseDefault);
            }


            if (VisualOptionsWatcher.Singleton.UseDeviceSetting && VisualOptionsWatcher.Singleton.DeriveDeviceAutomatically)
            {
                // Automatic derivation uses the project's manager only when there is exactly one;
                // with several, the option string is used instead.
                if (allVisuManagers.Count == 1)
                {
                    IAvailableHotkeysProvider hotkeyProvider = new Hotkeys.UnifiingHotkeysProvider();
                    IJoinableHotkeysProvider hotkeyJoinable = (IJoinableHotkeysProvider)hotkeyProvider;
                    IAvailableTargetConstraintsProvider visuTgt = null;

                    foreach (IMetaObjectStub visuStub in allVisuManagers)
                    {
                        // The object is cast directly to IVisualManagerObject2, so a manager of
                        // another type would throw here.
                        IVisualManagerObject2 visu = (IVisualManagerObject2)APEnvironment.ObjectMgr.GetObjectToRead(visuStub.ProjectHandle, visuStub.ObjectGuid).Object;
                        IAvailableHotkeysProvider localHotkeyProvider = visu.TargetProperties.AvailableHotkeys;
                        if (localHotkeyProvider != null)
                        {
                            hotkeyJoinable.Join(localHotkeyProvider);
                        }
                        if (allVisuManagers.Count == 1 && visu.TargetProperties is IVisualizationTargetProperties2)
                        {
                            visuTgt = ((IVisualizationTargetProperties2)visu.TargetProperties).AvailableTargetConstraints;
                        }
                    }
                    bUseDefault = false;
                    targetProviders = new IAvailableTargetProvider[2];
                    targetProviders[0] = (IAvailableTargetProvider)hotkeyProvider;
                    // If the target properties lack the second interface, slot 1 is null. The
                    // defaults are not substituted, because bUseDefault was already set to false.
                    targetProviders[1] = visuTgt;
                }
                else
                    targetProviders = CurrentTargetProvidersForLibVisusUseDeviceOption(out bUseDefault);
            }


            // Reached from every branch. It replaces the result whenever the device setting is off
            // or the chosen path left bUseDefault true.
            if (!VisualOptionsWatcher.Singleton.UseDeviceSetting || bUseDefault)
            {
                targetProviders = CurrentTargetProvidersForLibVisusDefault();
            }
            return targetProviders;
        }


        /// <summary>
        /// Gettarget providers, when visu manager exists.
        /// </summary>
        /// <param name="gdVisuManager">The Guid of the visu manager</param>
        /// <returns>The current target providers</returns>
        private IAvailableTargetProvider[] CurrentTargetProvidersForDeviceVisus(Guid gdVisuManager)
        {
            IAvailableTargetProvider[] targetProviders = new IAvailableTargetProvider[2];
            IMetaObject visuManagerObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdVisuManager);
            // The assertion runs only in debug builds.
            System.Diagnostics.Debug.Assert(visuManagerObject != null);
            // The as-cast yields null for other object types, which leads to the standard-keys
            // result at the end.
            IVisualManagerObject2 visuManager = visuManagerObject.Object as IVisualManagerObject2;
            if (visuManager != null)
            {
                IAvailableHotkeysProvider hotkeyProvider = visuManager.TargetProperties.AvailableHotkeys;
                IAvailableTargetConstraintsProvider visuTgt = null;
                if (visuManager.TargetProperties is IVisualizationTargetProperties2)
                {
                    visuTgt = ((IVisualizationTargetProperties2)visuManager.TargetProperties).AvailableTargetConstraints;
                }

                // A null hotkey provider stays null through this cast rather than throwing.
                targetProviders[0] = (IAvailableTargetProvider)hotkeyProvider;
                targetProviders[1] = visuTgt;
                return targetProviders;
            }
            // Only slot 0 is filled; slot 1 stays null, so no constraints provider is returned.
            targetProviders[0] = new Hotkeys.AllStandardKeysHotkeyProvider();
            return targetProviders;
        }

        #endregion private helper-functions
    }
}
