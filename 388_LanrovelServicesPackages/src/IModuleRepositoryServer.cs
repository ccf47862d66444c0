/*
 * WCF service contract reached over a named pipe on the local machine. Processes use it to
 * register and unregister themselves and their installations, and to ask whether an installation
 * is running.
 */
using System.ServiceModel;
using Lanrovel.Engineering.ServiceHosting;

namespace Lanrovel.Services.Packages {

    [ServiceContract]
    [ServiceConnection("net.pipe://localhost/PackageManagement/Service", "ModuleRepositoryServer", typeof(NetNamedPipeBinding), "DrameTroManagerService")]
    public interface IModuleRepositoryServer {
        [OperationContract]
        void RegisterProcess(int processId);

        [OperationContract]
        void UnregisterProcess (int processId);

        [OperationContract]
        bool IsClientRegistered ();

        /// <summary>
        /// One-way operation: the caller gets no reply and does not wait for the service to finish.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void RegisterInstallation(int processId);
        
        [OperationContract(IsOneWay = true)]
        void UnregisterInstallation (int processId);

        [OperationContract]
        bool IsInstalling();
    }
}
