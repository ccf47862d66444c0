using System;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies
{
    /// <summary>
    /// Provides properties and methods for the IDevice to fullfill the application files transfer
    /// </summary>
    internal class ApplicationCreditExtension : IApplicationFilesTransferExtension
    {
        public object Context { get; set; }

        #region IApplicationFilesTransferExtension Members

        /// <summary>
        /// Gets a value indicating whether this device has application credit.
        /// </summary>
        /// <value>
        /// <c>true</c> if [has application credit]; otherwise, <c>false</c>.
        /// </value>
        public bool HasApplicationCredit
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the available application credit.
        /// </summary>
        /// <value>
        /// The application credit.
        /// </value>
        public uint AvailableApplicationCredit
        {
            get
            {
                // The cast throws InvalidCastException if Context is not an IDevice; the factory
                // always sets it to the device it tested.
                var device = (IDevice)this.Context;

                var parameterCommunication = SystemManager.GetService<IParameterManager>();
                var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

                // Credit is read live from index 8210, subindex 2. A missing parameter, a read
                // error or a value that does not convert to uint all give 0.
                var applicationCreditParameter = indexParameterManager?.GetIndexParameter(device, 8210, 2);
                if (applicationCreditParameter == null)
                {
                    return 0;
                }

                // Throws NullReferenceException if IParameterManager is not registered, because
                // only the index manager is null-checked.
                var paramResult = parameterCommunication.Read(applicationCreditParameter, ParameterValueDataSource.Device);

                if (paramResult.HasError)
                {
                    return 0;
                }

                uint credit;
                try
                {
                    credit = Convert.ToUInt32(paramResult.ParameterValue.DeviceValue);
                }
                catch (Exception)
                {
                    return 0;
                }

                return credit;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [profinet name check].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profinet name check]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfinetNameCheckRequired
        {
            get
            {
                return false;
            }
        }

        #endregion IApplicationFilesTransferExtension Members
    }
}
