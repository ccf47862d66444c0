using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Strategies
{
    /// <summary>
    /// Device strategy of a SliceIO head station: reads and writes the data of its I/O modules and
    /// tells their kind and channels.
    /// </summary>
    public interface IModuleDataAccess
    {
        object GetData(IDeviceModule module);

        void SetData(IDeviceModule module, object data);

        bool IsDigital(IDeviceModule module);

        bool IsAnalog(IDeviceModule module);

        bool IsCounter(IDeviceModule module);

        bool IsSSI(IDeviceModule module);

        bool IsSpecifiedModule(IDeviceModule module, SliceIOModuleType sliceIOModuleType);

        bool IsInput(IDeviceModule module);

        bool IsOutput(IDeviceModule module);

        int GetNumberOfChannels(IDeviceModule module);

        int[] GetModuleSpecificIndexListOfBaseDevice();

        /// <summary>
        /// The CAN station's running offsets of a module among the modules before it, which its
        /// configuration grid adds to the object indices and sub-indices of the station.
        /// </summary>
        int GetChannelOffset(IDeviceModule module);

        int GetModuleOffset(IDeviceModule module, bool digitalModules, bool analogModules, bool inputModules, bool outputModules, bool counterModules);

        int GetCounterIndex5400Offset(IDeviceModule module);

        int GetCounterIndexOffset(IDeviceModule module, int index);

        int GetCounterIndex5410Offset(IDeviceModule module);
    }
}
