using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer for parameter set upload
    /// </summary>
    public interface IParameterSetUploadTransfer:ITransfer
    {
        /// <summary>
        /// Gets a collection of uploaded parameter values
        /// </summary>
        ReadOnlyCollection<IParameterValue> ParameterValues { get;  }

        /// <summary>
        /// Gets a collection of uploaded parameter errors
        /// </summary>
        ReadOnlyCollection<IParameterResult> ParameterErrors { get;  }

        /// <summary>
        /// Gets an object of uploaded safety data
        /// </summary>
        ISafetyData SafetyData { get; }

        /// <summary>
        /// Gets an  error object if an error occurred.
        /// </summary>
        object Error { get;  }

        /// <summary>
        /// Gets an boolean that indicates if any serious error occurred
        /// </summary>
        bool HasError { get;  }
    }
}
