namespace TCISupport.FDT
{
    /// <summary>
    /// Public interface for internal FDT communication that requires object references.
    /// </summary>
    public interface IFdtCommunicationEventsInternal
    {
        void OnAbort(string communicationReference);

        /// <summary>
        /// The invokeId matches the one passed to the request, so a response can be paired with its
        /// request.
        /// </summary>
        void OnConnectResponse(string invokeId, string response);

        void OnDisconnectResponse(string invokeId, string response);

        void OnTransactionResponse(string invokeId, string response);
    }

    /// <summary>
    /// Public interface for internal FDT communication that requires object references.
    /// </summary>
    public interface IFdtCommunicationInternal
    {
        /// <summary>
        /// Abort takes a fieldbus frame, while OnAbort reports a communication reference, so an
        /// abort is sent and reported in different forms.
        /// </summary>
        void Abort(string fieldbusFrame);

        /// <summary>
        /// The callback is passed only here, so responses from later disconnect and transaction
        /// requests go to the object supplied at connect.
        /// </summary>
        bool ConnectRequest(IFdtCommunicationEventsInternal callBack, string invokeId, string protocolId, string fieldbusFrame);

        bool DisconnectRequest(string invokeId, string fieldbusFrame);

        bool TransactionRequest(string invokeId, string fieldbusFrame);

        string GetSupportedProtocols();

        /// <summary>
        /// Request to mark the start of a sequence of transactions to the same device.
        /// </summary>
        bool SequenceBegin(string fieldbusFrame);

        /// <summary>
        /// Request that a sequence shall start.
        /// </summary>
        bool SequenceStart(string fieldbusFrame);

        /// <summary>
        /// Request to mark the end of a sequence of transactions to the same device.
        /// </summary>
        bool SequenceEnd(string fieldbusFrame);
    }
}
