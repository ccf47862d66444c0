/*
 * Implements the LES adapter contract as a plugin entry object that the host starts once all
 * system instances are available. Init runs once per process: it hooks the language model's
 * before-compile and clear-all events to clear LES messages, creates the LES_Adapter singleton and
 * registers an easy export/import provider. Most members then forward to LES_Adapter.Instance,
 * which holds the shared device and change-timestamp state, or to helper objects held in fields.
 * The parameter set methods update a LesDevice and then raise internal events, and the cut/copy
 * methods let subscribers overrule a flag. It also publishes a fixed list of attribute names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SelectableParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.TaSettings;
using PELTELOR.ElreVia.DeviceEditor;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    [TypeGuid("{27233E99-EC42-4966-A44D-6499BB45C33E}")]
    [SystemInterface("Lanrovel.PlcDesigner.LESAdapter.Contracts.ILanrovelLesAdapter")]
    internal class PlugInMain : ILanrovelLesAdapter, IAttributeProvider, ISystemInstanceRequiresInitialization
    {
        #region [ Definitions ]

        // ReSharper disable InconsistentNaming
        internal static string CustomItemLesAdapter = "LES_Adapter";
        /// <summary>
        /// HasLesAdapter accepts a custom item whose name exactly equals this name or the plain
        /// LES_Adapter name.
        /// </summary>
        internal static readonly string CustomItemLesAdapterBpb = "LES_Adapter_BPB";

        // ReSharper restore InconsistentNaming

        private static bool isInitialized = false;

        /// <summary>
        /// Each helper is created along with this object, exposed unchanged through a read-only
        /// property, and holds no state shared with the other members here.
        /// </summary>
        private readonly InterfaceImplProjectWizard interfaceImplProjectWizard = new InterfaceImplProjectWizard();
        private readonly TaIdentification taIdentification = new TaIdentification();
        private readonly InterfaceImplLesCommunication interfaceImplLesCommunication = new InterfaceImplLesCommunication();
        private readonly InterfaceImplLpkGenerator interfaceImplLpkGenerator = new InterfaceImplLpkGenerator();
        private readonly InterfaceImplLdaGenerator interfaceImplLdaGenerator = new InterfaceImplLdaGenerator();
        private readonly InterfaceImplScriptInterface interfaceImplScriptInterface = new InterfaceImplScriptInterface();

        /// <summary>
        /// All easy export/import calls below pass straight to this coordinator, so providers
        /// registered through RegisterEasyExportImportFunction are the ones it works with.
        /// </summary>
        private readonly EasyExportImportCoordinator easyExportImportCoordinator = new EasyExportImportCoordinator();

        #endregion [ Definitions ]

        #region [ Init ]

        /// <summary>
        /// Called from OnAllSystemInstancesAvailable; the static flag makes every call after the
        /// first do nothing, even across instances.
        /// </summary>
        private void Init()
        {
            if (isInitialized)
                return;

            // The flag is set before the plug-in availability check, so if that check fails, later
            // calls do not retry and no hooks or singleton are set up.
            isInitialized = true;

            if (!Helper.AreAllReferencedPlugInsAvailable())
                return;

            ((ILanguageModelManager21)SystemInstances.LanguageModelMgr).BeforeCompile += OnBeforeCompile;
            ((ILanguageModelManager25)SystemInstances.LanguageModelMgr).BeforeClearAll += OnBeforeClearAll;

            // The singleton must exist before the provider registration below and before any
            // member that reads LES_Adapter.Instance.
            LES_Adapter.CreateSingletonInstance();
            // Registration goes through APEnvironment.LanrovelLesAdapter and so reaches the
            // coordinator of the instance that environment returns.
            APEnvironment.LanrovelLesAdapter.RegisterEasyExportImportFunction(new LesEasyExportImportProvider());
        }

        public ILanrovelTaIdentification TaIdentification
        {
            get { return taIdentification; }
        }

        /// <summary>
        /// Offline switch: it clears the online set to -1, stores the new number, has the device
        /// apply it, raises the internal event and finally records the device's resulting active
        /// set as the editable one.
        /// </summary>
        public void ChangeActiveSelectableParameterSet(ILesDevice lesDevice, int paramSetNumber, string displayText)
        {
            if (lesDevice == null) return;
            ((LesDevice)lesDevice).ActiveSelectableParameterSetOnline = -1;
            ((LesDevice)lesDevice).ActiveSelectableParameterSet = paramSetNumber;
            ((LesDevice)lesDevice).ChangeActiveSelectableParameterSet(paramSetNumber);
            if (SelectableParameterSetChanged != null)
                SelectableParameterSetChanged(this, new SelectableParameterSetChangedEventArgs(lesDevice, paramSetNumber, displayText));
            // Reads ActiveSelectableParameterSet back from the device after the change, so the
            // value stored is what the device ended up with.
            OptionHelper.SetEditableParSet(lesDevice.DeviceObjectGuid, lesDevice.ActiveSelectableParameterSet);
        }

        /// <summary>
        /// Online switch: it stores the number as the online set and has the device apply it only
        /// when it differs from the offline active set; for example, offline 2 and online 3
        /// triggers the change, while online 2 does not.
        /// </summary>
        public void ChangeActiveSelectableParameterSetOnline(ILesDevice lesDevice, int paramSetNumber, string displayText)
        {
            if (lesDevice == null) return;
            ((LesDevice)lesDevice).ActiveSelectableParameterSetOnline = paramSetNumber;
            if (((LesDevice)lesDevice).ActiveSelectableParameterSetOnline != ((LesDevice)lesDevice).ActiveSelectableParameterSet)
                ((LesDevice)lesDevice).ChangeActiveSelectableParameterSet(paramSetNumber);
            if (SelectableParameterSetChangedOnline != null)
                SelectableParameterSetChangedOnline(this, new SelectableParameterSetChangedEventArgs(lesDevice, paramSetNumber, displayText));
        }

        /// <summary>
        /// Only clears the online set to -1 and raises the offline event; the device's active set
        /// is left as it is.
        /// </summary>
        public void ModifyActiveSelectableParameterSet(ILesDevice lesDevice, int paramSetNumber, string displayText)
        {
            if (lesDevice == null) return;
            ((LesDevice)lesDevice).ActiveSelectableParameterSetOnline = -1;
            if (SelectableParameterSetChanged != null)
                SelectableParameterSetChanged(this, new SelectableParameterSetChangedEventArgs(lesDevice, paramSetNumber, displayText));
        }

        public bool IgnoreParameterValueChanges
        {
            get { return LES_Adapter.Instance.IgnoreParameterValueChanges; }
            set { LES_Adapter.Instance.IgnoreParameterValueChanges = value; }
        }

        public ILesDevice GetLesDevice(Guid deviceGuid)
        {
            return LES_Adapter.Instance.GetLesDevice(deviceGuid);
        }

        public List<ILesControllerDevice> GetAllLesControllerDevices()
        {
            return LES_Adapter.Instance.GetAllLesControllerDevices();
        }

        public List<ILesDevice> GetAllLesDevices()
        {
            return LES_Adapter.Instance.GetAllLesDevices();
        }

        public ILesOnlineDevice CreateLesOnlineDevice(IConnectorEditor editor)
        {
            return new LesOnlineDevice(editor);
        }

        /// <summary>
        /// Unknown GUIDs, and devices that are not LesDevice, are ignored; otherwise the device's
        /// parameters are marked dirty and the adapter records that the parameter configuration
        /// changed.
        /// </summary>
        public void SetLesDeviceDirty(Guid guidDeviceObject)
        {
            var lesDevice = GetLesDevice(guidDeviceObject) as LesDevice;
            if (lesDevice == null) return;
            lesDevice.SetDirtyLesParameter();
            LES_Adapter.Instance.SetParameterConfigFileHasChanged();
        }

        public long ParameterConfigurationFileChangeTimeStamp
        {
            get { return LES_Adapter.Instance.ParameterConfigurationFileChangeTimeStamp; }
        }

        /// <summary>
        /// Scans the connector's custom items and returns true at the first one named with either
        /// LES adapter name.
        /// </summary>
        public bool HasLesAdapter(IConnector connector)
        {
            foreach (ICustomItem customItem in connector.CustomItems)
            {
                if (customItem.Name == CustomItemLesAdapter || customItem.Name == CustomItemLesAdapterBpb)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first connector, in the device's connector order, that has an LES adapter
        /// custom item, or null if none does or the device is null.
        /// </summary>
        public IConnector GetConnectorWithLesParameterList(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return null;
            }
                
            new DevDescCustomItemsLesDevice(null);
            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(connector))
                {
                    return connector;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the item wrapper for the connector and reads it before returning it, so callers
        /// get already filled values.
        /// </summary>
        public IDevDescCustomItemsLesDevice ReadDevDescCustomItemsLesDevice(IConnector connector)
        {
            var infos = new DevDescCustomItemsLesDevice(connector);
            infos.Read();
            return infos;
        }

        public List<IDevDescCustomItemsSlaveInfos> ReadAllDevDescCustomItems(Guid guidApplication)
        {
            // The cast used here is possible, because of the interface inheritance.
            return DevDescCustomItemsLesDevice.GetAllDevDescCustomItems(guidApplication).Cast<IDevDescCustomItemsSlaveInfos>().ToList();
        }

        public IMessageCategory LesMessageCategory
        {
            get
            {
                return LES_Adapter.LesMesgCategory;
            }
        }

        public IMessage CreateLesMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            return new LesMessage(stMessage, severity, objectGuid);
        }

        /// <summary>
        /// The cut and copy events are raised by the ref-bool methods below; the device-changed and
        /// tab-pages events are raised by the Fire methods with their handler exceptions caught.
        /// </summary>
        public event EventHandler<BeforeCutCommandEnabledEventArgs> OnBeforeCutCommandEnabled;
        public event EventHandler<BeforeCopyCommandEnabledEventArgs> OnBeforeCopyCommandEnabled;
        public event EventHandler<LesDeviceChangedEventArgs> OnLesDeviceChanged;
        public event EventHandler<LesDeviceTabPagesAddedEventArgs> OnLesDeviceTabPagesAdded;
        /// <summary>
        /// Internal events raised by the selectable parameter set methods above, after the device
        /// has been updated.
        /// </summary>
        internal event EventHandler<SelectableParameterSetChangedEventArgs> SelectableParameterSetChanged;
        internal event EventHandler<SelectableParameterSetChangedEventArgs> SelectableParameterSetChangedOnline;

        public void SetFirmwareConfigFileHasChanged()
        {
            LES_Adapter.Instance.SetFirmwareConfigFileHasChanged();
        }

        public long FirmwareConfigurationFileChangeTimeStamp
        {
            get { return LES_Adapter.Instance.FirmwareConfigurationFileChangeTimeStamp; }
        }

        public IEssentiellProjectWizard LanrovelProjectWizard
        {
            get { return interfaceImplProjectWizard; }
        }

        public ILesCommunication LesCommunication
        {
            get { return interfaceImplLesCommunication; }
        }

        public ILpkGenerator LpkGenerator
        {
            get { return interfaceImplLpkGenerator; }
        }

        public ILdaGenerator LdaGenerator
        {
            get { return interfaceImplLdaGenerator; }
        }

        public IScriptInterface ScriptInterface
        {
            get { return interfaceImplScriptInterface; }
        }

        //*****************************
        // Events

        public void FireEventLesDeviceChanged(Guid objectGuidDevice, Guid objectGuidDeviceModule, IDevice device)
        {
            // Any exception from a handler is caught and discarded, so a failing subscriber never
            // reaches the caller; later subscribers in the same invocation list are skipped once
            // one throws.
            if (OnLesDeviceChanged != null)
            {
                try
                {
                    OnLesDeviceChanged(this, new LesDeviceChangedEventArgs(objectGuidDevice, objectGuidDeviceModule, device));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same catch-all handling as FireEventLesDeviceChanged, carrying the device, the added
        /// pages and the editor to subscribers.
        /// </summary>
        public void FireEventOnLesDeviceTabPagesAdded(ILesDevice lesDevice, List<IEditorPage> pages, IConnectorEditor editor)
        {
            if (OnLesDeviceTabPagesAdded != null)
            {
                try
                {
                    OnLesDeviceTabPagesAdded(this, new LesDeviceTabPagesAddedEventArgs(lesDevice, pages, editor));
                }
                catch (Exception )
                {
                }
            }
        }

        /// <summary>
        /// Handlers may change Enabled on the shared argument, and the final value is written back;
        /// with no subscribers, enable keeps its value. Exceptions from handlers are not caught
        /// here.
        /// </summary>
        public void FireEventOnBeforeCutCommandEnabled(ref bool enable)
        {
            var arg = new BeforeCutCommandEnabledEventArgs { Enabled = enable };
            if (OnBeforeCutCommandEnabled != null) OnBeforeCutCommandEnabled(this, arg);
            enable = arg.Enabled;
        }

        /// <summary>
        /// Same round trip as the cut variant: the caller's flag goes in as Enabled and whatever
        /// the handlers leave there comes back out.
        /// </summary>
        public void FireEventOnBeforeCopyCommandEnabled(ref bool enable)
        {
            var arg = new BeforeCopyCommandEnabledEventArgs { Enabled = enable };
            if (OnBeforeCopyCommandEnabled != null) OnBeforeCopyCommandEnabled(this, arg);
            enable = arg.Enabled;
        }

        //*****************************
        // Compile

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Compiles with an empty application GUID leave existing LES messages in place; any
            // other compile clears the LES message category first.
            if (e.ApplicationGuid == Guid.Empty)
            {
                return;
            }
            SystemInstances.MessageStorage.ClearMessages(LES_Adapter.LesMesgCategory);
        }

        /// <summary>
        /// Clearing the whole language model always removes all messages in the LES category.
        /// </summary>
        private void OnBeforeClearAll(object sender, EventArgs e)
        {
            APEnvironment.MessageStorage.ClearMessages(LES_Adapter.LesMesgCategory);
        }

        #endregion [ Init ]

        #region [ IAttributeProvider Member ]

        /// <summary>
        /// Builds a new list on each read: five fixed names plus four numbered names for each index
        /// from 1 to 1023, giving 5 + 4 × 1023 = 4097 attributes.
        /// </summary>
        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get
            {
                List<IAttribute> attributes = new List<IAttribute>();

                attributes.Add(new MyProvidedAttributes("LanrovelParamExist"));
                attributes.Add(new MyProvidedAttributes("LanrovelLicenceClass"));
                attributes.Add(new MyProvidedAttributes("LanrovelParamInst"));
                attributes.Add(new MyProvidedAttributes("LanrovelCiaApplication"));
                attributes.Add(new MyProvidedAttributes("LanrovelLicenceDualUse"));

                // For example, i = 1 adds LanrovelParamTemplateExt_1, LanrovelParamDefault_1,
                // LanrovelParamTemplateOwFix32_1 and LanrovelParamVar_1; the bound stops after
                // 1023.
                for (int i = 1; i < 1024; ++i)
                {
                    attributes.Add(new MyProvidedAttributes(String.Format("LanrovelParamTemplateExt_{0}", i)));
                    attributes.Add(new MyProvidedAttributes(String.Format("LanrovelParamDefault_{0}", i)));
                    attributes.Add(new MyProvidedAttributes(String.Format("LanrovelParamTemplateOwFix32_{0}", i)));
                    attributes.Add(new MyProvidedAttributes(String.Format("LanrovelParamVar_{0}", i)));
                }

                return attributes;
            }
        }

        /// <summary>
        /// Minimal IAttribute carrying only a name that is set once in the constructor.
        /// </summary>
        private class MyProvidedAttributes : IAttribute
        {
            public string Name { get; private set; }

            public MyProvidedAttributes(string name)
            {
                Name = name;
            }
        }
        #endregion [ IAttributeProvider Member ]

        #region [ ISystemInstanceRequiresInitialization Member ]

        public void OnAllSystemInstancesAvailable()
        {
            // The current process name is the only input deciding whether Init runs.
            String processName = Process.GetCurrentProcess().ProcessName;

            // Init runs only inside a host process whose name contains "PlcDesigner" or "ElreVia",
            // compared case-insensitively; in any other process the compile hooks and the adapter
            // singleton are never set up.
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 ||
                processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0) {
                // Repeated notifications are harmless, because Init returns at once after its
                // first run.
                Init();
            }
        }

        #endregion [ ISystemInstanceRequiresInitialization Member ]

        #region [ Easy Export/Import ]

        /// <summary>
        /// Adds an owner to the coordinator; Init registers the LES provider through this path.
        /// </summary>
        public void RegisterEasyExportImportFunction(IEasyExportImport easyExportImportOwner)
        {
            easyExportImportCoordinator.Register(easyExportImportOwner);
        }

        /// <summary>
        /// Export table, tree nodes and device GUID pass to the coordinator as given, including the
        /// null defaults.
        /// </summary>
        public void InitEasyExportHelper(string[,] possibleExports, ISVNode[] treeNodes = null, string deviceGuid = null)
        {
            easyExportImportCoordinator.InitExportHelper(possibleExports, treeNodes, deviceGuid);
        }

        public void StartEasyExport(string[] arguments, ISVNode[] nodes)
        {
            easyExportImportCoordinator.StartExportHelper(arguments, nodes);
        }

        /// <summary>
        /// Both export checks leave the whole decision to the coordinator for the given object
        /// GUIDs.
        /// </summary>
        public bool IsEasyExportPossible(Guid[] objectsGuid)
        {
            return easyExportImportCoordinator.IsExportPossible(objectsGuid);
        }

        public bool IsLdaExportPossible(Guid[] objectsGuid)
        {
            return easyExportImportCoordinator.IsLdaExportPossible(objectsGuid);
        }

        #endregion [ Easy Export/Import ]
    }
}
