/*
 * Parses and builds device-description ids and finds installed descriptions that fit scanned
 * vendor and product ids. The split helpers take ids apart in an underscore form and in a "GSDML-"
 * form with " - " separators. CheckGsdFilename and TryGetDate check GSDML file names and pull the
 * trailing date out of them. GetMatchingDevdescs and GetMatchingExtDevdesc search the device
 * repository by a hex vendor and product prefix, and the latter picks among equal DAP item ids by
 * newest GSD date. CreateShortID builds the plain fallback id, and GetIdentNr reads the module
 * ident number from a description's parameters.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceEditor.Contracts;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Parameters;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using System.Globalization;
using PELTELOR.ElreVia.ProfinetIO.Utils.SetupDevice;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    static class DevdescUtil
    {
        // new Format: GSDML-<VendorId>-<DeviceId>_<DAPItemId>
        internal static bool SplitDevdescID(string devdescID, ref string vendorID, ref string deviceID, ref string dapItemID)
        {
            // Splits at the first two underscores into three parts: for example, "A_B_C_D" gives
            // A, B and "C_D". Returns false when the first underscore is missing or at index 0, or
            // when no second one follows. In that last case vendorID has already been overwritten.
            int i_ = devdescID.IndexOf('_');
            if (i_ > 0)
            {
                vendorID = devdescID.Substring(0, i_);
                int i_2 = devdescID.IndexOf('_', i_ + 1);
                if (i_2 > 0)
                {
                    deviceID = devdescID.Substring(i_ + 1, i_2 - (i_ + 1));
                    dapItemID = devdescID.Substring(i_2 + 1);
                    return true;
                }
            }
            return false;
        }

        // extended Format: GSDML-<VendorId>-<DeviceId>-<GsdId>[<nameLen>]<DAPItemId> (GsdId = GsdmlName without .xml)
        // old Format: GSDML-<VendorId>-<DeviceId>-<GsdId>[[:<revision>]:][[:<moduleSignature>]:]<DAPItemId>
        internal static bool TrySplitExtDevdescID(string devdescID, out ushort vendorID, out ushort deviceID, out string dapID, out string gsdName)
        {
            // Full length must be greater 16 (e.g. GSDML-6175-2727-d:)
            if (devdescID.StartsWith("GSDML-"))
            {
                string SEPARATOR = " - ";
                // item id behind GSDML name
                int itemStartIdx = devdescID.IndexOf(SEPARATOR);
                // Index 16 is where the GsdId starts, after the 16 fixed characters of
                // "GSDML-VVVV-PPPP-".
                int startIdx = 16;
                if (itemStartIdx > startIdx)
                {
                    // new or old id format
                    bool newIdFormat = devdescID.IndexOf(SEPARATOR, itemStartIdx + SEPARATOR.Length) > 0;
                    // dash after Nr.                           
                    int deviceNativeIdIdx = startIdx;
                    // A second " - " after the first one selects the new format. In that format a
                    // decimal length field follows index 16, and the name starts after that
                    // field's dash.
                    if (newIdFormat)
                    {
                        // fixed length until len field
                        deviceNativeIdIdx = devdescID.IndexOf("-", startIdx) + 1;
                    }

                    // header part ends with item separator - (without last dash)
                    string header = devdescID.Substring(0, deviceNativeIdIdx - 1);
                    // The header splits into 3 parts in the old format and 4 in the new one; any
                    // other count returns false.
                    string[] sa = header.Split('-');
                    // GSDML-<VendorId>-<DeviceId>-<GsdId>
                    // GSDML-<VendorId>-<DeviceId>-<GsdId>[<nameLen>]
                    if ((!newIdFormat && sa.Length == 3) ||
                        (newIdFormat && sa.Length == 4))
                    {
                        // The vendor and device ids are parsed as hex with no try, so non-hex text
                        // or a value above 0xFFFF throws instead of returning false.
                        vendorID = UInt16.Parse(sa[1], System.Globalization.NumberStyles.AllowHexSpecifier);
                        deviceID = UInt16.Parse(sa[2], System.Globalization.NumberStyles.AllowHexSpecifier);
                        int rawDevdescLen = itemStartIdx - deviceNativeIdIdx;
                        if (sa.Length == 4)
                        {
                            // New-format example: for "GSDML-0001-0002-7-a - b c - DAP1" the
                            // length field is 7, gsdName is "a - b c" and dapID is "DAP1". In the
                            // old format the length is simply the distance from index 16 to the
                            // first separator.
                            rawDevdescLen = UInt16.Parse(sa[3]);
                        }
                        // includes additional revision and moduleSignature information
                        gsdName = devdescID.Substring(deviceNativeIdIdx, rawDevdescLen);
                        dapID = devdescID.Substring(deviceNativeIdIdx+rawDevdescLen+SEPARATOR.Length);
                        return true;
                    }
                }
            }

            // All out values are reset on failure, so the caller sees 0 and null.
            vendorID = 0;
            deviceID = 0;
            dapID = null;
            gsdName = null;
            return false;
        }

        internal static bool CheckGsdFilename(string gsdmlName)
        {
            // GSDML-<version-format>-<producername>-<filename>-<date>.xml
            if (gsdmlName != null && gsdmlName.StartsWith("GSDML-V") && gsdmlName.EndsWith(".xml") &&
                gsdmlName.Length > 12)
            {
                // Strips the 6-character "GSDML-" prefix and the 4-character ".xml" suffix before
                // splitting on dashes, dropping empty parts.
                string s = gsdmlName.Substring(6, gsdmlName.Length - 6 - 4);
                string[] tokens = s.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                // <version>-<vendor name>-<instance name>-<date>
                UInt16 version_maj;
                UInt16 version_pat;
                
                // The name needs at least four tokens, the first token must parse as a version,
                // and the stripped name must end in a date that TryGetDate accepts.
                if (tokens.Length >= 4 && FormatUtil.TryParseVersion(tokens[0], out version_maj, out version_pat) &&
                    TryGetDate(s , out _))
                {
                    // last token is date
                    return true;
                }
            }
            return false;
        }

        internal static bool TryGetDate(string gsdName, out DateTime parsedDate)
        {
            // Needs at least two dashes. The last two dash-separated parts are tried as
            // "yyyyMMdd-HHmmss", and if that fails the last part alone is tried as "yyyyMMdd".
            // Each candidate must also have exactly that format's length.
            int idxLastDash = gsdName.LastIndexOf('-');
            if (idxLastDash > 1)
            {
                int idxBeforeLastDash = gsdName.LastIndexOf('-', idxLastDash - 1);
                if (idxBeforeLastDash > 0)
                {
                    const string formatDateTime = "yyyyMMdd-HHmmss";
                    const string format = "yyyyMMdd";

                    string sDateTime = gsdName.Substring(idxBeforeLastDash + 1);
                    // check length
                    if (sDateTime.Length == formatDateTime.Length &&
                        DateTime.TryParseExact(sDateTime, formatDateTime, null, DateTimeStyles.None, out parsedDate))
                    {
                        return true;
                    }
                    string sDate = gsdName.Substring(idxLastDash + 1);
                    if (sDate.Length == format.Length &&
                        DateTime.TryParseExact(sDate, format, null, DateTimeStyles.None, out parsedDate))
                    {
                        return true;
                    }
                }
            }
            // On failure parsedDate is DateTime.MinValue, which is tick 0.
            parsedDate = new DateTime(0);
            return false;
        }

        /// <summary>
        /// First collects Module-type descriptions whose upper-cased id starts with the GSDML
        /// prefix, then appends those that start with the short id, so GSD matches come first. For
        /// vendor 42 and product 10 the prefixes are "GSDML-002A-000A-" and "0X002A_0X000A".
        /// </summary>
        internal static List<IDeviceDescription> GetMatchingDevdescs(int iVendorID, int iProductID)
        {
            IDeviceDescription identMatch = null;
            IDeviceCollection all = APEnvironment.DeviceRepository.GetAllDevices();
            List<IDeviceDescription> liRet = new List<IDeviceDescription>();
            string prefixGsd = String.Format("GSDML-{0:X4}-{1:X4}-", iVendorID, iProductID);
            foreach (IDeviceDescription desc in all)
            {
                // GSD = Type IO
                if (desc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(prefixGsd) &&
                    desc.DeviceIdentification.Type == (int)ConnectorClasses.Module)
                {
                    liRet.Add(desc);
                }
            }

            string prefixShortId = CreateShortID(iVendorID, iProductID).ToUpperInvariant();
            // search at last for IO-Devices with type PROFINET (81) and plain devdesc
            foreach (IDeviceDescription d in all)
            {
                if (d.DeviceIdentification.Id.ToUpperInvariant().StartsWith(prefixShortId) && d.DeviceIdentification.Type == (int)ConnectorClasses.Module)
                {
                    identMatch = d;
                    liRet.Add(identMatch);
                }
            }
            return liRet;
        }

        /// <summary>
        /// Get matching GSD by DeviceID and ItemID
        /// </summary>
        /// <param name="vendorID"></param>
        /// <param name="productID"></param>
        /// <param name="dapID"></param>
        /// <returns></returns>
        internal static IDeviceDescription GetMatchingExtDevdesc(int vendorID, int productID, string dapID)
        {
            IDeviceDescription matchingDev = null;

            GsdmlItemID matchingGsd = null;
            // search all DevDescriptions
            var all = APEnvironment.DeviceRepository.GetAllDevices();
            List<IDeviceDescription> devdescs = new List<IDeviceDescription>();
            string prefixGsd = String.Format("GSDML-{0:X4}-{1:X4}-", vendorID, productID);
            foreach (IDeviceDescription desc in all)
            {
                // GSDML-<VendorId>-<DeviceId>-<GsdId>
                if (desc.DeviceIdentification.Type == (int)ConnectorClasses.Module &&
                    desc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(prefixGsd))
                {
                    devdescs.Add(desc);
                }
            }
            // check for same device id
            foreach (IDeviceDescription dd in devdescs)
            {
                // extended Format: GSDML-<VendorId>-<DeviceId>-<GsdId>[<nameLen>]<DAPItemId> (GsdId = GsdmlName without .xml)
                // old Format: GSDML-<VendorId>-<DeviceId>-<GsdId>[[:<revision>]:][[:<moduleSignature>]:]<DAPItemId>
                GsdmlItemID gsdTuple = GSDML_Schema.GsdmlUtil.GetItemID(dd.DeviceIdentification.Id);
                // Among descriptions with the requested DAP item id, the first one found is kept.
                // It is replaced only by a later one whose GSD name carries a strictly newer date,
                // or one with a readable date when the current pick has none. A candidate without
                // a readable date never replaces it. Returns null when nothing matches.
                if (gsdTuple.ItemID == dapID)
                {
                    // search for newest gsd
                    if (matchingGsd == null)
                    {
                        matchingGsd = gsdTuple;
                        matchingDev = dd;
                    }
                    else
                    {
                        // select newest
                        DateTime date;
                        if (DevdescUtil.TryGetDate(gsdTuple.GsdName, out date))
                        {
                            DateTime matchingDate;
                            if (DevdescUtil.TryGetDate(matchingGsd.GsdName, out matchingDate))
                            {
                                if (date > matchingDate)
                                {
                                    matchingGsd = gsdTuple;
                                    matchingDev = dd;
                                }
                            }
                            else
                            {
                                // newer stuff is preferred
                                matchingGsd = gsdTuple;
                                matchingDev = dd;
                            }
                        }
                    }
                }
            }
            return matchingDev;
        }

        /// <summary>
        /// Gives "0x" plus at least four upper-case hex digits for each id, joined by '_': for
        /// example, 0x1234 and 1 give "0x1234_0x0001".
        /// </summary>
        internal static string CreateShortID(int iVendorID, int iProductID)
        {
            string devdescLookup = String.Empty;
            devdescLookup = String.Format("0x{0:X4}_0x{1:X4}", iVendorID, iProductID);
            return devdescLookup;
        }

        /// <summary>
        /// Returns the ModuleIdentNumber of the first Module connector whose host parameter set
        /// contains the module parameter struct; connectors without it are skipped. Returns 0 when
        /// none has the struct, which cannot be told apart from a stored value of 0.
        /// </summary>
        internal static uint GetIdentNr(IDeviceDescription dev)
        {
            // check first for the corresponding DAP devdesc
            foreach (IConnector con in dev.Connectors)
            {
                if (con.ModuleType == (uint)ConnectorClasses.Module)
                {
                    ParameterSetAdapter childParamsAdapter =
                        new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                    StructParameter moduleSettings = childParamsAdapter.ReadStruct(ModuleParameters.Id);
                    if (moduleSettings.Exists)
                    {
                        uint identNr = (uint)moduleSettings.ReadNumber<uint>
                            ("ModuleIdentNumber");
                        return identNr;
                    }
                }
            }
            return 0;
        }
    }
}
