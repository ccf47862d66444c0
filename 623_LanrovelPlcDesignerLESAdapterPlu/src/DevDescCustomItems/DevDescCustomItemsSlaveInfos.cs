/*
 * Bundles the custom items of a device, the master and slave connectors and the LES device into
 * one object. The constructor stores the references it is given as they are, with no null checks.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    internal class DevDescCustomItemsSlaveInfos : IDevDescCustomItemsSlaveInfos
    {
        public DevDescCustomItemsSlaveInfos(IDevDescCustomItemsLesDevice descCustomItems, IConnector conMaster
                                          , IConnector conSlave, ILesDevice lesDevice)
        {
            DescCustomItems = descCustomItems;
            ConMaster       = conMaster;
            ConSlave        = conSlave;
            LesDevice       = lesDevice;
        }

        #region IDevDescCustomItemsSlaveInfos

        /// <summary>
        /// Get-only, so the bundle can never point at other objects after construction. The objects
        /// it refers to can still change on their own.
        /// </summary>
        public IDevDescCustomItemsLesDevice DescCustomItems { get; }
        public IConnector                   ConMaster       { get; }
        public IConnector                   ConSlave        { get; }
        public ILesDevice                   LesDevice       { get; }

        #endregion
    }
}
