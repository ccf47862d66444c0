using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Offers the possibility to sort Network Id's and relate them to localIds and terminalId
    /// </summary>
    public class NetworkSorter
    {
        /// <summary>
        /// The network terminal entry
        /// </summary>
        private class NetworkTerminalEntry
        {
            /// <summary>
            /// Separator that ToString appends after every id and then strips off the end once.
            /// </summary>
            private const string PlaceHolder = ", ";

            private readonly List<ulong> localIdList;
            private readonly List<ulong> terminalIdList;
            private readonly ulong networkId;

            /// <summary>
            /// Gets the local id list.
            /// </summary>
            /// <value>
            /// The local id list.
            /// </value>
            public List<ulong> LocalIdList
            {
                get
                {
                    return localIdList;
                }
            }

            /// <summary>
            /// Gets the terminal id list.
            /// </summary>
            /// <value>
            /// The terminal id list.
            /// </value>
            public List<ulong> TerminalIdList
            {
                get
                {
                    return terminalIdList;
                }
            }

            /// <summary>
            /// Gets the network id.
            /// </summary>
            /// <value>
            /// The network id.
            /// </value>
            public ulong NetworkId
            {
                get
                {
                    return networkId;
                }
            }

            /// <summary>
            /// Initializes a new instance of the NetworkTerminalEntry.
            /// </summary>
            /// <param name="networkId">The network id.</param>
            /// <param name="localId">The local ID.</param>
            /// <param name="isTerminal">if set to <c>true</c> [is terminal].</param>
            public NetworkTerminalEntry(ulong networkId, ulong localId, bool isTerminal)
            {
                this.terminalIdList = new List<ulong>();
                this.localIdList = new List<ulong>();
                this.networkId = networkId;
                // The first id is always a local id; a terminal id is entered in both lists, so
                // LocalIdList is a superset of TerminalIdList.
                this.LocalIdList.Add(localId);
                if (isTerminal)
                {
                    this.TerminalIdList.Add(localId);
                }
            }

            /// <summary>
            /// Returns a <see cref="string"/> representation of <see cref="NetworkTerminalEntry"/>
            /// </summary>
            /// <returns>
            /// <see cref="string"/> containing the network id, local ids (comma separated) and terminal ids (comma separated).
            /// </returns>
            public override string ToString()
            {
                string terminalString = string.Empty;
                string localIdString = string.Empty;
                int lastIndex;

                foreach (ulong localId in LocalIdList)
                {
                    localIdString += localId.ToString() + PlaceHolder;
                }
                foreach (ulong terminalId in TerminalIdList)
                {
                    terminalString += terminalId.ToString() + PlaceHolder;
                }

                // Only the trailing separator is removed; with no ids the string stays empty.
                lastIndex = terminalString.LastIndexOf(PlaceHolder);
                if (lastIndex >= 0)
                    terminalString = terminalString.Remove(lastIndex, PlaceHolder.Count());
                lastIndex = localIdString.LastIndexOf(PlaceHolder);
                if (lastIndex >= 0)
                    localIdString = localIdString.Remove(lastIndex, PlaceHolder.Count());

                return string.Format(Strings.NetworkTerminalEntry_ToString_NetworkId____0____localIds____1____terminalIds___2, this.networkId, localIdString, terminalString);
            }

            /// <summary>
            /// Adds the terminal id.
            /// </summary>
            /// <param name="terminalId">The terminal id.</param>
            public void AddTerminalId(ulong terminalId)
            {
                // Terminal ids also count as local ids, so GetMaxLocalIdFromNetWork takes them
                // into account.
                TerminalIdList.Add(terminalId);
                LocalIdList.Add(terminalId);
            }

            /// <summary>
            /// Adds the local id.
            /// </summary>
            /// <param name="localId">The local id.</param>
            public void AddLocalId(ulong localId)
            {
                LocalIdList.Add(localId);
            }
        }

        private readonly List<NetworkTerminalEntry> networkTerminalEntryList = new List<NetworkTerminalEntry>();

        /// <summary>
        /// Adds a new Network Id with a belonging Terminal Id to the array of Network Id's. If the Network Id does not exist, a new one is generated
        /// </summary>
        /// <param name="networkId">The Network Id</param>
        /// <param name="terminalId">The Terminal Id </param>
        public void AddTerminal(ulong networkId, ulong terminalId)
        {
            // Entries are found by a linear search, and at most one entry exists per network id
            // because new ones are made only when no match is found.
            NetworkTerminalEntry entry = this.networkTerminalEntryList.Where(x => x.NetworkId == networkId).FirstOrDefault();

            if (entry == null)
            {
                entry = new NetworkTerminalEntry(networkId, terminalId, true);
                this.networkTerminalEntryList.Add(entry);
            }
            else
            {
                entry.AddTerminalId(terminalId);
            }
        }

        /// <summary>
        /// Adds the local id.
        /// </summary>
        /// <param name="networkId">The network id.</param>
        /// <param name="localId">The local id.</param>
        public void AddLocalId(ulong networkId, ulong localId)
        {
            NetworkTerminalEntry entry = this.networkTerminalEntryList.Where(x => x.NetworkId == networkId).FirstOrDefault();

            if (entry == null)
            {
                entry = new NetworkTerminalEntry(networkId, localId, false);
                this.networkTerminalEntryList.Add(entry);
            }
            else
            {
                entry.AddLocalId(localId);
            }
        }

        /// <summary>
        /// Calculates the suitable network for terminal id. It finds the network whose max term. id is smaller than given terminal id and bigger than all others
        /// </summary>
        /// <param name="terminalId">The terminal id.</param>
        /// <returns>The matching network id, if not found -1.</returns>
        public long CalculateSuitableNetworkForTerminalId(ulong terminalId)
        {
            // Finds the network whose largest terminal id is the greatest one still below
            // terminalId. Example: networks with max terminals 5 and 12 and a query of 10 give the
            // network with 5; a query of 5 gives -1 unless another network qualifies.
            long bestNetwork = -1;
            long maxFoundTerminalId = -1;

            foreach (NetworkTerminalEntry networkTerminalEntry in this.networkTerminalEntryList)
            {
                long maxTermId;
                // A network without terminals counts as -1, which never beats the starting value
                // of -1, so it is never chosen.
                if (networkTerminalEntry.TerminalIdList.Count == 0)
                {
                    maxTermId = -1;
                }
                else
                {
                    // The cast to long turns ids above long.MaxValue negative, so such ids never
                    // match.
                    maxTermId = (long)networkTerminalEntry.TerminalIdList.Max();
                }

                if (maxTermId < (long)terminalId && maxTermId > maxFoundTerminalId)
                {
                    maxFoundTerminalId = maxTermId;
                    bestNetwork = (long)networkTerminalEntry.NetworkId;
                }
            }

            return bestNetwork;
        }

        /// <summary>
        /// Gets the max local id from network.
        /// </summary>
        /// <param name="networkID">The network ID.</param>
        /// <returns>The max local Id</returns>
        public long GetMaxLocalIdFromNetWork(ulong networkID)
        {
            long result = -1;
            NetworkTerminalEntry networkTerminalEntry = this.networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            if (networkTerminalEntry != null)
            {
                // An entry always holds at least one local id, so Max cannot throw here.
                result = (long)networkTerminalEntry.LocalIdList.Max();
                return result;
            }

            return result;
        }

        /// <summary>
        /// Gets the maximal terminal id from network.
        /// </summary>
        /// <param name="networkID">The network ID.</param>
        /// <returns>The max terminal id</returns>
        public long GetMaxTerminalIdFromNetwork(ulong networkID)
        {
            NetworkTerminalEntry networkTerminalEntry = this.networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            if (networkTerminalEntry == null)
            {
                return -1;
            }

            // A network known only through local ids has no terminals and returns -1 instead of
            // throwing on Max.
            if (networkTerminalEntry.TerminalIdList.Count == 0)
            {
                return -1;
            }
            else
            {
                return (long)networkTerminalEntry.TerminalIdList.Max();
            }
        }

        /// <summary>
        /// Gets the minimal terminal id from network.
        /// </summary>
        /// <param name="networkID">The network identifier.</param>
        /// <returns>The min terminal id</returns> 
        public long GetMinTerminalIdFromNetwork(ulong networkID)
        {
            NetworkTerminalEntry networkTerminalEntry = this.networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            if (networkTerminalEntry == null)
            {
                return -1;
            }

            if (networkTerminalEntry.TerminalIdList.Count == 0)
            {
                return -1;
            }

            return (long)networkTerminalEntry.TerminalIdList.Min();
        }
    }
}
