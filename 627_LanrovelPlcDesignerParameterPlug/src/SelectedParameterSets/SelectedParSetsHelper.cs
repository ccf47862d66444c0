using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using System.CodeDom;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compiler;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets
{
    /// <summary>
    /// Constants and helper methods for selected parameter sets
    /// </summary>
    internal abstract class SelectedParSetsHelper
    {
        /// <summary>
        /// Parameter ids looked up in the host parameter set of the first EtherCAT or CAN slave
        /// connector; ParIdSelParConfiguration holds the set configuration string.
        /// </summary>
        public const long ParIdSelParConfiguration = 2181038096;        // /ZZ...ZZZZ_SelParConfig
        public const long ParIdSelParNumber = 2181038097;               // /ZZ...ZZZZ_SelPar
        public const long ParIdSelParCurrentOnlinePs = 2181038098;      // /ZZ...ZZZZ_SelParCurrentOnlinePs (= FW_SetActParSetSelNo once)

        /// <summary>
        /// Splits the configuration string into alternating number and name fields, so names must
        /// not contain this sequence.
        /// </summary>
        public const string ParValueSeparator = "#@#";                  // Separator for parameter sets


        /// <summary>
        /// Returns null when no slave connector exists or it lacks the configuration parameter.
        /// </summary>
        public static string GetSelParSetConfigurationParameterValue(IDeviceObject devObj)
        {
            IParameter parameter;
            // A connector can be found while the parameter is absent, so both results are checked.
            if (GetConnectorAndParameter(devObj, ParIdSelParConfiguration, out parameter) != null && parameter != null)
                return parameter.Value;

            return null;
        }

        public static IConnector GetConnectorAndParameterParSetConfiguration(IDeviceObject devObj, out IParameter parameter)
        {
            return GetConnectorAndParameter(devObj, ParIdSelParConfiguration, out parameter);
        }

        public static IConnector GetConnectorAndParameterParameterSetToDownload(IDeviceObject devObj, out IParameter parameter)
        {
            return GetConnectorAndParameter(devObj, ParIdSelParNumber, out parameter);
        }

        public static IConnector GetConnectorAndParameterCurrentOnlinePs(IDeviceObject devObj, out IParameter parameter)
        {
            return GetConnectorAndParameter(devObj, ParIdSelParCurrentOnlinePs, out parameter);
        }

        /// <summary>
        /// Parses "number#@#name#@#number#@#name" into entries indexed 0, 1, ...; e.g.
        /// "3#@#A#@#7#@#B" gives (0,3,"A") and (1,7,"B"). Returns null on null or blank input or on
        /// a non-integer number field.
        /// </summary>
        public static List<SelectableParSetData> LoadSelParSetData(string parConfigurationValue)
        {
            List<SelectableParSetData> data = new List<SelectableParSetData>();

            if (String.IsNullOrWhiteSpace(parConfigurationValue))
                return null;

            // Split never returns an empty array for a non-empty string, so the length check below
            // never fires.
            string[] setValues = parConfigurationValue.Split(new string[]{ParValueSeparator}, StringSplitOptions.None);

            // empty data
            if (setValues.Length == 0)
                return null;


            // Each entry takes two fields, so i steps by 2 and the entry index is i / 2.
            for (int i = 0; i < setValues.Length; i+=2)
            {
                int number;
                if (!int.TryParse(setValues[i], out number))
                    return null;

                if (i + 1 >= setValues.Length)
                    return null;

                data.Add(new SelectableParSetData(i / 2, number, setValues[i+1]));
            }

            return data;
        }

        /// <summary>
        /// Returns the connector module (either on the master or the slaves) and the corresponding parameter
        /// </summary>
        /// <param name="devObj">Device object</param>
        /// <param name="parId">Id of the parameter to search for</param>
        /// <param name="parameter">parameter. If the return value is <c>null</c>, the method has failed</param>
        /// <returns>Connector module, or <c>null</c>, if failed</returns>
        public static IConnector GetConnectorAndParameter(IDeviceObject devObj, long parId, out IParameter parameter)
        {
            // init
            parameter = null;

            // try to get the slave device
            // search ethercat or can slave device
            foreach (IConnector conn in devObj.Connectors)
            {
                // Only the first connector that is an EtherCAT or CAN slave is used; later matches
                // are ignored.
                if (conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave || conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave)
                {
                    // The connector is returned even when the parameter id is missing, leaving
                    // parameter null.
                    parameter = conn.HostParameterSet.GetParameter(parId);
                    return conn;
                }
            }

            return null;
        }

    }
}
