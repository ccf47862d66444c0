using System;

namespace Lanrovel.Model.Communication
{
    /// <summary>
    /// Adds an event reporting when a connection opens or closes.
    /// </summary>
    public interface ICommunicationAdapterWithConnectionSurveillance : ICommunicationAdapter
    {
        /// <summary>
        /// Event that gets called when the (op/cl)eration state of the connection changes.
        /// </summary>
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
    }
}
