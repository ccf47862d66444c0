/*
 * Each value arrives keyed by parameter id together with the IOnlineVarRef it came from. A bad
 * value carries no value, and PLC state changes come as separate online and offline calls.
 */
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Receives the online results of an ILanrovelOnlineParameterHandler.
  /// </summary>
  public interface IParameterHost
  {
    void OnlineValueReceived(
      long parameterId,
      object value,
      IOnlineVarRef varRef);

    void OnlineValueIsBad(
      long parameterId,
      IOnlineVarRef varRef);

    void PLCStateChangedToOnline();

    void PLCStateChangedToOffline();

    bool IsOnlineConnectioneToDo();
  }
}
