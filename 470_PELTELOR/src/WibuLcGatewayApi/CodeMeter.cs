/*
 * Wraps the CodeMeter runtime API to list license containers, import activation license files,
 * exchange remote context and update data, delete activated licenses and activate by phone. Each
 * runtime operation builds a fresh access descriptor from CreateSecureCmAccess2 and sets control
 * flags on it. It then opens an entry with CmAccess2, makes its calls and releases the entry with
 * CmRelease. Containers are named by "mask-serial" strings, which GetCmContainer produces and
 * StringToSerial parses back. RegisterCmActContainerBuffer finds a newly imported container by
 * listing matching containers before and after the import and taking the first one that is new.
 */
using System;
using CodeMeter;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace WibuLcGatewayApi
{
    public static class CodeMeter
    {
        /// <summary>
        /// Selects what GetCmContainer returns: CmDongle keeps boxes that report no activation
        /// license info, and CmActLicense keeps boxes that do and whose firm code and product id
        /// match the request.
        /// </summary>
        public enum CmContainerType
        {
            CmDongle,
            CmActLicense
        }

        /// <summary>
        /// Get all containers available on the system
        /// </summary>
        public static string[] GetCmDongles()
        {
            // GetCmContainer does not read the firm code or id on the dongle path, so these
            // arguments have no effect.
            return GetCmContainer(CmContainerType.CmDongle, 0, "");
        }

        /// <summary>
        /// Get all containers available on the system
        /// </summary>
        public static string[] GetCmActLicenses(uint FirmCode, string CodeMeterActId)
        {
            return GetCmContainer(CmContainerType.CmActLicense, FirmCode, CodeMeterActId);
        }

        /// <summary>
        /// Imports a Base64 license information file and reports the new container's serial. It
        /// returns true only if the import call succeeded and a container matching FirmCode and
        /// CodeMeterActId appeared that was absent before. On any other outcome NewSerial stays
        /// null and the result is false.
        /// </summary>
        public static bool RegisterCmActContainerBuffer(string LicenseInformationFile, UInt32 FirmCode, string CodeMeterActId, out string NewSerial)
        {
            NewSerial = null;

            Api api = new Api();

            global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_USE_EXTERNAL_COMMAND_LIST;
            // search for all plugged in cmBoxes
            HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

            if (hCMSysEntry != null)
            {
                // Snapshot of matching containers before the import, so the new one can be found
                // by difference afterwards.
                string[] containersBefore = GetCmActLicenses(FirmCode, CodeMeterActId);
                bool success = false;

                // Invalid Base64, or an exception from the license call, leaves success false
                // instead of propagating.
                try
                {
                    byte[] rawdata = Convert.FromBase64String(LicenseInformationFile);
                    success = api.CmActLicenseControl(hCMSysEntry, CmActLicenseControlOption.LicenseInformationFile_PutData, rawdata);
                }
                catch
                {
                }

                // The entry is released before the second listing, which opens entries of its own.
                api.CmRelease(hCMSysEntry);

                // find the new written container for ElreVia
                if (success)
                {
                    string[] containersAfter = GetCmActLicenses(FirmCode, CodeMeterActId);
                    // Example: before ["3-100"] and after ["3-100","3-205"] gives NewSerial
                    // "3-205". If several new containers appear, the first in the listing's sorted
                    // order wins.
                    foreach (string container in containersAfter)
                    {
                        bool found = false;
                        foreach (var containerBefore in containersBefore)
                        {
                            if (containerBefore == container)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found) // container found, that did not exist before, this is the new one!
                        {
                            NewSerial = container;
                            break;
                        }
                    }
                }

                // A successful import whose container cannot be identified is still reported as
                // failure.
                if (NewSerial == null)
                {
                    return false;
                }

                return success;
            }

            return false;
        }

        /// <summary>
        /// Reads the whole file through AuthFileStream, Base64-encodes it and passes it to
        /// RegisterCmActContainerBuffer. Any exception, such as a missing file, returns false.
        /// </summary>
        public static bool RegisterCmActContainerFile(string FileName, UInt32 FirmCode, string CodeMeterActId, out string newSerial)
        {
            newSerial = null;

            try
            {
                using (var fileStream = new PELTELOR.ElreVia.Utilities.AuthFileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    // read contents of the file
                    byte[] fileContents = new byte[fileStream.Length];
                    fileStream.Read(fileContents, 0, (int)fileStream.Length);

                    // encode in Base64 for CodeMeter
                    string ContainerContent = Convert.ToBase64String(fileContents);
                    return RegisterCmActContainerBuffer(ContainerContent, FirmCode, CodeMeterActId, out newSerial);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Opens the box named by Serial and requests a remote context that covers only FirmCode. A
        /// serial without exactly one dash is read as mask 0 and serial 0. If no entry opens, the
        /// context is empty and the result is false.
        /// </summary>
        public static bool GetRemoteContextBuffer(string Serial, UInt32 FirmCode, out string CmRemoteContext)
        {
            Api api = new Api();

            global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
            access2.BoxMask = StringToSerial(Serial).Mask;
            access2.SerialNumber = StringToSerial(Serial).Serial;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;

            // access the selected cmBox
            HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

            if (hCMSysEntry != null)
            {
                UInt32[] features = new UInt32[1];
                features[0] = FirmCode;

                bool success = api.CmGetRemoteContextBuffer(hCMSysEntry, CmGetContextFileOption.None, features, out CmRemoteContext);
                api.CmRelease(hCMSysEntry);
                return success;
            }
            
            CmRemoteContext = "";
            return false;
        }

        /// <summary>
        /// Writes the context from GetRemoteContextBuffer to FileName as ASCII text. Nothing is
        /// written if the context could not be read, and a write failure turns the result to false.
        /// </summary>
        public static bool GetRemoteContextFile(string Serial, UInt32 FirmCode, string FileName)
        {
            string CmRemoteContext = "";
            bool success = GetRemoteContextBuffer(Serial, FirmCode, out CmRemoteContext);

            if (success)
            {
                try
                {
                    // Only this one identifier is rewritten, with its hex letters upper-cased; the
                    // rest of the context is written unchanged.
                    CmRemoteContext = CmRemoteContext.Replace("00020006-0001-1100-8005-0000c06b5161", "00020006-0001-1100-8005-0000C06B5161");
                    PELTELOR.ElreVia.Utilities.AuthFile.WriteAllText(FileName, CmRemoteContext, Encoding.ASCII);
                }
                catch
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Applies a remote update text synchronously through an entry opened without a specific
        /// serial, and returns the update call's own result. newSerial is set to "mask-serial" only
        /// when exactly one affected container is reported; otherwise it stays empty.
        /// </summary>
        public static bool SetRemoteUpdateBuffer(string CmRemoteUpdate, out string newSerial)
        {
            newSerial = "";

            Api api = new Api();

            global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_USE_EXTERNAL_COMMAND_LIST;
            // search for all plugged in cmBoxes
            HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

            if (hCMSysEntry != null)
            {
                CmFas[] cmFas = new CmFas[0];

                bool success = api.CmExecuteRemoteUpdate(hCMSysEntry, CmExecuteRemoteUpdateOption.Synchronous, CmRemoteUpdate, null, out cmFas);

                if (cmFas.Length == 1)
                {
                    newSerial = String.Format("{0}-{1}", cmFas[0].Mask, cmFas[0].Serial);
                }

                api.CmRelease(hCMSysEntry);

                return success;
            }

            return false;
        }

        /// <summary>
        /// Reads the update text through AuthFile and applies it. The new serial is discarded, and
        /// any exception yields false.
        /// </summary>
        public static bool SetRemoteUpdateFile(string FileName)
        {
            bool success = false;

            try
            {
                string newSerial;
                success = SetRemoteUpdateBuffer(PELTELOR.ElreVia.Utilities.AuthFile.ReadAllText(FileName), out newSerial);
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Deletes the activated license in the box named by Serial. It returns false if the box
        /// cannot be opened or the control call throws. An opened entry is released on each of
        /// these paths.
        /// </summary>
        public static bool RemoveCmActContainer(string Serial)
        {
            Api api = new Api();

            global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
            access2.BoxMask = StringToSerial(Serial).Mask;
            access2.SerialNumber = StringToSerial(Serial).Serial;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;

            // access the selected cmBox
            HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

            bool success = false;

            if (hCMSysEntry != null)
            {
                try
                {
                    success = api.CmActLicenseControl(hCMSysEntry, CmActLicenseControlOption.StorageInfo_DeleteActivatedActLicense, 1);
                }
                catch
                {
                }

                api.CmRelease(hCMSysEntry);

                return success;
            }
            
            return false;
        }

        /// <summary>
        /// Works in two passes. One entry enumerates all boxes, then each box is opened by its mask
        /// and serial to read its activation license info. Keys are formatted "mask-serial", so
        /// mask 3 and serial 1234 give "3-1234". The SortedList returns them in its default string
        /// order.
        /// </summary>
        private static string[] GetCmContainer(CmContainerType cmType, uint FirmCode, string CodeMeterActId)
        {
            Api api = new Api();

            global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_USE_EXTERNAL_COMMAND_LIST;
            access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;

            // search for all plugged in cmBoxes
            HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

            CmBoxInfo[] boxes = api.CmGetBoxes(hCMSysEntry, CmGetBoxesOption.AllBoxes);
            api.CmRelease(hCMSysEntry);

            SortedList<string, string> components = new SortedList<string, string>();

            for (int i = 0; i < boxes.Length; i++)
            {
                access2.SerialNumber = boxes[i].SerialNumber;
                access2.BoxMask = boxes[i].BoxMask;
                // Ctrl is assigned, not OR-ed, so each per-box access carries only the user agent
                // flag and drops the flags set earlier on the shared descriptor.
                access2.Ctrl = CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;

                HCMSysEntry cmEntry = api.CmAccess2(CmAccessOption.None, access2);
                // A null result marks a box without activation license info; this is how dongles
                // are told apart here.
                CmActLicenseInfo cmActLicenseInfo = (CmActLicenseInfo)api.CmGetInfo(cmEntry, CmGetInfoOption.CmActLicense);
                api.CmRelease(cmEntry);

                if (cmActLicenseInfo != null)
                {
                    if (cmType == CmContainerType.CmActLicense)
                    {
                        // The compared id is the major id alone, or "major-minor" when minor is
                        // non-zero. Major "M" with minor 0 gives "M"; with minor 2 it gives "M-2".
                        string remoteProductId = cmActLicenseInfo.ProductIdMajor;

                        if (cmActLicenseInfo.ProductIdMinor != 0)
                        {
                            remoteProductId = String.Format("{0}-{1}", cmActLicenseInfo.ProductIdMajor, cmActLicenseInfo.ProductIdMinor);
                        }
                        if (remoteProductId == CodeMeterActId && cmActLicenseInfo.FirmCode == FirmCode)
                        {
                            components.Add(String.Format("{0}-{1}", boxes[i].BoxMask, boxes[i].SerialNumber), "");
                        }
                    }
                }
                else if (cmType == CmContainerType.CmDongle)
                {
                    components.Add(String.Format("{0}-{1}", boxes[i].BoxMask, boxes[i].SerialNumber), "");
                }
            }

            // Copies the sorted keys out; the values are never used.
            string[] retVal = new string[components.Count];
            for (int i = 0; i < components.Count; i++)
            {
                retVal[i] = components.Keys[i];
            }

            return retVal;
        }

        /// <summary>
        /// Numeric form of a "mask-serial" string, matching the access descriptor's BoxMask and
        /// SerialNumber.
        /// </summary>
        private struct CmSerial
        {
            public UInt16 Mask;
            public UInt32 Serial;
        }

        /// <summary>
        /// Splits on '-' and parses both parts, so "3-1234" gives mask 3 and serial 1234. Input
        /// that does not split into exactly two parts yields 0 and 0. Non-numeric or out-of-range
        /// parts throw from Parse.
        /// </summary>
        private static CmSerial StringToSerial(string serial)
        {
            CmSerial cmSerial;

            string[] MaskSerial = serial.Split('-');
            if (MaskSerial.Length == 2)
            {
                cmSerial.Mask = UInt16.Parse(MaskSerial[0]);
                cmSerial.Serial = UInt32.Parse(MaskSerial[1]);
                return cmSerial;
            }

            cmSerial.Mask = 0;
            cmSerial.Serial = 0;
            return cmSerial;
        }

        /// <summary>
        /// Phone activation: GetInstallationId fetches the id for the box, and ActivateLicense
        /// applies the code returned for it.
        /// </summary>
        public static class Phone
        {
            /// <summary>
            /// Returns the installation id of the box named by Serial. It returns an empty string
            /// if the box cannot be opened, or if the control call returns false or throws.
            /// </summary>
            public static string GetInstallationId(string Serial)
            {
                Api api = new Api();

                global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
                access2.BoxMask = StringToSerial(Serial).Mask;
                access2.SerialNumber = StringToSerial(Serial).Serial;
                access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
                access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;

                // access the selected cmBox
                HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

                if (hCMSysEntry != null)
                {
                    try
                    {
                        CmActActivation CmActActivationIn = new CmActActivation();
                        if (api.CmActLicenseControl(hCMSysEntry, CmActLicenseControlOption.Activation_GetInstallationId, CmActActivationIn, out CmActActivationIn))
                        {
                            api.CmRelease(hCMSysEntry);
                            return CmActActivationIn.InstallationId;
                        }
                    }
                    catch
                    {
                    }

                    api.CmRelease(hCMSysEntry);
                }

                return "";
            }

            /// <summary>
            /// Sends ActivationCode as ASCII bytes to the box named by Serial and returns the
            /// call's result. It returns false when the box cannot be opened or the call throws.
            /// </summary>
            public static bool ActivateLicense(string Serial, string ActivationCode)
            {
                Api api = new Api();

                global::CodeMeter.CmAccess2 access2 = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
                bool result = false;

                access2.BoxMask = StringToSerial(Serial).Mask;
                access2.SerialNumber = StringToSerial(Serial).Serial;
                access2.Ctrl |= CmAccess.Option.CMAC_CTRL_SKIP_USER_AGENT_HEADER_FIELD;
                access2.Ctrl |= CmAccess.Option.CMAC_CTRL_IGNORE_NETWORK_MISMATCH;

                // access the selected cmBox
                HCMSysEntry hCMSysEntry = api.CmAccess2(CmAccessOption.None, access2);

                if (hCMSysEntry != null)
                {
                    try
                    {
                        Byte[] arr = System.Text.Encoding.ASCII.GetBytes(ActivationCode);

                        result = api.CmActLicenseControl(hCMSysEntry, CmActLicenseControlOption.Activation_ActivateLicenseWithActivationCode, arr);

                        api.CmRelease(hCMSysEntry);

                        return result;
                    }
                    catch
                    {
                    }

                    api.CmRelease(hCMSysEntry);
                }

                return false;
            }
        }
    }
}
