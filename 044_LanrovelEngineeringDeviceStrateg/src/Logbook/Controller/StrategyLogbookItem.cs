/*
 * Presents one merged logbook entry as an ILogbookItem: every displayed string is computed on
 * access by calling the logbook resolver with the stored device and the current CultureSettings,
 * and nothing is cached. Values returns all columns in the order StrategyLogbook defines, driven
 * by the owning logbook's flags, while GetValue returns a single column by its key. Items sort by
 * entry number.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller
{
    public class StrategyLogbookItem : ILogbookItem, IComparable
    {
        private readonly IMergedLogbookItem logbookItem;
        private readonly IDevice device;
        /// <summary>
        /// Shared with the controller; all formatting and text lookups go through it.
        /// </summary>
        private readonly ILogbookResolver logbookResolver;

        public StrategyLogbookItem(StrategyLogbook logbook,
                                   IMergedLogbookItem logbookItem,
                                   IDevice device, 
                                   ILogbookResolver logbookResolver)
        {
            this.Logbook = logbook;
            this.logbookItem = logbookItem;
            this.device = device;
            this.logbookResolver = logbookResolver;
        }

        public StrategyLogbook Logbook { get; }

        /// <summary>
        /// Orders items by EntryNumber ascending; a null or non-StrategyLogbookItem argument
        /// returns 1, so this item sorts after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            StrategyLogbookItem item = obj as StrategyLogbookItem;

            if (item == null)
            {
                return 1;
            }

            return this.logbookItem.EntryNumber.CompareTo(item.logbookItem.EntryNumber);
        }


        /// <summary>
        /// Gets the error description.
        /// </summary>
        public string Text
        { 
            get
            {
                // Same text as the Event column, resolved again on each access.
                return this.logbookResolver.ResolveEventText(this.device, logbookItem, CultureSettings.RegionalSettings);
            }
        }


        /// <summary>
        /// Gets the error code.
        /// </summary>
        public uint? ErrorCode
        {
            get
            {
                // Never null: the event id is always cast to uint, even though the property type
                // allows null.
                return (uint)logbookItem.Item.EventId;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        public ReadOnlyCollection<string> Values
        {
            get
            {
                // These six values are always present, matching the fixed leading columns of
                // StrategyLogbook.
                var result = new List<string>
                {
                    logbookItem.EntryNumber.ToString(),
                    this.logbookResolver.GetFormattedTime(logbookItem.Item, CultureSettings.RegionalSettings),
                    logbookResolver.GetCounter(logbookItem.Item, CultureSettings.RegionalSettings),
                    logbookResolver.GetSeverityText(logbookItem.Item),
                    logbookResolver.GetFormattedEventId(logbookItem.Item, CultureSettings.RegionalSettings),
                    logbookResolver.ResolveEventText(this.device, logbookItem, CultureSettings.RegionalSettings)
                };

                // Uses the owning logbook's flags so the value count equals its column count; with
                // both flags set there are ten values.
                if (this.Logbook.HasModuleInformation)
                {
                    // The component is resolved from the module information attached to the merged
                    // entry's logbook.
                    Component component = logbookResolver.ResolveComponent(logbookItem.Item, logbookItem.Logbook.ModuleInformation);
                    result.Add(component.Name);
                    result.Add(logbookResolver.GetComponentTypeName(component));
                 }

                result.Add(this.logbookResolver.ResolveLayerText(this.device, logbookItem.Item));

                if (this.Logbook.HasTargetGroup)
                {
                    result.Add(logbookResolver.ResolveTargetGroupName(logbookItem.Item, logbookItem.Logbook.TargetGroupsConfiguration, CultureSettings.Language));
                }

                return new ReadOnlyCollection<string>(result);
            }
        }

        /// <summary>
        /// Looks up one column by the key used in StrategyLogbook; keys are matched exactly and
        /// case-sensitively, and an unknown key returns null.
        /// </summary>
        public string GetValue(string columnName)
        {
            Component component;
            switch (columnName)
            {
                case "Number":
                    return logbookItem.EntryNumber.ToString();

                case "Time":
                    return logbookResolver.GetFormattedTime(logbookItem.Item, CultureSettings.RegionalSettings);

                case "Counter":
                    return logbookResolver.GetCounter(logbookItem.Item, CultureSettings.RegionalSettings);

                case "Severity":
                    return logbookResolver.GetSeverityText(logbookItem.Item);

                case "Id":
                    return logbookResolver.GetFormattedEventId(logbookItem.Item, CultureSettings.RegionalSettings);

                case "Event":
                    return logbookResolver.ResolveEventText(this.device, logbookItem, CultureSettings.RegionalSettings);

                case "Layer":
                    return logbookResolver.ResolveLayerText(this.device, logbookItem.Item);

                // Unlike Values, this case does not check HasModuleInformation, and the component
                // is resolved afresh on every call.
                case "ComponentName":
                    component = logbookResolver.ResolveComponent(logbookItem.Item, logbookItem.Logbook.ModuleInformation);
                    return component.Name;

                case "ComponentType":
                    component = logbookResolver.ResolveComponent(logbookItem.Item, logbookItem.Logbook.ModuleInformation);
                    return logbookResolver.GetComponentTypeName(component);

                case "TargetGroup":
                    return logbookResolver.ResolveTargetGroupName(logbookItem.Item, logbookItem.Logbook.TargetGroupsConfiguration, CultureSettings.Language);
            }

            return null;
        }
    }
}
