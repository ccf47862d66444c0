using System.ServiceModel;

namespace Lanrovel.Adapters.Communication.Simulation.Remoting
{
    /// <summary>
    /// Remote service to inspect simulated devices, set parameter values and manage their read and
    /// write handlers.
    /// </summary>
    [ServiceContract]
    public interface ISimulationServer
    {
        /// <summary>
        /// Retrieves all devices
        /// </summary>
        [OperationContract]
        DeviceInfo[] GetDevices();

        /// <summary>
        /// Retrieves all parameters.
        /// </summary>
        [OperationContract]
        ParameterInfo[] GetAllParameters(string deviceId);

        /// <summary>
        /// Retrieves the parameter specified by the parameter id.
        /// </summary>
        [OperationContract]
        ParameterInfo GetParameter(string deviceId, string parameterId);

        /// <summary>
        /// Sets a parameter
        /// </summary>
        /// <param name="parameterInformation">The array with parameter info.</param>
        [OperationContract]
        void SetParameterValues(string deviceId, ParameterInfo[] parameterInformation);

        /// <summary>
        /// Gets a registered read handler.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        [OperationContract]
        string[] GetReadHandler(string deviceId);

        /// <summary>
        /// Registers a read handler of the given xml type.
        /// </summary>
        /// <param name="deviceId">The device id.</param>       
        /// <param name="xml">The xml type.</param>
        [OperationContract]
        void RegisterReadHandler(string deviceId, string xml);

        /// <summary>
        /// Unregisters a previously registered read handler.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="index">Index of the read handler.</param>
        [OperationContract]
        void UnregisterReadHandler(string deviceId, int index);

        /// <summary>
        /// Gets a registered write handler.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        [OperationContract]
        string[] GetWriteHandler(string deviceId);

        /// <summary>
        /// Registers a write handler of the given xml type.
        /// </summary>
        /// <param name="deviceId">The device id.</param>       
        /// <param name="xml">The xml type.</param>
        [OperationContract]
        void RegisterWriteHandler(string deviceId, string xml);

        /// <summary>
        /// Unregisters a previously registered write handler.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="index">Index of the write handler.</param>
        [OperationContract]
        void UnregisterWriteHandler(string deviceId, int index);
    }
}
