/*
 * Online access to a device's parameters, created by
 * ILanrovelUtilitiesOnline.CreateLanrovelOnlineParameterHandlerInstance, which hands in the
 * IParameterHost that receives the results. Init takes the ids of the parameters to handle, and
 * monitoring can be suspended and resumed.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelOnlineParameterHandler
  {
    bool IsOnline { get; }

    IOnlineDevice OnlineDevice { get; }

    void Init(long[] parameterIds);

    void Destroy();

    void SuspendMonitoring();

    void ResumeMonitoring();

    IOnlineVarRef CreateOnlineRef(IParameter param);

    void ConnectToOnlineParameter();

    void DisconnectFromOnlineParameter();

    bool AreOnlineParameterConnected();

    bool WriteParameterValue(long parId, object value);
  }
}
