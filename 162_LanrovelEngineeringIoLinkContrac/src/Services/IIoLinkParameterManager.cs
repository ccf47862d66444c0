/*
 * Declares the creation of IoLinkParameter objects from an IoLinkDeviceDescription. They can come
 * from its variable collection, all at once or one by one, or from its process data in and out for
 * a given active process data ID. Release takes an IoddIdentifier.
 */
using System.Collections.Generic;
using Iodd.Abstractions;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    ///     Service for I/O-Link parameter creation
    /// </summary>
    [Service]
    public interface IIoLinkParameterManager
    {

        IEnumerable<IoLinkParameter> GetParametersDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription);

        /// <summary>
        /// Results are keyed by byte. The string argument has the same name as the result of
        /// GetIdOfActiveProcessData on IIoLinkConfigurationManager.
        /// </summary>
        IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataIn(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData);

        IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataOut(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData);

        IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, IoLinkParameterAddress ioLinkParameterAddress);
        /// <summary>
        /// subIndex is an optional nullable byte that defaults to null. The overload above takes an
        /// IoLinkParameterAddress instead.
        /// </summary>
        IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, string variableId, byte? subIndex = null);

        /// <summary>
        /// Has the same signature as Release on IIoLinkMenuManager.
        /// </summary>
        void Release(IoddIdentifier identifier);

        /// <summary>
        /// Collects parameters with the same <see cref="IoLinkParameter.Index"/>, regardless of their <see cref="IoLinkParameter.SubIndex"/>.
        /// </summary>
        SortedDictionary<byte, IoLinkParameter> GetAllParametersWithSameIndex(IoLinkDeviceDescription ioLinkDeviceDescription, ushort index);
    }
}
