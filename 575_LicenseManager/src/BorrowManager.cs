/*
 * Lists the CodeMeter servers, containers and licenses reachable from this machine, and borrows
 * and returns licenses between a borrow-server license and a client container. Listing starts with
 * ListAllServers, which probes localhost and, if asked, every server the runtime reports. For each
 * server it opens a subsystem handle, walks its boxes and reads each license's transfer data into
 * CmLicense objects. BorrowLicense and ReturnLicense each run a fixed handshake: the sending side
 * creates a context, the server license turns it into an update, the client container imports the
 * update, the client firm item issues a receipt, the server confirms that receipt, and invalid
 * entries in the client container are cleaned up. The steps open and release their own handles,
 * and API failures surface as exceptions carrying the last error code.
 */
using CodeMeter;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls;

namespace LicenseManager
{
    internal class BorrowManager
    {
        /// <summary>
        /// The one Api instance shared by every method. Nothing else is kept between calls, so each
        /// public method rebuilds its view of servers and containers from the runtime.
        /// </summary>
        private Api _cmApi = new Api();

        /// <summary>
        /// Returns one CmServer for each address whose subsystem could be opened, each holding the
        /// runtime version read from it. Addresses are tried in order, localhost first, then any
        /// names returned by CmGetServers with the Everything option.
        /// </summary>
        private IList<CmServer> ListAllServers(bool includeRemoteServers)
        {
            var ipAddresses = new List<string>();
            var cmServers = new List<CmServer>();

            // The exact string "localhost" is the marker that the access helpers use to choose
            // CmAccessOption.None instead of ServerByName, and that CmServer uses to set IsRemote
            // to false.
            ipAddresses.Add("localhost");

            if (includeRemoteServers)
            {
                var servers = _cmApi.CmGetServers(CmGetServersOption.Everything);
                foreach (var server in servers)
                {
                    ipAddresses.Add(server);
                }
            }

            foreach (var ipAddress in ipAddresses)
            {
                // A subsystem handle is opened only to read the runtime version, then released at
                // once; if the access fails, that server is left out of the listing.
                HCMSysEntry hcmseSys;
                try
                {
                    hcmseSys = GetHandleSubsystem(new CmServer(ipAddress));
                }
                catch (Exception)
                {
                    continue;
                }
                var version = _cmApi.CmGetVersion(hcmseSys);
                _cmApi.CmRelease(hcmseSys);
                cmServers.Add(new CmServer(ipAddress, version));
            }

            return cmServers;
        }

        /// <summary>
        /// Opens a ListContainer access to one server's whole subsystem. Localhost uses the default
        /// option; any other name is addressed with ServerByName and Servername. A null handle
        /// becomes an exception, which ListAllServers and ListCmContainersSingleServer catch to
        /// skip the server. The caller must release the handle it gets back.
        /// </summary>
        private HCMSysEntry GetHandleSubsystem(CmServer server)
        {
            var cmAccess2 = CodeMeterHelper.CreateSecureCmAccess2();
            cmAccess2.Ctrl = CmAccess.Option.ListContainer;
            var option = CmAccessOption.None;

            if (server.IpAddress != "localhost")
            {
                option = CmAccessOption.ServerByName;
                cmAccess2.Servername = server.IpAddress;
            }

            var hcmseSys = _cmApi.CmAccess2(option, cmAccess2);
            if (hcmseSys == null) 
            {
                throw new Exception("Subsystem Access Failed.");
            }

            return hcmseSys;
        }

        /// <summary>
        /// Concatenates the per-server results in server order. A null cmContainer lists every
        /// container; otherwise only the box with the same mask and serial is read. Errors inside
        /// ListLicensesSingleServer are swallowed, so a server that fails adds nothing, or only
        /// what was read before the failure.
        /// </summary>
        public IList<CmLicense> ListAllLicenses(bool includeRemoteServers, bool includeUserInformation, CmContainer cmContainer)
        {
            var servers = ListAllServers(includeRemoteServers);

            IList<CmLicense> licenses = new List<CmLicense>();

            foreach (var server in servers)
            {
                licenses.AddRange(ListLicensesSingleServer(server, includeUserInformation, cmContainer));
            }

            return licenses;
        } 

        /// <summary>
        /// Any exception inside the try, including failure to open the subsystem, returns whatever
        /// licenses had been collected up to that point, so the result can be partial or empty.
        /// </summary>
        public IList<CmLicense> ListLicensesSingleServer(CmServer server, bool includeUserInformation, CmContainer cmContainer)
        {
            var cmLicenses = new List<CmLicense>();

            try
            {
                var hcmseSystem = GetHandleSubsystem(server);
                
                var boxInfos = _cmApi.CmGetBoxes(hcmseSystem, 0);

                foreach (var boxInfo in boxInfos)
                {
                    // Both mask and serial must match. For example, a filter of mask 3 and serial
                    // 1234 skips the boxes 3-1235 and 4-1234.
                    if (cmContainer != null && (cmContainer.Mask != boxInfo.BoxMask || cmContainer.Serial != boxInfo.SerialNumber))
                    {
                        continue;
                    }

                    ListLicensesSingleContainer(server, hcmseSystem, cmLicenses, boxInfo);
                }

                // Usage data is added only after every container has been read, because
                // GetCurrentUsageInformation matches against the finished list.
                if (includeUserInformation)
                {
                    GetCurrentUsageInformation(cmLicenses, hcmseSystem);
                }

                _cmApi.CmRelease(hcmseSystem);
            }
            catch (Exception)
            {

            }

            // The result is an array, so the IList handed back is fixed-size.
            return cmLicenses.ToArray();
        }

