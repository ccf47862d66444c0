// Written from its callers (the helper is in no part): a file of the server's file system, handled
// through the methods of the OPC UA FileType (Open, Read, Write, Close) and its Size and Writable
// properties, which are the components of the file node.
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using Softing.Opc.Ua.Client;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface.Helpers
{
    /// <summary>The modes of FileType.Open (bits of its Mode argument).</summary>
    [Flags]
    public enum FileStateMode : byte
    {
        /// <summary>
        /// Single bits, so modes combine: Read | Write is 0x3, which Open sends as one byte.
        /// </summary>
        Read = 0x1,
        Write = 0x2,
        Erase = 0x4,
        Append = 0x8
    }

    /// <summary>
    /// Open must come first: Read, Write and Close all pass the handle that a Good Open stored,
    /// which is 0 before that.
    /// </summary>
    internal class FileStateHelper
    {
        private readonly ClientSession _session;
        private readonly NodeId _fileNode;
        private readonly Dictionary<string, NodeId> _components;
        private uint _fileHandle;

        internal FileStateHelper(ClientSession session, NodeId fileNode)
        {
            _session = session;
            _fileNode = fileNode;
            // The file node is browsed once; components are grouped by browse name and the first
            // of each name kept, so duplicate names do not make ToDictionary throw.
            _components = session.Browse(fileNode)
                .GroupBy(rd => rd.BrowseName.Name)
                .ToDictionary(g => g.Key, g => ExpandedNodeId.ToNodeId(g.First().NodeId, null));
        }

        private NodeId Component(string stName)
        {
            // A missing component throws BadNodeIdUnknown instead of yielding a null node id.
            if (!_components.TryGetValue(stName, out NodeId node))
                throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, "The file has no " + stName + ".");
            return node;
        }

        private object ReadProperty(string stName)
        {
            DataValueEx value = _session.Read(new ReadValueId { NodeId = Component(stName), AttributeId = Attributes.Value });
            // A Bad status becomes an exception, so Size and Writable either return a value or
            // throw.
            if (StatusCode.IsBad(value.StatusCode))
                throw new ServiceResultException(value.StatusCode.Code);
            return value.Value;
        }

        internal ulong Size => Convert.ToUInt64(ReadProperty("Size"));

        internal bool Writable => Convert.ToBoolean(ReadProperty("Writable"));

        internal StatusCode Open(FileStateMode mode)
        {
            StatusCode status = _session.Call(_fileNode, Component("Open"), new List<object> { (byte)mode }, out IList<object> outputs);
            // The handle is the first output; a Good call without outputs leaves the previous
            // handle in place.
            if (StatusCode.IsGood(status) && outputs.Count > 0)
                _fileHandle = Convert.ToUInt32(outputs[0]);
            return status;
        }

        internal StatusCode Read(int nLength, out byte[] buffer)
        {
            StatusCode status = _session.Call(_fileNode, Component("Read"), new List<object> { _fileHandle, nLength }, out IList<object> outputs);
            // The buffer is never null: failure, no outputs or an output that is not a byte array
            // all give an empty array.
            buffer = StatusCode.IsGood(status) && outputs.Count > 0 ? outputs[0] as byte[] ?? new byte[0] : new byte[0];
            return status;
        }

        /// <summary>
        /// Unlike the property reads, Write and Close report a Bad status through their result
        /// rather than throwing.
        /// </summary>
        internal StatusCode Write(byte[] data) => _session.Call(_fileNode, Component("Write"), new List<object> { _fileHandle, data }, out _);

        internal StatusCode Close() => _session.Call(_fileNode, Component("Close"), new List<object> { _fileHandle }, out _);
    }
}
