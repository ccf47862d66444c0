namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents a service interface for SOLTANO.
    /// </summary>
    public interface ISoltanoServiceInterface
    {
        /// <summary>
        /// Gets the network message size of the specified data.
        /// </summary>
        /// <param name="data">The data to calculate the message size for.</param>
        /// <returns>The message size of the data.</returns>
        long GetMessageSize(object data);
    }
}
