/*
 * Declares the column kinds an alarm group export can hold and the interface each export column
 * implements, pairing a column kind with its header text and cell data.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
    enum EExportColumns
    {
        Undefined,
        ID,
        ObservationType,
        Details,
        Deactivation,
        Class,
        Message,
        MinPendingTime,
        /// <summary>
        /// OnDelayTime is an alias that shares MinPendingTime's value, and OffDelayTime takes the
        /// next value after it.
        /// </summary>
        OnDelayTime = MinPendingTime,
        OffDelayTime,
        Latch1,
        Latch2,
        HigherPrioAlarm,
        Latch3,
        Latch4,
        Latch5,
        Latch6,
        Latch7,
        Latch8,
        Latch9,
        Latch10,
        Message2,
        Message3,
        Message4,
        Message5,
        Message6,
        Message7,
        Message8,
        Message9,
        Message10
    }

    interface IExportColumn
    {
        EExportColumns ColumnType
        {
            get;
        }

        string ColumnHeader
        {
            get;
        }

        object Data
        {
            get;
        }
    }
}
