/*
 * Result of a service-data upload on top of ITransfer: the parameter values read, per-parameter
 * errors, an error object with a HasError flag, and logbook items as strings.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface IServiceDataUploadTransfer : ITransfer
    {
        ReadOnlyCollection<IParameterValue> ParameterValues { get; }
        ReadOnlyCollection<IParameterResult> ParameterErrors { get; }
        Object Error { get; }
        bool HasError { get; }

        ReadOnlyCollection<string> LogbookItems { get; }
    }
}
