using Lanrovel.Engineering;
using Lanrovel.Model.DataTransferManager;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Model.ServiceDataUpload
{
    /// <summary>
    /// The interface IServiceDataUploadTransfer provides all informations if a service data upload was done.
    /// </summary>
    public interface IServiceDataUploadTransfer : ITransfer
    {
        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        ReadOnlyCollection<IParameterValue> ParameterValues { get; }

        /// <summary>
        /// Gets the parameter errors.
        /// </summary>
        ReadOnlyCollection<IParameterResult> ParameterErrors { get; }

        /// <summary>
        /// Gets the error.
        /// </summary>
        object Error { get; }

        /// <summary>
        /// Gets a value indicating whether an error has occurred.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Gets logbook items.
        /// </summary>
        ReadOnlyCollection<string>  LogbookItems { get; }
    }
}
