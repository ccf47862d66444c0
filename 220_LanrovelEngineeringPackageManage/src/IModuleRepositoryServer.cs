namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.ServiceModel;

    /// <summary>
    /// The package manager's server that the engineering tools register with, so packages are not
    /// installed while one of them runs.
    /// </summary>
    [ServiceContract]
    public interface IModuleRepositoryServer
    {
        [OperationContract]
        void RegisterProcess(int processId);

        [OperationContract]
        void UnregisterProcess(int processId);

        [OperationContract]
        bool IsClientRegistered();

        [OperationContract(IsOneWay = true)]
        void RegisterInstallation(int processId);

        [OperationContract(IsOneWay = true)]
        void UnregisterInstallation(int processId);
    }
}
