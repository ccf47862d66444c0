// Written from its caller (the adapter's OpcUaConnection.DeleteFile; the rest of the class is the
// part's): a file of the server's file system is deleted through the DeleteFileSystemObject method
// of its directory (OPC UA FileDirectoryType), found as CreateFile is in WriteFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opc.Ua;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    public partial class ControllerEngineeringInterface
    {
        public bool DeleteFile(string connectionId, string path)
        {
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return false;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var clientSession = session.Session;
            var directory = new NodeId(Path.GetDirectoryName(path)?.Replace("\\", "/"), session.FsRoot.NamespaceIndex);
            var file = new NodeId(path.Replace("\\", "/"), session.FsRoot.NamespaceIndex);

            Logger?.InfoFormat("Delete File: Session: " + clientSession.SessionName + " - Connection: " + connectionId + " - File path: " + path);
            try
            {
                var method = clientSession.Browse(directory).FirstOrDefault(rd => rd.BrowseName.Name == "DeleteFileSystemObject");
                if (method == null)
                {
                    return false;
                }

                var status = clientSession.Call(directory, ExpandedNodeId.ToNodeId(method.NodeId, null), new List<object> { file }, out _);
                return Opc.Ua.StatusCode.IsGood(status);
            }
            catch (Exception exception)
            {
                Logger?.ErrorFormat("Delete file error: " + exception.Message);
                return false;
            }
        }
    }
}