        /// <summary>
        /// Adds one CmLicense to cmLicenses for each usable box entry of CodeMeterHelper.FirmCode
        /// in this box. Each entry is opened through its own license handle, addressed by server,
        /// box mask, serial, firm code, product code and product item reference. The information
        /// needed is read from that handle, and the handle is released before the CmLicense is
        /// built.
        /// </summary>
        private void ListLicensesSingleContainer(CmServer server, HCMSysEntry hcmseSystem, List<CmLicense> cmLicenses, CmBoxInfo boxInfo)
        {
            var boxEntries = new CmBoxEntry2[0];
            boxEntries = _cmApi.CmGetBoxContents2(hcmseSystem, CmGetBoxContentsOption.SubOption | CmGetBoxContentsOption.TransferId, CodeMeterHelper.FirmCode, boxInfo);

            foreach (var entry in boxEntries)
            {
                // Entries with a zero firm code or product code, or with transfer status CCP_ERR,
                // are skipped before any handle is opened.
                if (entry.FirmCode == 0 || entry.ProductCode == 0 || entry.TransferStatus == CmBoxEntry2.Status.CCP_ERR)
                {
                    continue;
                }

                var cmAccess = CodeMeterHelper.CreateSecureCmAccess2();
                cmAccess.Servername = server.IpAddress;
                cmAccess.BoxMask = boxInfo.BoxMask;
                cmAccess.SerialNumber = boxInfo.SerialNumber;
                cmAccess.FirmCode = entry.FirmCode;
                cmAccess.ProductCode = entry.ProductCode;
                cmAccess.ProductItemReference = entry.ProductItemRef;
                cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.NoUserLimit;
                cmAccess.Ctrl = cmAccess.Ctrl | CmAccess.Option.IgnoreWaibelSignId;

                var option = CmAccessOption.None;
                if (server.IpAddress != "localhost")
                {
                    option = CmAccessOption.ServerByName;
                    cmAccess.Servername = server.IpAddress;
                }

                // If access fails, the entry is skipped with no error. There is no handle yet, so
                // nothing has to be released.
                var hcmseLicense = _cmApi.CmAccess2(option, cmAccess);
                if (hcmseLicense == null)
                {
                    continue;
                }

                // Three info blocks are read while the handle is open: the transfer properties
                // decide the borrow type, the box entry context supplies the license data, and the
                // GE entry context holds the custom text scanned below.
                object objLtTransfer = _cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.TransferProperties);
                CmLtTransferOptions cmLtTransferOptions = (CmLtTransferOptions)objLtTransfer;

                object ob = _cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.BoxEntryContext);
                CmBoxEntry2 boxEntry = (CmBoxEntry2)ob;

                object objGeEntry = _cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.GeEntryContext);
                CmEntryData[] cmEntryDatas = (CmEntryData[])objGeEntry;

                // Entries whose ProductItemRef differs from their ModuleRef are left out. Their
                // handle is released before moving on.
                if (boxEntry.ProductItemRef != boxEntry.ModuleRef)
                {
                    _cmApi.CmRelease(hcmseLicense);
                    continue;
                }

                // A license with transfer type LT_BORROW and TransferDepth above 0 becomes
                // BorrowServer, and useCounter takes its MaxBorrowPeriod. Any entry with a nonzero
                // borrow expiration time then becomes BorrowClient, and this second check wins
                // when both hold. For example, depth 1 with expiration 0 gives BorrowServer, while
                // a nonzero expiration gives BorrowClient. Anything else stays StandardLicense
                // with useCounter 0.
                var cmLicenseBorrowType = CmLicenseBorrowType.StandardLicense;
                uint useCounter = 0;

                if (cmLtTransferOptions != null && 
                    cmLtTransferOptions.TransferType == CmLtTransferOptions.eTransferType.LT_BORROW && 
                    cmLtTransferOptions.TransferDepth > 0)
                {
                    cmLicenseBorrowType = CmLicenseBorrowType.BorrowServer;
                    useCounter = cmLtTransferOptions.MaxBorrowPeriod;
                }

                if (entry.TransferBorrowExpirationTime.SecondsSince01_01_2000 != 0)
                {
                    cmLicenseBorrowType = CmLicenseBorrowType.BorrowClient;
                }

                // The borrowed count is read only for BorrowServer licenses. It must be read
                // before the handle is released on the next step.
                uint noBorrowedLicenses = 0;
                if (cmLicenseBorrowType == CmLicenseBorrowType.BorrowServer)
                {
                    noBorrowedLicenses = GetAmountOfBorrowedLicenses(hcmseLicense);
                }

