/*
 * Opens a subsystem-level handle on the local licensing runtime, or on a server at a given IPv4
 * address, and uses it to list the attached containers and the licenses in them. The constructor
 * that succeeds fixes the handle. In the remote case it also fixes the address that
 * GetConnectedDongles later passes on when building dongle objects. Dispose releases the handle
 * once, and failures surface as CodeMeterException built from the class's own static Api.
 * GetIpAddressesOfRemoteServers is static and needs no handle.
 */
using CodeMeter;
using System;
using System.Collections.Generic;
using System.Net;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class CodeMeterSubSystem : IDisposable
    {
        HCMSysEntry _handle = null;
        private bool _disposedValue = false;
        private bool _isRemote = false;
        private IPAddress _ipAddress = null;
        public CodeMeterSubSystem()
            : this(false)
        {
        }

        public CodeMeterSubSystem(bool bForce)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
            // Subsystem replaces the control flags here; with bForce, a failed open is retried
            // once with Force added before throwing.
            cmAccess.Ctrl = CmAccess.Option.Subsystem;
            _handle = s_api.CmAccess(CmAccessOption.Local, cmAccess);
            if (_handle == null && bForce == true)
            {
                //Force inspection of local licensing subsystem
                cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.Force;
                _handle = s_api.CmAccess(CmAccessOption.Local, cmAccess);
            }
            if (_handle == null)
            {
                throw new CodeMeterException(s_api);
            }
        }

        public CodeMeterSubSystem(IPAddress ipAddress, bool bForce)
        {
            CmAccess cmAccess = CodeMeterHelper.CreateSecureCmAccess();
            // Unlike the local constructor, Subsystem is ORed onto the existing flags, and the
            // request goes over Lan to ipAddress.
            cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.Subsystem;
            cmAccess.IPv4Address = ipAddress;
            _handle = s_api.CmAccess(CmAccessOption.Lan, cmAccess);
            if (_handle == null && bForce == true)
            {
                //Force inspection of the licensing subsystem
                cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.Force;
                _handle = s_api.CmAccess(CmAccessOption.Lan, cmAccess);
            }
            if (_handle == null)
            {
                throw new CodeMeterException(s_api);
            }
            // Set only after a handle was obtained, so a failed remote open throws without marking
            // the object remote.
            _isRemote = true;
            _ipAddress = ipAddress;
        }
        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // free other state (managed objects).
                    ReleaseCM();
                }
            }
            _disposedValue = true;
        }

        private void ReleaseCM()
        {
            if (_handle != null)
            {
                s_api.CmRelease(_handle);
                _handle = null;
            }
        }

        ~CodeMeterSubSystem()
        {
            Dispose(false);
        }

        #endregion

        #region Public Interface
        public CodeMeterDongleInfo[] GetConnectedDongles()
        {
            CmBoxInfo[] boxInfos = s_api.CmGetBoxes(_handle, CmGetBoxesOption.AllPorts);
            // An empty list is an error unless the last error is BoxNotFound; in that case an
            // empty array is returned.
            if (boxInfos.Length == 0)
            {
                if (s_api.CmGetLastErrorCode2() != CmErrorCode.BoxNotFound)
                {
                    throw new CodeMeterException(s_api);
                }
            }

            List<CodeMeterDongleInfo> infos = new List<CodeMeterDongleInfo>();
            foreach (CmBoxInfo boxInfo in boxInfos)
            {
                // Local and remote containers are opened differently; each dongle is disposed
                // right after its Info is copied.
                if (_isRemote == false)
                {
                    using (CodeMeterDongle dongle = CodeMeterDongle.CreateByBoxInfo(boxInfo, true))
                    {
                        infos.Add(dongle.Info);
                    }
                }
                else
                {
                    using (CodeMeterDongle dongle = CodeMeterDongle.CreateByBoxInfoRemote(_handle, boxInfo, _ipAddress, true))
                    {
                        infos.Add(dongle.Info);
                    }
                }
            }
            return infos.ToArray();
        }


        public CodeMeterLicenseInfo[] GetLicenses(uint[] firmCodes)
        {
            List<CodeMeterLicenseInfo> licenseList = new List<CodeMeterLicenseInfo>();
            CmBoxInfo[] boxList = s_api.CmGetBoxes(_handle, CmGetBoxesOption.AllPorts);
            foreach (CmBoxInfo boxInfo in boxList)
            {
                CmBoxEntry2[] entryList = s_api.CmGetBoxContents2(_handle, CmGetBoxContentsOption.AllEntries, 0, boxInfo);

                // Containers whose contents come back null are skipped rather than failing the
                // whole listing.
                if (entryList == null)
                    continue;

                foreach (CmBoxEntry2 entry in entryList)
                {
                    // Entries with product code 0 are skipped, and a null or empty firmCodes
                    // accepts every firm code.
                    if (entry.ProductCode == 0)
                        continue; // skip FirmItem

                    if (firmCodes == null || firmCodes.Length == 0 || Array.IndexOf(firmCodes, entry.FirmCode) >= 0)
                    {
                        bool bInstalled = true;
                        CmAccess myCmAccess = CodeMeterHelper.CreateSecureCmAccess();
                        myCmAccess.Ctrl = CmAccess.Option.StationShare;
                        myCmAccess.FirmCode = entry.FirmCode;
                        myCmAccess.ProductCode = entry.ProductCode;

                        // If a plain StationShare open fails, the license is marked not installed
                        // and the open is retried with Force so its data can still be read; if
                        // both opens fail, the entry is left out.
                        HCMSysEntry cmHandle = s_api.CmAccess(CmAccessOption.Lan, myCmAccess);
                        if (cmHandle == null)
                        {
                            bInstalled = false;
                            myCmAccess.Ctrl = CmAccess.Option.StationShare
                                | CmAccess.Option.Force;
                            cmHandle = s_api.CmAccess(CmAccessOption.Lan, myCmAccess);
                        }
                        if (cmHandle != null)
                        {
                            CmEntryData[] infoList = (CmEntryData[])s_api.CmGetInfo(cmHandle, CmGetInfoOption.EntryData);
                            if (infoList != null)
                            {
                                // The container label joins BoxMask and SerialNumber with a dash,
                                // e.g. mask 3 and serial 1234567 give 3-1234567.
                                CodeMeterLicenseInfo licenseInfo = new CodeMeterLicenseInfo(
                                    entry, 
                                    infoList, 
                                    bInstalled,
                                    string.Format("{0}-{1}", boxInfo.BoxMask, boxInfo.SerialNumber)
                                    );
                                licenseList.Add(licenseInfo);
                            }
                            // Released whether or not entry data came back, so no per-entry handle
                            // outlives the loop.
                            s_api.CmRelease(cmHandle);
                        }
                    }
                }
            }
            return licenseList.ToArray();
        }

        public static string[] GetIpAddressesOfRemoteServers()
        {
            // Lists only remote servers, with the zero-configuration option set.
            return s_api.CmGetServers(CmGetServersOption.OnlyRemote | CmGetServersOption.UseZeroConf_4_6_2);
        }
        #endregion
        /// <summary>
        /// Each class keeps its own static Api, so exceptions here read this Api's last error.
        /// </summary>
        static Api s_api = new Api();
    }
}
