/*
 * Event data for a link change: the link, whether it is connected, and its fingerprint state.
 */
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class LinkChangedEventArgs : EventArgs
    {
        public LinkChangedEventArgs(ILink link, FingerprintState exchangeState, bool isConnected)
        {
            Link = link;
            ExchangeState = exchangeState;
            IsConnected = isConnected;
        }

        public FingerprintState ExchangeState { get; }
        public bool IsConnected { get; }
        public ILink Link { get; }
    }
}
