/*
 * Holds seven text values describing one scanned device: device name, address with port, and
 * target id, name, type, vendor and version. The class is a plain settable record that can be
 * handed wherever IScanInformation is expected. Values come either from the seven-argument
 * constructor or from the property setters, and nothing is checked or derived along the way.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
    public partial class HMIProjectWizard
    {
        /// <summary>
        /// This class implements PELTELOR.ElreVia.DeviceObject.IScanInformation and provides the 
        /// TargetVersion and TargetVendor properties
        /// </summary>
        internal class LocalScanInfo : IScanInformation
        {
            /// <summary>
            /// Every backing field starts as an empty string, so an instance built with the
            /// parameterless constructor reports empty strings, not null, until a setter runs.
            /// </summary>
            string _stDeviceName = string.Empty;
            string _stIPAddressAndPort = string.Empty;
            string _stTargetID = string.Empty;
            string _stTargetName = string.Empty;
            string _stTargetType = string.Empty;
            string _stTargetVendor = string.Empty;
            string _stTargetVersion = string.Empty;

            /// <summary>
            /// Leaves every field at its empty default so the values can be filled in one by one
            /// through the setters.
            /// </summary>
            internal LocalScanInfo() 
            { 
            }

            /// <summary>
            /// Stores each argument as given, in the same order as the fields; a null argument is
            /// kept as null and replaces the empty default.
            /// </summary>
            internal LocalScanInfo(string stDeviceName, 
                string stIPAddressAndPort, string stTargetID, string stTargetName, string stTargetType, 
                string stTargetVendor, string stTargetVersion) 
            {
                _stDeviceName = stDeviceName;
                _stIPAddressAndPort = stIPAddressAndPort;
                _stTargetID = stTargetID;
                _stTargetName = stTargetName;
                _stTargetType = stTargetType;
                _stTargetVendor = stTargetVendor;
                _stTargetVersion = stTargetVersion;
            }

            /// <summary>
            /// Each property reads and writes its backing field directly, with no validation,
            /// trimming or change notification.
            /// </summary>
            public string DeviceName
            {
                get { return _stDeviceName; }
                set { _stDeviceName = value; }
            }
            public string IPAddressAndPort
            {
                get { return _stIPAddressAndPort; }
                set { _stIPAddressAndPort = value; }
            }
            public string TargetID
            {
                get { return _stTargetID; }
                set { _stTargetID = value; }
            }
            public string TargetName
            {
                get { return _stTargetName; }
                set { _stTargetName = value; }
            }
            public string TargetType
            {
                get { return _stTargetType; }
                set { _stTargetType = value; }
            }
            public string TargetVendor
            {
                get { return _stTargetVendor; }
                set { _stTargetVendor = value; }
            }
            public string TargetVersion
            {
                get { return _stTargetVersion; }
                set { _stTargetVersion = value; }
            }
        }
    }
}
