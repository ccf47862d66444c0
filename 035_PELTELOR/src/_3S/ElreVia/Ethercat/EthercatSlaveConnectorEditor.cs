/*
 * Builds and manages the editor pages for one EtherCAT slave connector. Reload creates the pages
 * and wires each one to this editor, the frame and the connector id. Pages then decides on every
 * read which of them to return, from the master's auto-config bit, the slave's expert-settings and
 * PDO-count parameters, features reported by XmlHelper and whether an application is online. Save
 * forwards to the pages. Login and logout events ask the frame to rebuild the page list. The
 * editor registers with ModularDeviceManager under its device guid and keeps a flag for deferred
 * modular-device updates.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using PELTELOR.ElreVia.Ethercat.EditorPages;

namespace PELTELOR.ElreVia.Ethercat
{
    class EthercatSlaveConnectorEditor : EthercatBaseEditor, IDisposable, IVisibleEditor, IBaseDeviceEditor2
    {
        private EthercatSlaveEditorPage _slavePage;
        private EthercatFmmuSyncEditorPage _mmusyncPage;
        private EthercatProcessDataPage _pdslavePage;
        private EthercatProcessDataSimplePage _pdslavesimplePage;
        private EtherCATSDOPage _sdoPage;
        private EtherCATOnlinePage _onlinePage = null;
        private EtherCATSafetyParameterPage _safetyPage = null;
        private EtherCatSafetyDiagnosisPage _safetyDiagnosisPage = null;
        private EOESettingsPage _EoEPage = null;
        private EtherCATCoEOnline _CoEOnlinePage = null;
        private EtherCATDiagHistoryPage _diagHistoryPage = null;
        private EtherCATDCPage _dcPage = null;

        /// <summary>
        /// Key under which this editor is registered with ModularDeviceManager; Dispose uses it to
        /// remove the entry again.
        /// </summary>
        private Guid _deviceGuid;

        /// <summary>
        /// Registering in the constructor makes the editor known to ModularDeviceManager before
        /// Reload has built any page.
        /// </summary>
        internal EthercatSlaveConnectorEditor(Guid deviceGuid)
        {
            _deviceGuid = deviceGuid;
            ModularDeviceManager.AddEditor(deviceGuid, this);
        }

        /// <summary>
        /// Removes the registration by guid; the pages themselves are not disposed here.
        /// </summary>
        public void Dispose()
        {
            ModularDeviceManager.RemoveEditor(_deviceGuid);
        }

        /// <summary>
        /// Forwards a new frame to each page that already exists. Pages not built yet pick up the
        /// frame in Reload. The distributed clock page is updated here as well.
        /// </summary>
        public override void SetConnectorEditorFrame(IConnectorEditorFrame parentFrame)
        {
            if (_slavePage != null)
            {
                _slavePage.ConnectorEditorFrame = parentFrame;
            }
            if (_mmusyncPage != null)
            {
                _mmusyncPage.ConnectorEditorFrame = parentFrame;
            }
            if (_pdslavePage != null)
            {
                _pdslavePage.ConnectorEditorFrame = parentFrame;
            }
            if (_pdslavesimplePage != null)
            {
                _pdslavesimplePage.ConnectorEditorFrame = parentFrame;
            }
            if (_sdoPage != null)
            {
                _sdoPage.ConnectorEditorFrame = parentFrame;
            }
            if (_onlinePage != null)
            {
                _onlinePage.ConnectorEditorFrame = parentFrame;
            }
            if (_safetyPage != null)
            {
                _safetyPage.ConnectorEditorFrame = parentFrame;
            }
            if (_safetyDiagnosisPage != null)
            {
                _safetyDiagnosisPage.ConnectorEditorFrame = parentFrame;
            }
            if (_EoEPage != null)
            {
                _EoEPage.ConnectorEditorFrame = parentFrame;
            }
            if (_CoEOnlinePage != null)
            {
                _CoEOnlinePage.ConnectorEditorFrame = parentFrame;
            }
            if (_diagHistoryPage != null)
            {
                _diagHistoryPage.ConnectorEditorFrame = parentFrame;
            }
            if (_dcPage != null)
            {
                _dcPage.ConnectorEditorFrame = parentFrame;
            }
        }

        /// <summary>
        /// Recomputed on every read, so changes to parameters or online state show up the next time
        /// the frame asks for pages. Pages are appended in a fixed order, and the returned array
        /// keeps that order.
        /// </summary>
        public override IEditorPage[] Pages
        {
            get
            {
                //Check for AUTOCONFIG or EXPERTSETTINGS (lets slave configure itself)
                bool bAUTOCONFIG = false;
                IConnector master = GetConnectorMaster();
                if (master != null)
                {
                    // Auto-config is bit 0 of the master's numeric parameter: 3 sets it, 2 does
                    // not. A non-numeric value parses to 0 and leaves auto-config off.
                    IParameter theAutoConfigNetworkParam = master.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                    if (theAutoConfigNetworkParam != null)
                    {
                        int autoconfig = 0;
                        Int32.TryParse(theAutoConfigNetworkParam.Value, out autoconfig);
                        bAUTOCONFIG = (autoconfig & 0x0001) != 0;
                    }
                }

                // check for expert settings flag
                bool expertSettings = false;
                bool isEL9010 = false;
                IConnector theSlave = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (theSlave != null)
                {
                    if (theSlave.HostParameterSet.Contains(ETCConstants.ETC_EXPERTSETTINGS))
                    {
                        string value = theSlave.HostParameterSet.GetParameter(ETCConstants.ETC_EXPERTSETTINGS).Value;
                        if ((value != null) && (value.Length > 0))
                        {
                            // Only the text "TRUE", in any letter case, turns expert settings on;
                            // any other text leaves them off.
                            expertSettings = 0 == string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                }
                // check for EL9010 slave
                if (ETCHelper.IsEL9010(theSlave))
                {
                    isEL9010 = true;
                }

                bool hasCanOpen = XmlHelper.HasCanOpen();
                bool hasSercos = XmlHelper.HasSercos();
                // Unlike the checks above, this call does not test theSlave for null first.
                bool modularDevice = ModularDeviceManager.Instance.CheckModularDevice(theSlave.GetDeviceObject());

                bool hasFSoE = false;
                bool hasEoE = XmlHelper.HasEoE();
                bool needsEoEIPAddress = XmlHelper.NeedsEoEIPAddress();
                bool hasDiagHistory = XmlHelper.HasDiagHistory();
                bool safetyMDP = XmlHelper.IsSafetyMDP;

                int pdoTx = 0, pdoRx = 0;
                // An exception while reading either count is swallowed. The counts then stay at 0,
                // or at whatever was parsed before the failure.
                try
                {
                    Int32.TryParse(theSlave.HostParameterSet.GetParameter(ETCConstants.ETC_NOTXPDO).Value, out pdoTx);
                    Int32.TryParse(theSlave.HostParameterSet.GetParameter(ETCConstants.ETC_NORXPDO).Value, out pdoRx);
                }
                catch
                {

                }

                // check for FSoE support
                if (theSlave.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
                {
                    hasFSoE = true;
                }
                // Online-only pages below are added only while OnlineApplication is not
                // Guid.Empty.
                OnlineState theState = OnlineState;
                List<IEditorPage> pages = new List<IEditorPage>();
                // The EL9010 check from above removes the general slave page.
                if (!isEL9010)
                {
                    pages.Add(_slavePage);
                }
                // With auto-config on, the FMMU/sync page is left out.
                if (!bAUTOCONFIG)
                {
                    pages.Add(_mmusyncPage);
                }
                if (expertSettings)
                {
                    pages.Add(_pdslavePage);
                }
                // The simple process data page needs at least one TX or RX PDO count other than
                // zero.
                if ((pdoTx != 0) || (pdoRx != 0))
                {
                    pages.Add(_pdslavesimplePage);
                }
                if (expertSettings || XmlHelper.HasDistributedClock())
                {
                    pages.Add(_dcPage);
                }
                // The SDO page appears for CANopen or Sercos support reported by XmlHelper, or for
                // a modular device.
                if (hasCanOpen || hasSercos || modularDevice)
                {
                    pages.Add(_sdoPage);
                }
                // The online page needs expert settings, SlaveShowOnlineMode and an online
                // application together, and the CoE online page also needs CANopen support.
                if (expertSettings && EtherCATAdaption.SlaveShowOnlineMode && (theState.OnlineApplication != Guid.Empty))
                {
                    pages.Add(_onlinePage);
                    if (hasCanOpen)
                    {
                        pages.Add(_CoEOnlinePage);
                    }
                }
                if (hasFSoE)
                {
                    pages.Add(_safetyPage);
                }
                if (safetyMDP && EtherCATAdaption.SlaveShowOnlineMode && (theState.OnlineApplication != Guid.Empty))
                {
                    pages.Add(_safetyDiagnosisPage);
                }
                // With EoE support, the EoE page is shown under expert settings or when no EoE IP
                // address is needed.
                if (((expertSettings || (!needsEoEIPAddress)) && hasEoE))
                {
                    pages.Add(_EoEPage);
                }

                // Reload creates the history page only under a condition, so the null check keeps
                // an unbuilt page out of the list.
                if (hasDiagHistory && (_diagHistoryPage != null) &&
                    (EtherCATAdaption.SlaveShowOnlineMode && 
                    (theState.OnlineApplication != Guid.Empty)))
                {
                    pages.Add(_diagHistoryPage);
                }

                IEditorPage[] ret = new IEditorPage[pages.Count];
                pages.CopyTo(ret);
                return ret;
            }
        }

        /// <summary>
        /// Creates every page anew and sets frame, connector id and editor on it before calling its
        /// Reload. An exception is shown through MessageService, and any page not yet reached keeps
        /// its earlier object or stays null.
        /// </summary>
        public override void Reload()
        {
            try
            {
                if (this.XmlHelper == null)
                {
                    this.XmlHelper = new XMLFileHelper(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }
                _slavePage = new EthercatSlaveEditorPage();
                _mmusyncPage = new EthercatFmmuSyncEditorPage();
                _pdslavePage = new EthercatProcessDataPage();
                _pdslavesimplePage = new EthercatProcessDataSimplePage();
                _sdoPage = new EtherCATSDOPage();
                _slavePage.Editor = this;
                _sdoPage.Editor = this;
                _pdslavePage.Editor = this;
                _pdslavesimplePage.Editor = this;

                _mmusyncPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _slavePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _pdslavePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _pdslavesimplePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _sdoPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _mmusyncPage.ConnectorId = this.ConnectorId;
                _slavePage.ConnectorId = this.ConnectorId;
                _pdslavePage.ConnectorId = this.ConnectorId;
                _pdslavesimplePage.ConnectorId = this.ConnectorId;
                _sdoPage.ConnectorId = this.ConnectorId;
                // The first five pages are reloaded after all of them have their frame and id set.
                _mmusyncPage.Reload();
                _slavePage.Reload();
                _pdslavePage.Reload();
                _pdslavesimplePage.Reload();
                _sdoPage.Reload();

                _onlinePage = new EtherCATOnlinePage();
                _onlinePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _onlinePage.ConnectorId = this.ConnectorId;
                _onlinePage.Editor = this;
                _onlinePage.Reload();

                _CoEOnlinePage = new EtherCATCoEOnline();
                _CoEOnlinePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _CoEOnlinePage.ConnectorId = this.ConnectorId;
                _CoEOnlinePage.Editor = this;
                _CoEOnlinePage.Reload();

                _safetyPage = new EtherCATSafetyParameterPage();
                _safetyPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _safetyPage.ConnectorId = this.ConnectorId;
                _safetyPage.Editor = this;
                _safetyPage.Reload();

                _safetyDiagnosisPage = new EtherCatSafetyDiagnosisPage();
                _safetyDiagnosisPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _safetyDiagnosisPage.ConnectorId = this.ConnectorId;
                _safetyDiagnosisPage.Editor = this;
                _safetyDiagnosisPage.Reload();

                _EoEPage = new EOESettingsPage();
                _EoEPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _EoEPage.ConnectorId = this.ConnectorId;
                _EoEPage.Editor = this;
                _EoEPage.Reload();

                // _diagHistoryPage is not reset when this condition is false, so a page from an
                // earlier Reload stays in the field.
                if (XmlHelper.HasDiagHistory() &&
                    EtherCATAdaption.SlaveShowOnlineMode)
                {
                    _diagHistoryPage = new EtherCATDiagHistoryPage();
                    _diagHistoryPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                    _diagHistoryPage.ConnectorId = this.ConnectorId;
                    _diagHistoryPage.Editor = this;
                    _diagHistoryPage.Reload();
                }

                _dcPage = new EtherCATDCPage();
                _dcPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _dcPage.ConnectorId = this.ConnectorId;
                _dcPage.Editor = this;
                _dcPage.Reload();
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.ToString(), "ReloadException");
            }
        }

        /// <summary>
        /// The slave, simple process data and SDO pages are saved without a null check, so Reload
        /// has to have created them. The FMMU/sync, online and CoE online pages are not saved here.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _slavePage.Save(bCommit);
            if (_pdslavePage != null)
                _pdslavePage.Save(bCommit);
            _pdslavesimplePage.Save(bCommit);
            _sdoPage.Save(bCommit);
            if (_safetyPage != null)
                _safetyPage.Save(bCommit);
            if (_safetyDiagnosisPage != null)
                _safetyDiagnosisPage.Save(bCommit);
            if (_EoEPage != null)
                _EoEPage.Save(bCommit);
            if (_diagHistoryPage != null)
                _diagHistoryPage.Save(bCommit);
            if (_dcPage != null)
                _dcPage.Save(bCommit);
        }

        /// <summary>
        /// Asking the frame to update its pages makes it read Pages again, so the online-dependent
        /// pages appear after login.
        /// </summary>
        internal override void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            IParameterSetEditorFrame2 frame = this.ConnectorEditorFrame as IParameterSetEditorFrame2;
            if (frame != null)
            {
                frame.UpdatePages(this);
            }
        }

        /// <summary>
        /// Same rebuild after logout, which removes the pages that need an online application.
        /// </summary>
        internal override void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            IParameterSetEditorFrame2 frame = this.ConnectorEditorFrame as IParameterSetEditorFrame2;
            if (frame != null)
            {
                frame.UpdatePages(this);
            }
        }

        private bool isHidden = false;
        #region IVisibleEditor Members

        /// <summary>
        /// Only stores the value; nothing in this class reads it.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }

        #endregion

        #region MDPUpdate
        /// <summary>
        /// Set by PerformPendingUpdate and cleared by ExecuteDeferredMDPUpdate.
        /// </summary>
        bool _bNeedMDPUpdate;
        internal bool NeedMDPUpdate
        {
            get
            {
                return _bNeedMDPUpdate;
            }

            set
            {
                _bNeedMDPUpdate = value;
            }
        }

        /// <summary>
        /// Only marks the update as pending; ExecuteDeferredMDPUpdate does the actual work.
        /// </summary>
        internal void PerformPendingUpdate()
        {
            NeedMDPUpdate = true;
        }

        /// <summary>
        /// Clears the flag before handing the device object to ModularDeviceManager, so a request
        /// raised while that runs is recorded again.
        /// </summary>
        internal void ExecuteDeferredMDPUpdate()
        {
            NeedMDPUpdate = false;
            IDeviceObject dobj = this.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            ModularDeviceManager.Instance.PerformPendingUpdate(dobj);
        }
        #endregion
        #region IBaseDeviceEditor2 Members

        /// <summary>
        /// A position with all SAFETYPOSITIONID bits set is passed on to the safety page, which
        /// receives the position and length but not the offset. Every other position, or a missing
        /// safety page, returns null.
        /// </summary>
        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            if ((lPosition & ETCConstants.SAFETYPOSITIONID) == ETCConstants.SAFETYPOSITIONID)
            {
                if (_safetyPage != null)
                {
                    _safetyPage.Select(lPosition, nLength);
                    return _safetyPage;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 for every pair, so all positions count as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }

        #endregion
    }
}
