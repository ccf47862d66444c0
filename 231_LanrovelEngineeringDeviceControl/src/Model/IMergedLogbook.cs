using System.Collections.Generic;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Contains a logbook and module information.
    /// </summary>
    public interface IMergedLogbook
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        IEnumerable<IMergedLogbookItem> Items { get; }

        /// <summary>
        /// Gets the logbook of a device.
        /// </summary>
        /// <value>
        /// The logbook.
        /// </value>
        Logbook Logbook { get; }

        /// <summary>
        /// Gets or sets the slave mappings.
        /// </summary>
        ISlaveMappings SlaveMappings { get; set; }

        /// <summary>
        /// Gets the module information.
        /// </summary>
        /// <value>
        /// The module information.
        /// </value>
        ModuleInformation ModuleInformation { get; }

        /// <summary>
        /// Adds the event description list.
        /// </summary>
        /// <param name="slaveMapping">The slave mapping.</param>
        /// <param name="eventDescriptionList">The event description list.</param>
        void AddEventDescriptionList(ISlaveMapping slaveMapping, IEventDescriptionList eventDescriptionList);

        /// <summary>
        /// Gets the event description list.
        /// </summary>
        /// <param name="slaveMapping">The slave mapping.</param>
        IEventDescriptionList GetEventDescriptionList(ISlaveMapping slaveMapping);

        /// <summary>
        /// Gets the target groups configuration.
        /// </summary>
        /// <value>
        /// The target groups configuration.
        /// </value>
        TargetGroupsConfiguration TargetGroupsConfiguration { get; }
    }
}
