using System;
using System.ComponentModel;

namespace Lanrovel.Adapters.Communication.Rfid.Elatec
{
    using System.IO.Ports;
    using System.Management;
    using Microsoft.Win32;
    using Engineering;

    internal class ListComPorts
    {
        #region Properties

        /// <summary>
        ///     COM port name.
        ///     The format: {Serial Port x ('Com Number')}.
        /// </summary>
        public string ComPortName { get; internal set; }

        /// <summary>
        ///     ComPort
        /// </summary>
        public string ComPort { get; internal set; }

        /// <summary>
        ///     List of all com ports available.
        /// </summary>
        public string[] ListOfComPorts { get; internal set; }

        #endregion

        #region CTOR

        /// <summary>
        /// Leaves ComPort and ComPortName null whenever no reader is found or port enumeration
        /// fails; callers must check for null.
        /// </summary>
        public ListComPorts()
        {
            try
            {
                // Get a list of serial port names from the serial port class.
                this.ListOfComPorts = SerialPort.GetPortNames();
            }
            catch (Win32Exception)
            {
                // Some systems throw here while enumerating the ports.
                return;
            }

            // With no ports listed no caption could match, so the WMI query is skipped and ComPort
            // and ComPortName stay null.
            if (this.ListOfComPorts == null || this.ListOfComPorts.Length == 0)
            {
                return;
            }

            // Use a managment search to get a list of serial port devices on the machine.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2",
                                                                              "SELECT * FROM Win32_SerialPort");

            // Loop through all found serial port objects on the machine.
            foreach (ManagementObject queryObj in searcher.Get())
            {
                // WMI may return an object without a Caption; treating that as null lets the next
                // check skip it.
                string deviceCaption = queryObj == null || queryObj["Caption"] == null ? null : queryObj["Caption"].ToString();

                if (string.IsNullOrEmpty(deviceCaption))
                {
                    continue;
                }

                // Only captions naming a TWN serial port or a serial RFID device count as the
                // reader; any other serial device is skipped.
                if (deviceCaption.Contains("TWN Serial Port") || deviceCaption.Contains("Serial RFID Device"))
                {
                    // Loop through all available com port devices.
                    foreach (string comPort in this.ListOfComPorts)
                    {
                        // Splits the caption on parentheses, so "TWN Serial Port (COM3)" gives
                        // ["TWN Serial Port ", "COM3", ""]; element 1 is the port name, trimmed
                        // before an ordinal, case-sensitive match against the port list.
                        string[] commPortArray = deviceCaption.Split('(', ')');

                        // Check if the com port is our terminal.
                        if (commPortArray.Length <= 1 || string.IsNullOrEmpty(commPortArray[1])
                            || string.CompareOrdinal(commPortArray[1].Trim(), comPort) != 0)
                        {
                            continue;
                        }

                        // Set the port name.
                        this.ComPortName = deviceCaption;

                        // Set the com port.
                        this.ComPort = comPort;

                        // Stops at the first caption that matches a listed port, so with several
                        // readers attached only the first one WMI returns is kept.
                        return;
                    }
                }
            }
        }

        #endregion

        #region CheckArchitecture

        /// <summary>
        ///     Checks the architecture of the OS to see if the Elatec driver is installed.
        ///     If it is then, then return true.
        ///     It doesn't ascertain what COM port the terminal is using.
        /// </summary>
        public static bool DriverInstalled
        {
            // Searches the 32-bit view first and then the 64-bit view, since an installer's
            // uninstall entry may sit under either one.
            get
            {
                // First, check the 32bit environment for the Elatec driver.
                try
                {
                    // Get the registry key
                    RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                                                              RegistryView.Registry32)
                                                 .OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

                    // Loop through regKeys for Elatec.
                    if (key != null && CheckRegForElatec(key))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one view is traced and the other view is still searched, so a
                    // single registry error does not hide a driver found in the other view.
                    SystemManager.GetTracing(typeof (ListComPorts)).Exception(ex);
                }

                // Next, check for the Elatec driver in the 64bit environment.
                try
                {
                    // Get the registry key 
                    RegistryKey key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                                                                RegistryView.Registry64)
                                                   .OpenSubKey(
                                                               "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

                    // Loop through regKeys for Elatec.
                    if (key64 != null && CheckRegForElatec(key64))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    SystemManager.GetTracing(typeof (ListComPorts)).Exception(ex);
                }

                // Reached when neither view holds an uninstall entry whose DisplayName contains
                // "Elatec".
                return false;
            }
        }

        #endregion

        #region RegKey

        /// <summary>
        /// Returns true on the first subkey whose DisplayName contains "Elatec" (case-sensitive);
        /// any exception while enumerating gives false rather than propagating.
        /// </summary>
        private static bool CheckRegForElatec(RegistryKey regKey)
        {
            try
            {
                // Loop throgh the valid subkeys.
                foreach (string subKeyName in regKey.GetSubKeyNames())
                {
                    RegistryKey subKey = regKey.OpenSubKey(subKeyName);

                    // A subkey can vanish or be unreadable between listing and opening; it is
                    // skipped instead of failing the whole search.
                    if (subKey == null)
                    {
                        continue;
                    }

                    object keyValue = subKey.GetValue("DisplayName");

                    if (keyValue == null)
                    {
                        // Each opened subkey is closed on every path out of the loop body so
                        // handles are not held across the enumeration.
                        subKey.Close();
                        continue;
                    }

                    string elatecString = keyValue.ToString();

                    if (string.IsNullOrEmpty(elatecString))
                    {
                        subKey.Close();
                        continue;
                    }

                    if (elatecString.Contains("Elatec"))
                    {
                        subKey.Close();
                        return true;
                    }

                    subKey.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        #endregion

        #region CheckForMouseDevice

        /// <summary>
        ///     Checks if the terminal appeears as a mouse device.
        /// </summary>
        public static bool MouseAvailable
        {
            // Runs a new WMI query on every read, so the result reflects the devices present at
            // that moment.
            get
            {
                // Use a managment search to get a list of serial port devices on the machine.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2",
                                                                                  "SELECT * FROM Win32_SerialPort");

                // Loop through all found serial port objects on the machine.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    string deviceCaption = queryObj == null || queryObj["Caption"] == null ? null : queryObj["Caption"].ToString();

                    // Unlike the constructor, only the TWN caption counts here; a "Serial RFID
                    // Device" caption gives false.
                    if (!string.IsNullOrEmpty(deviceCaption) && deviceCaption.Contains("TWN Serial Port"))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
