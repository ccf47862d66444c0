using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// Defines the IO-Link capabilities of a device
  /// </summary>
  public interface IDeviceCapabilities
  {
    /// <summary>
    /// The count of terminals of the device
    /// </summary>
    int CountOfTerminals { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="terminalNumber"></param>
    /// <returns></returns>
    ITerminalCapabilities GetTerminalCapabilities(int terminalNumber);

    /// <summary>
    /// 
    /// </summary>
    IList<IndexId> BinarySignalPoolConsumerList { get; }

    /// <summary>
    /// 
    /// </summary>
    IDictionary<int, IndexId> SelectionValuesForBinaryInputMapping { get; }

    /// <summary>
    /// 
    /// </summary>
    IList<IndexId> AnalogSignalPoolConsumerList { get; }

    /// <summary>
    /// 
    /// </summary>
    IDictionary<int, IndexId> SelectionValuesForAnalogInputMapping { get; }

    /// <summary>
    /// 
    /// </summary>
    int CountOfBinaryInputSignalBlockParameters { get; }

    /// <summary>
    /// 
    /// </summary>
    int CountOfBinaryOutputSignalBlockParameters { get; }

    /// <summary>
    /// 
    /// </summary>
    int CountOfAnalogInputSignalBlockParameters { get; }

    /// <summary>
    /// 
    /// </summary>
    int CountOfAnalogOutputSignalBlockParameters { get; }

    /// <summary>
    /// 
    /// </summary>
    bool SupportsConnectThrough { get; }

    /// <summary>
    /// 
    /// </summary>
    IList<IndexId> DeviceConfigurationSetParameterBag { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="indexId"></param>
    /// <returns></returns>
    bool IsBinarySignalConsumer(IndexId indexId);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="indexId"></param>
    /// <returns></returns>
    bool IsAnalogSignalConsumer(IndexId indexId);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="indexId"></param>
    /// <returns></returns>
    bool DisplaysAnalogSignalSelection(IndexId indexId);

    /// <summary>
    /// 
    /// </summary>
    IndexId CommunicationParameterAddress { get; }

    /// <summary>
    /// 
    /// </summary>
    IList<int> AllNumbersOfAnalogInputTerminals { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="analogInputSignalIndex">the 1-based index of the <value>analog signal in pool</value> parameter</param>
    /// <returns>list of selection value (key) and list of select parameters</returns>
    IDictionary<IndexId, int> GetAnalogInputTerminalDestinationCandidates(int analogInputSignalIndex);
  }
}
