namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Interface to subscribe to the notification that the parameter manager pulls periodically. As long as a subscriber is registered
    /// it gets parameter results pulled by the parameter manager.
    /// </summary>
    public interface IParameterSubscriber
    {
        /// <summary>
        /// Notifies a new parameter value to this subscriber.
        /// </summary>
        /// <param name="parameterResult">The parameter to be pulled periodically.</param>
        void Notify(IParameterResult parameterResult);
    }
}
