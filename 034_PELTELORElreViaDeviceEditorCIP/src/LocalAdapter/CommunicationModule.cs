/*
 * Keeps the adapter module's EtherNet/IP connection list in step with the host parameter set.
 * LoadData builds the list from the connection templates of the module's EDS file and overlays the
 * values stored per connection, and SaveData writes the list back. Each connection i uses a fixed
 * id scheme: 1001+i is its settings struct, 2000+i its connection path bytes and 3000+i its
 * default EDS path bytes, while 1000 holds the connection count. SaveData also gathers the
 * assembly instances the connections use into parameters 10 and 11. Connections is shared state,
 * so call LoadData before SaveData, or save writes whatever the list holds at that time.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class CommunicationModule
    {
        /// <summary>
        /// Filled only by LoadData; the position of a connection in this list is the index i in the
        /// parameter ids 1001+i, 2000+i and 3000+i.
        /// </summary>
        public List<EthernetIpConnection> Connections { get; } = new List<EthernetIpConnection>();

        /// <summary>
        /// Loads the module EDS at once so callers can check EDSFile.HasEDSFile before any LoadData
        /// call.
        /// </summary>
        public CommunicationModule(IConnector connector)
        {
            EDSFile = EDSHelper.LoadEDSFile(connector, "Common.File.EDS.Adapter.Module");
        }

        /// <summary>
        /// Loads the EDS again only if the constructor left EDSFile null, and returns with the list
        /// untouched when there is no connection manager.
        /// </summary>
        public void LoadData(IConnector connector)
        {
            if (EDSFile == null)
                EDSFile = EDSHelper.LoadEDSFile(connector, "Common.File.EDS.Adapter.Module");

            if (EDSFile?.ConnectionManager == null)
                return;

            CIPParameterSet manager = new CIPParameterSet(connector.HostParameterSet as IParameterSet2);

            // Cleared first so that repeated loads rebuild the list and do not append duplicates.
            Connections.Clear();

            for (int i = 0; i < EDSFile.ConnectionManager.Connections.Count; i++)
            {
                // Each entry starts as a copy of the EDS template and is then overwritten with any
                // stored settings, so a connection with no stored struct keeps its EDS defaults.
                EthernetIpConnection tempConnection = new EthernetIpConnection(null);
                tempConnection.Clone(EDSFile.ConnectionManager.Connections[i]);
                ReadConnectionSettingsFromConfig(manager, i, tempConnection);
                Connections.Add(tempConnection);
            }
        }

        /// <summary>
        /// Overlays the stored values for connection index onto tempConnection; for index 2 it
        /// reads struct 1003, path 2002 and default path 3002.
        /// </summary>
        private static void ReadConnectionSettingsFromConfig(
            CIPParameterSet adapter,
            int index,
            EthernetIpConnection tempConnection)
        {
            // Without the settings struct nothing is read, not even the path arrays.
            if (!adapter.ReadStruct(1001 + index).Exists)
                return;

            ArrayParameter<Byte> c = adapter.ReadArray<Byte>(2000 + index);
            ArrayParameter<Byte> defaultConnPath = adapter.ReadArray<Byte>(3000 + index);
            StructParameter connection = adapter.ReadStruct(1001 + index);
            if (connection.Exists)
            {
                tempConnection.ConnectionNumber = connection.ReadNumber<ushort>("ConnectionNumber");
                tempConnection.OtSize = connection.ReadNumber<uint>("OTSize");
                tempConnection.ToSize = connection.ReadNumber<uint>("TOSize");
                // The stored size includes the proxy config size, which SaveData adds, so it is
                // subtracted here using the ProxyConfigSize taken from the EDS template; for
                // example, proxy 4 and target 10 are saved as 14 and read back as 14 - 4 = 10.
                tempConnection.TargetConfigSize = (uint)(connection.ReadNumber<uint>("TargetConfigSize") - tempConnection.ProxyConfigSize);
            }

            tempConnection.ConnectionPath.SetEPath(c.Value, false);
            // Falls back to the connection path bytes when the default path parameter has no
            // value.
            tempConnection.DefaultEdsPath.SetEPath(defaultConnPath.Value ?? c.Value, false);
            // A connection tag is set only when the path is an ANSI symbolic segment, and its text
            // is the path rendered as a string.
            if (tempConnection.ConnectionPath.IsSymbolANSI)
                tempConnection.ConnectionTag = tempConnection.ConnectionPath.ToString();
        }

        /// <summary>
        /// Does nothing when there is no module EDS file; otherwise it writes one settings struct
        /// and two path arrays per connection in list order, then rebuilds the assembly parameters.
        /// </summary>
        public void SaveData(IConnector connector)
        {
            if (EDSFile != null)
            {
                if (EDSFile.HasEDSFile)
                {
                    CIPParameterSet modules = new CIPParameterSet(connector.HostParameterSet as IParameterSet2);

                    if (modules != null)
                    {
                        IParameterSection2 connections = SectionHelper.GetOrCreateSection((IParameterSet2)connector.HostParameterSet, null, "Connections", string.Empty);

                        if (connections == null)
                            return;

                        // Parameter 1000 receives the connection count only if it already exists;
                        // it is never created here.
                        NumberParameter<ushort> numConnections = modules.ReadNumber<ushort>(1000L);

                        if (numConnections.Exists)
                            numConnections.Parameter.Value = Connections.Count.ToString();

                        // A set, so an assembly instance used by several connections, or by
                        // several roles of one connection, is counted once.
                        HashSet<uint> proxyAssemblies = new HashSet<uint>();

                        // Position counter that gives each connection its parameter ids and is
                        // also written as its ConnectionNumber, so after a save ConnectionNumber
                        // equals the list position.
                        ushort conIndex = 0;
                        foreach (EthernetIpConnection connection in Connections)
                        {
                            // we need the section for the connection
                            IParameterSection2 connSection = SectionHelper.GetOrCreateSection((IParameterSet2)connector.HostParameterSet, connections, connection.ConnectionName, string.Empty);

                            StructParameter connectionSettings = modules.ReadStruct(1001 + conIndex);
                            if (!connectionSettings.Exists)
                            {
                                // A missing struct is created in the connection's own section; if
                                // that fails the method returns at once, and later connections and
                                // parameters 10 and 11 are left as they were.
                                connectionSettings = modules.CreateStruct(1001 + conIndex, "localTypes:Connection", "Connection Settings", connSection);
                                if (!connectionSettings.Exists)
                                    return;
                            }

                            connectionSettings.Write("ConnectionNumber", conIndex);
                            connectionSettings.Write("TriggerTransport", connection.EdsTriggerTransportMask);
                            connectionSettings.Write("ConnectionParameters", connection.EdsConnectionParams);
                            connectionSettings.Write("OTRPI", connection.OtRpi);
                            connectionSettings.Write("OTSize", connection.OtSize);
                            connectionSettings.Write("TORPI", connection.ToRpi);
                            connectionSettings.Write("TOSize", connection.ToSize);
                            // Written as the sum that LoadData splits again by subtracting
                            // ProxyConfigSize.
                            connectionSettings.Write("TargetConfigSize", connection.ProxyConfigSize+connection.TargetConfigSize);
                            uint size;
                            // The size out of GetIECArray is what is stored; ConnectionPathSize is
                            // taken from the default EDS path, not from the connection path.
                            connection.DefaultEdsPath.GetIECArray(out size);
                            connectionSettings.Write("ConnectionPathSize", size);

                            // Check proxy assemblies
                            if (connection.ConsumingAssembly != null)
                                if (connection.ConsumingAssembly.AssemblyInstance != null)
                                    proxyAssemblies.Add((uint)connection.ConsumingAssembly.AssemblyInstance);
                            if (connection.ProducingAssembly != null)
                                if (connection.ProducingAssembly.AssemblyInstance != null)
                                    proxyAssemblies.Add((uint)connection.ProducingAssembly.AssemblyInstance);
                            if (connection.ProxyConfigAssembly != null)
                                if (connection.ProxyConfigAssembly.AssemblyInstance != null)
                                    proxyAssemblies.Add((uint)connection.ProxyConfigAssembly.AssemblyInstance);
                            if (connection.TargetConfigAssembly != null)
                                if (connection.TargetConfigAssembly.AssemblyInstance != null)
                                    proxyAssemblies.Add((uint)connection.TargetConfigAssembly.AssemblyInstance);

                            ArrayParameter<byte> conPath = modules.ReadArray<byte>(2000 + conIndex);
                            ArrayParameter<byte> defaultConnPath = modules.ReadArray<byte>(3000 + conIndex);
                            bool tryCreateParam;
                            // Existing path arrays are removed and then created again below with
                            // the byte count of the current paths, so their length follows the
                            // path even when it has changed.
                            if (conPath.Exists)
                            {
                                // remove old connection path from device parameter list
                                connector.HostParameterSet.RemoveParameter(2000 + conIndex);
                                connector.HostParameterSet.RemoveParameter(3000 + conIndex);
                                tryCreateParam = true;

                            }
                            else if (!conPath.Exists)
                            {
                                tryCreateParam = true;
                            }
                            else
                            {
                                tryCreateParam = false;
                            }
                            if (tryCreateParam)
                            {
                                // create connection path
                                // create the parameters in the section for the connections
                                uint num;
                                connection.ConnectionPath.GetIECArray(out num);
                                // The array length is the byte count reported by GetIECArray for
                                // this path.
                                conPath = modules.CreateArray<byte>(2000 + conIndex, "BYTE", (int)num, Strings.ConnectionPath, connSection);
                                connection.DefaultEdsPath.GetIECArray(out num);
                                defaultConnPath = modules.CreateArray<byte>(3000 + conIndex, "BYTE", (int)num, Strings.DefaultConnectionPath, connSection);
                                // Returns only when both arrays failed to be created.
                                if (!conPath.Exists && !defaultConnPath.Exists)
                                    return;
                            }
                            // Writes the byte arrays themselves, once any parameters have been
                            // replaced.
                            defaultConnPath.Parameter.Value = connection.DefaultEdsPath.GetIECArray(out size);

                            conPath.Parameter.Value = connection.ConnectionPath.GetIECArray(out size);

                            conIndex++;
                        }

                        // Parameters 10 and 11 are removed on every save, so with no proxy
                        // assemblies they stay absent.
                        connector.HostParameterSet.RemoveParameter(10);
                        connector.HostParameterSet.RemoveParameter(11);

                        if (proxyAssemblies.Count > 0)
                        {
                            string proxyAssem = "IoDrvEtherNetIPAdapter.CIP_Object.ProxyAssembly";
                            // The upper array bound is count - 1; for example three distinct
                            // instances give "external:ARRAY [0..2] OF
                            // IoDrvEtherNetIPAdapter.CIP_Object.ProxyAssembly", and parameter 11
                            // receives "3".
                            string arrayType = String.Format("external:ARRAY [0..{0}] OF {1}", proxyAssemblies.Count - 1, proxyAssem);
                            var assemblies = connector.HostParameterSet.AddParameter(10, "Assemblies", AccessRight.Read, AccessRight.Read, ChannelType.None, arrayType);
                            (assemblies.CustomItems as ICustomItemList2).Add("<NO_BLOB_INIT />", -1);

                            var numberAssemblies = connector.HostParameterSet.AddParameter(11, "Number of Assemblies", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                            numberAssemblies.Value = String.Format("{0}", proxyAssemblies.Count);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null only if loading failed; the private setter lets LoadData retry the load.
        /// </summary>
        public CIPEDSFile EDSFile { get; private set; }
    }
}
