using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model
{

    /// <summary>
    /// A transfer for saving a paramater set.
    /// </summary>
    public interface ISaveParameterSetTransfer : ITransfer
    {
        /// <summary>
        /// Gets the message shown when saving has ended.
        /// </summary>
        string EndingMessage { get; }
    }
}
