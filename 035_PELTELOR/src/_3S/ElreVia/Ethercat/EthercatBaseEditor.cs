/*
 * Common base for the EtherCAT connector editors. It stores the editor frame, the connector id and
 * an XMLFileHelper, and supplies empty default implementations of IConnectorEditor that subclasses
 * override. Assigning ConnectorEditorFrame first passes the value to the virtual
 * SetConnectorEditorFrame. It then subscribes the login and logout handlers for a non-null frame
 * and unsubscribes them for null. OnlineState searches from the connector's host device for a
 * logged-in application. GetHost and GetConnectorMaster both reach the connector through the
 * frame, so the frame must be set before they are called.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using System;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class EthercatBaseEditor : IConnectorEditor, IBaseDeviceEditor
    {
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        private XMLFileHelper _helper;

        #region IConnectorEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            // SetConnectorEditorFrame receives the new value even when it is null, so subclasses
            // can hand null on to their pages.
            set
            {
                SetConnectorEditorFrame(value);
                if (value == null)
                {
                    APEnvironment.OnlineMgr.AfterApplicationLogin -= OnlineMgr_AfterApplicationLogin;
                    APEnvironment.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
                    return;
                }
                // The return above means _ParentFrame is only replaced by non-null values; after a
                // null assignment the getter still returns the previous frame.
                _ParentFrame = value;
                APEnvironment.OnlineMgr.AfterApplicationLogin += OnlineMgr_AfterApplicationLogin;
                APEnvironment.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Always true, so the generic parameter editor is hidden for connectors handled by these
        /// editors.
        /// </summary>
        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Empty by default; subclasses override this to build their own page list.
        /// </summary>
        public virtual IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[0];
            }
        }

        public virtual void Reload()
        {
        }

        public virtual void Save(bool bCommit)
        {
        }

        public virtual void SetConnectorEditorFrame(IConnectorEditorFrame parentFrame)
        {
        }

        #endregion IConnectorEditor Members

        internal bool IsOnline
        {
            get
            {
                // Online means OnlineState found a logged-in application; any other outcome leaves
                // the guid at Guid.Empty.
                return OnlineState.OnlineApplication != Guid.Empty;
            }
        }

        /// <summary>
        /// Walks two levels below the host device: each sub-object of the device, then each
        /// sub-object of that stub. The first stub whose type is assignable to IApplicationObject
        /// and whose online application is logged in supplies the guid.
        /// </summary>
        internal OnlineState OnlineState
        {
            get
            {
                try
                {
                    IMetaObject hostMetaObject = GetHost();
                    if (hostMetaObject != null)
                    {
                        IDeviceObject device = hostMetaObject.Object as IDeviceObject;
                        if (device != null && device.MetaObject != null)
                        {
                            foreach (Guid subGuid in device.MetaObject.SubObjectGuids)
                            {
                                IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, subGuid);
                                if (subStub != null)
                                {
                                    foreach (Guid appGuid in subStub.SubObjectGuids)
                                    {
                                        IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, appGuid);
                                        if (appStub != null && typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
                                        {
                                            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid);
                                            if (onlineApp != null && onlineApp.IsLoggedIn)
                                            {
                                                return new OnlineState { OnlineApplication = appGuid };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // Reached when no logged-in application is found, when there is no host, or when
                // the walk throws, because the empty catch above swallows every exception.
                return default(OnlineState);
            }
        }

        /// <summary>
        /// Returns null when no frame is set, when the connector is not an IConnector3, or when the
        /// host device or its meta object is missing.
        /// </summary>
        internal IMetaObject GetHost()
        {
            if (ConnectorEditorFrame == null)
            {
                return null;
            }
            IConnector3 connector = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IConnector3;
            if (connector == null)
            {
                return null;
            }
            IDeviceObject host = connector.GetHost();
            if (host == null || host.MetaObject == null)
            {
                return null;
            }
            return host.MetaObject;
        }

        /// <summary>
        /// Virtual no-ops that subclasses override; the ConnectorEditorFrame setter attaches and
        /// detaches them on the online manager.
        /// </summary>
        internal virtual void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
        }

        internal virtual void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
        }

        public XMLFileHelper XmlHelper
        {
            get
            {
                return _helper;
            }
            set
            {
                _helper = value;
            }
        }

        /// <summary>
        /// Requires ConnectorEditorFrame to be set, because, unlike GetHost, this method does not
        /// check it for null.
        /// </summary>
        internal IConnector GetConnectorMaster()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (connector == null)
            {
                return null;
            }
            // Starts at the parent, so the connector itself is never returned even if it is a
            // master. The walk climbs until the first IConnector of module type 64, or returns
            // null at the root.
            for (IIoProvider provider = (connector as IIoProvider).Parent; provider != null; provider = provider.Parent)
            {
                if (provider is IConnector && (provider as IConnector).ModuleType == EthercatEditorFactory.MODULETYPE_ETHERCAT_MASTER)
                {
                    return provider as IConnector;
                }
            }
            return null;
        }
    }
}
