/*
 * A disposable scope token that carries a state object and calls its owner's close callback on
 * every Dispose call.
 */
using System;

namespace Lanrovel.Communication.Ld2.Server.Logging
{
  public class LoggerScope : IDisposable
  {
    private readonly Action<LoggerScope> onClose;

    public LoggerScope(Action<LoggerScope> onClose, object state)
    {
      this.onClose = onClose;
      State = state;
    }

    public object State { get; }

    public void Dispose() => onClose(this);
  }
}
