/*
 * Reads and writes EtherNet/IP configuration versions, which are stored as packed UDINT host
 * parameters on scanner and adapter connectors: one parameter for the current version and one for
 * the required minimum. The device-level methods pick the first connector whose module type
 * matches and delegate to the connector-level methods. Those methods encode a Version as the bytes
 * Major, Minor, Build and Revision, from high to low. UpdateConfiguration compares a scanner's
 * current and required versions, adds remote adapter function block instances when the current
 * version is missing or older, and removes them when it is newer. It then writes the required
 * version as the current one.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Configuration version handling
    /// </summary>
    public static class EnipConfigVersionManager
    {
        /// <summary>
        /// Parameter ids: 2009 holds the required minimum version, ConfigurationVersionParameterId
        /// holds the current configuration version, and 2007 holds the library, namespace and
        /// function block names used to create remote adapter instances.
        /// </summary>
        private const long RequiredConfigVersionParameterId = 2009;
        private const long ConfigurationVersionParameterId = 1879052288;
        private const long MasterConnectionConfigParameterId = 2007;
        private const int DeviceTypeGenericScanner = 100;
        private const int DeviceTypeAdapter = 101;
        private const int DeviceTypeAdapterInstance = 102;
        private const int DeviceTypeLocalAdapter = 120;

        /// <summary>
        /// Returns the version which must be stored in a configuration (min version)
        /// </summary>
        /// <param name="manager">IIoProvider or IIoProvider2</param>
        /// <returns></returns>
        public static Version GetRequiredConfigVersion(IDeviceObject manager)
        {
            return ReadConfigVersionParam(manager, RequiredConfigVersionParameterId);
        }

        /// <summary>
        /// Returns the version which must be stored in a configuration (min version)
        /// </summary>
        /// <param name="connector">IConnector</param>
        /// <returns></returns>
        public static Version GetRequiredConfigVersion(IConnector connector)
        {
            // A connector whose module type is none of the four scanner and adapter types yields
            // null unless it holds a readable parameter.
            return ReadConfigVersionParam(connector, RequiredConfigVersionParameterId);
        }

        /// <summary>
        /// Get the version of the Master or Adapter configuration
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static Version GetConfigVersion(IDeviceObject device)
        {
            // Reads the current version parameter under the same first-match and fallback rules as
            // GetRequiredConfigVersion.
            return ReadConfigVersionParam(device, ConfigurationVersionParameterId);
        }

        /// <summary>
        /// Estimate whether the given IConnector has a config version param
        /// </summary>
        /// <param name="connector">IConnector</param>
        /// <returns></returns>
        public static bool HasConfigVersionParam(IConnector connector)
        {
            // Only checks whether the parameter is present; its value is neither read nor
            // validated.
            bool bRet = false;
            if (connector == null)
            {
                bRet = false;
            }
            else if (connector.HostParameterSet.Contains(ConfigurationVersionParameterId))
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Estimate whether the given IIoProvider or IIoProvider2 has a config version param
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool HasConfigVersionParam(IDeviceObject device)
        {
            if (device == null)
            {
                return false;
            }
            // Only the first connector that has a parameter set and a scanner or adapter module
            // type is consulted; local adapter and adapter instance connectors are not considered
            // here, unlike in the readers.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet != null)
                {
                    if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter)
                    {
                        return HasConfigVersionParam(connector);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Estimate whether the given IIoProvider or IIoProvider2 has a required config version param
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool HasRequiredConfigVersionParam(IDeviceObject device)
        {
            if (device == null)
            {
                return false;
            }
            // Applies the same first-match rule as HasConfigVersionParam, but checks for the
            // required version parameter.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet != null)
                {
                    if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter)
                    {
                        return HasRequiredConfigVersionParam(connector);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Estimate whether the given IConnector has a required config version param
        /// </summary>
        /// <param name="connector">IConnector</param>
        /// <returns></returns>
        public static bool HasRequiredConfigVersionParam(IConnector connector)
        {
            bool bRet = false;
            if (connector == null)
            {
                bRet = false;
            }
            else if (connector.HostParameterSet.Contains(RequiredConfigVersionParameterId))
            {
                bRet = true;
            }
            return bRet;
        }

        public static bool UpdateConfiguration(IDeviceObject scanner)
        {
            // A missing or older current version adds instances, a newer one removes them, and an
            // equal one changes nothing; the required version is then always written as the
            // current version, and the return value reflects only that write.
            if (!HasConfigVersionParam(scanner) || GetConfigVersion(scanner) < GetRequiredConfigVersion(scanner))
            {
                AddRemoteAdapterInstances(scanner);
            }
            else if (HasConfigVersionParam(scanner) && GetConfigVersion(scanner) > GetRequiredConfigVersion(scanner))
            {
                RemoveRemoteAdapterInstances(scanner);
            }

            return SetVersion(scanner, GetRequiredConfigVersion(scanner));
        }

        /// <summary>
        /// Store the given version of Master in the parameter set
        /// </summary>
        /// <param name="connector">IConnector</param>
        /// <param name="Version"></param>
        /// <returns></returns>
        public static bool SetRequiredConfigVersion(IConnector connector, Version Version)
        {
            bool bRet = false;
            try
            {
                if (connector != null)
                {
                    uint iVersion = (uint)Version.Revision;
                    iVersion += ((uint)Version.Build) << 8;
                    iVersion += ((uint)Version.Minor) << 16;
                    iVersion += ((uint)Version.Major) << 24;

                    IParameter vParam = connector.HostParameterSet.GetParameter(RequiredConfigVersionParameterId);
                    // A missing parameter is first created as a read-only UDINT, and the packed
                    // value is then written into it.
                    if (vParam == null)
                    {
                        vParam = connector.HostParameterSet.AddParameter(RequiredConfigVersionParameterId, "RequiredConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                    }

                    if (vParam != null)
                    {
                        vParam.Value = iVersion.ToString();
                        bRet = true;
                    }
                }
            }
            catch { }
            // Any exception, such as one from a null Version, leaves the result false.
            return bRet;
        }

        /// <summary>
        /// Store the given version in the source configuration
        /// </summary>
        /// <param name="device"></param>
        /// <param name="Version"></param>
        /// <returns></returns>
        public static bool SetRequiredConfigVersion(IDeviceObject device, Version Version)
        {
            bool bRet = false;
            try
            {
                if (device != null)
                {
                    foreach (IConnector connector in device.Connectors)
                    {
                        // Only the first scanner or adapter connector receives the version; the
                        // result is false if no connector matches.
                        if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter)
                        {
                            bRet = SetRequiredConfigVersion(connector, Version);
                            break;
                        }
                    }
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Store the given version of Master in the parameter set
        /// </summary>
        /// <param name="connector">IConnector</param>
        /// <param name="Version"></param>
        /// <returns></returns>
        public static bool SetVersion(IConnector connector, Version Version)
        {
            // There is no null check on the connector here, so a null connector throws inside the
            // try and the method returns false.
            bool bRet = false;
            try
            {
                uint iVersion = (uint)Version.Revision;
                iVersion += ((uint)Version.Build) << 8;
                iVersion += ((uint)Version.Minor) << 16;
                iVersion += ((uint)Version.Major) << 24;

                IParameter vParam = connector.HostParameterSet.GetParameter(ConfigurationVersionParameterId);
                if (vParam == null)
                {
                    vParam = connector.HostParameterSet.AddParameter(ConfigurationVersionParameterId, "ConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                }

                if (vParam != null)
                {
                    vParam.Value = iVersion.ToString();
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }
        
        /// <summary>
        /// Accepts all four scanner and adapter module types, unlike SetRequiredConfigVersion, and
        /// writes only to the first match.
        /// </summary>
        public static bool SetVersion(IDeviceObject deviceToModify, Version Version)
        {
            bool bRet = false;
            try
            {
                if (deviceToModify != null)
                {
                    foreach (IConnector connector in deviceToModify.Connectors)
                    {
                        if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter || connector.ModuleType == DeviceTypeLocalAdapter || connector.ModuleType == DeviceTypeAdapterInstance)
                        {
                            bRet = SetVersion(connector, Version);
                            break;
                        }
                    }
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Creates a remote adapter function block instance for each child connector of the
        /// scanner, using the library, namespace and function block names from the first three sub
        /// elements of the master connection parameter. It returns without change if the scanner,
        /// that parameter, its three sub elements or the scanner's required library is missing.
        /// </summary>
        private static void AddRemoteAdapterInstances(IDeviceObject scanner)
        {
            if (scanner == null)
            {
                return;
            }
            IConnector10 scannerConnector = EtherNetIPHelper.GetScannerConnector(scanner);

            if (scannerConnector == null || scannerConnector.HostParameterSet.Contains(MasterConnectionConfigParameterId) == false)
            {
                return;
            }

            IParameter param = scannerConnector.HostParameterSet.GetParameter(MasterConnectionConfigParameterId);
            if (param.SubElements.Count > 0 && param.SubElements.Count > 1 && param.SubElements.Count > 2)
            {
                string strLibraryName = param.SubElements[0].Value;
                string strNamespaceName = param.SubElements[1].Value;
                string strFBName = param.SubElements[2].Value;
                IRequiredLib requiredLib = EtherNetIPHelper.GetRequiredLib(scannerConnector);
                if (requiredLib == null)
                {
                    return;
                }
                foreach (IIoProvider conn in scannerConnector.Children)
                {
                    IConnector10 adapterConnector = (IConnector10)conn;
                    if (adapterConnector != null)
                    {
                        RemoteAdapterInstance.CreateNewInstance(adapterConnector.GetDeviceObject(), requiredLib, strLibraryName, strNamespaceName, strFBName);
                    }

                }
            }

        }

        /// <summary>
        /// For each child connector of the scanner, searches its required libraries for a function
        /// block instance whose variable equals the child's object name, then removes that instance
        /// and its library.
        /// </summary>
        private static void RemoveRemoteAdapterInstances(IDeviceObject scanner)
        {
            bool instanceRemoved = false;
            if (scanner == null)
            {
                return;
            }
            IConnector10 scannerConnector = EtherNetIPHelper.GetScannerConnector(scanner);
            if (scannerConnector == null)
            {
                return;
            }
            foreach (IIoProvider2 conn in scannerConnector.Children)
            {
                // Reset for each child, so the early exit after a removal ends the search for the
                // current child only.
                instanceRemoved = false;

                foreach (IRequiredLib reqLib in conn.DriverInfo.RequiredLibs)
                {
                    IConnector10 remAdaptConn = (IConnector10)conn;
                    foreach (IFbInstance reqInstance in reqLib.FbInstances)
                    {
                        if (reqInstance.Instance.Variable.Equals(conn.GetMetaObject().Name))
                        {
                            ((IFbInstanceList2)reqLib.FbInstances).RemoveFbInstance(reqInstance);
                            ((IRequiredLibsList2)((IConnector2)remAdaptConn).DriverInfo.RequiredLibs).RemoveRequiredLib(reqLib);
                            instanceRemoved = true;
                            break;
                        }
                    }
                    if (instanceRemoved)
                    {
                        break;
                    }

                }

            }



        }

        /// <summary>
        /// Get the configuration version, stored in the source
        /// </summary>
        /// <param name="connector">The connector to read from the source </param>
        /// <returns></returns>
        private static Version ReadConfigVersionParam(IConnector connector, long lParamId)
        {
            Version vRet = null;
            if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter || connector.ModuleType == DeviceTypeLocalAdapter || connector.ModuleType == DeviceTypeAdapterInstance)
            {
                vRet = new Version(3, 5, 4, 0);
            }
            // The converter is fetched outside the try; if it is null, the GetInteger call throws
            // inside the try and the start value is kept.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                if (connector.HostParameterSet.Contains(lParamId))
                {
                    object result; TypeClass type;
                    IParameter vParam = connector.HostParameterSet.GetParameter(lParamId);
                    converter.GetInteger(vParam.Value, out result, out type);
                    // On little-endian hardware the bytes come out low byte first: 50660352 gives
                    // 00 04 05 03, which is read back as 3.5.4.0.
                    byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(result));
                    if (bytes.Length == 4)
                    {
                        vRet = new Version((int)bytes[3], (int)bytes[2], (int)bytes[1], (int)bytes[0]);
                    }
                }
            }
            catch { }

            return vRet;
        }

        private static Version ReadConfigVersionParam(IDeviceObject device, long lParamId)
        {
            // Returned when the device, its connectors or the converter is missing, or when no
            // connector matches.
            Version vRet = new Version(3, 5, 4, 0);
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            if (device != null && device.Connectors != null && converter != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.HostParameterSet != null)
                    {
                        if (connector.ModuleType == DeviceTypeGenericScanner || connector.ModuleType == DeviceTypeAdapter || connector.ModuleType == DeviceTypeLocalAdapter || connector.ModuleType == DeviceTypeAdapterInstance)
                        {
                            // The loop stops at the first matching connector, which decides the
                            // result, and it may return null for a non-matching parameter set.
                            vRet = ReadConfigVersionParam(connector, lParamId);
                            break;
                        }
                    }
                }
            }
            return vRet;
        }
    }
}
