/*
 * Keeps EtherNetIP local adapter and module device data consistent by reacting to project events.
 * Once all system instances are available, it subscribes to the object-added, object-adding,
 * device-updated and before-compile events. It also builds two device buffers, filtered by the
 * connector predicates near the end of the class. New adapters and modules get a load-then-save
 * pass through their view model, and newly inserted adapters receive configured identity values.
 * Updated devices are re-saved the same way, and compiling an application turns each adapter
 * model's errors into compile messages. The static added-handler reaches the buffers through the
 * environment's registered instance, and the constructor also publishes each instance as Instance.
 */
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    [TypeGuid("{072C7E9D-CCF9-4A49-AD16-E9C8FF24EC39}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.IENIPAdapterNotification")]
    public class EnipAdapterNotification : IEnipAdapterNotification, ISystemInstanceRequiresInitialization
    {
        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// The handlers read LocalAdapterBuffer, so they depend on this having run. It creates both
        /// buffers and wires up all four handlers.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectAdding += OnObjectAdding;

            LocalAdapterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsLocalAdapter);
            LocalModuleBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsLocalModule);

            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
            APEnvironment.LanguageModelMgrEvents.BeforeCompile += OnBeforeCompile;
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // The cast yields null for other compile event kinds, and the guard below then skips
            // the check, because messages can only be added through BeforeCompileEventArgs.
            var args = e as BeforeCompileEventArgs;

            // Only buffered adapters that belong to the compiled application are checked. For
            // example, two adapters in the application give two connector lookups and two model
            // validations.
            var cipParents = CIPHelper.GetDevicesByApplication(LocalAdapterBuffer, e.ApplicationGuid);
            // only check when the current project is compiled
            if (cipParents.Count > 0 && APEnvironment.Engine.Projects.PrimaryProject != null && args != null)
            {
                foreach (var parentGuid in cipParents)
                {
                    // The connector is looked up in the primary project. A device without a local
                    // adapter connector yields null and is skipped.
                    var adapter = LocalAdapterHelper.GetLocalAdapterConnector(APEnvironment.Engine.Projects.PrimaryProject.Handle, parentGuid);
                    if (adapter != null)
                    {
                        var model = new LocalAdapterModel();
                        model.LoadData(adapter);
                        // Each error string from the freshly loaded model becomes a compile
                        // message, so an adapter with no errors adds nothing.
                        model.GetErrors().ForEach(msg => args.AddMessage(msg));
                    }
                }
            }
        }

        private static void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Module initialization is gated on this adapter count too, so nothing is initialized
            // while no local adapter is buffered. Pasted objects keep their data as pasted.
            if (APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer.DeviceGuids.Count == 0 || (e as ObjectAddedEventArgs2)?.PastedObject != null)
            {
                return;
            }
            IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (!typeof(IDeviceObject).IsAssignableFrom(objStub.ObjectType))
            {
                return; // not the right type
            }

            var undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);
            // Objects brought back by undo or redo are not reinitialized.
            if (undoManager.InUndo || undoManager.InRedo)
            {
                return;
            }
            // An adapter gets the adapter model's load/save pass and a generic EtherNetIP module
            // gets the module variant; other device types are ignored.
            if (EtherNetIPHelper.IsDeviceTypeOf(objStub, (int)DeviceType.ADAPTER))
            {
                InitializeLocalAdapter(objStub);
            }
            else if (EtherNetIPHelper.IsDeviceTypeOf(objStub, (int)DeviceType.MODULE_GENERIC_ENIP))
            {
                InitializeLocalModule(objStub);
            }
        }

        private void OnObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (!(e.Object is IDeviceObject))
            {
                return;
            }
            IDeviceObject deviceObject;
            // A slot device object wraps the actual device, so its inner device object supplies
            // the identification checked below. A null result there is caught by the next check.
            if (e.Object is ISlotDeviceObject)
            {
                deviceObject =
                    (e.Object as ISlotDeviceObject).GetDeviceObject();
            }
            else
            {
                deviceObject = e.Object as IDeviceObject;
            }

            if (deviceObject == null || deviceObject.DeviceIdentification.Type != (int)DeviceType.ADAPTER)
            {
                return;
            }
            var eventArgs = e as ObjectAddingEventArgs4;
            var adapter = EtherNetIPHelper.GetLocalAdapterConnector(deviceObject);
            // Identity defaults are written only for a fresh insert reported through
            // ObjectAddingEventArgs4. Pasted adapters, and adding events of other argument types,
            // keep their values.
            if (eventArgs != null && eventArgs.PastedObject == null && adapter != null)
            {
                SetAdapterIdentityInformation(adapter);
            }

        }

        /// <summary>
        /// Fills the TargetID struct of the adapter's host parameters from EnipCustomization. Each
        /// field is written only when its customization value is set, so an empty name or a null or
        /// zero number keeps the existing value. For example, AdapterVendorID 5 and
        /// AdapterProductCode 0 write "5" to VendorID and leave ProductCode as it was.
        /// </summary>
        private void SetAdapterIdentityInformation(IConnector10 connector)
        {
            var cipParams = new CIPParameterSet(connector.HostParameterSet as IParameterSet2);
            var strukt = cipParams.ReadStruct((long)LocalAdapterModel.ParameterOffset.TargetID);

            // An adapter without a TargetID struct has nothing to fill.
            if (!strukt.Exists)
            {
                return;
            }
            if (!string.IsNullOrEmpty(EnipCustomization.AdapterVendorName))
            {
                strukt.Write("VendorName", EnipCustomization.AdapterVendorName);
            }
            if (!string.IsNullOrEmpty(EnipCustomization.AdapterProductName))
            {
                strukt.Write("ProductName", EnipCustomization.AdapterProductName);
            }

            if (EnipCustomization.AdapterVendorID != null && (int)EnipCustomization.AdapterVendorID != 0)
            {
                // Numeric values are stored through their string form.
                strukt.Write("VendorID", EnipCustomization.AdapterVendorID.ToString());
            }
            if (EnipCustomization.AdapterProductCode != null && (int)EnipCustomization.AdapterProductCode != 0)
            {
                strukt.Write("ProductCode", EnipCustomization.AdapterProductCode.ToString());
            }
            if (EnipCustomization.AdapterMajorRevision != null && (int)EnipCustomization.AdapterMajorRevision != 0)
            {
                strukt.Write("MajorRevision", EnipCustomization.AdapterMajorRevision.ToString());
            }
            if (EnipCustomization.AdapterMinorRevision != null && (int)EnipCustomization.AdapterMinorRevision != 0)
            {
                strukt.Write("MinorRevision", EnipCustomization.AdapterMinorRevision.ToString());
            }
        }

        /// <summary>
        /// Edits the connector of a clone of the read object, then passes the untouched original
        /// device object and the edited clone's device object to CommitOnChange in that order.
        /// </summary>
        private static void InitializeLocalModule(IMetaObjectStub mos)
        {
            var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            if (mo == null)
            {
                return;
            }
            var commitObj = (IMetaObject)mo.Clone();
            var devObj = mo.GetDeviceObject();
            var comObj = commitObj.GetDeviceObject();
            if (comObj == null || devObj == null)
            {
                return;
            }

            var lmadev = EtherNetIPHelper.GetLocalModuleConnector(comObj);
            AbstractViewModel model;
            // Legacy modules use their own model. Only the current model gets its initial
            // assemblies, set between loading and saving so that the save writes them out.
            if (!LocalAdapterHelper.IsLegacyModule(lmadev))
            {
                model = new LocalModuleModel();
            }
            else
            {
                model = new LegacyLocalModuleModel();
            }
            model.LoadData(lmadev);
            if (model is LocalModuleModel)
            {
                (model as LocalModuleModel).SetInitialAssemblies();
            }
            model.SaveData(lmadev);
            DeviceObjectHelper.CommitOnChange(devObj, comObj);
        }

        private static void InitializeLocalAdapter(IMetaObjectStub mos)
        {
            var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            if (mo == null)
            {
                return;
            }
            var commitObj = (IMetaObject)mo.Clone();
            var devObj = mo.GetDeviceObject();
            var comObj = commitObj.GetDeviceObject();
            if (comObj == null || devObj == null)
            {
                return;
            }
            var adapter = EtherNetIPHelper.GetLocalAdapterConnector(comObj);
            // A device typed as an adapter but lacking the local adapter connector is left
            // unchanged.
            if (adapter == null) return;
            var viewModel = new LocalAdapterModel();
            // The load/save round trip rewrites the connector parameters from the model, with no
            // edits in between.
            viewModel.LoadData(adapter);
            viewModel.SaveData(adapter);
            DeviceObjectHelper.CommitOnChange(devObj, comObj);
        }


        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            var isModified = false;
            // Nothing is done while no local adapter is buffered, which also skips the module
            // branch below.
            if (LocalAdapterBuffer.DeviceGuids.Count == 0)
            {
                return;
            }
            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                return; // not the right type
            }
            if (EtherNetIPHelper.IsDeviceTypeOf(stub, (int)DeviceType.ADAPTER))
            {
                IMetaObject metaObject = null;
                LocalAdapterModel model = null;
                try
                {
                    // Adapters are edited in place on a modifiable object rather than on a clone.
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);

                    if (metaObject != null)
                    {
                        var devObject = metaObject.GetDeviceObject();
                        if (devObject != null)
                        {
                            var adapter = EtherNetIPHelper.GetLocalAdapterConnector(devObject);
                            model = new LocalAdapterModel();
                            model.LoadData(adapter);
                            model.SaveData(adapter);
                            isModified = true;
                        }
                    }
                }
                finally
                {
                    // The finally block hands the object back even if loading or saving throws. In
                    // that case isModified is still false, and it also stays false when no device
                    // object was found.
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(metaObject, isModified);
                    }
                }
                if (model != null)
                {
                    // After the adapter object is stored, each module the model lists with a
                    // connector is saved through its own device object.
                    foreach (var module in model.GetModules())
                    {
                        if (module.Connector != null)
                        {
                            // The clone is taken before SaveData, so it holds the module's state
                            // before saving; CommitOnChange gets it first and the live device
                            // object second.
                            var commitDevObj = (((IObject)module.Connector.GetDeviceObject()).MetaObject.Clone() as IMetaObject).Object as IDeviceObject;
                            module.SaveData(module.Connector);
                            DeviceObjectHelper.CommitOnChange(commitDevObj, module.Connector.GetDeviceObject());
                        }
                    }
                }
            }
            else if (EtherNetIPHelper.IsDeviceTypeOf(stub, (int)DeviceType.EIPANYBUS) || EtherNetIPHelper.IsDeviceTypeOf(stub, (int)DeviceType.MODULE_GENERIC_ENIP))
            {
                // Anybus devices and generic modules take the module path. Unlike
                // InitializeLocalModule, the read object itself is edited here and the clone keeps
                // the prior state.
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                if (mo != null)
                {
                    var devObj = mo.GetDeviceObject();
                    var lmadev = EtherNetIPHelper.GetLocalModuleConnector(devObj);
                    if (lmadev != null && devObj != null)
                    {
                        var commitObj = (((IObject)devObj).MetaObject.Clone() as IMetaObject).Object as IDeviceObject;
                        AbstractViewModel model;
                        if (!LocalAdapterHelper.IsLegacyModule(lmadev))
                        {
                            model = new LocalModuleModel();
                        }
                        else
                        {
                            model = new LegacyLocalModuleModel();
                        }
                        model.LoadData(lmadev);
                        model.SaveData(lmadev);
                        DeviceObjectHelper.CommitOnChange(commitObj, devObj);
                    }
                }
            }
        }

        /// <summary>
        /// Filled by the device manager with devices that pass IsLocalAdapter. Its count gates the
        /// added and updated handlers.
        /// </summary>
        public IDeviceManagerBuffer LocalAdapterBuffer { get; private set; }
        public IDeviceManagerBuffer LocalModuleBuffer { get; private set; }
        #endregion


        /// <summary>
        /// Each constructed instance overwrites this, so the last one created wins.
        /// </summary>
        public static EnipAdapterNotification Instance { get; private set; }

        /// <summary>
        /// A device counts as a local adapter when it has at least one parent connector of the
        /// adapter type.
        /// </summary>
        private static bool IsLocalAdapter(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors((int)DeviceType.ADAPTER, ConnectorRole.Parent).Count > 0;
        }
        /// <summary>
        /// A device counts as a local module when it has at least one child connector of the
        /// generic EtherNetIP module type.
        /// </summary>
        private static bool IsLocalModule(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors((int)DeviceType.MODULE_GENERIC_ENIP, ConnectorRole.Child).Count > 0;
        }

        public EnipAdapterNotification()
        {
            Instance = this;
        }
    }
}