                _cmApi.CmRelease(hcmseLicense);

                // Every GE entry is scanned, and the last one whose option converts to 1024 wins.
                // Its Data is decoded as UTF-16 and cut to DataLen characters; for example, a
                // DataLen of 5 keeps the first five characters. If no entry matches, the text
                // stays empty.
                var customString = "";
                foreach (var data in cmEntryDatas)
                {
                    if ((int)CmConvert.ToGlobalEntryOption(data.Ctrl) == 1024)
                    {
                        var IECString = Encoding.Unicode.GetString(data.Data);
                        customString = IECString.Substring(0, (int)data.DataLen);
                    }
                }

                // Built from the box's major and minor numbers; for example, 3 and 5 give Version
                // 3.5.
                var containerVersion = new Version((int)boxInfo.MajorVersion, (int)boxInfo.MinorVersion);
                // GetContainerName opens another box access each time, so the name is fetched
                // again for every license in the same container.
                var cmLicense = new CmLicense(new CmContainer(GetContainerName(boxInfo), boxInfo.BoxMask, boxInfo.SerialNumber, server, containerVersion), boxEntry.FirmCode, boxEntry.ProductCode, boxEntry.ProductItemRef, boxEntry.LicenseQuantity, cmLicenseBorrowType, useCounter, customString, noBorrowedLicenses);
                cmLicense.SetBorrowExpirationTime(boxEntry.TransferBorrowExpirationTime);
                cmLicense.SetExpirationTime(boxEntry.ExpirationTime);
                cmLicenses.Add(cmLicense);
            }
        }

        /// <summary>
        /// Reads the FirmItemText of the first entry in the box contents, using an autodetect
        /// ListContainer access with firm code 0. Returns an empty string when boxInfo is null,
        /// access fails or the box has no contents. A failed access does not throw here.
        /// </summary>
        private string GetContainerName(CmBoxInfo boxInfo)
        {
            var containerName = string.Empty;

            if (boxInfo != null)
            {
                var cmAccess = CodeMeterHelper.CreateSecureCmAccess();
                cmAccess.Ctrl = CmAccess.Option.LicenseAutodetect | CmAccess.Option.ListContainer;
                cmAccess.FirmCode = 0;
                cmAccess.BoxInfo = boxInfo;

                var hcmseBox = _cmApi.CmAccess(CmAccessOption.None, cmAccess);
                if (hcmseBox != null)
                {
                    var techInfos = _cmApi.CmGetBoxContents(hcmseBox, CmGetBoxContentsOption.SubOption, 0, boxInfo);
                    _cmApi.CmRelease(hcmseBox);
                    if (techInfos.Length > 0)
                    {
                        containerName = techInfos[0].FirmItemText;
                    }
                }
            }
            return containerName;
        }

        /// <summary>
        /// Counts the transfer-history entries whose status is Borrowed and ignores every other
        /// status. For example, a history of three entries with two marked Borrowed gives 2.
        /// </summary>
        private uint GetAmountOfBorrowedLicenses(HCMSysEntry hcmseLicense)
        {
            CmLtHistory[] cmLtHistories = (CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.LtHistory);

            var amountBorrowedLicenses = 0U;
            foreach (var history in cmLtHistories)
            {
                if (history.Status == CmLtHistory.HistoryStatus.Borrowed)
                {
                    amountBorrowedLicenses += 1;
                }
            }

            return amountBorrowedLicenses;
        }

        /// <summary>
        /// For each license, finds the network cluster entries that match on product item
        /// reference, serial, mask and firm code. It collects the users matching the same four keys
        /// as "username(address)" strings and passes the cluster's totals, with duplicate strings
        /// removed, to SetLicenseStatus. ProductCode plays no part in the match.
        /// </summary>
        private void GetCurrentUsageInformation(List<CmLicense> licenses, HCMSysEntry hcmseSystem)
        {
            object objClusterList = _cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.NetClusterList);
            object objUserListExt = _cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.NetUserListExt);

            CmNetInfoCluster[] clustersArr = (CmNetInfoCluster[])objClusterList;
            CmNetInfoUserExt[] usersArr = (CmNetInfoUserExt[])objUserListExt;

            foreach (var license in licenses)
            {
                foreach (var cluster in clustersArr)
                {
                    if (license.ProductItemReference == cluster.ProductItemRef && license.Serial == cluster.Serial && license.Mask == cluster.Mask && license.FirmCode == cluster.FirmCode)
                    {
                        var listOfIps = new List<string>();

                        foreach (var user in usersArr)
                        {
                            if (license.ProductItemReference == user.ProductItemRef && license.Serial == user.Serial && license.Mask == user.Mask && license.FirmCode == user.FirmCode)
                            {
                                listOfIps.Add(string.Format("{0}({1})", user.Credential.Username, user.ClientAddress));
                            }
                        }

                        var totalLicenses = cluster.TotalLicenses;
                        var usedLicenses = cluster.UsedLicenses;
                        var freeLicenses = cluster.FreeLicenses;

                        license.SetLicenseStatus(totalLicenses, freeLicenses, listOfIps.Distinct().ToArray(),  usedLicenses);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a borrowed client license to the server license it came from. The server license
        /// is found and the return context is built while the client handle is still open. The
        /// server then makes an update, the client container imports it, the firm item issues a
        /// receipt, the server confirms it, and invalid entries are cleaned up. The order matters:
        /// the receipt exists only after the import, and confirmation needs the receipt. Any
        /// failing step throws, and the steps after it do not run.
        /// </summary>
        public void ReturnLicense(CmLicense clientLicense)
        {
            HCMSysEntry hcmseClientLicense = GetHandleLicense(clientLicense);
            CmLicense serverLicense = GetServerLicenseForClientLicense(hcmseClientLicense);
            byte[] returnRequest = CreateReturnRequest(hcmseClientLicense);
            _cmApi.CmRelease(hcmseClientLicense);

            HCMSysEntry hcmseServerLicense = GetHandleLicense(serverLicense);
            byte[] update = DoReturn(hcmseServerLicense, returnRequest);
            _cmApi.CmRelease(hcmseServerLicense);

            HCMSysEntry hcmseContainer = GetHandleContainer(clientLicense.CmContainer);
            ImportUpdate(hcmseContainer, update);
            _cmApi.CmRelease(hcmseContainer);

            var hcmseFirmItem = GetHandleFirmItem(clientLicense.CmContainer);
            byte[] receipt = CreateReceipt(hcmseFirmItem);
            _cmApi.CmRelease(hcmseFirmItem);

            // A new handle is opened because the one used for DoReturn was released before the
            // import.
            hcmseServerLicense = GetHandleLicense(serverLicense);
            DoConfirmTransfer(hcmseServerLicense, receipt);
            _cmApi.CmRelease(hcmseServerLicense);

            DoDeleteExpiredAndReturnedLicenses(clientLicense.CmContainer);
        }

        /// <summary>
        /// Reads the container's box contents through its firm-item handle, passing the literal
        /// 6000437 as firm code rather than CodeMeterHelper.FirmCode. The loop walks the array from
        /// its last index down to 0. For each entry with status CTR_YET_NOT_PROCESSED or OK, it
        /// opens that license and runs CmLtCleanup with AllInvalid. The first cleanup that fails
        /// throws the last error code, and the lower-index entries are not processed.
        /// </summary>
        private void DoDeleteExpiredAndReturnedLicenses(CmContainer cmContainer)
        {
            HCMSysEntry h = this.GetHandleFirmItem(cmContainer);
            CmBoxInfo cmBoxInfo = (CmBoxInfo)_cmApi.CmGetInfo(h, CmGetInfoOption.BoxVersion);
            CmSystem cmSystem = (CmSystem)_cmApi.CmGetInfo(h, CmGetInfoOption.SystemParams);
            CmBoxEntry2[] array = new CmBoxEntry2[0];
            array = _cmApi.CmGetBoxContents2(h, CmGetBoxContentsOption.SubOption | CmGetBoxContentsOption.TransferId, 6000437U, cmBoxInfo);
            _cmApi.CmRelease(h);
            for (int i = array.Count<CmBoxEntry2>() - 1; i >= 0; i--)
            {
                CmBoxEntry2 cmBoxEntry = array[i];
                if (cmBoxEntry.TransferStatus == CmBoxEntry2.Status.CTR_YET_NOT_PROCESSED || cmBoxEntry.TransferStatus == CmBoxEntry2.Status.OK)
                {
                    // This CmLicense only has to supply what GetHandleLicense reads: container,
                    // firm code, product code and product item reference. Its other arguments are
                    // zero or empty.
                    CmLicense cmLicense = new CmLicense(cmContainer, 6000437U, cmBoxEntry.ProductCode, cmBoxEntry.ProductItemRef, 0U, CmLicenseBorrowType.BorrowClient, 0U, "", 0U);
                    HCMSysEntry hcmseLicense = this.GetHandleLicense(cmLicense);
                    if (!_cmApi.CmLtCleanup(hcmseLicense, CmLtCleanupOption.AllInvalid))
                    {
                        ErrorCodes2 lastErrorCode = _cmApi.CmGetLastErrorCode2();
                        _cmApi.CmRelease(hcmseLicense);
                        throw new Exception(lastErrorCode.ToString());
                    }
                    _cmApi.CmRelease(hcmseLicense);
                }
            }
        }

        /// <summary>
        /// Hands the client's receipt to the server license to finish the transfer. On failure the
        /// given handle is released here, and an exception with the last error code is thrown.
        /// </summary>
        private void DoConfirmTransfer(HCMSysEntry hcmseServerLicense, byte[] receipt)
        {
            CmLtRequest request = new CmLtRequest();
            request.FirmCode = CodeMeterHelper.FirmCode;
            CmLtTransfer transfer = new CmLtTransfer();
            CmLtFlags flags = CmLtFlags.ReserveLicense | CmLtFlags.NoLicenseEncryption;
            if (!_cmApi.CmLtConfirmTransfer(hcmseServerLicense, flags, receipt))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseServerLicense);
                throw new Exception(errorCode.ToString());
            }
        }

        /// <summary>
        /// Asks the client firm item for a receipt of the imported update. On failure the handle is
        /// released and the last error code is thrown.
        /// </summary>
        private byte[] CreateReceipt(HCMSysEntry hcmseClient)
        {
            CmLtRequest request = new CmLtRequest();
            request.FirmCode = CodeMeterHelper.FirmCode;
            byte[] receipt;

            if (!_cmApi.CmLtCreateReceipt(hcmseClient, CmLtFlags.ReserveLicense | CmLtFlags.NoLicenseEncryption, request, out receipt))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseClient);
                throw new Exception(errorCode.ToString());
            }

            return receipt;
        }

        /// <summary>
        /// Opens the firm item (product code 0) of CodeMeterHelper.FirmCode in the given container.
        /// With no Server it uses ServerByBoxmask, localhost uses the default, and any other name
        /// uses ServerByName. When access fails it throws the formatted FirmCodeInContainerNotFound
        /// message. ListCmContainersSingleServer relies on that exception to test whether the firm
        /// item exists.
        /// </summary>
        private HCMSysEntry GetHandleFirmItem(CmContainer cmContainer)
        {
            var cmAccess2 = CodeMeterHelper.CreateSecureCmAccess2();
            cmAccess2.BoxMask = cmContainer.Mask;
            cmAccess2.SerialNumber = cmContainer.Serial;
            cmAccess2.FirmCode = CodeMeterHelper.FirmCode;
            cmAccess2.ProductCode = 0;
            cmAccess2.Ctrl |= CmAccess.Option.IgnoreWaibelSignId;
            cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit;

            var option = CmAccessOption.None;
            if (cmContainer.Server == null)
            {
                option = CmAccessOption.ServerByBoxmask;
            }
            else
            {
                if (cmContainer.Server.IpAddress != "localhost")
                {
                    option = CmAccessOption.ServerByName;
                    cmAccess2.Servername = cmContainer.Server.IpAddress;
                }
            }

            var hcmseFirmItem = _cmApi.CmAccess2(option, cmAccess2);
            if (hcmseFirmItem == null)
            {
                throw new Exception(string.Format(Strings.FirmCodeInContainerNotFound, cmContainer.ToString(), cmAccess2.FirmCode));
            }

            return hcmseFirmItem;
        }
        /// <summary>
        /// Imports a server-side update into the client container. On failure the handle is
        /// released and an exception with the last error code is thrown.
        /// </summary>
        private void ImportUpdate(HCMSysEntry hcmseClient, byte[] update)
        {
            CmLtRequest request = new CmLtRequest();
            CmLtFlags flags = CmLtFlags.ReserveLicense | CmLtFlags.NoLicenseEncryption;

            if (!_cmApi.CmLtImportUpdate(hcmseClient, flags, update))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseClient);
                throw new Exception(errorCode.ToString());
            }
        }


        /// <summary>
        /// Chooses the server the same way as GetHandleFirmItem. The firm code is set only for a
        /// named remote server, so local and box-mask access find the container by mask and serial
        /// alone.
        /// </summary>
        private HCMSysEntry GetHandleContainer(CmContainer cmContainer)
        {
            var cmAccess2 = CodeMeterHelper.CreateSecureCmAccess2();
            cmAccess2.BoxMask = cmContainer.Mask;
            cmAccess2.SerialNumber = cmContainer.Serial;
            cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit;
            cmAccess2.Ctrl |= CmAccess.Option.IgnoreWaibelSignId;

            var option = CmAccessOption.None;
            if (cmContainer.Server == null)
            {
                option = CmAccessOption.ServerByBoxmask;
            }
            else
            {
                if (cmContainer.Server.IpAddress != "localhost")
                {
                    option = CmAccessOption.ServerByName;
                    cmAccess2.Servername = cmContainer.Server.IpAddress;
                    cmAccess2.FirmCode = CodeMeterHelper.FirmCode;
                }
            }

            var hcmseFirmItem = _cmApi.CmAccess2(option, cmAccess2);
            if (hcmseFirmItem == null)
            {
                throw new Exception(string.Format(Strings.ContainerNotFound, cmContainer.ToString()));
            }

            return hcmseFirmItem;
        }
        /// <summary>
        /// The server license processes the client's return context into an update. It passes
        /// ClearExpired with ReserveLicense and the ClearExpiredBorrows option, but, unlike
        /// DoBorrow, sets no borrow expiration time. On failure the handle is released and the last
        /// error code is thrown.
        /// </summary>
        private byte[] DoReturn(HCMSysEntry hcmseServerLicense, byte[] request)
        {
            CmLtRequest cmLtRequest = new CmLtRequest();
            cmLtRequest.FirmCode = CodeMeterHelper.FirmCode;

            CmLtTransfer cmLtTransfer = new CmLtTransfer();
            cmLtTransfer.Ctrl = CmLtTransfer.Option.ClearExpiredBorrows;

            CmLtFlags cmLtFlags = CmLtFlags.ClearExpired | CmLtFlags.ReserveLicense;

            byte[] update;
            if (!_cmApi.CmLtDoTransfer(hcmseServerLicense, cmLtFlags, cmLtTransfer, request, out update))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseServerLicense);
                throw new Exception(errorCode.ToString());
            }

            return update;
        }

        /// <summary>
        /// Builds the transfer context on the client license with LicenseIsSender, so the client is
        /// the side giving the license back. CreatePushRequest builds the same context on a
        /// container without that flag.
        /// </summary>
        private byte[] CreateReturnRequest(HCMSysEntry hcmseClientLicense)
        {
            CmLtRequest request = new CmLtRequest();
            request.FirmCode = CodeMeterHelper.FirmCode;
            byte[] context;
            CmLtFlags flags = CmLtFlags.ReserveLicense | CmLtFlags.LicenseIsSender;

            if (!_cmApi.CmLtCreateContext(hcmseClientLicense, flags, request, null, out context))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseClientLicense);
                throw new Exception(errorCode.ToString());
            }
            return context;
        }

        /// <summary>
        /// Finds the server license a client license was borrowed from. The client's box entry
        /// names the source container through TransferBoxMask and TransferSerialNumber. Every
        /// server, remote ones included, is listed for that container only. Among the BorrowServer
        /// licenses with the same firm and product code, the first whose transfer history holds the
        /// client's TransferId is returned. If none matches, the client handle is released and an
        /// exception is thrown.
        /// </summary>
        private CmLicense GetServerLicenseForClientLicense(HCMSysEntry hcmseClientLicense)
        {
            var cmBoxEntry = (CmBoxEntry2)_cmApi.CmGetInfo(hcmseClientLicense, CmGetInfoOption.BoxEntryContext);
            // The name and server are left empty because ListLicensesSingleServer filters on mask
            // and serial only.
            var cmContainer = new CmContainer(string.Empty, cmBoxEntry.TransferBoxMask, cmBoxEntry.TransferSerialNumber, null, null);
            var licenses = ListAllLicenses(true, false, cmContainer);

            foreach (var license in licenses)
            {
                if (license.LicenseBorrowType != CmLicenseBorrowType.BorrowServer)
                {
                    continue;
                }

                if (cmBoxEntry.FirmCode != license.FirmCode ||
                    cmBoxEntry.ProductCode != license.ProductCode ||
                    cmBoxEntry.TransferBoxMask != license.Mask ||
                    cmBoxEntry.TransferSerialNumber != license.Serial)
                {
                    continue;
                }

                var cmAccess2 = CodeMeterHelper.CreateSecureCmAccess2();
                cmAccess2.Servername = license.CmContainer.Server.IpAddress;
                cmAccess2.BoxMask = license.Mask;
                cmAccess2.SerialNumber = license.Serial;
                cmAccess2.FirmCode = license.FirmCode;
                cmAccess2.ProductCode = license.ProductCode;
                cmAccess2.ProductItemReference = license.ProductItemReference;
                cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit;
                cmAccess2.Ctrl |= CmAccess.Option.IgnoreWaibelSignId;
                var hcmseServerLicense = _cmApi.CmAccess2(CmAccessOption.ServerByBoxmask, cmAccess2);
                var cmLtHistories = (CmLtHistory[])_cmApi.CmGetInfo(hcmseServerLicense, CmGetInfoOption.LtHistory);

                _cmApi.CmRelease(hcmseServerLicense);

                foreach (var history in cmLtHistories)
                {
                    if (CompareTransferId(history.TransferId, cmBoxEntry.TransferId))
                    {
                        return license;
                    }
                }
            }

            _cmApi.CmRelease(hcmseClientLicense);
            throw new Exception("Server License not found.");
        }

        /// <summary>
        /// Compares byte by byte. Arrays of different lengths are never equal, and two empty arrays
        /// are equal.
        /// </summary>
        private bool CompareTransferId(byte[] transferId1, byte[] transferId2)
        {
            if (transferId1.Length != transferId2.Length)
            {
                return false;
            }

            for (var i = 0; i < transferId1.Length; i++)
            {
                if (transferId1[i] != transferId2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens one license by firm code, product code, product item reference and container mask
        /// and serial. CmContainer.Server is read directly, so it must not be null; localhost uses
        /// the default option and any other name uses ServerByName. Throws "License firm:product
        /// not found." when access fails.
        /// </summary>
        private HCMSysEntry GetHandleLicense(CmLicense license)
        {
            var cmAccess2 = CodeMeterHelper.CreateSecureCmAccess2();
            cmAccess2.FirmCode = license.FirmCode;
            cmAccess2.ProductCode = license.ProductCode;
            cmAccess2.ProductItemReference = license.ProductItemReference;
            cmAccess2.BoxMask = license.CmContainer.Mask;
            cmAccess2.SerialNumber = license.CmContainer.Serial;
            cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit;
            cmAccess2.Ctrl |= CmAccess.Option.IgnoreWaibelSignId;

            var option = CmAccessOption.None;
            if (license.CmContainer.Server.IpAddress != "localhost")
            {
                option = CmAccessOption.ServerByName;
                cmAccess2.Servername = license.CmContainer.Server.IpAddress;
            }

            var hcmseLicense = _cmApi.CmAccess2(option, cmAccess2);
            if (hcmseLicense == null)
            {
                throw new Exception(string.Format("License {0}:{1} not found.", license.FirmCode , license.ProductCode));
            }

            return hcmseLicense;
        }

        /// <summary>
        /// Copies a borrowed license from serverLicense into borrowClientContainer for
        /// borrowSeconds. The container's push request goes to the server license, which returns an
        /// update carrying the expiration time. The container imports the update, its firm item
        /// issues a receipt, the server confirms it, and invalid entries in the container are
        /// cleaned up. Each step opens and releases its own handle, and a failure stops the
        /// sequence with an exception.
        /// </summary>
        public void BorrowLicense(CmContainer borrowClientContainer, CmLicense serverLicense, uint borrowSeconds)
        {
            HCMSysEntry hcmseClient = GetHandleContainer(borrowClientContainer);
            byte[] request = CreatePushRequest(hcmseClient);
            _cmApi.CmRelease(hcmseClient);

            // The expiration is counted in UTC from the current time. For example, borrowSeconds
            // 86400 at 10:00 UTC expires at 10:00 UTC the next day.
            DateTime endDateTime = DateTime.Now.ToUniversalTime();
            endDateTime = endDateTime.AddSeconds(borrowSeconds);
            var borrowExpirationTime = new CmTimeExtended(endDateTime);

            HCMSysEntry hcmseServerLicense = GetHandleLicense(serverLicense);
            byte[] update = DoBorrow(hcmseServerLicense, request, borrowExpirationTime);
            _cmApi.CmRelease(hcmseServerLicense);

            hcmseClient = GetHandleContainer(borrowClientContainer);
            ImportUpdate(hcmseClient, update);
            _cmApi.CmRelease(hcmseClient);

            var hcmseFirmItem = GetHandleFirmItem(borrowClientContainer);
            byte[] receipt = CreateReceipt(hcmseFirmItem);
            _cmApi.CmRelease(hcmseFirmItem);

            hcmseServerLicense = GetHandleLicense(serverLicense);
            DoConfirmTransfer(hcmseServerLicense, receipt);
            _cmApi.CmRelease(hcmseServerLicense);

            DoDeleteExpiredAndReturnedLicenses(borrowClientContainer);
        }

        /// <summary>
        /// Collects matching containers from every reachable server. A null borrowClientIds lists
        /// all qualifying containers once per server. Otherwise each id is queried separately and
        /// the results are concatenated, so a container that passes for several ids appears once
        /// for each of them.
        /// </summary>
        public IList<CmContainer> ListAllCmContainers(IEnumerable<string> borrowClientIds, bool includeRemoteServers, ILicenseContainer container)
        {
            var servers = ListAllServers(includeRemoteServers);

            IList<CmContainer> cmContainers = new List<CmContainer>();

            foreach (var cmServer in servers)
            {
                if (borrowClientIds == null)
                {
                    // list all containers
                    cmContainers.AddRange(ListCmContainersSingleServer(null, cmServer, container));
                }
                else
                {
                    foreach (string cmContainerId in borrowClientIds)
                    {
                        cmContainers.AddRange(ListCmContainersSingleServer(cmContainerId, cmServer, container));
                    }
                }
            }

            return cmContainers;
        }

        /// <summary>
        /// Returns the boxes on this server whose mask and serial equal container.SerialNumber read
        /// as "mask-serial", each kept only if it passes the check chosen by cmContainerId. An
        /// unreachable server or an unparsable serial gives an empty list. Entries are keyed by
        /// cmContainer.ToString(), so the result comes back in key order.
        /// </summary>
        public IList<CmContainer> ListCmContainersSingleServer(string cmContainerId, CmServer server, ILicenseContainer container)
        {
            SortedList<string, CmContainer> cmContainers = new SortedList<string, CmContainer>();

            HCMSysEntry hcmseSubsystem = null;
            try
            {
                 hcmseSubsystem= GetHandleSubsystem(server);
            }catch (Exception ) { }
            
            if (hcmseSubsystem != null)
            {
                var cmBoxInfos = _cmApi.CmGetBoxes(hcmseSubsystem);
                _cmApi.CmRelease(hcmseSubsystem);

                // Exactly two parts are required. For example, "3-1234567" gives mask 3 and serial
                // 1234567, while "3-12-4" gives nothing, and a mask above 65535 fails the ushort
                // parse.
                var serialHelper = container.SerialNumber.Split('-');
                if (serialHelper.Length == 2)
                {
                    ushort boxMask;
                    uint serial;
                    if (ushort.TryParse(serialHelper[0], out boxMask) && uint.TryParse(serialHelper[1], out serial))
                    {
                        foreach (var boxInfo in cmBoxInfos)
                        {
                            if (boxInfo.BoxMask != boxMask || boxInfo.SerialNumber != serial)
                            {
                                continue;
                            }

                            var cmContainerVersion = new Version((int)boxInfo.MajorVersion, (int)boxInfo.MinorVersion);
                            var cmContainer = new CmContainer(container.DisplayName, boxInfo.BoxMask, boxInfo.SerialNumber, server, cmContainerVersion);

                            // Div mask jenseits 127 verboten!
                            if (cmContainerId == null)
                            {
                                // With no id, a container is accepted when its firm item for
                                // CodeMeterHelper.FirmCode opens. Otherwise it is accepted only if
                                // its mask is 3 to 126 and its major version is at least 2.
                                try
                                {
                                    var hcmseFirmItem = GetHandleFirmItem(cmContainer);
                                    _cmApi.CmRelease(hcmseFirmItem);
                                    cmContainers.Add(cmContainer.ToString(), cmContainer);
                                }
                                catch (Exception)
                                {
                                    if (boxInfo.BoxMask >= 3 && boxInfo.BoxMask < 127 && boxInfo.MajorVersion >= 2)
                                    {
                                        cmContainers.Add(cmContainer.ToString(), cmContainer);
                                    }
                                }
                            }
                            else if (cmContainerId == "0000")
                            {   // Legacy
                                // Accepts any mask below 127, such as 1 or 126, with no version
                                // check.
                                if (boxInfo.BoxMask < 127)
                                {
                                    cmContainers.Add(cmContainer.ToString(), cmContainer);
                                }
                            }
                            else if (cmContainerId == "1000")
                            {
                                // Requires a mask of 3 to 126 and major version 3 or higher. For
                                // example, mask 3 with version 2.x is rejected.
                                if (boxInfo.BoxMask < 127 && boxInfo.BoxMask >= 3 && boxInfo.MajorVersion >= 3)
                                {
                                    cmContainers.Add(cmContainer.ToString(), cmContainer);
                                }
                            }
                            else
                            { //individuelle ID
                                // The activation info of the firm item must match the requested
                                // id. That id is CmActId, or "CmActId-TelephoneId" when
                                // TelephoneId is nonzero; for example, CmActId ABC with
                                // TelephoneId 7 must equal "ABC-7". The info's firm code must also
                                // equal CodeMeterHelper.FirmCode, and any exception rejects the
                                // container.
                                try
                                {
                                    var hcmseFirmItem = GetHandleFirmItem(cmContainer);
                                    var info = (CmActLicenseInfo2)_cmApi.CmGetInfo(hcmseFirmItem, CmGetInfoOption.ActivationInfo);
                                    _cmApi.CmRelease(hcmseFirmItem);
                                    if (info != null)
                                    {
                                        var cmCustomerId = info.CmActId;
                                        if(info.TelephoneId != 0)
                                        {
                                            cmCustomerId = string.Format("{0}-{1}", info.CmActId, info.TelephoneId);
                                        }

                                        if (cmCustomerId == cmContainerId && info.FirmCode == CodeMeterHelper.FirmCode)
                                        {
                                            cmContainers.Add(cmContainer.ToString(), cmContainer);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }

            return cmContainers.Values;
        }


        #region Borrowing

        
        /// <summary>
        /// The server license turns the client's push request into an update that carries
        /// borrowExpirationTime, and asks for expired borrows to be cleared. On failure the handle
        /// is released and an exception with the last error code is thrown.
        /// </summary>
        private byte[] DoBorrow(HCMSysEntry hcmseServerLicense, byte[] request, CmTime borrowExpirationTime)
        {
            CmLtRequest cmLtRequest = new CmLtRequest();
            cmLtRequest.FirmCode = CodeMeterHelper.FirmCode;

            CmLtTransfer cmLtTransfer = new CmLtTransfer();
            cmLtTransfer.BorrowExpirationTime = borrowExpirationTime;
            cmLtTransfer.Ctrl = CmLtTransfer.Option.ClearExpiredBorrows;

            CmLtFlags cmLtFlags = CmLtFlags.ReserveLicense;

            byte[] update;
            if (!_cmApi.CmLtDoTransfer(hcmseServerLicense, cmLtFlags, cmLtTransfer, request, out update))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseServerLicense);
                throw new Exception(errorCode.ToString());
            }

            return update;
        }

        /// <summary>
        /// Creates the client container's transfer context with ReserveLicense only. On failure the
        /// handle is released and an exception with the last error code is thrown.
        /// </summary>
        private byte[] CreatePushRequest(HCMSysEntry hcmseClient)
        {
            CmLtRequest request = new CmLtRequest();
            request.FirmCode = CodeMeterHelper.FirmCode;
            byte[] context;
            CmLtFlags flags = CmLtFlags.ReserveLicense;

            if (!_cmApi.CmLtCreateContext(hcmseClient, flags, request, null, out context))
            {
                ErrorCodes2 errorCode = _cmApi.CmGetLastErrorCode2();
                _cmApi.CmRelease(hcmseClient);
                throw new Exception(errorCode.ToString());
            }
            return context;
        }

        #endregion
    }
}
