/*
 * Keeps an in-memory list of device pairs linked as a double axis (roles A and B), and keeps each
 * device's axis-type parameter and, for offline devices, its "-A"/"-B" name suffix in step with
 * that list. AddDoubleAxis checks that the two devices match, may swap their roles for offline
 * pairs, writes type and name to both, records the link and raises DoubleAxisLinkChanged.
 * RemoveDoubleAxis undoes this for both devices. After StartUp subscribes to project element
 * removal, devices removed from the project, including those inside removed folders, lose their
 * links, and a partner that stays behind is reset to single axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.ApplicationLogic
{
    [Component]
    internal class DoubleAxes : IDoubleAxes, IComponent
    {
        /// <summary>
        /// Each value is written as a byte into the device's axis-type parameter and compared
        /// against IDoubleAxis.AxisType, so the numbers must match what the strategy reports.
        /// </summary>
        private enum AxisType : byte
        {
            SingleAxis = 0,
            AxisA = 1,
            AxisB = 2
        }

        /// <summary>
        /// Shared state behind GetLinkedAxis and IsPartOfDoubleAxis; it is changed by
        /// AddDoubleAxis, RemoveDoubleAxis and the project-removal handler.
        /// </summary>
        private readonly DeviceLinkList<DoubleAxisLink> doubleAxes = new DeviceLinkList<DoubleAxisLink>();
        private IApplicationLogic applicationLogic;
        private IDescriptionManager descriptionManager;
        private IDeviceManager deviceManager;
        private IDeviceStrategyManager deviceStrategyManager;
        private IParameterManager parameterManager;
        private IDeviceLinks deviceLinks;
        private IProjectManager projectManager;

        #region IDependency implementation

        [Dependency]
        public IApplicationLogic ApplicationLogic
        {
            get
            {
                // This getter and the ones below share one pattern: a null backing field triggers
                // SystemManager.InjectServices on this instance, which fills the dependencies on
                // first use.
                if (applicationLogic == null)
                {
                    SystemManager.InjectServices(this);
                }

                return applicationLogic;
            }
            set { applicationLogic = value; }
        }

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return descriptionManager;
            }
            set { descriptionManager = value; }
        }

        [Dependency]
        public IDeviceManager DeviceManager
        {
            get
            {
                if (deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceManager;
            }
            set { deviceManager = value; }
        }

        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return parameterManager;
            }
            set { parameterManager = value; }
        }

        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                if (projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return projectManager;
            }
            set { projectManager = value; }
        }

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceStrategyManager;
            }
            set { deviceStrategyManager = value; }
        }

        [Dependency]
        public IDeviceLinks DeviceLinks
        {
            get
            {
                if (deviceLinks == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceLinks;
            }
            set { deviceLinks = value; }
        }

        /// <summary>
        /// Unlike the properties above, this one has no on-demand injection, so it has to be set by
        /// injection before AddDoubleAxis or WriteDeviceName runs.
        /// </summary>
        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }

        #endregion

        #region IDoubleAxes Members

        public void AddDoubleAxis(IDevice axisA, IDevice axisB)
        {
            if (!CanFormDoubleAxis(axisA, axisB))
            {
                throw new ApplicationException("Devices are not compatible to form a double axis");
            }

            // When both devices are offline and each has a linked device, the IDoubleAxis
            // strategies are pointed at those linked devices to read their current axis types. If
            // the linked pair reports AxisB (2) for the first device and AxisA (1) for the second,
            // the roles are swapped so the offline pair matches them.
            if (OfflineFrameFacade.IsOfflineElement(axisA) && OfflineFrameFacade.IsOfflineElement(axisB))
            {
                var snr1 = DeviceLinks.GetLinkedDevice(axisA);
                var snr2 = DeviceLinks.GetLinkedDevice(axisB);
                if (snr1 != null && snr2 != null)
                {
                    var da1 = DeviceStrategyManager.GetStrategy<IDoubleAxis>(axisA);
                    var da2 = DeviceStrategyManager.GetStrategy<IDoubleAxis>(axisB);
                    if (da1 != null && da2 != null)
                    {
                        da1.Device = snr1;
                        da2.Device = snr2;
                        if (da1.AxisType == (int)AxisType.AxisB && da2.AxisType == (int)AxisType.AxisA)
                        {
                            // swap axes 
                            var tmp = axisA;
                            axisA = axisB;
                            axisB = tmp;
                        }
                    }
                }
            }

            // Parameters and names are written before the link is stored and the event is raised,
            // so event handlers see the updated devices.
            WriteAxisType(axisA, AxisType.AxisA);
            WriteDeviceName(axisA, AxisType.AxisA);
            WriteAxisType(axisB, AxisType.AxisB);
            WriteDeviceName(axisB, AxisType.AxisB);

            doubleAxes.Add(new DoubleAxisLink(axisA, axisB));
            OnDoubleAxisLinkChanged(new DoubleAxisEventArgs(axisA, axisB));
        }

        public void WriteAxisTypeSingleAxis(IDevice device)
        {
            WriteAxisType(device, AxisType.SingleAxis);
        }

        /// <summary>
        /// Decides from the identity alone by checking a fixed prefix of the encoded type, with no
        /// strategy lookup; a null description throws.
        /// </summary>
        public bool CanBeDoubleAxisFromIdentity(IDeviceDescription deviceDescription)
        {
            if (deviceDescription == null)
            {
                throw new ArgumentNullException("deviceDescription");
            }

            return deviceDescription.Identity.EncodedType.StartsWith("6907500");
        }

        /// <summary>
        /// Unlike CanBeDoubleAxisFromIdentity, this answers by whether an IDoubleAxis strategy
        /// exists for the description.
        /// </summary>
        public bool CanBeDoubleAxis(IDeviceDescription deviceDescription)
        {
            return deviceStrategyManager.GetStrategy<IDoubleAxis>(deviceDescription) != null;
        }

        /// <summary>
        /// Two devices are compatible only when their description identities have equal EncodedType
        /// and equal Version; a null device throws ArgumentNullException.
        /// </summary>
        public bool CanFormDoubleAxis(IDevice axisA, IDevice axisB)
        {
            if (axisA == null)
            {
                throw new ArgumentNullException("axisA");
            }

            if (axisB == null)
            {
                throw new ArgumentNullException("axisB");
            }

            var description1 = DescriptionManager.GetDescription(axisA).Identity;
            var description2 = DescriptionManager.GetDescription(axisB).Identity;

            return description1.EncodedType.Equals(description2.EncodedType) &&
                   description1.Version.Equals(description2.Version);
        }

        public IDevice GetLinkedAxis(IDevice device)
        {
            return doubleAxes.GetLinkedDevice(device);
        }

        public bool IsPartOfDoubleAxis(IDevice device)
        {
            return device != null && doubleAxes.Contains(device);
        }

        /// <summary>
        /// RemoveLink returns the removed pair or null; on null nothing is written and no event is
        /// raised. Otherwise both devices are reset to single axis and one event reports the pair
        /// in its stored A/B order.
        /// </summary>
        public void RemoveDoubleAxis(IDevice device)
        {
            var axes = doubleAxes.RemoveLink(device);
            if (axes != null)
            {
                WriteAxisType(axes.AxisA, AxisType.SingleAxis);
                WriteDeviceName(axes.AxisA, AxisType.SingleAxis);

                WriteAxisType(axes.AxisB, AxisType.SingleAxis);
                WriteDeviceName(axes.AxisB, AxisType.SingleAxis);

                OnDoubleAxisLinkChanged(new DoubleAxisEventArgs(axes.AxisA, axes.AxisB));
            }
        }

        public event EventHandler<DoubleAxisEventArgs> DoubleAxisLinkChanged;

        /// <summary>
        /// If the system is not yet initialized, no removal handler is attached on this call.
        /// </summary>
        public void StartUp()
        {
            if (!SystemManager.IsInitialized)
            {
                return;
            }

            ProjectManager.ProjectElementsRemoved += ProjectManagerOnProjectElementsRemoved;
        }

        #endregion

        protected virtual void OnDoubleAxisLinkChanged(DoubleAxisEventArgs e)
        {
            DoubleAxisLinkChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Flattens removed elements into devices, descending into each folder through
        /// ProjectManager.GetElements. For example, removing a folder that holds device X and a
        /// subfolder with device Y yields X and Y.
        /// </summary>
        private IEnumerable<IDevice> GetRemovedDevices(IEnumerable<IProjectElement> projectElements)
        {
            var removedDevices = new List<IDevice>();
            foreach (var element in projectElements)
            {
                var device = element as IDevice;
                if (device != null)
                {
                    removedDevices.Add(device);
                }

                var folder = element as IFolder;
                if (folder != null)
                {
                    removedDevices.AddRange(GetRemovedDevices(ProjectManager.GetElements(folder)));
                }
            }

            return removedDevices;
        }

        /// <summary>
        /// Works in two phases so the partner lookup still finds links that are about to be
        /// dropped. Example: with A and B paired and only A removed, B is collected, its link is
        /// removed, and it is reset to single axis. If both are removed, nothing is reset and
        /// RemoveLinks drops the pair.
        /// </summary>
        private void ProjectManagerOnProjectElementsRemoved(
            object sender,
            ProjectElementsEventArgs projectElementsEventArgs)
        {
            var removedDevices = GetRemovedDevices(projectElementsEventArgs.ProjectElements).ToList();
            // Despite the name, this collects the surviving partners of removed devices, skipping
            // partners that are themselves being removed.
            var removedDoubleAxes = new List<IDevice>();
            foreach (var device in removedDevices)
            {
                if (IsPartOfDoubleAxis(device))
                {
                    var linkedAxis = GetLinkedAxis(device);
                    {
                        if (!removedDevices.Contains(linkedAxis))
                        {
                            removedDoubleAxes.Add(linkedAxis);
                        }
                    }
                }
            }

            // Surviving partners are reset to single axis and their pair links are dropped.
            foreach (var survivingAxis in removedDoubleAxes)
            {
                var axes = doubleAxes.RemoveLink(survivingAxis);
                WriteAxisType(survivingAxis, AxisType.SingleAxis);
                WriteDeviceName(survivingAxis, AxisType.SingleAxis);
                OnDoubleAxisLinkChanged(new DoubleAxisEventArgs(axes.AxisA, axes.AxisB));
            }

            // Drops any links still held for removed devices; removed devices get no parameter or
            // name writes.
            doubleAxes.RemoveLinks(removedDevices);
        }

        /// <summary>
        /// Returns early when the device has no IDoubleAxis strategy or already reports the wanted
        /// type, so unchanged devices get no write. Otherwise the byte (for example 2 for AxisB) is
        /// written to parameter index 0x2004, subindex 0x00.
        /// </summary>
        private void WriteAxisType(IDevice device, AxisType axisType)
        {
            var da = deviceStrategyManager.GetStrategy<IDoubleAxis>(device);
            if (da == null)
            {
                return;
            }

            da.Device = device;
            if (da.AxisType == (byte) axisType)
            {
                return;
            }

            var parameter = ParameterManager.GetParameter(device, new IndexId(0x2004, 0x00));
            var parameterValue = ParameterManager.CreateParameterValue(parameter, (byte) axisType, (byte) axisType);
            ParameterManager.Write(parameterValue);
        }

        /// <summary>
        /// Only offline elements are renamed. Single axis strips a trailing "-A" or "-B" ("Drive-A"
        /// becomes "Drive"); a paired role appends its suffix if the name does not already end with
        /// it ("Drive" becomes "Drive-B").
        /// </summary>
        private void WriteDeviceName(IDevice device, AxisType axisType)
        {
            if(!OfflineFrameFacade.IsOfflineElement(device))
            {
                return;
            }

            var name = DeviceManager.GetDeviceName(device);
            if (axisType == AxisType.SingleAxis)
            {
                if (name.EndsWith("-A") || name.EndsWith("-B"))
                {
                    DeviceManager.SetDeviceName(device, name.Substring(0, name.Length - 2));
                }

                return;
            }

            var shouldEndWith = axisType == AxisType.AxisA ? "-A" : "-B";
            if (!name.EndsWith(shouldEndWith))
            {
                DeviceManager.SetDeviceName(device, name + shouldEndWith);
            }
        }
    }

    /// <summary>
    /// Maps DeviceLink's Device1 and Device2 to AxisA and AxisB, so the constructor argument order
    /// fixes each device's role.
    /// </summary>
    internal class DoubleAxisLink : DeviceLink
    {
        public DoubleAxisLink(IDevice axisA, IDevice axisB)
            : base(axisA, axisB)
        {
        }

        public IDevice AxisA
        {
            get { return Device1; }
        }

        public IDevice AxisB
        {
            get { return Device2; }
        }
    }
}
