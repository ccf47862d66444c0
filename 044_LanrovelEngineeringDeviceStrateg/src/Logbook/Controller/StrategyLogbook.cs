/*
 * Defines the column layout of a logbook read by LogbookStrategyControllerPlatform: the
 * constructor builds the columns in a fixed order, with optional columns chosen by the
 * module-information and target-group flags, and exposes them as Columns. The same list is stored
 * in a static property that the controller's LogbookColumns reads.
 */
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller
{
    public class StrategyLogbook : LogbookBase
    {
        public StrategyLogbook (bool hasTargetGroup,
                                bool hasModuleInformation)
        { 
            HasTargetGroup = hasTargetGroup;
            HasModuleInformation = hasModuleInformation;

            // StrategyLogbookItem.Values builds its strings in this same order. Example: module
            // information without target group gives Number, Time, Counter, Severity, Id, Event,
            // ComponentName, ComponentType, Layer, nine columns.
            ColumnList = new List<LogbookColumn>
                            {
                                new LogbookColumn("Number", Resources.ColumnNumber),
                                new LogbookColumn("Time", Resources.ColumnTime), 
                                new LogbookColumn("Counter", Resources.ColumnCounter),
                                new LogbookColumn("Severity", Resources.ColumnSeverity),
                                new LogbookColumn("Id", Resources.ColumnId),
                                new LogbookColumn("Event", Resources.ColumnEvent)
                            };

            if (hasModuleInformation)
            {
                ColumnList.Add(new LogbookColumn("ComponentName", Resources.ColumnComponentName));
                ColumnList.Add(new LogbookColumn("ComponentType", Resources.ColumnComponentType));
            }

            ColumnList.Add(new LogbookColumn("Layer", Resources.ColumnLayer));

            if (hasTargetGroup)
            {
                ColumnList.Add(new LogbookColumn("TargetGroup", Resources.ColumnTargetGroup));
            }

            // Columns wraps this instance's own list, so a later construction, which assigns a new
            // list to the static ColumnList, does not alter it.
            Columns = new ReadOnlyCollection<LogbookColumn>(ColumnList);
        }

        public bool HasTargetGroup { get; }
        public bool HasModuleInformation { get; }

        public override ReadOnlyCollection<LogbookColumn> Columns { get; }

        public uint Checksum
        { get; set; }

        /// <summary>
        /// Shared by all instances and replaced by each constructor call.
        /// </summary>
        internal static IList<LogbookColumn> ColumnList { get; private set; }

    }
}
