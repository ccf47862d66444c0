/*
 * Reads the network-variable protocol entries from a device's target settings. These are the
 * protocol names and, per protocol, its library, version, packet size, sender, receiver and
 * list-size limits, and interval bounds. Protocols are stored as numbered sections under one root.
 * Each per-protocol getter first finds the section whose protocol name matches, then reads one key
 * below it with a default. When the device has no settings or the protocol is unknown, the getters
 * return defaults instead of failing. ScanDuration separately parses a duration literal with a
 * scanner shared by all instances.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections;
using System.IO;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarTargetSettings : INetVarTargetSetting2, INetVarTargetSettings
    {
        /// <summary>
        /// These combine into keys such as "networkvariables\protocols\protocol2\library". The
        /// trailing backslashes let a key name be appended directly.
        /// </summary>
        private const string _PATH              = @"networkvariables\protocols\";
        private const string _PATHPROTOCOL      = @"protocol{0}\";
        private const string _KEY_NUMOFPROTOCOLS= "numofprotocols";
        private const string _KEY_PROTOCOLNAME  = "protocolname";
        private const string _KEY_LIBRARY       = "library";
        private const string _KEY_LIBRARYVERSION= "libraryversion";
        private const string _KEY_PACKAGESIZE   = "packetsize";
        private const string _KEY_MAXNUMSENDER  = "max-num-sender";
        private const string _KEY_MAXNUMRECEIVER= "max-num-receiver";
        private const string _KEY_MAXGVLSIZE    = "max-gvl-size";
        private const string _KEY_MININTERVAL   = "min-interval";
        private const string _KEY_MAXINTERVAL   = "max-interval";

        /// <summary>
        /// The identification without simulation is preferred when the device supports
        /// IDeviceObject5. Every getter checks the looked-up settings for null.
        /// </summary>
        public NetVarTargetSettings(IDeviceObject deviceObject)
        {
            IDeviceIdentification deviceIdentification;
            if (deviceObject is IDeviceObject5)
                deviceIdentification = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
            else
                deviceIdentification = deviceObject.DeviceIdentification;

            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
        }

        /// <summary>
        /// Sections are numbered from 1 up to the protocol count. Sections with an empty name are
        /// skipped, so the list can be shorter than ProtocolCount.
        /// </summary>
        public ArrayList GetProtocolNames() 
        {
            ArrayList al = new ArrayList();
            if (_ts == null)
                return al;

            int iCount = ProtocolCount;
            for (int i = 0; i < iCount; i++)
            {
                int iProtocol = i + 1;
                string stPath = _PATH + string.Format(_PATHPROTOCOL, iProtocol);
                string stProtocol = _ts.GetStringValue(stPath + _KEY_PROTOCOLNAME, "");
                if (stProtocol != string.Empty)
                    al.Add(stProtocol);
            }
            return al;
        }

        /// <summary>
        /// Gives 0 without target settings, but 256 when the protocol or its packet-size key is
        /// missing.
        /// </summary>
        public int GetPackageSize(string stProtocol) 
        {
            if (_ts == null)
                return 0;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return 256;
            stPath += _KEY_PACKAGESIZE;
            return _ts.GetIntValue(stPath, 256);
        }

        /// <summary>
        /// Returns the path of the first numbered section whose name equals the given name exactly,
        /// case included, or an empty string. Callers test for the empty string before appending a
        /// key.
        /// </summary>
        private string GetProtocolKey(string stProtocolName) 
        {
            if (_ts == null)
                return string.Empty;

            int iCount = ProtocolCount;
            for (int i = 0; i < iCount; i++)
            {
                int iProtocol = i + 1;
                string stPath = _PATH + string.Format(_PATHPROTOCOL, iProtocol);
                string stProtocol = _ts.GetStringValue(stPath + _KEY_PROTOCOLNAME, "");
                if (stProtocol != string.Empty)
                {
                    if (stProtocol == stProtocolName)
                        return stPath;
                }
            }
            return string.Empty;
        }

        public string GetLibrary(string stProtocol) 
        {
            if (_ts == null)
                return string.Empty;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return string.Empty;
            
            stPath += _KEY_LIBRARY;
            string stLib = _ts.GetStringValue(stPath, string.Empty);
            if (stLib == string.Empty)
                return string.Empty;

            // Only the file name without directory and extension is kept, so a stored
            // "lib\Abc.library" yields "Abc".
            return Path.GetFileNameWithoutExtension(stLib);
        }

        /// <summary>
        /// For library "Abc" and version "1.2" this gives "Abc, 1.2 (System)". A missing version
        /// key gives "Abc, * (System)", and an unknown protocol gives an empty string.
        /// </summary>
        public string GetLibraryDisplayName(string stProtocol) 
        {
            if (_ts == null)
                return string.Empty;

            string stLib = GetLibrary(stProtocol);
            if (stLib != string.Empty)
                return stLib + ", " + GetLibraryVersion(stProtocol) + " (System)";
            return string.Empty;            
        }

        /// <summary>
        /// Always uses the any-version form. Unlike the display name it has no empty check, so an
        /// unknown protocol yields ", * (System)".
        /// </summary>
        public string GetLibraryDefaultName(string stProtocol)
        {
            return GetLibrary(stProtocol) + ", * (System)";
        }

        public string GetLibraryVersion(string stProtocol) 
        {
            if (_ts == null)
                return string.Empty;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return string.Empty;
            
            stPath += _KEY_LIBRARYVERSION;
            return _ts.GetStringValue(stPath, "*");
        }

        /// <summary>
        /// Returns int.MaxValue when there are no settings, no such protocol or no such key. The
        /// receiver and list-size getters below follow the same rule.
        /// </summary>
        public int GetMaxNumSender(string stProtocol) 
        {
            if (_ts == null)
                return int.MaxValue;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return int.MaxValue;
            stPath += _KEY_MAXNUMSENDER;
            return _ts.GetIntValue(stPath, int.MaxValue);
        }

        public int GetMaxNumReceiver(string stProtocol) 
        {
            if (_ts == null)
                return int.MaxValue;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return int.MaxValue;
            stPath += _KEY_MAXNUMRECEIVER;
            return _ts.GetIntValue(stPath, int.MaxValue);
        }

        public int GetMaxGVLSize(string stProtocol) 
        {
            if (_ts == null)
                return int.MaxValue;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return int.MaxValue;
            stPath += _KEY_MAXGVLSIZE;
            return _ts.GetIntValue(stPath, int.MaxValue);
        }

        /// <summary>
        /// Interval bounds stay as text and are empty when absent; ScanDuration can turn such text
        /// into a number.
        /// </summary>
        public string GetMinInterval(string stProtocol) 
        {
            if (_ts == null)
                return string.Empty;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return string.Empty;
            stPath += _KEY_MININTERVAL;
            return _ts.GetStringValue(stPath, "");
        }

        public string GetMaxInterval(string stProtocol) 
        {
            if (_ts == null)
                return string.Empty;

            string stPath = GetProtocolKey(stProtocol);
            if (stPath == string.Empty)
                return string.Empty;
            stPath += _KEY_MAXINTERVAL;
            return _ts.GetStringValue(stPath, "");
        }

        /// <summary>
        /// Both are static, so every instance shares one scanner, and each call replaces its input
        /// and last token.
        /// </summary>
        static readonly IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        static IToken s_token;

        /// <summary>
        /// Returns 0 when the text does not start with a duration, when the value overflows, or
        /// when anything follows the duration. A zero duration also gives 0, so the result cannot
        /// tell failure from zero.
        /// </summary>
        public uint ScanDuration(string stDuration) 
        {    
            s_scanner.Initialize(stDuration);
            if (s_scanner.GetNext(out s_token) == TokenType.Duration)
            {
                uint msecs;
                bool overflow;

                s_scanner.GetDuration(s_token, out msecs, out overflow);
                if (overflow)
                    return 0;

                if (s_scanner.GetNext(out s_token) != TokenType.EndOfFile) // end of text
                    return 0;

                return msecs;
            }
            return 0;
        }

        public int ProtocolCount 
        { 
            get 
            {
                if (_ts == null)
                    return 0;
                // The count read at the root decides how many numbered sections are visited.
                // Sections beyond it are ignored, and a missing key counts as 0.
                return _ts.GetIntValue(_PATH+_KEY_NUMOFPROTOCOLS,0);
            }
        }

		public ITargetSettings TargetSettings
		{
			get
			{
				return _ts;
			}
		}
        #region | private member  |

        private ITargetSettings _ts;
        #endregion
    }
}
