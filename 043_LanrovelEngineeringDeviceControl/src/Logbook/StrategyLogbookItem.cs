/*
 * Adapts one resolved logbook entry to the display interface by computing every text on demand
 * through the logbook resolver. Values returns the texts in the column order of the owning
 * StrategyLogbook, adding component and target group texts only when that logbook's flags are set.
 * GetValue returns a single text by column key. Nothing is cached, so each access calls the
 * resolver again with the culture settings current at that moment.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Logbook
{
    internal class StrategyLogbookItem : ILogbookItem
    {
        /// <summary>
        /// The merged item carries the entry number, the raw item, and its source logbook with
        /// module information and target group configuration.
        /// </summary>
        private readonly IMergedLogbookItem logbookItem;

        private readonly IDevice device;

        private readonly ILogbookResolver logbookResolver;

        public StrategyLogbookItem(StrategyLogbook logbook, IMergedLogbookItem logbookItem, IDevice device, ILogbookResolver logbookResolver)
        {
            this.Logbook = logbook;
            this.logbookItem = logbookItem;
            this.device = device;
            this.logbookResolver = logbookResolver;
        }

        /// <summary>
        /// Its flags decide which optional texts Values adds, keeping the value list aligned with
        /// the logbook's column list.
        /// </summary>
        public StrategyLogbook Logbook { get; }

        /// <summary>
        /// Compare this instance with another logbook item.
        /// </summary>
        /// <param name="obj">
        /// The object to compare.
        /// </param>
        /// <returns>The relative order of both items by their entry number.</returns>
        public int CompareTo(object obj)
        {
            var logbookItem = obj as StrategyLogbookItem;
            // Anything that is not a StrategyLogbookItem, including null, sorts before this item.
            if (logbookItem == null)
            {
                return 1;
            }

            // Order follows EntryNumber only; for example, entry 5 compared with entry 7 gives a
            // negative result.
            return this.logbookItem.EntryNumber.CompareTo(logbookItem.logbookItem.EntryNumber);
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text => this.logbookResolver.ResolveEventText(this.device, this.logbookItem, CultureSettings.RegionalSettings);

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public uint? ErrorCode => (uint)this.logbookItem.Item.EventId;

        /// <summary>
        /// Gets the logbook values.
        /// </summary>
        public ReadOnlyCollection<string> Values
        {
            get
            {
                // Positions must match StrategyLogbook's column order, with the optional texts
                // inserted at the same places.
                var values = new List<string>
                                {
                                    this.logbookItem.EntryNumber.ToString(),
                                    this.logbookResolver.GetFormattedTime(this.logbookItem.Item, CultureSettings.RegionalSettings),
                                    this.logbookResolver.GetCounter(this.logbookItem.Item, CultureSettings.RegionalSettings),
                                    this.logbookResolver.GetSeverityText(this.logbookItem.Item),
                                    this.logbookResolver.GetFormattedEventId(this.logbookItem.Item, CultureSettings.RegionalSettings),
                                    this.logbookResolver.ResolveEventText(this.device, this.logbookItem, CultureSettings.RegionalSettings)
                                };

                if (this.Logbook.HasModuleInformation)
                {
                    // The component is resolved once here and used for both the name and the type
                    // text.
                    var component = this.logbookResolver.ResolveComponent(this.logbookItem.Item, this.logbookItem.Logbook.ModuleInformation);

                    values.Add(component.Name);
                    values.Add(this.logbookResolver.GetComponentTypeName(component));
                }

                values.Add(this.logbookResolver.ResolveLayerText(this.device, this.logbookItem.Item));

                if (this.Logbook.HasTargetGroup)
                {
                    // The target group name uses the language setting, not the regional settings
                    // used for time, counter and id.
                    values.Add(this.logbookResolver.ResolveTargetGroupName(this.logbookItem.Item, this.logbookItem.Logbook.TargetGroupsConfiguration, CultureSettings.Language));
                }

                return new ReadOnlyCollection<string>(values);
            }
        }

        /// <summary>
        /// Returns the value for the given column.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>The value for the given column, or <c>null</c> if unknown.</returns>
        public string GetValue(string columnName)
        {
            Component component;

            // Keys are matched case-sensitively and unknown keys return null. Unlike Values, the
            // component and target group keys are answered even when the logbook's flags are off.
            switch (columnName)
            {
                case "Number":
                    return this.logbookItem.EntryNumber.ToString();

                case "Time":
                    return this.logbookResolver.GetFormattedTime(this.logbookItem.Item, CultureSettings.RegionalSettings);

                case "Counter":
                    return this.logbookResolver.GetCounter(this.logbookItem.Item, CultureSettings.RegionalSettings);

                case "Severity":
                    return this.logbookResolver.GetSeverityText(this.logbookItem.Item);

                case "Id":
                    return this.logbookResolver.GetFormattedEventId(this.logbookItem.Item, CultureSettings.RegionalSettings);

                case "Event":
                    return this.logbookResolver.ResolveEventText(this.device, this.logbookItem, CultureSettings.RegionalSettings);

                case "Layer":
                    return this.logbookResolver.ResolveLayerText(this.device, this.logbookItem.Item);

                case "ComponentName":
                    // Each component key resolves the component anew, so asking for name and type
                    // resolves it twice.
                    component = this.logbookResolver.ResolveComponent(this.logbookItem.Item, this.logbookItem.Logbook.ModuleInformation);

                    return component.Name;

                case "ComponentType":
                    component = this.logbookResolver.ResolveComponent(this.logbookItem.Item, this.logbookItem.Logbook.ModuleInformation);

                    return this.logbookResolver.GetComponentTypeName(component);

                case "TargetGroup":
                    return this.logbookResolver.ResolveTargetGroupName(
                        this.logbookItem.Item,
                        this.logbookItem.Logbook.TargetGroupsConfiguration,
                        CultureSettings.Language);
            }

            return null;
        }
    }
}
