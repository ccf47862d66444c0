/*
 * Service contract that exposes the known programs and runs a chosen executable of one of them. It
 * raises events when installations change and as processes start.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;

namespace Lanrovel.Engineering.ZenmeTo.Contracts.Services
{
  [Service]
  public interface IZenmeTo
  {
    ReadOnlyCollection<IProgram> Programs { get; }

    event System.EventHandler InstallationChanged;

    /// <summary>
    /// Takes the executable alongside its program, so the caller chooses which installed version
    /// runs.
    /// </summary>
    void Execute(IProgram program, IExecutableInfo executableInfo);

    event System.EventHandler ProcessStarting;

    event System.EventHandler ProcessStarted;

    event System.EventHandler AllProcessesDetermined;

    IList<IProgram> GetInstalledToolsList();
  }
}
