/*
 * Contract for stopping the application and for receiving the host's application lifetime.
 */
using Microsoft.Extensions.Hosting;

namespace Lanrovel.Communication.Ld2.Server
{
  public interface IStopApplication
  {
    void Stop();
    void SetHostApplicationLifetime(IHostApplicationLifetime lifetime);
  }
}
