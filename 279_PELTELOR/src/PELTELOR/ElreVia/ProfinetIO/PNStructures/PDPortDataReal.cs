/*
 * Parses a PDPortDataReal block into its fields, including a variable number of peer records, and
 * lets callers look up a peer by station name and port. Read walks the block in wire order, with
 * Align4 calls between the variable-length parts. FindPeer then searches the peers array that Read
 * built.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PDPortDataReal
    {
        internal BlockHeader blockHeader;
        internal ushort slot;
        internal ushort subslot;
        internal byte LengthOwnPortName;
        internal string OwnPortName;
        internal byte NumberOfPeers;
        internal Peer[] peers;
        
        internal ushort MAUType;
        internal ushort RTClass3_PortStatus;
        internal uint MulticastBoundary;
        internal ushort LinkState;
        internal uint MediaType;

        internal static PDPortDataReal Read(ByteData byteData)
        {
            PDPortDataReal pdPort = new PDPortDataReal();
            // The reader must sit at the start of the block header. PDRealData moves Pos back
            // there before calling this.
            pdPort.blockHeader = BlockHeader.Read(byteData);
            byteData.ReadBytes(2);  //reserved
            pdPort.slot = byteData.ReadUInt16();
            pdPort.subslot = byteData.ReadUInt16();

            pdPort.LengthOwnPortName = byteData.ReadByte();
            pdPort.OwnPortName = byteData.ReadString(pdPort.LengthOwnPortName);
            pdPort.NumberOfPeers = byteData.ReadByte();

            byteData.Align4();
            // The array is sized from NumberOfPeers, which FindPeer also uses as its loop bound.
            pdPort.peers = new Peer[pdPort.NumberOfPeers];
            for (int i = 0; i < pdPort.NumberOfPeers; i++)
            {
                Peer peer = new Peer();
                // Each peer carries a length-prefixed port name and station name, then, after
                // alignment, a 32-bit line delay and a 6-byte MAC address.
                peer.LengthPeerPortName = byteData.ReadByte();
                peer.PeerPortName = byteData.ReadString(peer.LengthPeerPortName);

                peer.LengthPeerStationName = byteData.ReadByte();
                peer.PeerStationName = byteData.ReadString(peer.LengthPeerStationName);
                
                byteData.Align4();

                peer.LineDelay = byteData.ReadUInt32();
                peer.PeerMACAddress = byteData.ReadBytes(6);
                
                byteData.Align4();
                pdPort.peers[i] = peer;
            }

            pdPort.MAUType = byteData.ReadUInt16();

            byteData.Align4();
            byteData.ReadBytes(2);      //reserved
            pdPort.RTClass3_PortStatus = byteData.ReadUInt16();
            pdPort.MulticastBoundary = byteData.ReadUInt32();
            pdPort.LinkState = byteData.ReadUInt16();

            byteData.Align4();
            pdPort.MediaType = byteData.ReadUInt32();

            return pdPort;
        }

        /// <summary>
        /// Returns the first peer whose station name equals peerStationName, ignoring case, and
        /// whose port name parses to the wanted numbers. Returns null when none match.
        /// </summary>
        internal Peer FindPeer(string peerStationName, ushort peerPortNr, ushort peerSlot)
        {
            for (int i = 0; i < this.NumberOfPeers; i++)
            {
                Peer peer = this.peers[i];
                if (string.Equals(peer.PeerStationName, peerStationName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A port name of length 8 is parsed from index 5: "port-001" gives "001",
                    // which parses to 1. Only the port number is compared.
                    if (peer.LengthPeerPortName == 8)    //"port-001"
                    {
                        ushort peerPort = 0;
                        if (ushort.TryParse(peer.PeerPortName.Substring(5), out peerPort))
                        {
                            if (peerPort == peerPortNr)
                                return peer;
                        }
                    }
                    else if (peer.LengthPeerPortName == 14)    //"port-002-00003"
                    {
                        // A length-14 name such as "port-002-00003" gives port 2 from characters 5
                        // to 7 and slot 3 from index 9, and both must match. Names of any other
                        // length never match.
                        ushort port = 0;    
                        ushort slot = 0;    
                        if (ushort.TryParse(peer.PeerPortName.Substring(5, 3), out port) && ushort.TryParse(peer.PeerPortName.Substring(9), out slot))
                        {
                            if (port == peerPortNr && slot == peerSlot)
                                return peer;
                        }
                    }
                }
            }
            return null;
        }
    }

    class Peer
    {
        internal byte LengthPeerPortName;
        internal string PeerPortName;
        internal byte LengthPeerStationName;
        internal string PeerStationName;
        internal uint LineDelay;
        internal byte[] PeerMACAddress;
    }
}
