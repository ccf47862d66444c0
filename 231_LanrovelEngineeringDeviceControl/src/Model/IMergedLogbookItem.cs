using System;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Represents a resolved logbook item.
    /// </summary>
    public interface IMergedLogbookItem
    {
        /// <summary>
        /// Gets the component.
        /// </summary>
        /// <value>
        /// The component.
        /// </value>
        Component Component { get; }

        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        /// <value>
        /// The name of the component.
        /// </value>
        string ComponentName { get; }

        /// <summary>
        /// Gets the name of the type of the component.
        /// </summary>
        /// <value>
        /// The type of the component.
        /// </value>
        string ComponentType { get; }

        /// <summary>
        /// Gets the counter.
        /// </summary>
        string Counter { get; }

        /// <summary>
        /// Gets the entry number.
        /// </summary>
        uint EntryNumber { get; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        /// <value>
        /// The event id.
        /// </value>
        string EventId { get; }

        /// <summary>
        /// Gets the event text.
        /// </summary>
        /// <value>
        /// The event text.
        /// </value>
        string EventText { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has instance path.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has instance path; otherwise, <c>false</c>.
        /// </value>
        bool HasInstancePath { get; }

        /// <summary>
        /// Gets the instance path.
        /// </summary>
        /// <value>
        /// The instance path.
        /// </value>
        string InstancePath { get; }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        LogbookItem Item { get; }

        /// <summary>
        /// Gets the layer.
        /// </summary>
        /// <value>
        /// The layer.
        /// </value>
        string Layer { get; }

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        IMergedLogbook Logbook { get; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        string Severity { get; }

        /// <summary>
        /// Gets the name of the target group.
        /// </summary>
        /// <value>
        /// The name of the target group.
        /// </value>
        string TargetGroupName { get; }

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <value>
        /// The time.
        /// </value>
        string Time { get; }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        DateTime DateTime { get; }
    }
}
