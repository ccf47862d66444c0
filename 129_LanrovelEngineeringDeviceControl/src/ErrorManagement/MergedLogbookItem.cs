namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System;

    using Contracts.Model;

    /// <summary>
    ///     The merged logbook item.
    /// </summary>
    public class MergedLogbookItem : IMergedLogbookItem
    {
        #region Fields

        private readonly Lazy<Component> component;

        private readonly Lazy<DateTime> dateTime;

        private readonly Lazy<string> counter;

        private readonly Lazy<string> eventId;

        private readonly Lazy<string> eventText;

        private readonly Lazy<string> layer;

        private readonly MergedLogbook mergedLogbook;

        private readonly Lazy<string> severity;

        private readonly Lazy<string> targetGroupName;

        private readonly Lazy<string> time;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MergedLogbookItem" /> class.
        /// </summary>
        /// <param name="mergedLogbook">The merged logbook.</param>
        /// <param name="logbookItem">The logbook item.</param>
        public MergedLogbookItem(MergedLogbook mergedLogbook, LogbookItem logbookItem)
        {
            // Each displayed value is resolved on first access and then cached. Culture changes
            // made after a value was read do not change that value.
            this.mergedLogbook = mergedLogbook;
            Item = logbookItem;
            counter = new Lazy<string>(() => mergedLogbook.LogbookResolver.GetCounter(logbookItem, CultureSettings.RegionalSettings));
            severity = new Lazy<string>(() => mergedLogbook.LogbookResolver.GetSeverityText(logbookItem));
            eventId = new Lazy<string>(() => mergedLogbook.LogbookResolver.GetFormattedEventId(logbookItem, CultureSettings.RegionalSettings));
            // The resolver is given this merged item rather than the raw logbook item, so it can
            // reach the owning merged logbook through the Logbook property.
            eventText = new Lazy<string>(() => mergedLogbook.LogbookResolver.ResolveEventText(mergedLogbook.Device, this, CultureSettings.RegionalSettings));
            layer = new Lazy<string>(() => mergedLogbook.LogbookResolver.ResolveLayerText(mergedLogbook.Device, logbookItem));
            // The first read of the target group name also loads and caches the logbook's target
            // group configuration through ErrorManagement.
            targetGroupName = new Lazy<string>(() => mergedLogbook.LogbookResolver.ResolveTargetGroupName(logbookItem, mergedLogbook.TargetGroupsConfiguration, CultureSettings.Language));
            // Unlike Time, this is the raw EventTime with no culture formatting.
            dateTime = new Lazy<DateTime>(() => logbookItem.EventTime);
            time = new Lazy<string>(() => mergedLogbook.LogbookResolver.GetFormattedTime(logbookItem, CultureSettings.RegionalSettings));
            component = new Lazy<Component>(() => mergedLogbook.LogbookResolver.ResolveComponent(logbookItem, mergedLogbook.ModuleInformation));
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the component.
        /// </summary>
        public Component Component => component.Value;

        /// <summary>
        ///     Gets the name of the component.
        /// </summary>
        public string ComponentName => component.Value?.Name ?? "-";

        /// <summary>
        ///     Gets the component type.
        /// </summary>
        public string ComponentType => mergedLogbook.LogbookResolver.GetComponentTypeName(component?.Value);

        /// <summary>
        ///     Gets the counter.
        /// </summary>
        public string Counter => counter.Value;

        /// <summary>
        /// Gets the date time.
        /// </summary>
        public DateTime DateTime => dateTime.Value;

        /// <summary>
        ///     Gets the entry number.
        /// </summary>
        public uint EntryNumber => Item.EntryNumber;

        /// <summary>
        ///     Gets the event id.
        /// </summary>
        public string EventId => eventId.Value;

        /// <summary>
        ///     Gets the event text.
        /// </summary>
        public string EventText => eventText.Value;

        /// <summary>
        ///     Gets a value indicating whether this instance has instance path.
        /// </summary>
        public bool HasInstancePath => !string.IsNullOrEmpty(InstancePath);

        /// <summary>
        ///     Gets the instance path.
        /// </summary>
        public string InstancePath => string.IsNullOrEmpty(Component?.InstancePath) ? ComponentName : Component.InstancePath + "." + ComponentName;

        /// <summary>
        ///     Gets or sets the item.
        /// </summary>
        public LogbookItem Item { get; set; }

        /// <summary>
        ///     Gets the layer.
        /// </summary>
        public string Layer => layer.Value;

        /// <summary>
        ///     Gets the logbook.
        /// </summary>
        public IMergedLogbook Logbook => mergedLogbook;

        /// <summary>
        ///     Gets the severity.
        /// </summary>
        public string Severity => severity.Value;

        /// <summary>
        ///     Gets the name of the target group.
        /// </summary>
        public string TargetGroupName => targetGroupName.Value;

        /// <summary>
        ///     Gets the time.
        /// </summary>
        public string Time => time.Value;

        #endregion
    }
}
