using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Binds the listed parameters of one connector to live PLC values, following login and logout
    /// of the owning device.
    /// </summary>
    public class OnlineParameterHandler : ILanrovelOnlineParameterHandler
    {
        #region Constructor
        /// <summary>
        /// Constructor for the OnlineParameterHandler
        /// </summary>
        /// <param name="editor">Device editor</param>
        /// <param name="connector">Device connector</param>
        /// <param name="parameterHost">Interface to access parameter host from crate this help in application)</param>
        public OnlineParameterHandler(IConnectorEditor editor, IConnector connector, IParameterHost parameterHost)
        {
            this.editor = editor;
            this.parameterHost = parameterHost;
            // Only the id is kept; the connector is fetched again from the editor frame whenever
            // needed.
            this.connectorId = connector.ConnectorId;
        }
        #endregion

        #region Implementation of IParameterHandler

        /// <summary>
        /// Initializes the OnlineParameterHandler
        /// </summary>
        /// <param name="parameterIds">Array of parameter ids</param>
        public void Init(long[] parameterIds)
        {
            // Init runs only once; later calls do not replace the parameter ids or add handlers
            // again.
            if(initDone)
                return;
            
            this.parameterIds = parameterIds;

            //Init Online-Stuff
            IDeviceObject deviceObject = ((IConnector5)this.GetReadOnlyConnector()).GetHost();

            onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);
            // The handlers are attached here and must be detached in Destroy, or the online device
            // keeps this handler alive.
            onlineDevice.AfterDeviceLogin += onlineDevice_AfterDeviceLogin;
            onlineDevice.BeforeDeviceLogout += onlineDevice_BeforeDeviceLogout;

            initDone = true;

            // The host decides whether to connect; if it declines, it is told the PLC is offline
            // even when it is connected.
            if(this.onlineDevice.IsConnected && parameterHost.IsOnlineConnectioneToDo())
            {
                this.ConnectToOnlineParameter();
                parameterHost.PLCStateChangedToOnline();
            }
            else
            {
                parameterHost.PLCStateChangedToOffline();
            }
        }

        /// <summary>
        /// Destroys the OnlineParameterHandler
        /// </summary>
        public void Destroy()
        {
            if(!initDone)
                return;

            // Releases the references before detaching, so no Changed callback reaches the host
            // after destruction.
            this.DisconnectFromOnlineParameter();
            if(onlineDevice != null)
            {
                this.onlineDevice.AfterDeviceLogin -= onlineDevice_AfterDeviceLogin;
                this.onlineDevice.BeforeDeviceLogout -= onlineDevice_BeforeDeviceLogout;
            }
        }

        /// <summary>
        /// Suspend monitoring of online variables
        /// </summary>
        public void SuspendMonitoring()
        {
            // Suspend and resume only touch references while connected; offline the list is empty
            // after logout anyway.
            if(this.onlineDevice != null && this.onlineDevice.IsConnected)
            {
                foreach(IOnlineVarRef ovr in onlineVarRefs)
                {
                    if(ovr.State != VarRefState.Suspend)
                    {
                        ovr.SuspendMonitoring();
                    }
                }
            }
        }

        /// <summary>
        /// Resume monitoring of online variables
        /// </summary>
        public void ResumeMonitoring()
        {
            if(this.onlineDevice != null && this.onlineDevice.IsConnected)
            {
                foreach(IOnlineVarRef ovr in onlineVarRefs)
                {
                    if(ovr.State == VarRefState.Suspend)
                    {
                        ovr.ResumeMonitoring();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the object that represents a connected online project. 
        /// </summary>
        /// <param name="param">Parameter class</param>
        /// <returns>Online variable reference</returns>
        public IOnlineVarRef CreateOnlineRef(IParameter param)
        {
            if(param != null)
            {
                // Parameters that cannot be watched, or whose watch creation throws, yield null
                // and are skipped by the caller.
                if(param is IDataElement2 dataElement2 && dataElement2.CanWatch)
                {
                    try
                    {
                        return dataElement2.CreateWatch();
                    }
                    catch { }
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the value of a parameter
        /// </summary>
        /// <param name="parId">Parameter id from XML</param>
        /// <param name="value">Value to be written</param>
        /// <returns>Is write was successful</returns>
        public bool WriteParameterValue(long parId, object value)
        {
            try
            {
                if(this.onlineDevice.IsConnected)
                {
                    foreach(IOnlineVarRef2 ovr in this.onlineVarRefs)
                    {
                        // The tag holds the parameter id set in ConnectToOnlineParameter; it links
                        // a reference back to its parameter.
                        if((long)ovr.Tag == parId)
                        {
                            IOnlineDevice2 device2 = this.onlineDevice as IOnlineDevice2;
                            // Only a reference in Ok state is written; a suspended or bad one
                            // makes the write fail.
                            if(ovr.State != VarRefState.Good)
                            {
                                return false;
                            }
                            ovr.PreparedValue = value;
                            // Writes all prepared references of the device, not only this one.
                            device2.WriteVariables(device2.PreparedVarRefs);
                            return true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Current online state 
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if(this.onlineDevice != null && this.onlineDevice.IsConnected)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Current online device
        /// </summary>
        public IOnlineDevice OnlineDevice
        {
            get
            {
                return this.onlineDevice;
            }
        }

        #endregion

        #region Private Implementations

        /// <summary>
        /// Establishes online connection to parameter
        /// </summary>
        public void ConnectToOnlineParameter()
        {
            // A non-empty list means already connected; this keeps repeated login events from
            // creating duplicate references.
            if(onlineVarRefs.Count != 0 || !this.onlineDevice.IsConnected)
                return;

            IConnector connector = this.GetReadOnlyConnector();
            // A disabled device gets no references, so AreOnlineParameterConnected stays false.
            if(connector.GetDeviceObject().Disable)
                return;

            //Create online references
            foreach(long parameterId in this.parameterIds)
            {
                // Unknown ids are ignored.
                IParameter param = connector.HostParameterSet.GetParameter(parameterId);
                if(param != null)
                {
                    IOnlineVarRef onlineRef = CreateOnlineRef(param);
                    if(onlineRef != null)
                    {
                        ((IOnlineVarRef2)onlineRef).Tag = parameterId;
                        onlineRef.Changed += onlineRef_Changed;
                        onlineVarRefs.Add(onlineRef);
                    }
                }
            }
        }

        /// <summary>
        /// Flag if parameters are online connected
        /// </summary>
        /// <returns>True if connected</returns>
        public bool AreOnlineParameterConnected()
        {
            return onlineVarRefs.Count > 0;
        }

        /// <summary>
        /// Disconnects all online parameters from plc
        /// </summary>
        public void DisconnectFromOnlineParameter()
        {
            foreach(IOnlineVarRef ovr in onlineVarRefs)
            {
                // Detach before Release so no change event arrives for a released reference.
                ovr.Changed -= onlineRef_Changed;
                ovr.Release();
            }
            onlineVarRefs.Clear();
        }

        private void onlineDevice_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            if(parameterHost.IsOnlineConnectioneToDo())
            {
                this.ConnectToOnlineParameter();
                parameterHost.PLCStateChangedToOnline();
            }            
        }

        private void onlineDevice_BeforeDeviceLogout(object sender, OnlineCancelEventArgs e)
        {
            // References are dropped before logout completes, and the host is notified even if
            // none existed.
            if(this.onlineVarRefs.Count != 0)
                this.DisconnectFromOnlineParameter();

            parameterHost.PLCStateChangedToOffline();
        }

        /// <summary>
        /// Method gets triggered when value of online value has been changed
        /// </summary>
        /// <param name="varRef">Id of changed parameter</param>
        private void onlineRef_Changed(IOnlineVarRef varRef)
        {
            // Ok with a null value is ignored; states other than Ok and Bad are not reported.
            if(varRef.State == VarRefState.Good && varRef.Value != null)
            {
                parameterHost.OnlineValueReceived((long)((IOnlineVarRef2)varRef).Tag, varRef.Value, varRef);
            }
            else if(varRef.State == VarRefState.Bad)
            {
                parameterHost.OnlineValueIsBad((long)((IOnlineVarRef2)varRef).Tag, varRef);
            }
        }

        /// <summary>
        /// Returns the connector
        /// </summary>
        /// <returns>Connector</returns>
        private IConnector GetReadOnlyConnector()
        {
            return this.editor.ConnectorEditorFrame.GetConnector(this.connectorId, false);
        }
        #endregion

        #region private variables
        /// <summary>
        /// Flag for initialization
        /// </summary>
        private bool initDone = false;

        /// <summary>
        /// Current online device
        /// </summary>
        private IOnlineDevice onlineDevice = null;

        /// <summary>
        /// List of online references for parameters
        /// </summary>
        private readonly List<IOnlineVarRef> onlineVarRefs = new List<IOnlineVarRef>();

        /// <summary>
        /// Editor for which this handler is active
        /// </summary>
        private IConnectorEditor editor = null;

        /// <summary>
        /// Parameter host - Interface to access parameter host (use this help to avoid duplicate declaration of interfaces)
        /// </summary>
        private IParameterHost parameterHost = null;

        /// <summary>
        /// Ids of online paramters
        /// </summary>
        private long[] parameterIds = null;

        /// <summary>
        /// Id of connector
        /// </summary>
        private int connectorId;
        #endregion
    }
}
