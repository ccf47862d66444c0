using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// Delegate type for the notification of IoLinkService if the terminal function of some terminal(s) has been changed
  /// </summary>
  public delegate void NotifyTerminalFunctionChanged(IDevice device, IList<TerminalFunction> terminalFunctionList);

  /// <summary>
  /// 
  /// </summary>
  public interface ITerminalFunctionChangedSubscriber
  {
    /// <summary>
    /// 
    /// </summary>
    /// <param name="device"></param>
    /// <param name="terminalFunctionList"></param>
    void Notify(IDevice device, IList<TerminalFunction> terminalFunctionList);
  }
}
