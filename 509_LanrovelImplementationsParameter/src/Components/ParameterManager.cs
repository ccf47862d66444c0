/*
 * Builds and serves the parameter model of devices, their modules and their applications, and
 * carries reads, writes and change subscriptions between that model and a live device connection.
 * Each parameter list is filled lazily, on first request, from the description file of its project
 * element. Lookups then merge the application, module and device lists, with application and
 * module entries taking precedence over the device's. Reads and writes are grouped per device and
 * go through the communication service when a connection exists, otherwise to the stored offline
 * value. Subscriptions register communication items per channel; data-change and connection-state
 * events are routed back to subscribers through the onlineItems map and the subscription table,
 * after StartUp has hooked them.
 */
namespace Lanrovel.Implementations.Parameter.Components
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using Microsoft.Practices.Unity;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using IComponent = Lanrovel.Engineering.IComponent;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Registered as a component that implements the parameter, code-parameter, index-parameter,
    /// event, model-extension and dependency service interfaces. The instance holds shared state
    /// for all callers: the subscription table, the map from live items to parameters, and the list
    /// of global subscribers, each guarded by locking on the collection itself.
    /// </summary>
    [Component]
    public class ParameterManager
        : ICodeParameterManager, IParameterManager, IIndexParameterManager, IParameterManagerEvents, IComponent, IParameterModel, IDependencyManager
    {
        /// <summary>
        /// Tracer obtained once in the constructor; every public service brackets its work with
        /// EnterService and LeaveService, and helpers use EnterMethod and LeaveMethod.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// The three GetInitializedParameterList overloads all lock on this constant string, so
        /// only one parameter list is initialized at a time, whether it belongs to a device, a
        /// module or an application.
        /// </summary>
        private const string ParameterListLock = "ParameterListLock";
        /// <summary>
        /// One subscription per subscriber object, created on its first parameter subscribe and
        /// removed once it holds no parameters. Access is guarded by lock(this.subscriptions); the
        /// content of each subscription is guarded separately by locking the subscription itself.
        /// </summary>
        private readonly Dictionary<IParameterSubscriber, ParameterSubscription> subscriptions
            = new Dictionary<IParameterSubscriber, ParameterSubscription>();
        /// <summary>
        /// Maps each communication item added for a subscribed parameter back to that parameter.
        /// Connect fills it, Disconnect empties it, and Communication_OnDataChange uses it to turn
        /// item results into parameter results; items absent from the map are ignored.
        /// </summary>
        private readonly Dictionary<IItem, ParameterBase> onlineItems
            = new Dictionary<IItem, ParameterBase>();
        /// <summary>
        /// Subscribers that receive every result passed to NotifySubscriptions, with no
        /// per-parameter filter. Duplicates are prevented in Subscribe(subscriber).
        /// </summary>
        private readonly List<IParameterSubscriber> globalSubscriber
            = new List<IParameterSubscriber>();

        private IConnectionManager connectionManager;
        private ICommunication communication;
        private IDeviceManager deviceManager;
        private IDeviceModuleManager deviceModuleManager;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        private IApplicationManager applicationManager;
        private IProjectManager projectManager;

        /// <summary>
        /// Directory that dependency libraries are loaded from. It stays null until
        /// SetRootDirectory is called, and LoadDependencyMethod returns null until then.
        /// </summary>
        private DirectoryInfo dependencyRootDirectory;

        /// <summary>
        /// Only sets up tracing and turns on dependency evaluation; service fields are filled
        /// later, by property injection or lazily by the getters.
        /// </summary>
        public ParameterManager()
        {
            this.tracing = SystemManager.GetTracing(this);

            // IsActive starts true, so ApplyDependencies runs dependency rules on every offline
            // write until a caller switches it off.
            this.IsActive = true;
        }

        #region IParameterManager Services

        /// <summary>
        /// Unity's Dependency attribute marks this property for setter injection. The getter falls
        /// back to SystemManager.InjectServices when the field is still null, so the service can be
        /// used before or without container injection; the same pattern repeats for every service
        /// property below.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // A null field triggers a fresh injection pass on every access until a value is
                // set; the getter may still return null if injection supplies nothing.
                if (this.connectionManager == null)
                    SystemManager.InjectServices(this);
                return this.connectionManager;
            }
            set => this.connectionManager = value;
        }

        [Dependency]
        public ICommunication Communication
        {
            get
            {
                if (this.communication == null)
                    SystemManager.InjectServices(this);

                return this.communication;
            }
            set => this.communication = value;
        }

        [Dependency]
        public IDeviceManager DeviceManager
        {
            get
            {
                if (this.deviceManager == null)
                    SystemManager.InjectServices(this);

                return this.deviceManager;
            }
            set => this.deviceManager = value;
        }

        [Dependency]
        public IDeviceModuleManager DeviceModuleManager
        {
            get
            {
                if (this.deviceModuleManager == null)
                    SystemManager.InjectServices(this);

                return this.deviceModuleManager;
            }
            set => this.deviceModuleManager = value;
        }

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                    SystemManager.InjectServices(this);

                return this.descriptionManager;
            }
            set => this.descriptionManager = value;
        }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                    SystemManager.InjectServices(this);

                return this.lxdDescriptionManager;
            }
            set => this.lxdDescriptionManager = value;
        }

        [Dependency]
        public IApplicationManager ApplicationManager
        {
            get
            {
                if (this.applicationManager == null)
                    SystemManager.InjectServices(this);

                return this.applicationManager;
            }
            set => this.applicationManager = value;
        }

        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                if (this.projectManager == null)
                    SystemManager.InjectServices(this);

                return this.projectManager;
            }
            set => this.projectManager = value;
        }

        /// <summary>
        /// Hooks data-change and connection-state events; until this runs, subscriptions get no
        /// live updates or reconnect handling. Calling it twice attaches each handler twice, so
        /// every event would be processed twice.
        /// </summary>
        public void StartUp()
        {
            this.Communication.OnDataChange += this.Communication_OnDataChange;
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        /// <summary>
        /// Returns the merged parameter set of the device, built by GetStoredParameters; this
        /// forces lazy initialization of every involved parameter list and can throw
        /// InvalidOperationException when a description or LXD cannot be found.
        /// </summary>
        public ReadOnlyCollection<IParameter> GetParameters(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
                throw new ArgumentNullException("device");

            List<IParameter> parameters = this.GetStoredParameters(device);

            this.tracing.LeaveService(parameters);
            return new ReadOnlyCollection<IParameter>(parameters);
        }

        /// <summary>
        /// Scans the live item map rather than the subscription table, so only parameters whose
        /// item was added successfully appear. A parameter subscribed by several subscribers
        /// appears once per item it owns.
        /// </summary>
        public IEnumerable<IParameter> GetSubscribedParameters(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
                throw new ArgumentNullException("device");
            List<IParameter> parameters = new List<IParameter>();
            lock (this.onlineItems)
            {
                foreach (ParameterBase parameterBase in this.onlineItems.Values)
                {
                    // Devices are compared by reference here, as in the batch read and write
                    // grouping.
                    if (parameterBase.Device == device)
                    {
                        parameters.Add(parameterBase);
                    }
                }
            }

            this.tracing.LeaveMethod(parameters);
            return parameters;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the subscriber has never subscribed a
        /// parameter or its subscription was removed because it became empty.
        /// </summary>
        public IEnumerable<IParameter> GetSubscribedParameters(IParameterSubscriber subscriber)
        {
            this.tracing.EnterService(subscriber);

            ParameterSubscription subscription;
            IEnumerable<IParameter> subscribedParameters = null;
            lock (this.subscriptions)
            {
                // The subscriptions lock is released before the subscription lock is taken, so the
                // two locks are never held together here.
                if (!this.subscriptions.TryGetValue(subscriber, out subscription))
                    return null;
            }

            lock (subscription)
            {
                subscribedParameters = subscription.Parameters;
            }

            this.tracing.LeaveMethod(subscribedParameters);
            return subscribedParameters;
        }

        /// <summary>
        /// Looks up one parameter by id using the same precedence as GetStoredParameter:
        /// application list, then module lists, then the device list. Returns null when none holds
        /// the id.
        /// </summary>
        public IParameter GetParameter(IDevice device, ParameterId id)
        {
            this.tracing.EnterService(device, id);

            if (device == null)
                throw new ArgumentNullException("device");

            if (id == null)
                throw new ArgumentNullException("id");

            IParameter parameter = this.GetStoredParameter(device, id);

            this.tracing.LeaveService(parameter);
            return parameter;
        }

        /// <summary>
        /// Casts to ParameterBase, so an IParameter implementation that does not derive from it
        /// causes InvalidCastException.
        /// </summary>
        public IDevice GetDevice(IParameter parameter)
        {
            this.tracing.EnterService(parameter);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            IDevice device = ((ParameterBase)parameter).Device;

            this.tracing.LeaveService(device);
            return device;
        }

        /// <summary>
        /// Parameters from a device or application list have a project element that is not a
        /// module, so the as-cast yields null for them.
        /// </summary>
        public IDeviceModule GetDeviceModule(IParameter parameter)
        {
            this.tracing.EnterService(parameter);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            IDeviceModule deviceModule = ((ParameterBase)parameter).ParameterList.ProjectElement as IDeviceModule;

            this.tracing.LeaveService(deviceModule);
            return deviceModule;
        }

        /// <summary>
        /// Chooses the data source from dataSource: null means device when connected and offline
        /// value otherwise; Device requires a connection; Offline never asks the connection
        /// manager. Example: dataSource Offline leaves connection null, so the stored OfflineValue
        /// is returned with source Offline.
        /// </summary>
        public IParameterResult Read(IParameter parameter, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(parameter, dataSource);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            ParameterBase parameterbase = (ParameterBase)parameter;
            IDevice device = parameterbase.Device;

            IParameterResult parameterResult;
            IConnection connection = null;
            if (dataSource == null || dataSource.Value == ParameterValueDataSource.Device)
            {
                connection = this.ConnectionManager.GetConnection(device);
                // The lifted comparison is false when dataSource is null, so only an explicit
                // Device request throws; a null request falls back silently to the offline value.
                if (connection == null && dataSource == ParameterValueDataSource.Device)
                    throw new InvalidOperationException("Cannot read parameter: Device not connected.");
            }

            if (connection == null) // return result without read
            {
                parameterResult = new ParameterResult(parameter, parameterbase.OfflineValue, ParameterValueDataSource.Offline);
            }
            else
            {
                // build read result
                IResult<IItemDefinition, object> readResult
                    = this.Communication.Read(connection.Channel, parameterbase.GetItemDefinition(connection));

                // create parameter result
                parameterResult = new ParameterResult(parameter, readResult);
            }

            this.tracing.LeaveService(parameterResult);
            return parameterResult;
        }

        public IParameterResult Read(IParameter parameter)
        {
            return this.Read(parameter, null);
        }

        /// <summary>
        /// Results are ordered by device, in the order each device first appears in the input, not
        /// in input order. Each device is read in one communication call. With dataSource Device, a
        /// disconnected device throws and any results already gathered for earlier devices are
        /// discarded.
        /// </summary>
        public ReadOnlyCollection<IParameterResult> Read(IEnumerable<IParameter> parameters, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(parameters, dataSource);

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            List<IParameterResult> result = new List<IParameterResult>();

            List<IDevice> devices = new List<IDevice>();
            // Every element is cast to ParameterBase; a foreign IParameter implementation throws
            // InvalidCastException before any read happens.
            foreach (ParameterBase parameterBase in parameters)
            {
                // List.Contains makes this grouping quadratic in the number of distinct devices,
                // which is fine for the small sets typically passed.
                if (!devices.Contains(parameterBase.Device))
                    devices.Add(parameterBase.Device);
            }

            foreach (IDevice device in devices)
            {
                List<ParameterBase> deviceParameters = new List<ParameterBase>();

                foreach (ParameterBase parameterBase in parameters)
                {
                    if (parameterBase.Device == device)
                        deviceParameters.Add(parameterBase);
                }

                IConnection connection = null;
                {
                    if (dataSource == null || dataSource.Value == ParameterValueDataSource.Device)
                    {
                        connection = this.ConnectionManager.GetConnection(device);
                        if (connection == null && dataSource == ParameterValueDataSource.Device)
                            throw new InvalidOperationException("Cannot read parameters: Device not connected.");
                    }

                    // A device without a connection contributes offline values for all of its
                    // parameters; the continue skips the communication call for that device only.
                    if (connection == null)
                    {
                        // return results without read
                        foreach (ParameterBase parameterBase in deviceParameters)
                        {
                            result.Add(new ParameterResult(parameterBase, parameterBase.OfflineValue, ParameterValueDataSource.Offline));
                        }
                        continue;
                    }

                    // Maps each item definition back to its parameter so results from the channel
                    // can be paired up. Dictionary.Add throws ArgumentException if two parameters
                    // produce equal item definitions, for example when the same parameter is
                    // passed twice and definitions compare equal.
                    Dictionary<IItemDefinition, IParameter> itemDefinitionDictionary = new Dictionary<IItemDefinition, IParameter>();
                    foreach (ParameterBase parameterBase in deviceParameters)
                    {
                        itemDefinitionDictionary.Add(parameterBase.GetItemDefinition(connection), parameterBase);
                    }

                    // build read results
                    ReadOnlyCollection<IResult<IItemDefinition, object>> readResults
                        = this.Communication.Read(connection.Channel, itemDefinitionDictionary.Keys);
                    // Results are paired by ContextObject, not by position, so the order returned
                    // by the communication layer does not matter; every ContextObject must be one
                    // of the definitions sent.
                    foreach (IResult<IItemDefinition, object> readResult in readResults)
                    {
                        // create parameter results
                        result.Add(new ParameterResult(itemDefinitionDictionary[readResult.ContextObject], readResult));
                    }
                }
            }

            this.tracing.LeaveService(result);
            return new ReadOnlyCollection<IParameterResult>(result);
        }

        public ReadOnlyCollection<IParameterResult> Read(IEnumerable<IParameter> parameters)
        {
            return this.Read(parameters, null);
        }

        /// <summary>
        /// Validates its arguments, then creates a worker with the notification target, the
        /// parameter and the data source and starts it. This method returns nothing itself; the
        /// outcome is passed to resultNotification by the worker.
        /// </summary>
        public void StartRead(IParameterResultNotification resultNotification, IParameter parameter, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(resultNotification, parameter, dataSource);

            if (resultNotification == null)
                throw new ArgumentNullException("resultNotification");

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            ReadWorker worker = new ReadWorker(resultNotification, parameter, dataSource);
            worker.Start();

            this.tracing.LeaveService();
        }

        public void StartRead(IParameterResultNotification resultNotification, IParameter parameter)
        {
            this.StartRead(resultNotification, parameter, null);
        }

        /// <summary>
        /// Wraps the value in a one-element array and returns the first result. Uses a null data
        /// source, so a connected device is written online and a disconnected one gets only an
        /// offline write.
        /// </summary>
        public IParameterResult Write(IParameterValue parameterValue)
        {
            this.tracing.EnterService(parameterValue);

            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            IParameterResult parameterResult = this.WriteParameterValues(new[] { parameterValue }, null)[0];

            this.tracing.LeaveService(parameterResult);
            return parameterResult;
        }

        /// <summary>
        /// Same as the dataSource overload with null: devices with a connection are written online
        /// and the rest offline. The results are wrapped once more in a new read-only collection.
        /// </summary>
        public ReadOnlyCollection<IParameterResult> Write(IEnumerable<IParameterValue> parameterValues)
        {
            this.tracing.EnterService(parameterValues);

            if (parameterValues == null)
                throw new ArgumentNullException("parameterValues");

            ReadOnlyCollection<IParameterResult> parameterResults = this.WriteParameterValues(parameterValues, null);

            this.tracing.LeaveService(parameterResults);
            return new ReadOnlyCollection<IParameterResult>(parameterResults);
        }

        /// <summary>
        /// Starts a background write with a null data source; see StartRead for the worker
        /// hand-off.
        /// </summary>
        public void StartWrite(IParameterResultNotification resultNotification, IParameterValue parameterValue)
        {
            this.tracing.EnterService(resultNotification, parameterValue);

            if (resultNotification == null)
                throw new ArgumentNullException("resultNotification");

            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            WriteWorker worker = new WriteWorker(resultNotification, parameterValue, null);
            worker.Start();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Unlike Read, passing Device here does not throw when the device is disconnected:
        /// WriteParameterValues then falls back to an offline write.
        /// </summary>
        public IParameterResult Write(IParameterValue parameterValue, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(parameterValue, dataSource);

            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            IParameterResult parameterResult = this.WriteParameterValues(new[] { parameterValue }, dataSource)[0];

            this.tracing.LeaveService(parameterResult);
            return parameterResult;
        }

        public ReadOnlyCollection<IParameterResult> Write(IEnumerable<IParameterValue> parameterValues, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(parameterValues, dataSource);

            if (parameterValues == null)
                throw new ArgumentNullException("parameterValues");

            ReadOnlyCollection<IParameterResult> parameterResults = this.WriteParameterValues(parameterValues, dataSource);

            this.tracing.LeaveService(parameterResults);
            return new ReadOnlyCollection<IParameterResult>(parameterResults);
        }

        public void StartWrite(IParameterResultNotification resultNotification, IParameterValue parameterValue, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterService(resultNotification, parameterValue, dataSource);

            if (resultNotification == null)
                throw new ArgumentNullException("resultNotification");

            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            WriteWorker worker = new WriteWorker(resultNotification, parameterValue, dataSource);
            worker.Start();

            this.tracing.LeaveService();
        }

        /// <summary>
        /// params overload; a call with no parameters still creates an empty subscription for the
        /// subscriber, which stays until Unsubscribe.
        /// </summary>
        public void Subscribe(IParameterSubscriber subscriber, params IParameter[] parameters)
        {
            this.tracing.EnterService(subscriber, parameters);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            this.SubscribeParameters(subscriber, parameters);

            this.tracing.LeaveService();
        }

        public void Subscribe(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters)
        {
            this.tracing.EnterService(subscriber, parameters);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            this.SubscribeParameters(subscriber, parameters);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Registers a global subscriber that receives every notified result, independent of any
        /// parameter subscription. Adding it twice has no extra effect.
        /// </summary>
        public void Subscribe(IParameterSubscriber subscriber)
        {
            this.tracing.EnterService(subscriber);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");
            lock (this.globalSubscriber)
            {
                if (!this.globalSubscriber.Contains(subscriber))
                    this.globalSubscriber.Add(subscriber);
            }

            this.tracing.LeaveService();
        }

        /// <summary>
        /// If the subscriber is registered globally, only that registration is removed and any
        /// parameter subscription it also holds stays; otherwise all its parameter subscriptions
        /// are removed and their items disconnected. A subscriber registered both ways needs a
        /// second call to drop its parameter subscription.
        /// </summary>
        public void Unsubscribe(IParameterSubscriber subscriber)
        {
            this.tracing.EnterService(subscriber);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");
            bool globalSubscriberFound = false;
            lock (this.globalSubscriber)
            {
                if (this.globalSubscriber.Contains(subscriber))
                {
                    globalSubscriberFound = true;
                    this.globalSubscriber.Remove(subscriber);
                }
            }

            if (!globalSubscriberFound)
                this.UnsubscribeParameters(subscriber, null);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Removes only the listed parameters; the subscription itself is dropped once it becomes
        /// empty.
        /// </summary>
        public void Unsubscribe(IParameterSubscriber subscriber, params IParameter[] parameters)
        {
            this.tracing.EnterService(subscriber, parameters);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            this.UnsubscribeParameters(subscriber, parameters);

            this.tracing.LeaveService();
        }

        public void Unsubscribe(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters)
        {
            this.tracing.EnterService(subscriber, parameters);

            if (subscriber == null)
                throw new ArgumentNullException("subscriber");

            if (parameters == null)
                throw new ArgumentNullException("parameters");

            this.UnsubscribeParameters(subscriber, parameters);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Exactly one of the two values is kept: a non-null deviceValue wins and value is
        /// discarded; otherwise value is kept and the device value is left null. Example: value 5
        /// with deviceValue null gives ParameterValue(parameter, 5, null).
        /// </summary>
        public IParameterValue CreateParameterValue(IParameter parameter, object value, object deviceValue)
        {
            this.tracing.EnterService(parameter, value);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            var parameterValue = deviceValue == null ? new ParameterValue(parameter, value, null) : new ParameterValue(parameter, null, deviceValue);

            this.tracing.LeaveService(parameterValue);
            return parameterValue;
        }

        /// <summary>
        /// Parses without a format provider by passing null to ParameterBase.Parse; the overload
        /// below passes the caller's provider instead.
        /// </summary>
        public IParseResult Parse(IParameter parameter, string text)
        {
            this.tracing.EnterService(parameter, text);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            if (text == null)
                throw new ArgumentNullException("text");

            ParseResult parseResult = ((ParameterBase)parameter).Parse(text, null);

            this.tracing.LeaveService(parseResult);
            return parseResult;
        }

        public IParseResult Parse(IParameter parameter, string text, IFormatProvider formatProvider)
        {
            this.tracing.EnterService(parameter, text);

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            if (text == null)
                throw new ArgumentNullException("text");

            ParseResult parseResult = ((ParameterBase)parameter).Parse(text, formatProvider);

            this.tracing.LeaveService(parseResult);
            return parseResult;
        }

        /// <summary>
        /// Collects the merged parameter set, then lets a ParameterGroup built from the device and
        /// group name filter it.
        /// </summary>
        public ReadOnlyCollection<IParameter> GetParameterGroup(IDevice device, string groupName)
        {
            this.tracing.EnterService(device, groupName);

            if (device == null)
                throw new ArgumentNullException("device");

            if (groupName == null)
                throw new ArgumentNullException("groupName");

            ParameterGroup parameterGroup = new ParameterGroup(device, groupName);
            List<IParameter> parameters = parameterGroup.GetGroupParameters(this.GetStoredParameters(device));

            this.tracing.LeaveService(parameters);
            return new ReadOnlyCollection<IParameter>(parameters);
        }

        /// <summary>
        /// Checks module lists first and stops at the first one whose LXD declared the
        /// communication parameter group, then falls back to the device list. Each check
        /// initializes the list if needed, so this can throw InvalidOperationException for a
        /// missing description or LXD.
        /// </summary>
        public bool CommunicationParametersAreDefined(IDevice device)
        {
            this.tracing.EnterMethod(device);

            if (device == null)
                throw new ArgumentNullException("device");

            bool communicationParametersAreSpecified = false;

            foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                if (this.GetInitializedParameterList(deviceModule).CommunicationParametersAreSpecified)
                {
                    communicationParametersAreSpecified = true;
                    break;
                }
            }

            if (!communicationParametersAreSpecified)
            {
                if (this.GetInitializedParameterList(device).CommunicationParametersAreSpecified)
                    communicationParametersAreSpecified = true;
            }

            this.tracing.LeaveMethod(communicationParametersAreSpecified);
            return communicationParametersAreSpecified;
        }

        /// <summary>
        /// Same search order as CommunicationParametersAreDefined, driven by the motor parameter
        /// group flag set while reading the LXD.
        /// </summary>
        public bool MotorParametersAreDefined(IDevice device)
        {
            this.tracing.EnterMethod(device);

            if (device == null)
                throw new ArgumentNullException("device");

            bool motorParameterAreSpecified = false;

            foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                if (this.GetInitializedParameterList(deviceModule).MotorParametersAreSpecified)
                {
                    motorParameterAreSpecified = true;
                    break;
                }
            }

            if (!motorParameterAreSpecified)
            {
                if (this.GetInitializedParameterList(device).MotorParametersAreSpecified)
                    motorParameterAreSpecified = true;
            }

            this.tracing.LeaveMethod(motorParameterAreSpecified);
            return motorParameterAreSpecified;
        }

        /// <summary>
        /// Returns false for a null device or when no model-extension strategy is registered for
        /// it; otherwise the strategy decides.
        /// </summary>
        public bool ParameterModelExtensionSupported(IDevice device)
        {
            if (device == null)
                return false;

            IParameterModelExtensionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(device);
            if (strategy == null)
                return false;

            bool allowedValueListFilterAvailable = strategy.ParameterModelExtensionSupported(device);
            return allowedValueListFilterAvailable;
        }

        /// <summary>
        /// Only parameters whose option is an allowed-value list can be filtered; a null parameter
        /// or any other option yields false without a strategy lookup.
        /// </summary>
        public bool AllowedValueListFilterAvailable(IParameter parameter)
        {
            if (!(parameter?.Option is IAllowedValueList))
                return false;

            IParameterModelExtensionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(this.GetDevice(parameter));
            if (strategy == null)
                return false;

            bool allowedValueListFilterAvailable = strategy.AllowedValueListFilterAvailable(parameter);
            return allowedValueListFilterAvailable;
        }

        /// <summary>
        /// Returns null when there is no allowed-value list, the unfiltered AllowedValues when no
        /// strategy exists for the device, and otherwise whatever the strategy returns, so callers
        /// must handle all three shapes.
        /// </summary>
        public IDictionary<IParameterValue, string> GetFilteredAllowedValues(IParameter parameter)
        {
            IAllowedValueList allowedValueList = parameter?.Option as IAllowedValueList;
            if (allowedValueList == null)
                return null;

            IDictionary<IParameterValue, string> allowedParameterValues = allowedValueList.AllowedValues;
            IParameterModelExtensionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(this.GetDevice(parameter));
            if (strategy == null)
                return allowedParameterValues;

            IDictionary<IParameterValue, string> filteredAllowedParameterValues = strategy.GetFilteredAllowedValues(parameter);
            return filteredAllowedParameterValues;
        }

        public bool ValueTextReplacementAvailable(IParameter parameter)
        {
            if (!(parameter?.Option is IAllowedValueList))
                return false;

            IParameterModelExtensionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(this.GetDevice(parameter));
            if (strategy == null)
                return false;

            bool valueTextReplacementAvailable = strategy.ValueTextReplacementAvailable(parameter);
            return valueTextReplacementAvailable;
        }

        /// <summary>
        /// Falls back in steps: empty string when there is no value or parameter, the plain
        /// ValueText when the parameter has no allowed-value list or no strategy exists, and the
        /// strategy's replacement otherwise.
        /// </summary>
        public string GetValueTextReplacement(IParameterValue parameterValue)
        {
            if (parameterValue?.Parameter == null)
                return string.Empty;

            if (!(parameterValue.Parameter.Option is IAllowedValueList))
                return parameterValue.ValueText;

            IParameterModelExtensionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(this.GetDevice(parameterValue.Parameter));
            if (strategy == null)
                return parameterValue.ValueText;

            string replacement = strategy.GetValueTextReplacement(parameterValue);
            return replacement;
        }

        /// <summary>
        /// Asks the device's strategy for its extension parameters, reads them (online when
        /// connected, offline otherwise) and pushes the results through NotifySubscriptions, so
        /// global subscribers and matching subscriptions see them as if they were data changes. A
        /// null device, strategy or parameter set does nothing.
        /// </summary>
        public void RefreshParameterModelExtension(IDevice device)
        {
            if (device == null)
                return;

            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterModelExtensionStrategy>(device);
            IEnumerable<IParameter> parameters = strategy?.GetModelExtensionParameters(device);
            if (parameters != null)
            {
                ReadOnlyCollection<IParameterResult> parameterResults = this.Read(parameters);
                if (parameterResults != null)
                    this.NotifySubscriptions(parameterResults);
            }
        }

        /// <summary>
        /// Raises StartingWriteSequence on the caller's thread; this class only raises it on
        /// request and never pairs it with WriteSequenceFinished itself.
        /// </summary>
        public void NotifyStartingWriteSequence(IDevice device)
        {
            this.StartingWriteSequence?.Invoke(this, new DeviceEventArgs(device));
        }

        public void NotifyWriteSequenceFinished(IDevice device)
        {
            this.WriteSequenceFinished?.Invoke(this, new DeviceEventArgs(device));
        }

        #endregion

        #region ICodeParameterManager Services

        /// <summary>
        /// Filters the merged parameter set to code parameters; the list is pre-sized to the full
        /// count, so its capacity can exceed the number kept.
        /// </summary>
        public ReadOnlyCollection<ICodeParameter> GetCodeParameters(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
                throw new ArgumentNullException("device");

            List<IParameter> parameters = this.GetStoredParameters(device);
            List<ICodeParameter> codeParameters = new List<ICodeParameter>(parameters.Count);
            codeParameters.AddRange(parameters.OfType<ICodeParameter>());

            this.tracing.LeaveService(codeParameters);
            return new ReadOnlyCollection<ICodeParameter>(codeParameters);
        }

        /// <summary>
        /// Returns null both when no parameter has this code and subcode and when the stored
        /// parameter is not a code parameter. Throws InvalidOperationException if the device's
        /// parameter lists cannot be initialized.
        /// </summary>
        public ICodeParameter GetCodeParameter(IDevice device, int code, int subCode)
        {
            this.tracing.EnterService(device, code, subCode);

            if (device == null)
                throw new ArgumentNullException("device");

            ICodeParameter codeParameter = this.GetStoredParameter(device, new CodeId(code, subCode)) as ICodeParameter;

            this.tracing.LeaveService(codeParameter);
            return codeParameter;
        }

        #endregion

        #region IIndexParameterManager Services

        /// <summary>
        /// Index counterpart of GetCodeParameters; only parameters implementing IIndexParameter are
        /// kept.
        /// </summary>
        public ReadOnlyCollection<IIndexParameter> GetIndexParameters(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
                throw new ArgumentNullException("device");

            List<IParameter> parameters = this.GetStoredParameters(device);
            List<IIndexParameter> indexParameters = new List<IIndexParameter>(parameters.Count);
            indexParameters.AddRange(parameters.OfType<IIndexParameter>());

            this.tracing.LeaveService(indexParameters);
            return new ReadOnlyCollection<IIndexParameter>(indexParameters);
        }

        /// <summary>
        /// Builds an IndexId from index and subindex; lookup precedence and the redefined-code
        /// check follow GetStoredParameter, although that check only applies to code ids.
        /// </summary>
        public IIndexParameter GetIndexParameter(IDevice device, int index, int subIndex)
        {
            this.tracing.EnterService(device, index, subIndex);

            if (device == null)
                throw new ArgumentNullException("device");

            IIndexParameter indexParameter = this.GetStoredParameter(device, new IndexId(index, subIndex)) as IIndexParameter;

            this.tracing.LeaveService(indexParameter);
            return indexParameter;
        }

        #endregion

        #region IParameterManagerEvents Members

        /// <summary>
        /// Raised by WriteOfflineValue once for each result it produces: dependency results first,
        /// then the written parameter itself.
        /// </summary>
        public event EventHandler<ParameterResultEventArgs> ParameterOfflineValueChanged;

        /// <summary>
        /// Raised for every parameter before it joins a list; a handler setting Cancel keeps that
        /// parameter out of the list for good, since lists are initialized only once.
        /// </summary>
        public event EventHandler<CancelParameterEventArgs> ParameterAdding;

        /// <summary>
        /// Raised after each successful device write, before the offline copy and dependencies are
        /// updated.
        /// </summary>
        public event EventHandler<ParameterResultEventArgs> ParameterOnlineValueWritten;

        public event EventHandler<DeviceEventArgs> StartingWriteSequence;

        public event EventHandler<DeviceEventArgs> WriteSequenceFinished;

        #endregion

        /// <summary>
        /// Merge order is application, then each module, then the device. The device list is merged
        /// last with a different flag and the codes that modules declared as redefined, so its
        /// entries do not override module or application entries for those codes. Keys are
        /// ParameterId, so each id appears once in the result.
        /// </summary>
        protected List<IParameter> GetStoredParameters(IDevice device)
        {
            this.tracing.EnterMethod(device);

            if (device == null)
                throw new ArgumentNullException("device");

            List<int> redefinedCodes = new List<int>();
            ParameterList parameterList;

            Dictionary<ParameterId, IParameter> parameterMap = new Dictionary<ParameterId, IParameter>();

            IApplication application = this.ApplicationManager.GetApplication(device);
            if (application != null)
            {
                parameterList = this.GetInitializedParameterList(application);
                // The null check guards the application list only; module and device lists are
                // used directly.
                parameterList?.MergeTo(parameterMap, true);
            }

            foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                parameterList = this.GetInitializedParameterList(deviceModule);
                parameterList.MergeTo(parameterMap, true);
                // RedefinedCodes holds code numbers after the slot offset was added, matching the
                // numbers used for the device's own codes.
                if (parameterList.RedefinedCodes != null)
                    redefinedCodes.AddRange(parameterList.RedefinedCodes);
            }

            parameterList = this.GetInitializedParameterList(device);
            parameterList.MergeTo(parameterMap, false, redefinedCodes);

            var parameters = new List<IParameter>(parameterMap.Values);

            this.tracing.LeaveMethod(parameters);
            return parameters;
        }

        /// <summary>
        /// Returns the first match in the same precedence order as GetStoredParameters, without
        /// building the full merged map. A code id that a module redefines but the module list does
        /// not hold returns null instead of falling through to the device's own definition.
        /// </summary>
        protected IParameter GetStoredParameter(IDevice device, ParameterId id)
        {
            this.tracing.EnterMethod(device, id);

            if (device == null)
                throw new ArgumentNullException("device");

            if (id == null)
                throw new ArgumentNullException("id");

            IParameter parameter;
            ParameterList parameterList;

            List<int> redefinedCodes = new List<int>();

            IApplication application = this.ApplicationManager.GetApplication(device);
            if (application != null)
            {
                parameterList = this.GetInitializedParameterList(application);
                parameter = parameterList.GetParameter(id);
                if (parameter != null)
                {
                    this.tracing.LeaveMethod(parameter);
                    return parameter;
                }
            }

            foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                parameterList = this.GetInitializedParameterList(deviceModule);
                parameter = parameterList.GetParameter(id);
                // Redefined codes are collected before the match test, but the search returns at
                // the first match, so later modules are not consulted.
                if (parameterList.RedefinedCodes != null)
                    redefinedCodes.AddRange(parameterList.RedefinedCodes);
                if (parameter != null)
                {
                    this.tracing.LeaveMethod(parameter);
                    return parameter;
                }
            }

            // Only code ids take part in the redefinition check; index ids always continue to the
            // device list. Example: a module at slot offset 1000 redefining its code 5 adds 1005,
            // so a lookup of CodeId(1005, 2) that no module answered returns null.
            if (redefinedCodes.Count > 0)
            {
                CodeId codeId = id as CodeId;
                if (codeId != null && redefinedCodes.Contains(codeId.Code)) // ID is redefined within some module
                {
                    this.tracing.LeaveMethod(null);
                    return null;
                }
            }
            parameterList = this.GetInitializedParameterList(device);
            parameter = parameterList.GetParameter(id);

            this.tracing.LeaveMethod(parameter);
            return parameter;
        }

        #region Private Members
        /// <summary>
        /// Adds the new parameters to the subscription and connects them while holding the
        /// subscription lock, then notifies outside the lock. Parameters that got an item receive
        /// no immediate notification here; their values arrive later through data-change events.
        /// </summary>
        private void SubscribeParameters(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters)
        {
            ParameterSubscription subscription;
            List<IResult<IParameter, IItem>> connectResults;

            // get/create subscription
            lock (this.subscriptions)
            {
                if (!this.subscriptions.TryGetValue(subscriber, out subscription))
                {
                    subscription = new ParameterSubscription(subscriber);
                    this.subscriptions.Add(subscriber, subscription);
                }
            }

            List<IParameter> parametersToSubscribe = new List<IParameter>();

            lock (subscription) // locking is crucial due to parameters added through GetInitializedParameterList()!
            {
                foreach (IParameter parameter in parameters)
                {
                    // Skips nulls, parameters already in the subscription and duplicates within
                    // the call, so each parameter is connected once per subscriber.
                    if (parameter != null && !subscription.Contains(parameter) && !parametersToSubscribe.Contains(parameter))
                        parametersToSubscribe.Add(parameter);
                }

                subscription.Add(parametersToSubscribe);

                // connect parameters
                connectResults = this.Connect(parametersToSubscribe);

                // associate items with parameters
                subscription.UpdateItems(connectResults);
            }

            // notify failed items and remove from list
            foreach (IResult<IParameter, IItem> connectResult in connectResults)
            {
                // Every parameter that produced a connect result is removed from the pending list,
                // whether it succeeded or failed; failures are notified with their error object
                // and source Device.
                IParameter parameter = connectResult.ContextObject;
                parametersToSubscribe.Remove(parameter);
                if (connectResult.HasError)
                    subscription.Notify(new ParameterResult(parameter, connectResult.ErrorObject, ParameterValueDataSource.Device));
            }

            // notify "not connected items"
            foreach (IParameter parameter in parametersToSubscribe)
                subscription.Notify(new ParameterResult(parameter, ((ParameterBase)parameter).OfflineValue, ParameterValueDataSource.Offline));
        }

        /// <summary>
        /// A null parameter set means every parameter of the subscription. Items are disconnected
        /// before the parameters are removed, because GetItems needs the associations that Remove
        /// clears.
        /// </summary>
        private void UnsubscribeParameters(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters)
        {
            ParameterSubscription subscription;

            lock (this.subscriptions)
            {
                if (!this.subscriptions.TryGetValue(subscriber, out subscription))
                    return;
            }

            lock (subscription)
            {
                if (parameters == null)
                    parameters = subscription.Parameters;

                // disconnect item
                this.Disconnect(subscription.GetItems(parameters));

                subscription.Remove(parameters);
            }

            // The empty check runs under the subscriptions lock after the subscription lock has
            // been released, so a concurrent subscribe may refill it in between.
            lock (this.subscriptions)
            {
                // remove empty subscription
                if (subscription.IsEmpty)
                    this.subscriptions.Remove(subscriber);
            }
        }

        /// <summary>
        /// Reacts to one device's new state for one subscription. Connected retries items that
        /// failed earlier and refreshes values; Error reports the failure to the subscriber;
        /// Disconnected drops the device's items so the next Connected reconnects them. Any other
        /// state is ignored.
        /// </summary>
        private void UpdateSubscription(ParameterSubscription subscription, IDevice device, ConnectionState connectionState)
        {
            if (connectionState == ConnectionState.Connected)
            {
                // subscribe items if still not subscribed (failed on startup)
                lock (subscription)
                {
                    ReadOnlyCollection<IParameter> notSubscribedParameters = subscription.GetNotConnectedParameters(device);
                    if (notSubscribedParameters.Count > 0)
                    {
                        // connect parameters
                        List<IResult<IParameter, IItem>> connectResults = this.Connect(notSubscribedParameters);

                        // associate items with parameters
                        subscription.UpdateItems(connectResults);
                    }
                }

                var projectService = SystemManager.GetService<IApplicationController>();

                // While the application controller is in the identification frame, the refresh
                // read is skipped; a missing controller counts as not identifying.
                if (projectService == null || projectService.ApplicationFrame != ApplicationFrames.Identification)
                {
                    // read parameters in subscribtion
                    ReadOnlyCollection<IParameter> parameters;
                    // Only the parameter snapshot is taken under the lock; the read and
                    // notification run unlocked, so a slow device read does not block subscribe
                    // calls.
                    lock (subscription)
                        parameters = subscription.GetParameters(device);
                    ReadOnlyCollection<IParameterResult> parameterResults = this.Read(parameters);

                    // notify subscriber
                    subscription.Notify(parameterResults);
                }
            }
            else if (connectionState == ConnectionState.Error)
            {
                // notify failed items
                subscription.NotifyConnectionError(device);
            }
            else if (connectionState == ConnectionState.Disconnected)
            {
                lock (subscription)
                {
                    // disconnect items
                    ReadOnlyCollection<IParameter> parameters = subscription.GetParameters(device);
                    // Disconnect also removes the items from onlineItems, so late data changes for
                    // them are ignored.
                    this.Disconnect(subscription.GetItems(parameters));

                    // remove items from subscription
                    subscription.RemoveItems(parameters);
                }
            }
        }

        /// <summary>
        /// Groups parameters by channel so each channel gets one AddItems call. Parameters without
        /// a device, connection or channel produce no result at all, which callers read as not
        /// connected. Successful items are recorded in onlineItems, overwriting any earlier entry
        /// for the same item.
        /// </summary>
        private List<IResult<IParameter, IItem>> Connect(IEnumerable<IParameter> parameters)
        {
            Dictionary<IChannel, List<ParameterBase>> channelParameterMap = new Dictionary<IChannel, List<ParameterBase>>();

            foreach (ParameterBase parameter in parameters)
            {
                IDevice device = parameter.Device;
                if (device == null)
                    continue;

                IConnection connection = this.ConnectionManager.GetConnection(device);
                if (connection == null)
                    continue;

                IChannel channel = connection.Channel;
                if (channel == null)
                    continue;

                List<ParameterBase> channelParameters;
                // Channels are dictionary keys, so parameters of different devices sharing one
                // channel are added in the same call.
                if (!channelParameterMap.TryGetValue(channel, out channelParameters))
                {
                    channelParameters = new List<ParameterBase>();
                    channelParameterMap.Add(channel, channelParameters);
                }

                channelParameters.Add(parameter);
            }

            List<IResult<IParameter, IItem>> allAddResults = new List<IResult<IParameter, IItem>>();
            foreach (KeyValuePair<IChannel, List<ParameterBase>> channelParameterKeyValue in channelParameterMap)
            {
                IChannel channel = channelParameterKeyValue.Key;
                List<ParameterBase> channelParameters = channelParameterKeyValue.Value;

                List<IItemDefinition> itemDefinitions = new List<IItemDefinition>(channelParameters.Count);
                foreach (ParameterBase parameter in channelParameters)
                {
                    // The connection is looked up again because the item definition depends on it;
                    // it may have changed since the grouping loop.
                    IConnection connection = this.ConnectionManager.GetConnection(parameter.Device);
                    if (connection == null)
                        continue;

                    itemDefinitions.Add(parameter.GetItemDefinition(connection));
                }

                ReadOnlyCollection<IResult<IItemDefinition, IItem>> addResults = this.Communication.AddItems(channel, itemDefinitions);
                // A null result set skips the whole channel, so its parameters get no result and
                // are later treated as not connected.
                if (addResults == null)
                    continue;

                foreach (IResult<IItemDefinition, IItem> addResult in addResults)
                {
                    // The definition's position in the list sent equals the parameter's position
                    // in channelParameters, which maps each add result back to its parameter.
                    int index = itemDefinitions.IndexOf(addResult.ContextObject);
                    ParameterBase parameter = channelParameters[index];

                    // Failed adds are returned too, carrying their error object, so
                    // SubscribeParameters can report them.
                    allAddResults.Add(new Result<IParameter, IItem>(parameter, addResult.ResultObject, addResult.ErrorObject));

                    if (addResult.HasError)
                    {
                        this.tracing.Error("Could not AddItem for {0}: {1}", addResult.ContextObject, addResult.ErrorObject);
                    }
                    else
                    {
                        IItem item = addResult.ResultObject;
                        if (item == null)
                            this.tracing.Error("Item null for {0}", addResult.ContextObject);
                        else
                        {
                            lock (this.onlineItems)
                                this.onlineItems[item] = parameter;
                        }
                    }
                }
            }

            return allAddResults;
        }

        /// <summary>
        /// Removes each item from the live map first, so data changes stop mapping to parameters
        /// even when the channel is already closed. Only items on open channels are sent to
        /// RemoveItems, one call per channel.
        /// </summary>
        private void Disconnect(ReadOnlyCollection<IItem> items)
        {
            Dictionary<IChannel, List<IItem>> channelItemMap = new Dictionary<IChannel, List<IItem>>();

            foreach (IItem item in items)
            {
                lock (this.onlineItems)
                    this.onlineItems.Remove(item);

                IChannel channel = item.Connection.Channel;
                if (channel != null && channel.IsOpen)
                {
                    List<IItem> channelItems;
                    if (!channelItemMap.TryGetValue(channel, out channelItems))
                    {
                        // The per-channel list is pre-sized to the total item count, an upper
                        // bound for any single channel.
                        channelItems = new List<IItem>(items.Count);
                        channelItemMap.Add(channel, channelItems);
                    }

                    channelItems.Add(item);
                }
            }

            foreach (KeyValuePair<IChannel, List<IItem>> item in channelItemMap)
            {
                IChannel channel = item.Key;
                List<IItem> channelItems = item.Value;

                // connection might be closed meanwhile
                if (channel.IsOpen)
                    this.Communication.RemoveItems(channel, channelItems);
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Converts each changed item into a parameter result through onlineItems and hands the
        /// batch to NotifySubscriptions. Items not in the map, such as ones already disconnected,
        /// are skipped. Runs on whatever thread raises the event.
        /// </summary>
        private void Communication_OnDataChange(object sender, OnDataChangeEventArgs e)
        {
            var parameterResults = new List<IParameterResult>();

            foreach (IResult<IItem, object> itemResult in e.ItemResults)
            {
                ParameterBase parameter;

                // find parameter
                lock (this.onlineItems)
                {
                    if (!this.onlineItems.TryGetValue(itemResult.ContextObject, out parameter))
                        continue;
                }

                parameterResults.Add(new ParameterResult(parameter, itemResult));
            }

            this.NotifySubscriptions(parameterResults);
        }

        /// <summary>
        /// The connection state is read once, before the subscriptions are walked, and applied to a
        /// snapshot of them. Subscriptions added during the loop are not updated by this event.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            ConnectionState connectionState = this.ConnectionManager.GetConnectionState(e.Device);

            List<ParameterSubscription> subscriptionList;
            lock (this.subscriptions)
            {
                subscriptionList = new List<ParameterSubscription>(this.subscriptions.Values);
            }

            foreach (ParameterSubscription subscription in subscriptionList)
            {
                this.UpdateSubscription(subscription, e.Device, connectionState);
            }
        }

        /// <summary>
        /// "Inverse" notification mechasnim -> ask all known parameter subscriptions for their client and provide the parameter result.
        /// </summary>
        private void NotifySubscriptions(IEnumerable<IParameterResult> parameterResults)
        {
            // Global subscribers are notified before per-parameter subscriptions, and each
            // receives the whole result batch.
            List<ParameterSubscription> subscriptionList;
            lock (this.subscriptions)
            {
                // copy subscriptionList to allow for changes during loop
                subscriptionList = new List<ParameterSubscription>(this.subscriptions.Values);
            }

            List<IParameterSubscriber> globalSubscriberList;
            lock (this.globalSubscriber)
            {
                // copy subscriptionList to allow for changes during loop
                globalSubscriberList = new List<IParameterSubscriber>(this.globalSubscriber);
            }

            // notify global parameter subscribers
            foreach (IParameterSubscriber parameterSubscriber in globalSubscriberList)
            {
                ThreadSafeNotify(parameterSubscriber, parameterResults);
            }

            // notify parameter subscribers which are specified for given parameter
            foreach (ParameterSubscription subscription in subscriptionList)
            {
                subscription.Notify(parameterResults);
            }
        }

        /// <summary>
        /// Marshals notification onto the main synchronizing object when the current thread needs
        /// it, by invoking itself through NotifyDelegate. The nested call sees InvokeRequired false
        /// and delivers each result in order. Invoke blocks the caller until the main thread has
        /// delivered them. With no main object, delivery happens on the calling thread.
        /// </summary>
        internal static void ThreadSafeNotify(IParameterSubscriber parameterSubscriber, IEnumerable<IParameterResult> parameterResults)
        {
            // refresh is triggered by data change event => change thread
            ISynchronizeInvoke synchronizeInvoke = SystemManager.Main;
            if (synchronizeInvoke != null && synchronizeInvoke.InvokeRequired)
            {
                Exception exception = null;

                try
                {
                    // Passing the same arguments makes the marshalled call take the else branch on
                    // the main thread.
                    synchronizeInvoke.Invoke(new NotifyDelegate(ThreadSafeNotify), new object[] { parameterSubscriber, parameterResults });

                }
                catch (ObjectDisposedException ex)
                {
                    // log the exception, may have caused due to the main message loop has terminated
                    exception = ex;
                    // Only ObjectDisposedException is caught and traced, through a tracer obtained
                    // statically since this method has no instance; any other exception from a
                    // subscriber reaches the caller.
                    SystemManager.GetTracing(typeof(ParameterManager)).Exception(exception);
                }
            }
            else
            {
                foreach (IParameterResult parameterResult in parameterResults)
                {
                    parameterSubscriber.Notify(parameterResult);
                }
            }
        }

        private delegate void NotifyDelegate(IParameterSubscriber parameterSubscriber, IEnumerable<IParameterResult> parameterResults);
        #endregion

        /// <summary>
        /// Groups values by device in first-seen order, as the batch Read does. For each device it
        /// writes online when a connection is available and the data source allows it, otherwise
        /// offline with subscriber notification. Results come back grouped by device, and Device as
        /// data source never throws here.
        /// </summary>
        private ReadOnlyCollection<IParameterResult> WriteParameterValues(IEnumerable<IParameterValue> parameterValues, ParameterValueDataSource? dataSource)
        {
            this.tracing.EnterMethod(parameterValues);

            if (parameterValues == null)
                throw new ArgumentNullException("parameterValues");

            List<IParameterResult> parameterResults = new List<IParameterResult>();

            List<IDevice> devices = new List<IDevice>();
            foreach (IParameterValue parameterValue in parameterValues)
            {
                // Each value's Parameter must derive from ParameterBase; another implementation
                // throws InvalidCastException.
                ParameterBase parameterBase = (ParameterBase)parameterValue.Parameter;
                if (!devices.Contains(parameterBase.Device))
                    devices.Add(parameterBase.Device);
            }

            foreach (IDevice device in devices)
            {
                List<IParameterValue> deviceParameterValues = new List<IParameterValue>();

                foreach (IParameterValue parameterValue in parameterValues)
                {
                    ParameterBase parameterBase = (ParameterBase)parameterValue.Parameter;
                    if (device == parameterBase.Device)
                    {
                        deviceParameterValues.Add(parameterValue);
                    }
                }

                IConnection connection = null;
                {
                    // An Offline data source leaves connection null and forces the offline path
                    // even for a connected device.
                    if (dataSource == null || dataSource.Value == ParameterValueDataSource.Device)
                    {
                        connection = this.ConnectionManager.GetConnection(device);
                    }

                    if (connection == null)
                    {
                        // write to imu without connection
                        foreach (IParameterValue parameterValue in parameterValues)
                        {
                            ParameterBase parameterBase = (ParameterBase)parameterValue.Parameter;
                            if (device == parameterBase.Device)
                            {
                                // Offline writes notify subscribers directly, because no
                                // data-change event will follow.
                                IParameterResult parameterResult = this.WriteOfflineValue(parameterValue, true);
                                parameterResults.Add(parameterResult);
                            }
                        }
                        continue;
                    }

                    Dictionary<IItemDefinition, IParameterValue> itemDefinitionParameterValueDictionary = new Dictionary<IItemDefinition, IParameterValue>();
                    {
                        Dictionary<IItemDefinition, object> itemDefinitionDeviceValueDictionary = new Dictionary<IItemDefinition, object>();
                        foreach (IParameterValue parameterValue in parameterValues)
                        {
                            ParameterBase parameterBase = (ParameterBase)parameterValue.Parameter;
                            if (parameterBase.Device == device)
                            {
                                // Each value is sent as its DeviceValue; two values yielding equal
                                // item definitions make Dictionary.Add throw ArgumentException.
                                IItemDefinition item = parameterBase.GetItemDefinition(connection);
                                itemDefinitionParameterValueDictionary.Add(item, parameterValue);
                                itemDefinitionDeviceValueDictionary.Add(item, parameterValue.DeviceValue);
                            }
                        }

                        ReadOnlyCollection<IResult<IItemDefinition, bool>> writeResults
                            = this.Communication.Write(connection.Channel, itemDefinitionDeviceValueDictionary);

                        foreach (IResult<IItemDefinition, bool> writeResult in writeResults)
                        {
                            IParameterValue parameterValue = itemDefinitionParameterValueDictionary[writeResult.ContextObject];
                            parameterResults.Add(new ParameterResult(parameterValue.Parameter, writeResult, parameterValue));
                            // Failed writes leave the offline copy unchanged and raise no events;
                            // the result still carries the error.
                            if (!writeResult.HasError)
                            {
                                this.OnParameterOnlineValueWritten(parameterValue);
                                // After a successful device write, dependencies are applied and
                                // offline-changed events are raised, but subscribers are not
                                // notified here (doNotify false).
                                this.WriteOfflineValue(parameterValue, false);
                            }
                        }
                    }
                }
            }

            this.tracing.LeaveMethod(parameterResults);
            return new ReadOnlyCollection<IParameterResult>(parameterResults);
        }

        /// <summary>
        /// Sets the offline copy to the value just written, then raises the online-written event
        /// with a Device-sourced result.
        /// </summary>
        private void OnParameterOnlineValueWritten(IParameterValue parameterValue)
        {
            ParameterBase parameter = (ParameterBase)parameterValue.Parameter;
            parameter.OfflineValue = parameterValue;
            ParameterResult parameterResult = new ParameterResult(parameter, parameterValue, ParameterValueDataSource.Device);
            this.ParameterOnlineValueWritten?.Invoke(this, new ParameterResultEventArgs(parameterResult));
        }

        /// <summary>
        /// Dependencies run before the parameter's own offline value is updated, and their results
        /// precede the parameter's result in notifications and events. Returns only the parameter's
        /// own result; dependency results are reported only through notification and events.
        /// </summary>
        private IParameterResult WriteOfflineValue(IParameterValue parameterValue, bool doNotify)
        {
            ParameterBase parameter = (ParameterBase)parameterValue.Parameter;
            List<IParameterResult> parameterResults = new List<IParameterResult>();

            // Null when dependencies are off, the parameter has none, or evaluation threw.
            IEnumerable<IParameterResult> dependencyResults = this.ApplyDependencies(parameterValue);
            if (dependencyResults != null) { parameterResults.AddRange(dependencyResults); }

            parameter.OfflineValue = parameterValue;

            // add parameterValue to parameterResults
            ParameterResult parameterResult = new ParameterResult(parameter, parameterValue, ParameterValueDataSource.Offline);
            parameterResults.Add(parameterResult);

            if (doNotify)
            {
                this.NotifySubscriptions(parameterResults);
            }

            // notify all subscribers/offline values
            if (this.ParameterOfflineValueChanged != null && parameterResults?.Count > 0)
                foreach (IParameterResult result in parameterResults)
                    this.ParameterOfflineValueChanged(this, new ParameterResultEventArgs(result));

            return parameterResult;
        }

        /// <summary>
        /// Fetches the device's list from the project data and fills it on first use from the
        /// device part of the LXD. A missing description or LXD throws before anything is added and
        /// leaves the list uninitialized, so the next call tries again.
        /// </summary>
        private ParameterList GetInitializedParameterList(IDevice device)
        {
            this.tracing.EnterMethod(device);

            ParameterList parameterList = this.ProjectManager.GetDataElement<ParameterList>(device);

            // Checking IsInitialized inside the lock ensures a concurrent second caller finds the
            // list already filled instead of reading the LXD twice.
            lock (ParameterListLock)
                if (!parameterList.IsInitialized)
                {
                    // get description
                    IDeviceDescription description = this.DescriptionManager.GetDescription(device);
                    if (description == null)
                        throw new InvalidOperationException("No description.");

                    // get lxd
                    LXD lxd = this.LxdDescriptionManager.GetLxd(description);
                    if (lxd == null)
                        throw new InvalidOperationException("No LXD.");

                    // read lxd
                    LXDDevice lxdDevice = lxd.Device;
                    if (lxdDevice != null)
                        this.ReadLxd(parameterList, lxdDevice);

                    // Runs only for device lists; module and application lists skip this step.
                    parameterList.CheckForDoNotSaveParameters();

                    // parameter list is now initialized
                    parameterList.IsInitialized = true;
                }

            this.tracing.LeaveMethod(parameterList);
            return parameterList;
        }

        /// <summary>
        /// Fills a module's list from up to two LXD sources: the active module part, and a passive
        /// module entry in the LXD's device part whose encoded type matches the module's identity.
        /// Both are offset by the slot the module occupies.
        /// </summary>
        private ParameterList GetInitializedParameterList(IDeviceModule deviceModule)
        {
            this.tracing.EnterMethod(deviceModule);

            ParameterList parameterList = this.ProjectManager.GetDataElement<ParameterList>(deviceModule);

            lock (ParameterListLock)
                if (!parameterList.IsInitialized)
                {
                    // get description
                    IDeviceModuleDescription description = this.DescriptionManager.GetDescription(deviceModule);
                    if (description == null)
                        throw new InvalidOperationException("No description.");

                    // get lxd
                    LXD lxd = this.LxdDescriptionManager.GetLxd(description);
                    if (lxd == null)
                        throw new InvalidOperationException("No LXD.");

                    // read lxd
                    LXDDeviceModule lxdDeviceModule = lxd.DeviceModule;
                    if (lxdDeviceModule != null)
                        this.ReadLxd(parameterList, lxdDeviceModule, this.GetLxdSlot(deviceModule));
                    if (lxd.Device != null)
                    {
                        LXDPassiveDeviceModule passiveDeviceModule = GetLxdPassiveDeviceModule(lxd.Device, description.Identity.EncodedType);
                        if (passiveDeviceModule != null)
                            this.ReadLxd(parameterList, passiveDeviceModule, this.GetLxdSlot(deviceModule));
                    }

                    // parameter list is now initialized
                    parameterList.IsInitialized = true;
                }

            this.tracing.LeaveMethod(parameterList);
            return parameterList;
        }

        /// <summary>
        /// If the description suppresses preview resolution, no LXD is read, but the list is still
        /// marked initialized and stays empty for the session.
        /// </summary>
        private ParameterList GetInitializedParameterList(IApplication application)
        {
            this.tracing.EnterMethod(application);

            ParameterList parameterList = this.ProjectManager.GetDataElement<ParameterList>(application);

            lock (ParameterListLock)
                if (!parameterList.IsInitialized)
                {
                    // get description
                    IApplicationDescription description = this.DescriptionManager.GetDescription(application);
                    if (description == null)
                        throw new InvalidOperationException("No description.");

                    if (!description.SuppressResolvePreview)
                    {
                        // get lxd
                        LXD lxd = this.LxdDescriptionManager.GetLxd(description);
                        if (lxd == null)
                            throw new InvalidOperationException("No LXD.");

                        // read lxd
                        LXDApplication lxdApplication = lxd.Application;
                        if (lxdApplication != null)
                            this.ReadLxd(parameterList, lxdApplication);
                    }

                    // parameter list is now initialized
                    parameterList.IsInitialized = true;
                }

            this.tracing.LeaveMethod(parameterList);
            return parameterList;
        }


        /// <summary>
        /// Returns the first passive module whose encoded type equals the given one by ordinal
        /// string comparison, or null.
        /// </summary>
        private static LXDPassiveDeviceModule GetLxdPassiveDeviceModule(LXDDevice device, string encodedType)
        {
            foreach (LXDPassiveDeviceModule lxdPassiveDeviceModule in device.PassiveDeviceModuleList.PassiveDeviceModules)
            {
                if (lxdPassiveDeviceModule.Identity.LanrovelSoftwareIdentification.EncodedType == encodedType)
                    return lxdPassiveDeviceModule;
            }

            return null;
        }

        /// <summary>
        /// Resolves the module's slot in the parent device's LXD by matching the slot name to the
        /// slot id. Any missing link in the chain returns null, and a null slot makes the module
        /// ReadLxd overloads add no codes.
        /// </summary>
        private LXDSlot GetLxdSlot(IDeviceModule deviceModule)
        {
            IDevice device = this.DeviceModuleManager.GetDevice(deviceModule);
            if (device == null)
                return null;

            IDescription description = this.DescriptionManager.GetDescription(device);
            if (description == null)
                return null;

            LXD lxd = this.LxdDescriptionManager.GetLxd(description);
            if (lxd == null)
                return null;

            LXDDevice lxdDevice = lxd.Device;
            if (lxdDevice == null)
                return null;

            ISlot slot = this.DeviceModuleManager.GetSlot(deviceModule);
            if (slot == null)
                return null;

            foreach (LXDSlot lxdSlot in lxdDevice.SlotList.Slots)
            {
                if (lxdSlot.SlotName == slot.Id)
                    return lxdSlot;
            }

            return null;
        }

        /// <summary>
        /// Flags and builds the communication and motor groups first so that each code and index
        /// added next can be tagged with group membership. Codes and objects are added at offset 0,
        /// then display codes are applied to the index parameters just created.
        /// </summary>
        private void ReadLxd(ParameterList parameterList, LXDDevice lxdDevice)
        {
            LXDCodeList lxdCodeList;
            LXDObjectList lxdObjectList;
            LXDParameterAddressMappingList lxdParameterAddressMappingList;

            // determine communcation parameters
            ParameterGroup communicationParameterGroup = null;
            LXDParameterGroup lxdCommunicationParameterGroup = lxdDevice.ParameterGroupList?.GetParameterGroup("PCCommunicationParameters");
            if (lxdCommunicationParameterGroup != null)
            {
                parameterList.CommunicationParametersAreSpecified = true;
                communicationParameterGroup = new ParameterGroup(parameterList.Device, lxdCommunicationParameterGroup.Name);
            }

            // determine motor parameters
            ParameterGroup motorParameterGroup = null;
            LXDParameterGroup lxdMotorParameterGroup = lxdDevice.ParameterGroupList?.GetParameterGroup("MotorParameters");
            if (lxdMotorParameterGroup != null)
            {
                parameterList.MotorParametersAreSpecified = true;
                motorParameterGroup = new ParameterGroup(parameterList.Device, lxdMotorParameterGroup.Name);
            }

            // add codes
            lxdCodeList = lxdDevice.CodeList;
            if (lxdCodeList != null)
                foreach (LXDCode lxdCode in lxdCodeList.Codes)
                    AddCodeParameters(parameterList, lxdCode, 0, communicationParameterGroup, motorParameterGroup);

            // add indices
            lxdObjectList = lxdDevice.ObjectList;
            if (lxdObjectList != null)
            {
                foreach (LXDObject lxdObject in lxdObjectList.Objects)
                    AddIndexParameters(parameterList, lxdObject, 0, communicationParameterGroup, motorParameterGroup);
            }

            // get display codes
            lxdParameterAddressMappingList = lxdDevice.ParameterAddressMappingList;
            if (lxdParameterAddressMappingList != null)
            {
                // DisplayCodeMapping takes precedence; CCodeMapping is used only when the first is
                // absent.
                LXDParameterAddressMapping lxdParameterAddressMapping = lxdParameterAddressMappingList.GetParameterAddressMapping("DisplayCodeMapping")
                                                                        ?? lxdParameterAddressMappingList.GetParameterAddressMapping("CCodeMapping");
                if (lxdParameterAddressMapping != null)
                    this.ReadDisplayCodeMapping(parameterList, lxdParameterAddressMapping, lxdObjectList);
            }
        }

        /// <summary>
        /// Assigns display codes to index parameters already in the list; mappings naming a
        /// parameter the list does not hold are skipped. Needs the object list to know array sizes
        /// and record subindices, and returns early without it.
        /// </summary>
        private void ReadDisplayCodeMapping(ParameterList parameterList, LXDParameterAddressMapping lxdParameterAddressMapping, LXDObjectList lxdObjectList)
        {
            ICollection<LXDObjectAddressMapping> objectAddressMappings = lxdParameterAddressMapping.ObjectAddressMappings;
            if (objectAddressMappings == null)
                return;

            if (lxdObjectList == null)
                return;

            // iterate through mapping for all parameters
            foreach (LXDObjectAddressMapping objectAddressMapping in objectAddressMappings)
            {
                int index = objectAddressMapping.Index;
                string subIndexText = objectAddressMapping.SubIndex;
                // ALL, compared case-insensitively, expands one mapping to every subindex of the
                // object: ":000" for subindex 0, then each array or record subindex padded to
                // three digits. Example: mapping "P12" with an array of 3 gives P12:000, P12:001,
                // P12:002 and P12:003.
                if (subIndexText.ToUpperInvariant() == "ALL")
                {
                    // Array/Record Element
                    IndexParameter zeroSubIndexParameter = parameterList.GetParameter(new IndexId(index, 0)) as IndexParameter;
                    if (zeroSubIndexParameter != null)
                        zeroSubIndexParameter.SetDisplayCode(objectAddressMapping.Mapping + ":000");

                    // Array
                    LXDObject lxdObject = lxdObjectList.GetObject(index);
                    if (lxdObject?.SubObjectArray != null)
                    {
                        for (int subIndex = 1; subIndex <= lxdObject.SubObjectArray.Count; subIndex++)
                        {
                            IndexParameter indexParameter = parameterList.GetParameter(new IndexId(index, subIndex)) as IndexParameter;
                            if (indexParameter != null)
                                indexParameter.SetDisplayCode(string.Format(ParameterBase.LxdFormatProvider, "{0}:{1:D3}", objectAddressMapping.Mapping, subIndex));
                        }
                    }

                    // Record
                    if (lxdObject?.SubObjectRecord != null)
                    {
                        foreach (LXDSingleRecordSubObject lxdSingleRecordSubObject in lxdObject.SubObjectRecord.SubObjects)
                        {
                            IndexParameter indexParameter = parameterList.GetParameter(new IndexId(index, lxdSingleRecordSubObject.SubIndex)) as IndexParameter;
                            if (indexParameter != null)
                                indexParameter.SetDisplayCode(string.Format(ParameterBase.LxdFormatProvider, "{0}:{1:D3}", objectAddressMapping.Mapping, lxdSingleRecordSubObject.SubIndex));
                        }
                    }
                }
                else
                {
                    // Simple Element
                    string displayCode = objectAddressMapping.Mapping;
                    // as there is no guarantee that the description does not contain wrong display codes, leading zeros are added here too
                    int indexOfSeparator = displayCode.LastIndexOf(':');
                    // Pads the part after the last colon to three digits. Example: "12:3" has the
                    // colon at 2 and length 4, difference 2, so "00" is inserted giving "12:003";
                    // "12:34" gives difference 3 and "12:034". Longer or colon-free codes stay
                    // unchanged.
                    if (indexOfSeparator >= 0)
                    {
                        switch (displayCode.Length - indexOfSeparator)
                        {
                            case 2:
                                displayCode = displayCode.Insert(indexOfSeparator + 1, "00");
                                break;
                            case 3:
                                displayCode = displayCode.Insert(indexOfSeparator + 1, "0");
                                break;
                        }
                    }

                    // int.Parse throws FormatException for any subindex text that is neither ALL
                    // nor a number; the exception leaves the list uninitialized.
                    int subIndex = int.Parse(subIndexText, ParameterBase.LxdFormatProvider);
                    IndexParameter indexParameter = parameterList.GetParameter(new IndexId(index, subIndex)) as IndexParameter;
                    if (indexParameter != null)
                        indexParameter.SetDisplayCode(displayCode);
                }
            }
        }

        /// <summary>
        /// A passive module contributes only codes, offset by the slot offset. The group flags are
        /// set even when the slot is unknown, because the slot check comes after them; without a
        /// code list nothing, not even the flags, is changed.
        /// </summary>
        private void ReadLxd(ParameterList parameterList, LXDPassiveDeviceModule lxdPassiveDeviceModule, LXDSlot lxdSlot)
        {
            LXDCodeList lxdCodeList;

            lxdCodeList = lxdPassiveDeviceModule.CodeList;
            if (lxdCodeList == null)
                return;

            ParameterGroup communicationParameterGroup = null;
            LXDParameterGroup lxdCommunicationParameterGroup = lxdPassiveDeviceModule.ParameterGroupList?.GetParameterGroup("PCCommunicationParameters");
            if (lxdCommunicationParameterGroup != null)
            {
                parameterList.CommunicationParametersAreSpecified = true;
                communicationParameterGroup = new ParameterGroup(parameterList.Device, lxdCommunicationParameterGroup.Name);
            }

            // determine motor parameters
            ParameterGroup motorParameterGroup = null;
            LXDParameterGroup lxdMotorParameterGroup = lxdPassiveDeviceModule.ParameterGroupList?.GetParameterGroup("MotorParameters");
            if (lxdMotorParameterGroup != null)
            {
                parameterList.MotorParametersAreSpecified = true;
                motorParameterGroup = new ParameterGroup(parameterList.Device, lxdMotorParameterGroup.Name);
            }

            if (lxdSlot == null)
                return;

            foreach (LXDCode lxdCode in lxdCodeList.Codes)
                AddCodeParameters(parameterList, lxdCode, lxdSlot.Offset, communicationParameterGroup, motorParameterGroup);
        }

        /// <summary>
        /// Besides its own codes, an active module adds redefined codes and base-device-specific
        /// codes without group tagging, and records their offset numbers as redefined so lookups
        /// stop at the module for them. Example: code 5 redefined at slot offset 1000 records 1005.
        /// </summary>
        private void ReadLxd(ParameterList parameterList, LXDDeviceModule lxdActiveDeviceModule, LXDSlot lxdSlot)
        {
            LXDCodeList lxdCodeList;
            LXDRedefine lxdRedefine;

            lxdCodeList = lxdActiveDeviceModule.CodeList;
            if (lxdCodeList == null)
                return;

            ParameterGroup communicationParameterGroup = null;
            LXDParameterGroup lxdCommunicationParameterGroup = lxdActiveDeviceModule.ParameterGroupList?.GetParameterGroup("PCCommunicationParameters");
            if (lxdCommunicationParameterGroup != null)
            {
                parameterList.CommunicationParametersAreSpecified = true;
                communicationParameterGroup = new ParameterGroup(parameterList.Device, lxdCommunicationParameterGroup.Name);
            }

            // determine motor parameters
            ParameterGroup motorParameterGroup = null;
            LXDParameterGroup lxdMotorParameterGroup = lxdActiveDeviceModule.ParameterGroupList?.GetParameterGroup("MotorParameters");
            if (lxdMotorParameterGroup != null)
            {
                parameterList.MotorParametersAreSpecified = true;
                motorParameterGroup = new ParameterGroup(parameterList.Device, lxdMotorParameterGroup.Name);
            }

            if (lxdSlot == null)
                return;

            foreach (LXDCode lxdCode in lxdCodeList.Codes)
                AddCodeParameters(parameterList, lxdCode, lxdSlot.Offset, communicationParameterGroup, motorParameterGroup);

            lxdRedefine = lxdActiveDeviceModule.Redefine;
            if (lxdRedefine?.CodeList != null)
            {
                foreach (LXDCode lxdCode in lxdRedefine.CodeList.Codes)
                {
                    AddCodeParameters(parameterList, lxdCode, lxdSlot.Offset, null, null);
                    parameterList.AddRedefinedCode(lxdCode.Number + lxdSlot.Offset);
                }
            }

            // FindBaseDeviceSpecificCodes repeats this list check, so the guard here only avoids
            // building the identity text when no entries exist.
            if (lxdActiveDeviceModule.BaseDeviceSpecificList != null && (0 < lxdActiveDeviceModule.BaseDeviceSpecificList.Count))
            {
                IEnumerable<LXDCode> codes = FindBaseDeviceSpecificCodes(lxdActiveDeviceModule, lxdSlot);
                if (codes != null)
                {
                    foreach (LXDCode lxdCode in codes)
                    {
                        AddCodeParameters(parameterList, lxdCode, lxdSlot.Offset, null, null);
                        parameterList.AddRedefinedCode(lxdCode.Number + lxdSlot.Offset);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an identity text from the enclosing device LXD and returns the codes of every
        /// base-device-specific entry whose pattern matches it. The text must have exactly 14
        /// characters or nothing is returned. Example: a six-character encoded type, version 1.2
        /// and no variant give XXX + six + 1 + 2 + XX + 0, which is 14 characters.
        /// </summary>
        private static IEnumerable<LXDCode> FindBaseDeviceSpecificCodes(LXDDeviceModule lxdActiveDeviceModule, LXDSlot lxdSlot)
        {
            if (lxdActiveDeviceModule == null)
                return null;
            if (lxdActiveDeviceModule.BaseDeviceSpecificList == null || 0 == lxdActiveDeviceModule.BaseDeviceSpecificList.Count)
                return null;
            if (lxdSlot == null || lxdSlot.EnclosingLXD == null || lxdSlot.EnclosingLXD.Device == null || lxdSlot.EnclosingLXD.Device.Identity == null || lxdSlot.EnclosingLXD.Device.Identity.LanrovelSoftwareIdentification == null)
                return null;

            string baseDeviceInfo = string.Format(
                "XXX{0}{1}{2}",
                lxdSlot.EnclosingLXD.Device.Identity.LanrovelSoftwareIdentification.EncodedType,
                lxdSlot.EnclosingLXD.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major,
                lxdSlot.EnclosingLXD.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor);

            // check for empty device-variant property: declare as 'XX' (no active variant; factory setting)
            string deviceVariant = lxdSlot.EnclosingLXD.Device.Identity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant");
            // An empty variant becomes XX, keeping the text length predictable for the
            // 14-character check.
            if (string.IsNullOrEmpty(deviceVariant))
                deviceVariant = "XX";

            // complete code bed: append device-variant and the ram-state ('0' or '1')
            baseDeviceInfo = string.Format("{0}{1}0", baseDeviceInfo, deviceVariant);
            if (14 != baseDeviceInfo.Length)
                return null;

            List<LXDCode> lxdBdsCodes = new List<LXDCode>();
            foreach (LXDBaseDeviceSpecific lxdBDS in lxdActiveDeviceModule.BaseDeviceSpecificList)
            {
                bool containsCodeList = lxdBDS.CodeList != null && lxdBDS.CodeList.Codes != null && (0 < lxdBDS.CodeList.Codes.Count);
                bool containsRedefine = lxdBDS.Redefine != null && lxdBDS.Redefine.CodeList != null && lxdBDS.Redefine.CodeList.Codes != null && (0 < lxdBDS.Redefine.CodeList.Codes.Count);
                // Entries with neither codes nor redefinitions are skipped before their
                // constraints are examined.
                if (!containsCodeList && !containsRedefine)
                    continue;

                string pattern = null;
                // Only the pattern attached to code 200, subcode 0 is used; an entry without one
                // is skipped.
                foreach (LXDCodeValuePattern valuePattern in lxdBDS.Constraints.CodeValuePatterns)
                {
                    if ((200 == valuePattern.Code) && (0 == valuePattern.SubCode))
                    {
                        pattern = valuePattern.Pattern;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(pattern))
                    continue;

                // Regex.IsMatch succeeds on a match anywhere in the text unless the pattern itself
                // is anchored, and an invalid pattern throws ArgumentException out of
                // initialization.
                System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(pattern);
                if (regEx.IsMatch(baseDeviceInfo))
                {
                    if (containsCodeList)
                        lxdBdsCodes.AddRange(lxdBDS.CodeList.Codes);
                    if (containsRedefine)
                        lxdBdsCodes.AddRange(lxdBDS.Redefine.CodeList.Codes);
                }
            }

            return lxdBdsCodes;
        }

        /// <summary>
        /// Application codes and objects are added at offset 0 with no group tagging. Objects are
        /// read only when a code list exists, since a null code list returns first.
        /// </summary>
        private void ReadLxd(ParameterList parameterList, LXDApplication lxdApplication)
        {
            LXDCodeList lxdCodeList;
            LXDObjectList lxdObjectList;

            // add codes
            lxdCodeList = lxdApplication.CodeList;
            if (lxdCodeList == null)
                return;

            foreach (LXDCode lxdCode in lxdCodeList.Codes)
                AddCodeParameters(parameterList, lxdCode, 0, null, null);

            // add indices
            lxdObjectList = lxdApplication.ObjectList;
            if (lxdObjectList == null)
                return;

            foreach (LXDObject lxdObject in lxdObjectList.Objects)
                AddIndexParameters(parameterList, lxdObject, 0, null, null);
        }

        /// <summary>
        /// Expands one LXD code into parameters keyed by code plus offset. A simple code yields
        /// subcode 0, an array yields subcodes 1 through Count, and a record yields one per listed
        /// subcode number. Example: array code 5 with three entries at offset 0 yields (5,1), (5,2)
        /// and (5,3).
        /// </summary>
        private void AddCodeParameters(
            ParameterList parameterList,
            LXDCode lxdCode,
            int codeOffset,
            ParameterGroup communicationParameterGroup,
            ParameterGroup motorParameterGroup)
        {
            if (lxdCode.IsSimpleCode)
            {
                CodeParameter codeParameter = new CodeParameter(lxdCode.Number + codeOffset, 0);
                // Group membership is tested against the finished parameter, so it includes the
                // offset; a null group means not in the group.
                bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(codeParameter) ?? false;
                bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(codeParameter) ?? false;

                codeParameter.Initialize(lxdCode, isInCommunicationParameterGroup, isInMotorParameterGroup);
                AddParameter(parameterList, codeParameter);
            }
            else if (lxdCode.IsArrayCode)
            {
                for (int subCode = 1; subCode <= lxdCode.SubCodeArray.Count; subCode++)
                {
                    CodeParameter codeParameter = new CodeParameter(lxdCode.Number + codeOffset, subCode);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(codeParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(codeParameter) ?? false;

                    codeParameter.Initialize(lxdCode, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, codeParameter);
                }
            }
            else if (lxdCode.IsRecordCode)
            {
                foreach (LXDSingleRecordSubCode lxdSingleRecordSubCode in lxdCode.SubCodeRecord.SubCodes)
                {
                    CodeParameter codeParameter = new CodeParameter(lxdCode.Number + codeOffset, lxdSingleRecordSubCode.Number);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(codeParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(codeParameter) ?? false;

                    codeParameter.Initialize(lxdCode, lxdSingleRecordSubCode, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, codeParameter);
                }
            }
        }

        /// <summary>
        /// Index counterpart of AddCodeParameters. Array and record objects get subindex 0 only
        /// when a zero-subindex name element is described, followed by subindices 1 through Count
        /// for arrays or the listed subindices for records.
        /// </summary>
        private void AddIndexParameters(ParameterList parameterList, LXDObject lxdObject, int indexOffset,
            ParameterGroup communicationParameterGroup, ParameterGroup motorParameterGroup)
        {
            if (lxdObject.IsSimpleObject)
            {
                IndexParameter indexParameter = new IndexParameter(lxdObject.Index + indexOffset, 0);
                bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(indexParameter) ?? false;
                bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(indexParameter) ?? false;

                indexParameter.Initialize(lxdObject, isInCommunicationParameterGroup, isInMotorParameterGroup);
                AddParameter(parameterList, indexParameter);
            }
            else if (lxdObject.IsArrayObject)
            {
                if (lxdObject.SubObjectArray.SubObjectZeroNameElement != null)
                {
                    IndexParameter indexParameter = new IndexParameter(lxdObject.Index + indexOffset, 0);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(indexParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(indexParameter) ?? false;

                    indexParameter.Initialize(lxdObject, lxdObject.SubObjectArray.SubObjectZeroNameElement, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, indexParameter);
                }

                for (int subIndex = 1; subIndex <= lxdObject.SubObjectArray.Count; subIndex++)
                {
                    IndexParameter indexParameter = new IndexParameter(lxdObject.Index + indexOffset, subIndex);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(indexParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(indexParameter) ?? false;

                    indexParameter.Initialize(lxdObject, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, indexParameter);
                }
            }
            else if (lxdObject.IsRecordObject)
            {
                if (lxdObject.SubObjectRecord.SubObjectZeroNameElement != null)
                {
                    IndexParameter indexParameter = new IndexParameter(lxdObject.Index + indexOffset, 0);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(indexParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(indexParameter) ?? false;

                    indexParameter.Initialize(lxdObject, lxdObject.SubObjectRecord.SubObjectZeroNameElement, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, indexParameter);
                }

                foreach (LXDSingleRecordSubObject lxdSingleRecordSubObject in lxdObject.SubObjectRecord.SubObjects)
                {
                    IndexParameter indexParameter = new IndexParameter(lxdObject.Index + indexOffset, lxdSingleRecordSubObject.SubIndex);
                    bool isInCommunicationParameterGroup = communicationParameterGroup?.IsParameterInGroup(indexParameter) ?? false;
                    bool isInMotorParameterGroup = motorParameterGroup?.IsParameterInGroup(indexParameter) ?? false;

                    indexParameter.Initialize(lxdObject, lxdSingleRecordSubObject, isInCommunicationParameterGroup, isInMotorParameterGroup);
                    AddParameter(parameterList, indexParameter);
                }
            }
        }

        /// <summary>
        /// Offers each parameter to ParameterAdding handlers; if Cancel is true after they ran, the
        /// parameter is left out. Runs while the initialization lock is held, so handlers should
        /// not call back into the parameter manager from another thread that would wait for that
        /// lock.
        /// </summary>
        private void AddParameter(ParameterList parameterList, IParameter parameter)
        {
            if (this.ParameterAdding != null)
            {
                CancelParameterEventArgs cancelParameterEventArgs = new CancelParameterEventArgs(parameter, parameterList.Device);
                this.ParameterAdding(this, cancelParameterEventArgs);
                if (cancelParameterEventArgs.Cancel)
                    return;
            }

            parameterList.Add(parameter);
        }

        /// <summary>
        /// Reads with automatic source choice (device when connected, else offline) and returns the
        /// value text. Returns null both when the id is unknown and when the read fails or yields
        /// no value; a null device or id throws from GetParameter.
        /// </summary>
        public string GetParameterValueText(IDevice device, ParameterId parameterId)
        {
            IParameter parameter = GetParameter(device, parameterId);
            if (parameter == null)
                return null;

            IParameterResult parameterResult = this.Read(parameter);
            if (parameterResult.HasError || parameterResult.ParameterValue == null)
                return null;

            return parameterResult.ParameterValue.ValueText;
        }

        /// <summary>
        /// Only the file name part of dllName is used, joined to the dependency root, so
        /// directories in the LXD entry are ignored. Returns the first public static method named
        /// "Config" plus call found on an exported type, e.g. call "Init" looks for ConfigInit.
        /// Every failure, including an unset root directory, is traced and yields null.
        /// </summary>
        private MethodInfo LoadDependencyMethod(string dllName, string call)
        {
            try
            {
                string fileName = Path.GetFileName(dllName);
                FileInfo dependencyFileInfo = new FileInfo(Path.Combine(this.dependencyRootDirectory.FullName, fileName));
                if (!dependencyFileInfo.Exists)
                {
                    this.tracing.Warn("Dependency dll not found '{0}'", dependencyFileInfo.FullName);
                    return null;
                }

                this.tracing.Debug("Load dependency dll '{0}'", dependencyFileInfo.FullName);
                string methodName = "Config" + call;
                // Assembly.LoadFrom loads the library into the process, where it stays; repeated
                // calls find it already loaded.
                foreach (Type type in Assembly.LoadFrom(dependencyFileInfo.FullName).GetExportedTypes())
                {
                    // GetMethod throws AmbiguousMatchException for overloaded names; the catch
                    // below turns that into null.
                    MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
                    if (methodInfo != null)
                        return methodInfo;
                }
            }
            catch (Exception exception)
            {
                this.tracing.Exception("Error loading dependency method!", exception);
            }

            return null;
        }

        /// <summary>
        /// Runs the parameter's dependency rule for the new value and sets the offline value of
        /// every parameter it affects, returning one Offline result each. If the rule throws, the
        /// exception is traced and null is returned, but parameters updated before the throw keep
        /// their new values.
        /// </summary>
        private IEnumerable<IParameterResult> ApplyDependencies(IParameterValue parameterValue)
        {
            if (!this.IsActive)
                return null;

            ParameterBase parameterBase = (ParameterBase)parameterValue.Parameter;

            if (parameterBase.Dependency == null)
                return null;

            List<IParameterResult> dependencyResults = new List<IParameterResult>();

            try
            {
                // The sequence is enumerated inside the try, so exceptions raised lazily during
                // enumeration are caught as well.
                IEnumerable<IParameterValue> results = parameterBase.Dependency.Execute(parameterBase, parameterValue);
                foreach (IParameterValue result in results)
                {
                    ParameterBase affectedParameter = (ParameterBase)result.Parameter;

                    affectedParameter.OfflineValue = result;
                    dependencyResults.Add(new ParameterResult(affectedParameter, result, ParameterValueDataSource.Offline));
                }
            }
            catch (Exception exception)
            {
                this.tracing.Exception("Error in dependency!", exception);

                return null;
            }

            return dependencyResults;
        }

        #region IDependencyManager Members

        /// <summary>
        /// Must be called before any dependency library can load; the path is not checked for
        /// existence here.
        /// </summary>
        public void SetRootDirectory(string directoryPath)
        {
            this.tracing.EnterService(directoryPath);

            this.dependencyRootDirectory = new DirectoryInfo(directoryPath);

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Resolves a library id through the device's LXD DLL section to a file and loads the
        /// configured method from it. A missing LXD, DLL section or library entry returns null, as
        /// does any load failure.
        /// </summary>
        public MethodInfo GetDependencyMethod(IDevice device, string libId, string call)
        {
            this.tracing.EnterService(device, libId, call);

            LXDDevice lxd = this.LxdDescriptionManager.GetLxd(device);
            if (lxd == null)
            {
                this.tracing.LeaveService(null);
                return null;
            }
            LXDDLL lxdDLL = lxd.DLL;
            if (lxdDLL == null)
            {
                this.tracing.LeaveService(null);
                return null;
            }
            LXDLib lxdLib = lxdDLL.GetLib(libId);
            if (lxdLib == null)
            {
                this.tracing.LeaveService(null);
                return null;
            }
            MethodInfo methodInfo = this.LoadDependencyMethod(lxdLib.File, call);

            this.tracing.LeaveService(methodInfo);
            return methodInfo;
        }

        #endregion

        #region IDependencyManager Members

        /// <summary>
        /// Switch for dependency evaluation in ApplyDependencies; true from construction and
        /// otherwise only changed by callers.
        /// </summary>
        public bool IsActive { get; set; }
        #endregion
    }
}
