/*
 * Describes a parsed IO-Link data file as a header plus three dictionaries keyed by int. The three
 * lookup methods fetch the port configuration, data storage header or data storage data for a
 * given port number.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IIoLinkDataFile
    {
        IFileHeader FileHeader { get; }
        IDictionary<int, IPortConfiguration> PortConfigurations { get; }
        IDictionary<int, IDataStorageHeader> DataStorageHeaders { get; }
        IDictionary<int, IDataStorageData> DataStorageData { get; }

        IPortConfiguration GetPortConfiguration(int portNumber);
        IDataStorageHeader GetDataStorageHeader(int portNumber);
        IDataStorageData GetDataStorageData(int portNumber);
    }
}
