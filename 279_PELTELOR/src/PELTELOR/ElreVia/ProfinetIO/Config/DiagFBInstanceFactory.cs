/*
 * Looks up the diagnosis function block for a device connector. FBInstanceDiagnosis climbs from a
 * connector of type 81, through connectors of type 80 or 81, to the first module type 80 connector
 * whose driver info lists required libraries. It then resolves that connector's first required
 * library, turns it into a library manager item and reads the block name from the connector's host
 * parameter. Library resolution first tries the library's placeholder against the target settings
 * of each device up the IO provider chain, then falls back to a lookup by name, version and
 * vendor. ReInit must run first, because the project handle and application GUID it stores decide
 * which library managers GetLibManItem searches.
 */
using System;
using Collections = System.Collections.Generic;

using Core = PELTELOR.ElreVia.Core;
using IMetaObject = PELTELOR.ElreVia.Core.Objects.IMetaObject;
using IDeviceObject = PELTELOR.ElreVia.DeviceObject.IDeviceObject;
using IConnector = PELTELOR.ElreVia.DeviceObject.IConnector;
using IIoProvider = PELTELOR.ElreVia.DeviceObject.IIoProvider;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using IConnector2 = PELTELOR.ElreVia.DeviceObject.IConnector2;
using IConnector5 = PELTELOR.ElreVia.DeviceObject.IConnector5;
using IDriverInfo8 = PELTELOR.ElreVia.DeviceObject.IDriverInfo8;
using IIoModuleIterator = PELTELOR.ElreVia.DeviceObject.IIoModuleIterator;
using IRequiredLibsList = PELTELOR.ElreVia.DeviceObject.IRequiredLibsList;
using IRequiredLib = PELTELOR.ElreVia.DeviceObject.IRequiredLib;
using IRequiredLib3 = PELTELOR.ElreVia.DeviceObject.IRequiredLib3;
using IParameter = PELTELOR.ElreVia.DeviceObject.IParameter;
using IDeviceObject5 = PELTELOR.ElreVia.DeviceObject.IDeviceObject5;
using IIoModuleEditorHelper = PELTELOR.ElreVia.DeviceObject.IIoModuleEditorHelper;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfig;
using ILibraryPlaceholderResolution = PELTELOR.ElreVia.LibManObject.ILibraryPlaceholderResolution;
using IFbInstanceFactory = PELTELOR.ElreVia.DeviceObject.IFbInstanceFactory;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [Core.Components.TypeGuid("{D9BD72BA-EC70-436C-B8DE-E41BADA5D7E8}")]
    internal class DiagFBInstanceFactory : IFbInstanceFactory
    {
        /// <summary>
        /// Host parameter id read from the master connector in TryFindDiagFB; the parameter's value
        /// is the diagnosis block name handed back to callers.
        /// </summary>
        private readonly uint SLAVE_DIAG_PARAMID = 0x40000;      //only for diagnosis FB
        /// <summary>
        /// Project handle and application GUID stored by ReInit; GetLibManItem reads both to
        /// enumerate the application's library managers, so ReInit must precede
        /// FBInstanceDiagnosis.
        /// </summary>
        private int nProjectHandle;
        private Guid appGuid = Guid.Empty;

        public void ReInit(int nProjectHandle, Guid appGuid)
        {
            this.nProjectHandle = nProjectHandle;
            this.appGuid = appGuid;
        }

        /// <summary>
        /// Resets only the application GUID; the project handle keeps its last value until the next
        /// ReInit.
        /// </summary>
        public void CleanUp()
        {
            appGuid = Guid.Empty;
        }

        //check instance FB of diagnosis
        public string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem)
        {
            // When the device belongs to a PROFINET configuration whose master already has a slave
            // block set, no lookup is done and the caller gets an empty name and a null item.
            PNIOConfig pnConfig = APEnvironment.ConfigController.FindPNConfigByDevice(mo.ProjectHandle, mo.ObjectGuid);
            if (pnConfig != null)    //has initList Config, end this function
            {
                if (pnConfig.masterConfig.slaveFB != null)
                {
                    outlibItem = null;
                    return string.Empty;
                }
            }
            // Only providers with type id 81 that are also connectors are examined; every other
            // provider yields an empty name and a null item.
            if (ioProvider.TypeId == 81 && ioProvider is IConnector)
            {
                IConnector conDi = ioProvider as IConnector;
                IConnector pnMasterCon = GetPNMasterConnector(conDi);
                if (pnMasterCon != null)
                {
                    IIoProvider pnMasterIo = pnMasterCon as IIoProvider;
                    string diagFBName = string.Empty;
                    ILibManItem libItem = null;
                    // A true result passes name and item through unchanged, even when the name is
                    // empty or the item null; false falls through to the empty result below.
                    if (TryFindDiagFB(pnMasterCon as IConnector2, out diagFBName, out libItem))
                    {
                        outlibItem = libItem;
                        return diagFBName;
                    }
                }
            }
            outlibItem = null;
            return string.Empty;
        }

        /// <summary>
        /// Only the first entry of the required library list decides the result, because both
        /// branches of the loop return. If it resolves, the library item and the parameter value
        /// (empty when the parameter is absent) come back with true. If it does not resolve, both
        /// outputs are cleared and false is returned. Without IDriverInfo8 or with an empty list,
        /// both outputs are cleared and true is returned.
        /// </summary>
        private bool TryFindDiagFB(IConnector2 masterCon, out string diagFBName, out ILibManItem outlibItem)
        {
            IDriverInfo8 driverInfo8 = masterCon.DriverInfo as IDriverInfo8;
            if (driverInfo8 != null)
            {
                IRequiredLibsList requiredLibs = driverInfo8.RequiredLibs;
                foreach (IRequiredLib requiredLib in requiredLibs)
                {
                    IManagedLibrary requiredManLib = ResolveRequiredLib(masterCon as IIoProvider, requiredLib);
                    if (requiredManLib != null)
                    {
                        outlibItem = GetLibManItem(requiredManLib);
                        // The id is widened to long for GetParameter and read from the master
                        // connector's own host parameter set.
                        IParameter p = masterCon.HostParameterSet.GetParameter((long)SLAVE_DIAG_PARAMID);
                        if (p != null)
                        {
                            diagFBName = p.Value;
                        }
                        else diagFBName = string.Empty;
                        return true;
                    }
                    else
                    {
                        outlibItem = null;
                        diagFBName = string.Empty;
                        return false;
                    }
                }
            }
            outlibItem = null;
            diagFBName = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns the item from the first library manager under the application that accepts the
        /// library, or null when none does; since GetLibManagers yields lazily, managers after the
        /// first hit are never loaded.
        /// </summary>
        private ILibManItem GetLibManItem(IManagedLibrary managedLib)
        {
            Collections.IEnumerable<ILibManObject> libManagers = GetLibManagers(this.nProjectHandle, this.appGuid);
            foreach (ILibManObject libMgr in libManagers)
            {
                // self-managed libraries do not have a corresponding lib man object
                // in that case the call to CreateManagedLibManItem returns null
                ILibManItem libManItem =
                    libMgr.CreateManagedLibManItem(managedLib);
                if (libManItem != null)
                {
                    return libManItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator over the application's direct child objects whose stub type implements
        /// ILibManObject; each match is loaded for reading only when the caller advances to it.
        /// </summary>
        private Collections.IEnumerable<ILibManObject> GetLibManagers(int projectHandle, Guid appGuid)
        {
            IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            foreach (Guid libmanGuid in appStub.SubObjectGuids)
            {
                IMetaObjectStub libmanStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, libmanGuid);

                // check whether the object implements the LibMan interface to avoid an
                // unnecessary (and possibly costly) call to GetObject
                if (typeof(ILibManObject).IsAssignableFrom(libmanStub.ObjectType))
                {
                    // no need to set the IMetaObject in LibMan (it is in managed LibMan)
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, libmanGuid);
                    ILibManObject libman = metaObj.Object as ILibManObject;
                    yield return libman;
                }
            }
        }

        /// <summary>
        /// Resolves a required library to a managed library, first through its placeholder on the
        /// device chain, then by its display string.
        /// </summary>
        private static IManagedLibrary ResolveRequiredLib(IIoProvider ioProvider,
                                                             IRequiredLib lib)
        {
            IIoProvider currentIoProvider = ioProvider;

            // first try to find the library by attempting to resolve its placeholder
            string libName = lib.LibName;
            string version = lib.Version;
            string vendor = lib.Vendor;
            string placeholder = string.Empty;

            // PlaceHolderLib is only reachable through IRequiredLib3, so older library
            // descriptions always go straight to the name search.
            IRequiredLib3 lib3 = lib as IRequiredLib3;
            if ((lib3 != null) && (!string.IsNullOrEmpty(lib3.PlaceHolderLib)))
            {
                // the device description has a native placeholder definition
                // so ignore any properties that (legacy) libs might have
                placeholder = lib3.PlaceHolderLib;
            }

            if (placeholder != string.Empty)
            {
                // following order:
                // Devicesoll ==> KompNoDevicesoll-1 ==> KompNoDevicesoll-2 ==> ...up to Gerät
                ILibraryPlaceholderResolution resolver = APEnvironment.CreatePlaceholderResolution();
                // Walks from the given provider through Parent until null, so the nearest device
                // with usable target settings decides the path.
                while (currentIoProvider != null)
                {
                    IMetaObject ioProviderMeta = currentIoProvider.GetMetaObject();
                    if ((ioProviderMeta != null) && (ioProviderMeta.Object is IDeviceObject))
                    {
                        IDeviceObject deviceObject = (IDeviceObject)ioProviderMeta.Object;
                        IDeviceIdentification deviceIdentification = null; ;
                        // Prefers DeviceIdentificationNoSimulation when the device object
                        // implements IDeviceObject5, otherwise uses DeviceIdentification.
                        if (deviceObject is IDeviceObject5)
                        {
                            deviceIdentification = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
                        }
                        else
                        {
                            deviceIdentification = deviceObject.DeviceIdentification;
                        }

                        // if the device identification is a module, try the parent device identification (if any)
                        if (!(deviceIdentification is IModuleIdentification))
                        {
                            ITargetSettings ts =
                                APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
                            // Devices without target settings are skipped and the walk continues
                            // with the parent provider.
                            if (ts != null)
                            {
                                string repositoryPath = null;
                                if (resolver != null)
                                {
                                    string dependency;
                                    // The same "name, version (vendor)" text used by the fallback
                                    // search is given to the resolver as the dependency
                                    // description.
                                    string dependencyDescription =
                                        string.Format("{0}, {1} ({2})", libName, version, vendor);
                                    repositoryPath = resolver.ResolvePlaceholder(
                                        ts, placeholder, dependencyDescription, out dependency);
                                }
                                // When there is no resolver or it yields no path, the target
                                // settings entry
                                // library-management\placeholder-libraries\<placeholder> is read
                                // directly, with null as default.
                                if (string.IsNullOrEmpty(repositoryPath))
                                {
                                    string configEntryPath =
                                        string.Format("library-management\\placeholder-libraries\\{0}", placeholder);
                                    repositoryPath = ts.GetStringValue(configEntryPath, null);
                                }
                                if (!string.IsNullOrEmpty(repositoryPath))
                                {
                                    IManagedLibraryRepository repository;
                                    // Returns here even when FindLibrary finds nothing, so a path
                                    // found at a lower device stops the walk and also skips the
                                    // name search below.
                                    return APEnvironment.ManagedLibraryMgr.FindLibrary(repositoryPath, out repository);
                                }
                            }
                        }
                    }
                    currentIoProvider = currentIoProvider.Parent;
                }
                // the placeholder could not be resolved ==> fall back on standard search
            }

            string expectedLibraryName = string.Format("{0}, {1} ({2})", libName, version, vendor);
            IManagedLibraryRepository repo;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(expectedLibraryName, out repo);
        }

        /// <summary>
        /// Starts at the parent of con and climbs. A module type 80 connector whose driver info
        /// lists required libraries is returned. A type 80 without them, or a type 81, is passed
        /// over to its own parent. Any other type, or a parent that is missing or not an
        /// IConnector2, ends the search with null.
        /// </summary>
        private IConnector GetPNMasterConnector(IConnector con)
        {
            IConnector2 parent = GetParentConnector(con) as IConnector2;
            while (parent != null)
            {
                if (parent.ModuleType == 80)
                {
                    IDriverInfo8 driverInfo8 = parent.DriverInfo as IDriverInfo8;
                    if (driverInfo8 != null && driverInfo8.RequiredLibs != null)
                    {
                        return parent;
                    }
                    else
                    {
                        parent = GetParentConnector(parent) as IConnector2;
                    }
                }
                else if (parent.ModuleType == 81)
                {
                    parent = GetParentConnector(parent) as IConnector2;
                }
                else
                {
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// Steps a module iterator to the parent node and returns that node's connector through an
        /// editor helper; the using blocks dispose both. The connector must implement IConnector5,
        /// otherwise the as-cast gives null and the next call throws.
        /// </summary>
        private IConnector GetParentConnector(IConnector connector)
        {
            IConnector5 connector5 = connector as IConnector5;
            IIoModuleIterator parentIterator = connector5.CreateModuleIterator();
            using (parentIterator)
            {
                // When there is no parent or the parent node is not a connector, null is returned.
                if (parentIterator.MoveToParent() && parentIterator.Current.IsConnector)
                {
                    IIoModuleEditorHelper parentHelper = parentIterator.Current.CreateEditorHelper();
                    using (parentHelper)
                    {
                        return parentHelper.GetConnector(false);
                    }
                }
            }
            return null;
        }
    }
}
