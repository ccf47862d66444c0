/*
 * Defines the column set of a ControllerPlatform logbook, chosen by two flags set at construction.
 * The six base columns come first. ComponentName and ComponentType follow when module information
 * is present, then Layer, and TargetGroup last when the logbook has a target group.
 * StrategyLogbookItem builds its Values in this same order, so both must change together.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Logbook
{
    using LogbookColumn = Lanrovel.Engineering.ServiceDataUpload.Contracts.Model.LogbookColumn;

    internal class StrategyLogbook : LogbookBase
    {
        public StrategyLogbook(bool hasTargetGroup, bool hasModuleInformation)
        {
            this.HasTargetGroup = hasTargetGroup;
            this.HasModuleInformation = hasModuleInformation;

            // ColumnList is static, so each construction replaces the list seen through it by the
            // strategy's LogbookColumns. This instance's Columns keeps wrapping the list created
            // here.
            ColumnList = new List<LogbookColumn>
                    {
                        new LogbookColumn("Number", Properties.Resources.ColumnNumber),
                        new LogbookColumn("Time", Properties.Resources.ColumnTime),
                        new LogbookColumn("Counter", Properties.Resources.ColumnCounter),
                        new LogbookColumn("Severity", Properties.Resources.ColumnSeverity),
                        new LogbookColumn("Id", Properties.Resources.ColumnId),
                        new LogbookColumn("Event", Properties.Resources.ColumnEvent)
                    };

            if (hasModuleInformation)
            {
                ColumnList.Add(new LogbookColumn("ComponentName", Properties.Resources.ColumnComponentName));
                ColumnList.Add(new LogbookColumn("ComponentType", Properties.Resources.ColumnComponentType));
            }

            ColumnList.Add(new LogbookColumn("Layer", Properties.Resources.ColumnLayer));

            if (hasTargetGroup)
            {
                ColumnList.Add(new LogbookColumn("TargetGroup", Properties.Resources.ColumnTargetGroup));
            }

            // With both flags true there are ten columns; with both false there are seven.
            Columns = new ReadOnlyCollection<LogbookColumn>(ColumnList);
        }

        public bool HasTargetGroup { get; }

        public bool HasModuleInformation { get; }

        public override ReadOnlyCollection<LogbookColumn> Columns { get; }

        /// <summary>
        /// Gets or sets the checksum
        /// </summary>
        public uint Checksum { get; set; }

        internal static IList<LogbookColumn> ColumnList { get; private set; }
    }
}
