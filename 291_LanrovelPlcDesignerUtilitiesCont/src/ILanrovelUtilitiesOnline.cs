using System;
using System.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Online helpers; the handler this creates reports its results through the IParameterHost it is
  /// given.
  /// </summary>
  public interface ILanrovelUtilitiesOnline
  {
    /// <summary>
    /// get online device of an application
    /// </summary>
    /// <param name="guidApplication">application to support online functionality</param>
    /// <returns>online device</returns>
    IOnlineDevice GetOnlineDeviceFromApplication(Guid guidApplication);

    /// <summary>
    /// create instance of a online parameter handler
    /// </summary>
    /// <param name="editor">device editor</param>
    /// <param name="connector">target device</param>
    /// <param name="parameterHost">receiver of online results</param>
    /// <returns></returns>
    ILanrovelOnlineParameterHandler CreateLanrovelOnlineParameterHandlerInstance(IConnectorEditor editor, IConnector connector, IParameterHost parameterHost);

    /// <summary>
    /// download specified file (elrevia metaobject in meta datbase, stream, separate filetransfer by execute system file transfer)
    /// </summary>
    /// <param name="onlineDevice"></param>
    /// <param name="progressCallback"></param>
    /// <param name="fs"></param>
    /// <param name="fileName"></param>
    /// <param name="fullTargetFileName"></param>
    /// <param name="fileLength"></param>
    /// <returns></returns>
    bool DownloadFile(
      IOnlineDevice3 onlineDevice,
      PELTELOR.ElreVia.Core.IProgressCallback2 progressCallback,
      Stream fs,
      string fileName,
      string fullTargetFileName,
      long fileLength);

    /// <summary>
    /// convert a parameter string (!without iec type) to max type
    /// </summary>
    /// <param name="destinationType">destination type</param>
    /// <param name="strValue">string to convert</param>
    /// <returns>converted object</returns>
    object ConvertStringToGivenType(
      Type destinationType,
      string strValue);

    /// <summary>
    /// convert a parameter bytearry value (used in plc engine, separate file transfer and plc diagnostic
    /// and module diagnostic) not only for defined parameter type
    /// </summary>
    /// <param name="destinationType">destination type</param>
    /// <param name="byteArray">bytearray to convert</param>
    /// <returns>converted object</returns>
    object ConvertByteArrayToGivenType(
      Type destinationType,
      byte[] byteArray);

    /// <summary>
    /// check of plc codebase is safety plc, by online device (only codebase)
    /// </summary>
    /// <param name="onlineDevice">online device</param>
    /// <returns>true - safety application else not safety application</returns>
    bool IsSafetyOnlineDevice(IOnlineDevice onlineDevice);

    /// <summary>
    /// check of plc codebase is safety plc, by online application (!def: classic + safety, whole device!)
    /// </summary>
    /// <param name="onlineApplication">online application</param>
    /// <returns>true - safety codebase else not safety codebase on target device</returns>
    bool IsSafetyOnlineApplication(IOnlineApplication onlineApplication);
  }
}
