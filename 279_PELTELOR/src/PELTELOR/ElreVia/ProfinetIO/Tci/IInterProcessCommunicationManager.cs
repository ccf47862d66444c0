using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
    /// <summary>
    /// Starts the inter-process communication manager that carries a device tool's calls to the
    /// PROFINET controller's FDT channel; the PROFINET device editor asks for it as a system instance.
    /// </summary>
    [ReleasedInterface]
    public interface IInterProcessCommunicationManagerStarter
    {
        IInterProcessCommunicationManager CreateCommunicationManager(Guid profinetControllerGuid);
    }

    /// <summary>
    /// A running manager; clearing IsListening ends its session with the device tool.
    /// </summary>
    public interface IInterProcessCommunicationManager
    {
        bool IsListening { get; set; }
    }
}
