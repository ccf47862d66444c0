using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Model.Device;
using System.Globalization;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Provides services to resolve the logbook entries of a controller platform device.
    /// </summary>
    [Service]
    public interface ILogbookResolver
    {
        /// <summary>
        /// Gets the name of the component type using the controller device description.
        /// </summary>
        /// <param name="component">The component.</param>
        string GetComponentTypeName(Component component);

        /// <summary>
        /// Resolves the logbook entry event id counter.
        /// </summary>
        /// <param name="logbookItem">The logbook entry item.</param>
        /// <param name="regionalSettings">The regional settings.</param>
        string GetCounter(LogbookItem logbookItem, CultureInfo regionalSettings);

        /// <summary>
        /// Gets the event description list.
        /// </summary>
        /// <param name="device">The controller device.</param>
        /// <param name="mergedLogbook">The merged logbook.</param>
        /// <param name="communicationPath">The communication path.</param>
        IEventDescriptionList GetEventDescriptions(IDevice device, IMergedLogbook mergedLogbook,
            string communicationPath);

        /// <summary>
        /// Gets the formatted logbook entry event id.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional settings.</param>
        string GetFormattedEventId(LogbookItem logbookItem, CultureInfo regionalSettings);

        /// <summary>
        /// Gets the formatted logbook entry time.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional language.</param>
        string GetFormattedTime(LogbookItem logbookItem, CultureInfo regionalSettings);

        /// <summary>
        /// Resolves the severity text.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        string GetSeverityText(LogbookItem logbookItem);

        /// <summary>
        /// Resolves the event originator component.
        /// </summary>
        /// <param name="logbookItem">The logbook entry.</param>
        /// <param name="moduleInformation">The module information of a device.</param>
        Component ResolveComponent(LogbookItem logbookItem, ModuleInformation moduleInformation);

        /// <summary>
        /// Resolves the event text.
        /// </summary>
        /// <param name="device">The device identifier.</param>
        /// <param name="logbookItem">The merged logbook entry.</param>
        /// <param name="regionalSettings">The regional settings.</param>
        /// <exception cref="System.ArgumentException">If device module is not in the system.</exception>
        /// <exception cref="System.ArgumentNullException">If device module is null.</exception>
        string ResolveEventText(IDevice device, IMergedLogbookItem logbookItem, CultureInfo regionalSettings);

        /// <summary>
        /// Resolves the layer text of the specified logbook entry from the given device.
        /// </summary>
        /// <param name="device">The device from which the logbook entry originates.</param>
        /// <param name="logbookItem">The logbook entry.</param>
        string ResolveLayerText(IDevice device, LogbookItem logbookItem);

        /// <summary>
        /// Resolves the layer text of the specified device.
        /// </summary>
        /// <param name="device">The device from which the logbook entry originates.</param>
        /// <param name="layer">The layer to resolve.</param>
        string ResolveLayerText(IDevice device, int layer);

        /// <summary>
        /// Resolves the merged logbook.
        /// </summary>
        /// <param name="device">The device to resolve the texts from.</param>
        /// <param name="logbook">The logbook that is part of the device but with missing module information.</param>
        /// <param name="moduleInformation">The module information.</param>
        IMergedLogbook ResolveLogbook(IDevice device, Logbook logbook, ModuleInformation moduleInformation);

        /// <summary>
        /// Resolves the name of the target group.
        /// </summary>
        /// <param name="logbookItem">The logbook entry containing the target group.</param>
        /// <param name="targetGroupsConfiguration">The controllers target group configuration (list of target groups and target group direct assignment table).</param>
        /// <param name="language">The language.</param>
        string ResolveTargetGroupName(LogbookItem logbookItem, TargetGroupsConfiguration targetGroupsConfiguration,
            CultureInfo language);
    }
}
