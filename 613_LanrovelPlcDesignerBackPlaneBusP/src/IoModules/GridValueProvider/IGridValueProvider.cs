/*
 * Declares what the slice editors expect from an object that ties one grid TableCell to one or
 * more parameter ids, refreshes that cell and keeps any online values read for it.
 */
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider
{
    public interface IGridValueProvider
    {
        TableCell Cell { get; }

        void UpdateCell();
        void UpdateCell(long parameterId, string value);

        ReadOnlyCollection<long> ParameterIds { get; }

        void StoreOnlineValue(ParameterValue onlineValue);
        void DeleteOnlineValues();
    }
}
