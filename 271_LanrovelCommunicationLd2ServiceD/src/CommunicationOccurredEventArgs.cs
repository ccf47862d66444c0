/*
 * Event data carrying the link on which communication happened, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class CommunicationOccurredEventArgs : EventArgs
    {
        public CommunicationOccurredEventArgs(ILink link)
        {
            Link = link;
        }

        public ILink Link { get; }
    }
}
