namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System.Collections.Generic;

    using Contracts.Model;
    using Contracts.Services;

    using Microsoft.Practices.Unity;

    using Model.Device;

    /// <summary>
    ///     The Merged Logbook class.
    /// </summary>
    public class MergedLogbook : IMergedLogbook
    {
        #region Fields

        /// <summary>
        /// Keys use SlaveMapping equality, which compares only the LDP and LXD file names. Two
        /// mappings that point to the same files share one entry here, even when their
        /// communication paths differ.
        /// </summary>
        private readonly Dictionary<ISlaveMapping, IEventDescriptionList> eventDescriptionLists = 
            new Dictionary<ISlaveMapping, IEventDescriptionList>();

        /// <summary>
        /// Items keep the order in which Add was called. Nothing here sorts them or removes
        /// duplicates.
        /// </summary>
        private readonly List<MergedLogbookItem> items = new List<MergedLogbookItem>();

        private IErrorManagement errorManagement;

        private ILogbookResolver logbookResolver;

        private IModuleHandler moduleHandler;

        private TargetGroupsConfiguration targetGroupsConfiguration;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MergedLogbook" /> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="logbook">The logbook.</param>
        /// <param name="moduleInformation">The module information.</param>
        public MergedLogbook(IDevice device, Logbook logbook, ModuleInformation moduleInformation)
        {
            Device = device;
            ModuleInformation = moduleInformation;
            Logbook = logbook;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the device.
        /// </summary>
        public IDevice Device { get; }

        /// <summary>
        ///     Gets the error management.
        /// </summary>
        [Dependency]
        public IErrorManagement ErrorManagement
        {
            // On the first read while the field is null, SystemManager is asked to fill this
            // instance's [Dependency] properties. If injection leaves the field null, null is
            // returned and injection is tried again on the next read.
            get
            {
                if (errorManagement == null)
                {
                    SystemManager.InjectServices(this);
                }

                return errorManagement;
            }

            set => errorManagement = value;
        }

        /// <summary>
        ///     Gets the items.
        /// </summary>
        public IEnumerable<IMergedLogbookItem> Items => items;

        /// <summary>
        ///     Gets the logbook.
        /// </summary>
        public Logbook Logbook { get; }

        /// <summary>
        ///     Gets the logbook resolver.
        /// </summary>
        [Dependency]
        public ILogbookResolver LogbookResolver
        {
            get
            {
                // Same lazy injection as ErrorManagement. A null result is retried on every
                // access.
                if (logbookResolver == null)
                {
                    SystemManager.InjectServices(this);
                }

                return logbookResolver;
            }

            set => logbookResolver = value;
        }

        /// <summary>
        ///     Gets the module handler.
        /// </summary>
        [Dependency]
        public IModuleHandler ModuleHandler
        {
            get
            {
                // Same lazy injection as ErrorManagement. A null result is retried on every
                // access.
                if (moduleHandler == null)
                {
                    SystemManager.InjectServices(this);
                }

                return moduleHandler;
            }

            set => moduleHandler = value;
        }

        /// <summary>
        ///     Gets the module information.
        /// </summary>
        public ModuleInformation ModuleInformation { get; }

        /// <summary>
        ///     Gets or sets the slave mappings.
        /// </summary>
        public ISlaveMappings SlaveMappings { get; set; }

        /// <summary>
        ///     Gets the target groups configuration.
        /// </summary>
        public TargetGroupsConfiguration TargetGroupsConfiguration =>
            targetGroupsConfiguration ?? (targetGroupsConfiguration = ErrorManagement.GetTargetGroups(Device));

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Adds the specified logbook item.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        public void Add(MergedLogbookItem logbookItem) => items.Add(logbookItem);

        /// <summary>
        ///     Adds the event description list.
        /// </summary>
        /// <param name="slaveMapping">The slave mapping.</param>
        /// <param name="eventDescriptionList">The event description list.</param>
        public void AddEventDescriptionList(ISlaveMapping slaveMapping, IEventDescriptionList eventDescriptionList) =>
            eventDescriptionLists[slaveMapping] = eventDescriptionList;

        /// <summary>
        ///     Gets the event description list for a given <see cref="ISlaveMapping" />.
        /// </summary>
        /// <param name="slaveMapping">The slave mapping.</param>
        /// <returns>The event description list.</returns>
        public IEventDescriptionList GetEventDescriptionList(ISlaveMapping slaveMapping)
        {
            // A null mapping, or one never added, yields null instead of throwing, so callers must
            // handle a missing description list.
            if (slaveMapping != null && eventDescriptionLists.ContainsKey(slaveMapping))
            {
                return eventDescriptionLists[slaveMapping];
            }

            return null;
        }

        #endregion
    }
}
