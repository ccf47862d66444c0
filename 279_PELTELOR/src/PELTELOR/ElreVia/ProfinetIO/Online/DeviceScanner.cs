/*
 * Runs a PROFINET scan through APEnvironment.CustomScanService and turns each connector it reports
 * into a PNScanInfo record. Scan connects to the given master, opens the SCAN_PN service, parses
 * the reply into connectors and disconnects before any conversion starts. GetScanInfo then reads
 * typed parameters by InfoType, using fallbacks for optional ones and unpacking bitfields and
 * binary identification data. PNScanInfo extends SlaveIdentification with these scan values and
 * with device-description fields that GetScanInfo leaves empty. Its static BuildIecIdentifier
 * turns free text into an identifier that the language scanner does not read as a keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceSearch.Data;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO.Communication;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Advanced.Math.Arithmetics;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.DeviceSearch;
using PELTELOR.ElreVia.UtilitiesContrib;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;
using ByteData = PELTELOR.ElreVia.ProfinetIO.Scan.ByteData;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    class DeviceScanner
    {
        /// <summary>
        /// Returns one PNScanInfo per parsed connector, in the order ParseScanResult delivers them.
        /// The service calls must run in this order: Connect, OpenScanService, ParseScanResult,
        /// Disconnect. GetScanInfo runs only after the disconnect, so it works only on the parsed
        /// connector objects.
        /// </summary>
        internal List<PNScanInfo> Scan(IDeviceObject master)
        {
            try
            {
                List<PNScanInfo> ret = new List<PNScanInfo>();
                APEnvironment.CustomScanService.Connect(master);
                IServiceReader rd = APEnvironment.CustomScanService.OpenScanService((ushort)UserServices.SCAN_PN);
                List<IScanConnector> liCons = APEnvironment.CustomScanService.ParseScanResult(rd);
                APEnvironment.CustomScanService.Disconnect();

                foreach (IScanConnector con in liCons)
                {
                    // If GetScanInfo throws for any one connector, the whole scan ends and the
                    // records built so far are not returned.
                    PNScanInfo si = GetScanInfo(con);
                    ret.Add(si);
                }

                return ret;
            }
            finally
            {
                // Runs on every path, including when Connect, OpenScanService or ParseScanResult
                // throws, so on the normal path Disconnect is called a second time.
                APEnvironment.CustomScanService.Disconnect();
            }
        }

        /// <summary>
        /// Builds a record from one scan connector. Vendor id, product id, revision, station name,
        /// MAC, IP address and subnet mask are read without a null check, so a connector that lacks
        /// any of them throws. Every other parameter is optional and leaves its field at a default
        /// or a fallback.
        /// </summary>
        internal static PNScanInfo GetScanInfo(IScanConnector con)
        {
            PNScanInfo si = new PNScanInfo();
            si.iVendorId = con.GetParameter((int)InfoType.INFO_TYPE_VENDORID).Data.ReadInt32();
            si.iProductID = con.GetParameter((int)InfoType.INFO_TYPE_PRODUCTID).Data.ReadInt32();
            si.iRevision = con.GetParameter((int)InfoType.INFO_TYPE_REVISION).Data.ReadInt32();
            IScanParameter spDeviceType = con.GetParameter((int)InfoType.INFO_TYPE_PRODUCTNAME);
            if (spDeviceType != null)
            {
                si.deviceType = spDeviceType.Data.ReadString();
            }
            else
            {
                // Without a product name the type becomes the short id: for example, vendor 42 and
                // product 10 give "0x002A_0x000A".
                si.deviceType = DevdescUtil.CreateShortID(si.iVendorId, si.iProductID);
            }
            IScanParameter spSlotNr = con.GetParameter((int)InfoType.INFO_TYPE_SLOTNUMBER);
            if (spSlotNr != null)
            {
                si.iSlotnumber = spSlotNr.Data.ReadInt32();
            }
            string decodedStationName = con.GetParameter((int)InfoType.INFO_TYPE_PNIOSTATIONNAME).Data.ReadString();
            si.StationName = FormatUtil.DecodeStationname(decodedStationName);
            if (con.GetParameter((int)InfoType.INFO_TYPE_STACKVERSION) != null)
            {
                si.StationType = con.GetParameter((int)InfoType.INFO_TYPE_STACKVERSION).Data.ReadString();
            }
            else
            {
                // A missing stack version gives an empty string rather than leaving StationType
                // unset.
                si.StationType = String.Empty;
            }
            byte[] riMac = con.GetParameter((int)InfoType.INFO_TYPE_MAC).Data.Bytes;
            // Array.Copy throws if the reported MAC has fewer than 6 bytes.
            byte[] mac = new byte[6];
            // only first 6 bytes are valid
            Array.Copy(riMac, mac, 6);
            si.Mac = mac;
            si.IPAddress = con.GetParameter((int)InfoType.INFO_TYPE_IP).Data.Bytes;
            si.SubnetMask = con.GetParameter((int)InfoType.INFO_TYPE_SUBNET).Data.Bytes;
            if (con.GetParameter((int)InfoType.INFO_TYPE_GATEWAY) != null)
            {
                si.DefaultGateway = con.GetParameter((int)InfoType.INFO_TYPE_GATEWAY).Data.Bytes;
            }
            IScanParameter spIdentNr = con.GetParameter((int)InfoType.INFO_TYPE_ASSETCODE);
            // hasIdentNr starts from the asset-code parameter and can be set again from the
            // identification data below.
            si.hasIdentNr = spIdentNr != null;
            if (spIdentNr != null)
            {
                si.IdentNr = spIdentNr.Data.ReadUInt32();
            }

            // IdentData introduced in version 16
            IScanParameter spIdentData = con.GetParameter((int)InfoType.INFO_TYPE_STATIONCOMMENT);
            if (spIdentData != null)
            {
                si.identDataBytes = spIdentData.Data.Bytes;
                // Only data longer than 7 bytes is parsed as identification data, read big-endian.
                if (si.identDataBytes != null && si.identDataBytes.Length > 7)
                {
                    try
                    {
                        ByteData ba = new ByteData(si.identDataBytes, TargetByteOrder.BigEndian);
                        // If Read throws, the catch below swallows the exception: IdentData stays
                        // unset, while identDataBytes keeps the raw bytes.
                        RealIdentificationData r = RealIdentificationData.Read(ba);
                        si.IdentData = r;
                        foreach (RealIdentificationData.APIIdent api in r.APIs)
                        {
                            // For API 0, the first slot's module ident number replaces any value
                            // taken from the asset code. The break leaves only the slot loop, so a
                            // later API 0 entry would replace the value again.
                            if (api.api == 0)
                            {
                                foreach (RealIdentificationData.SlotIdent s in api.slots)
                                {
                                    si.IdentNr = s.moduleIdentNr;
                                    si.hasIdentNr = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
                // only an error code was delivered
                else if (si.identDataBytes != null && si.identDataBytes.Length == 4)
                {
                    // Exactly 4 bytes are taken as a big-endian error code. Lengths of 5 to 7
                    // bytes, or under 4, keep only the raw bytes.
                    ByteData ba = new ByteData(si.identDataBytes, TargetByteOrder.BigEndian);
                    si.identDataError = ba.ReadUInt32();
                }
            }

            IScanParameter spDataExchange = con.GetParameter((int)InfoType.INFO_TYPE_DATA_EXCHANGE);
            if (spDataExchange != null)
            {
                int iDataExchange = spDataExchange.Data.ReadInt32();
                // Only the value 1 counts as established; any other value gives false.
                si.dataExchange = (iDataExchange == 1);
            }

            IScanParameter spDeviceRole = con.GetParameter((int)InfoType.INFO_TYPE_DEVICEROLE);
            if (spDeviceRole != null)
            {
                uint role = spDeviceRole.Data.ReadUInt32();
                // The role value is a bitfield: bits 0 to 7 hold the role, bit 8 flags an IP
                // conflict and bit 9 an IP mismatch. For example, 0x0302 gives deviceRole 2,
                // IPConflict true and IPNotMatch true.
                si.deviceRole = (byte)(role & 0xff);
                // new in Version (> 1.3.0.11)
                si.IPConflict = (role & 0x100) != 0;
                // since Version 16
                si.IPNotMatch = (role & 0x200) != 0;

                // since Version 16, has IdentData and new values
                if (spDeviceRole.Length >= 96)
                {
                    // This step runs after the station-comment handling, so these values overwrite
                    // any identDataError taken from a 4-byte comment above.
                    si.identDataError = spDeviceRole.Data.ReadUInt32();
                    si.identDataStatus = spDeviceRole.Data.ReadUInt32();
                }
            }

            IScanParameter spInstance = con.GetParameter((int)InfoType.INFO_TYPE_INSTANCE);
            if (spInstance != null)
            {
                uint instance = spInstance.Data.ReadUInt32();
                si.hasDeviceInstance = true;
                // Only the low 16 bits are kept: for example, 0x00010005 gives instance 5.
                si.deviceInstance = (ushort)(instance & 0xffff);
            }

            return si;
        }
    }

    /// <summary>
    /// Scan result for one device, holding the values GetScanInfo decodes plus device-description
    /// fields that start empty. Most members are plain fields with no checks.
    /// </summary>
    class PNScanInfo : PELTELOR.ElreVia.ProfinetIO.Data.SlaveIdentification
    {
        // index in original scan list
        internal int scanIndex;
        public int iVendorId;
        public int iProductID;
        public int iRevision;
        public String deviceType;

        public int iSlotnumber;

        private string stationType;
        private uint identNr;
        public bool hasIdentNr;

        public uint identDataError;
        public uint identDataStatus;
        public byte[] identDataBytes;

        /// <summary>
        /// Starts as an empty list, so DevDescList is non-null until a caller assigns null.
        /// </summary>
        LList<IDeviceDescription> liDevDescs = new LList<IDeviceDescription>();
        internal Dictionary<string, IDeviceDescription> moduleDevdescs = new Dictionary<string, IDeviceDescription>();
        private RealIdentificationData identData;
        private IDeviceDescription devdesc;
        internal bool dataExchange;		// true if data exchange was established

        // since 1.3.0.11, seen in PORT MIB
        internal byte deviceRole;
        internal bool IPConflict;
        // since V16, as implcit information
        internal bool IPNotMatch;

        // since V16, maybe different from iSlotNumber
        internal bool hasDeviceInstance;
        internal ushort deviceInstance;
        public string StationType
        {
            get { return stationType; }
            set { stationType = value; }
        }

        public uint IdentNr
        {
            get { return identNr; }
            set { identNr = value; }
        }

        internal RealIdentificationData IdentData
        {
            get
            { 
                return identData;
            }
            set
            {
                identData = value;
            }
        }

        public IDeviceDescription Devdesc
        {
            get { return devdesc; }
            set { devdesc = value; }
        }

        public LList<IDeviceDescription> DevDescList
        {
            get { return liDevDescs; }
            set { liDevDescs = value; }
        }

        /// <summary>
        /// Makes an identifier from free text. ASCII letters and digits are kept, each run of other
        /// characters becomes one '_', a leading digit gets a '_' prefix, and a single trailing '_'
        /// is dropped. For example, "3 Axis-Drive" becomes "_3_Axis_Drive". stBase must be
        /// non-empty, because stBase[0] is read first.
        /// </summary>
        public static string BuildIecIdentifier(string stBase)
        {
            bool lastCharWasPlaceholder = false;
            StringBuilder sb = new StringBuilder();
            // first character can't be a digit
            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sb.Append('_');
                lastCharWasPlaceholder = true;
            }
            for (int i = 0; i < stBase.Length; i++)
                {
                char ch = stBase[i];
                // Letters outside A to Z, such as accented ones, become '_' like any other
                // character.
                if (ch >= '0' && ch <= '9' || 
                    ch >= 'a' && ch <= 'z' ||
                    ch >= 'A' && ch <= 'Z')
                {
                    sb.Append(ch);
                    lastCharWasPlaceholder = false;
                }
                // no consecutive placeholder
                else if (!lastCharWasPlaceholder)
                {
                    sb.Append('_');
                    lastCharWasPlaceholder = true;
                }
            }

            string str = sb.ToString();
            // Because consecutive placeholders are never written, at most one '_' can trail, so
            // one removal is enough.
            if (str.EndsWith("_"))
            {
                str = str.Substring(0, str.Length - 1);
            }

            // check for keyword
            PELTELOR.ElreVia.Core.LanguageModel.IScanner s = APEnvironment.LanguageModelMgr.CreateScanner(
                str, false, false, false, false);
            PELTELOR.ElreVia.Core.LanguageModel.IToken tok;
            s.GetNext(out tok);
            // return str + _, if s is a keyword
            if (tok.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.TEXT)
            {
                return str + "_";
            }
            else
            {
                return str;
            }
        }
    }
}
