/*
 * Editor for an EtherCAT master connector, assembling up to five pages. Reload creates the master
 * page, reads four boolean host parameters of the connector to decide which optional pages exist,
 * and creates those pages. Pages then lists them in a fixed order, showing the DC statistics page
 * only while an application below the host is logged in and SlaveShowOnlineMode allows it. The
 * overridden login and logout handlers ask the frame to rebuild its pages, so Pages re-evaluates
 * the online state. Save writes only the master and sync unit pages.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.EditorPages;
using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.OnlineUI;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class EthercatMasterConnectorEditor : EthercatBaseEditor
    {
        private EthercatMasterEditorPage _masterPage;
        private EtherCATSyncUnit _syncUnitPage;
        private EtherCATMasterOverviewPage _onlinePage;
        private SafetyFSoEConnPage _FSoEConnPage;
        private EtherCATDCStatPage _statPage;
        /// <summary>
        /// Flags filled by Reload from host parameters. They stay false when a parameter is missing
        /// or its value does not parse as a bool.
        /// </summary>
        private bool _bUseSyncUnits;
        private bool _bHasMemoryService;
        private bool _bHasFSoeConnection;
        private bool _bHasDCStatistics;

        #region IConnectorEditor Members

        public override IEditorPage[] Pages
        {
            get
            {
                // Evaluated once per call, since OnlineState walks the project tree.
                OnlineState onlineState = OnlineState;
                List<IEditorPage> pages = new List<IEditorPage>();
                // The master page always comes first; Reload must have run, otherwise this adds
                // null.
                pages.Add(_masterPage);
                if (_bUseSyncUnits)
                {
                    pages.Add(_syncUnitPage);
                }
                if (_bHasMemoryService)
                {
                    pages.Add(_onlinePage);
                }
                if (_bHasFSoeConnection)
                {
                    pages.Add(_FSoEConnPage);
                }
                // For example, with DC statistics enabled, the statistics page appears after a
                // login and disappears after a logout, once UpdatePages has queried Pages again.
                if (_bHasDCStatistics && EtherCATAdaption.SlaveShowOnlineMode && (onlineState.OnlineApplication != Guid.Empty))
                {
                    pages.Add(_statPage);
                }
                IEditorPage[] ret = new IEditorPage[pages.Count];
                pages.CopyTo(ret);
                return ret;
            }
        }

        /// <summary>
        /// Called from the base setter before the frame is stored. It forwards the frame, including
        /// null, to pages that already exist; pages created later get the frame in Reload.
        /// </summary>
        public override void SetConnectorEditorFrame(IConnectorEditorFrame parentFrame)
        {
            if (_masterPage != null)
            {
                _masterPage.ConnectorEditorFrame = parentFrame;
            }
            if (_syncUnitPage != null)
            {
                _syncUnitPage.ConnectorEditorFrame = parentFrame;
            }
            if (_onlinePage != null)
            {
                _onlinePage.ConnectorEditorFrame = parentFrame;
            }
            if (_FSoEConnPage != null)
            {
                _FSoEConnPage.ConnectorEditorFrame = parentFrame;
            }
            if (_statPage != null)
            {
                _statPage.ConnectorEditorFrame = parentFrame;
            }
        }

        public override void Reload()
        {
            try
            {
                // The master page is rebuilt and reloaded on every Reload call.
                _masterPage = new EthercatMasterEditorPage();
                _masterPage.Editor = this;
                _masterPage.ConnectorEditorFrame = ConnectorEditorFrame;
                _masterPage.ConnectorId = ConnectorId;
                _masterPage.Reload();
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (con != null)
                {
                    // Only this flag is reset here. The other three keep their previous values
                    // when their parameter is absent or when con is null.
                    _bUseSyncUnits = false;
                    if (con.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
                    {
                        // bool.TryParse accepts "true" or "false" in any letter case, with
                        // surrounding whitespace; any other text sets the flag to false.
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_ENABLESYNCUNITS).Value, out _bUseSyncUnits);
                    }
                    if (con.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SUPPORTMEMORYSERVICE))
                    {
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SUPPORTMEMORYSERVICE).Value, out _bHasMemoryService);
                    }
                    if (con.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SHOWSAFETYCONNECTIONS))
                    {
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SHOWSAFETYCONNECTIONS).Value, out _bHasFSoeConnection);
                    }
                    if (con.HostParameterSet.Contains((long)ETCConstants.ETC_MASTER_SHOWDCSTATISTICS))
                    {
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_SHOWDCSTATISTICS).Value, out _bHasDCStatistics);
                    }
                }
                // Optional pages are created only when their flag is set. An old page from an
                // earlier Reload stays in its field when the flag turns false, but Pages skips it.
                if (_bUseSyncUnits == true)
                {
                    _syncUnitPage = new EtherCATSyncUnit();
                    _syncUnitPage.Editor = this;
                    _syncUnitPage.ConnectorEditorFrame = ConnectorEditorFrame;
                    _syncUnitPage.ConnectorId = ConnectorId;
                    _syncUnitPage.Reload();
                }
                // Unlike the sync unit page, this page and the two below are only constructed and
                // wired here, with no Reload call.
                if (_bHasMemoryService == true)
                {
                    _onlinePage = new EtherCATMasterOverviewPage();
                    _onlinePage.Editor = this;
                    _onlinePage.ConnectorEditorFrame = ConnectorEditorFrame;
                    _onlinePage.ConnectorId = ConnectorId;
                }
                if (_bHasFSoeConnection == true)
                {
                    _FSoEConnPage = new SafetyFSoEConnPage();
                    _FSoEConnPage.Editor = this;
                    _FSoEConnPage.ConnectorEditorFrame = ConnectorEditorFrame;
                    _FSoEConnPage.ConnectorId = ConnectorId;
                }
                if (_bHasDCStatistics == true)
                {
                    _statPage = new EtherCATDCStatPage();
                    _statPage.Editor = this;
                    _statPage.ConnectorEditorFrame = ConnectorEditorFrame;
                    _statPage.ConnectorId = ConnectorId;
                }
            }
            catch (Exception ex)
            {
                // Any exception during reload is reported through the message service instead of
                // propagating; pages created before the failure are kept.
                APEnvironment.MessageService.Error(ex.ToString(), "ReloadException");
            }
        }

        /// <summary>
        /// Only the master and sync unit pages are saved. _masterPage must exist, so Reload has to
        /// run before Save.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _masterPage.Save(bCommit);
            if (_syncUnitPage != null)
            {
                _syncUnitPage.Save(bCommit);
            }
        }

        #endregion IConnectorEditor Members

        #region overrides

        internal override void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // Pages are refreshed only when the frame implements IParameterSetEditorFrame2; with
            // other frames the page list does not change on login.
            if (ConnectorEditorFrame is IParameterSetEditorFrame2)
            {
                (ConnectorEditorFrame as IParameterSetEditorFrame2).UpdatePages(this);
            }
        }

        internal override void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            // Same refresh on logout, so the statistics page is dropped from the list once the
            // application is no longer logged in.
            if (ConnectorEditorFrame is IParameterSetEditorFrame2)
            {
                (ConnectorEditorFrame as IParameterSetEditorFrame2).UpdatePages(this);
            }
        }
        #endregion overrides
    }
}
