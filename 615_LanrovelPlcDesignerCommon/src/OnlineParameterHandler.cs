/*
 * Links a connector's parameters to online watch references on its host device. Init runs once: it
 * finds the online device by the host's object GUID and subscribes to login and logout. On login,
 * when the host asks for it, one watch is created per readable parameter ID and tagged with that
 * ID. Changes go to IParameterHost as either a value or a bad state. Logout and Destroy release
 * the watches. Init must come before the connect and write calls, and Destroy removes the
 * subscriptions.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Common
{
    public class OnlineParameterHandler
    {
        private IConnectorEditor editor;
        private IParameterHost parameterHost;
        /// <summary>
        /// Set only in Init; ConnectToOnlineParameter iterates it, so it needs Init to have run
        /// first.
        /// </summary>
        private long[] parameterIds;
        /// <summary>
        /// Only the ID is kept; the connector is fetched read-only from the editor frame each time
        /// it is needed.
        /// </summary>
        private int connectorId;

        private IOnlineDevice onlineDevice = null;
        /// <summary>
        /// Each entry's Tag holds its parameter ID as a long; writes and change events find
        /// parameters by it.
        /// </summary>
        private readonly List<IOnlineVarRef> onlineVarRefs = new List<IOnlineVarRef>();
        private bool initDone = false;
        
        public OnlineParameterHandler(IConnectorEditor editor, IConnector connector, IParameterHost parameterHost)
        {
            this.editor = editor;
            this.parameterHost = parameterHost;
            connectorId = connector.ConnectorId;
        }
        
        /// <summary>
        /// Takes the parameters to watch and follows login and logout of the connector's host
        /// device; connects at once where the device is online and the host wants it. Runs once.
        /// </summary>
        public void Init(long[] parameterIds)
        {
            if (initDone)
                return;
            this.parameterIds = parameterIds;
            // The connector's host device supplies the GUID that selects the online device.
            IDeviceObject deviceObject = ((IConnector5)GetReadOnlyConnector()).GetHost();
            onlineDevice = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);
            onlineDevice.AfterDeviceLogin += onlineDevice_AfterDeviceLogin;
            onlineDevice.BeforeDeviceLogout += onlineDevice_BeforeDeviceLogout;
            // Set before any connecting, so a second Init returns at once. Destroy does not reset
            // it, so Init does not run again later.
            initDone = true;
            // The host always gets an initial online or offline report.
            if (onlineDevice.IsConnected && parameterHost.IsOnlineConnectioneToDo())
            {
                ConnectToOnlineParameter();
                parameterHost.PLCStateChangedToOnline();
            }
            else
            {
                parameterHost.PLCStateChangedToOffline();
            }
        }

        public void Destroy()
        {
            // Does nothing if Init never ran.
            if (!initDone)
                return;
            DisconnectFromOnlineParameter();
            if (onlineDevice != null)
            {
                // Removing through new delegates works because delegates to the same method and
                // target compare equal.
                onlineDevice.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(onlineDevice_AfterDeviceLogin);
                onlineDevice.BeforeDeviceLogout -= new BeforeDeviceLogoutEventHandler(onlineDevice_BeforeDeviceLogout);
            }
        }

        public void SuspendMonitoring()
        {
            if ((onlineDevice != null) && (onlineDevice.IsConnected))
            {
                foreach (var varRef in this.onlineVarRefs)
                {
                    // Only watches that are not already suspended get suspended, and nothing
                    // happens while offline.
                    if (varRef.State != VarRefState.Suspend)
                        varRef.SuspendMonitoring();
                }
            }
        }

        public void ResumeMonitoring()
        {
            if ((onlineDevice != null) && (onlineDevice.IsConnected))
            {
                foreach (var varRef in this.onlineVarRefs)
                {
 
                    // Only suspended watches are resumed.
                    if (varRef.State == VarRefState.Suspend )
                        varRef.ResumeMonitoring();
                }
            }
        }

        /// <summary>
        /// Returns null for a null parameter, one that is not IDataElement2 or cannot be watched,
        /// or when CreateWatch throws; callers skip nulls.
        /// </summary>
        public static IOnlineVarRef CreateOnlineRef(IParameter param)
        {
            if (param == null) return null;
            IDataElement2 dataElemWithWatch = param as IDataElement2;
            if ((dataElemWithWatch == null) || (!dataElemWithWatch.CanWatch)) return null;
            try
            {
                return dataElemWithWatch.CreateWatch();
            }
            catch (Exception)
            {
                return null;
            }
        }
        public bool WriteParameterValue(long parId, object value)
        {
            try
            {
                if (onlineDevice.IsConnected)
                {
                    // Linear search for the first watch whose Tag equals parId. It returns false
                    // when offline, when no watch matches, when the watch is not Ready, or on any
                    // exception.
                    foreach (IOnlineVarRef2 varRef in onlineVarRefs)
                    {
                        if ((long)varRef.Tag == parId)
                        {
                            IOnlineDevice2 dev2 = onlineDevice as IOnlineDevice2;
                            if (((IOnlineVarRef)varRef).State != VarRefState.Ready)
                                return false;
                            ((IOnlineVarRef)varRef).PreparedValue = value;
                            // Passes the device's whole PreparedVarRefs collection, not only this
                            // watch.
                            dev2.WriteVariables(dev2.PreparedVarRefs);
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // no special handling 
            }
            return false;
        }
        
        public bool IsOnline
        {
            get
            {
                if (onlineDevice != null && onlineDevice.IsConnected)
                    return true;
                else
                    return false;
            }
        }

        public IOnlineDevice OnlineDevice
        {
            get
            {
                return this.onlineDevice;
            }
        }

        private IConnector GetReadOnlyConnector()
        {
            return editor.ConnectorEditorFrame.GetConnector(connectorId, false);
        }

        public void ConnectToOnlineParameter()
        {
            // If watches exist but the device is offline, nothing new is created.
            bool refsWithoutConnection = ((onlineVarRefs.Count > 0) && (!onlineDevice.IsConnected));
            if (refsWithoutConnection)
                return;
            IConnector connector = GetReadOnlyConnector();

            // No watches for a disabled device.
            if (connector.GetDeviceObject().Disable)
            {
                return;
            }

            IParameter param;
            foreach (long id in parameterIds)
            {
                param = connector.HostParameterSet.GetParameter(id);
                // IDs with no parameter, or with no watch, are skipped, so there can be fewer
                // watches than IDs.
                if (param == null)
                    continue;
                IOnlineVarRef tRef = CreateOnlineRef(param);
                if (tRef == null)
                {
                    continue;
                }
                ((IOnlineVarRef2)tRef).Tag = id;
                tRef.Changed += new OnlineVarRefEventHandler(onlineRef_Changed);
                onlineVarRefs.Add(tRef);
            }
        }

        /// <summary>
        /// True once at least one watch exists.
        /// </summary>
        public bool AreOnlineParameterConnected()
        {
           
            return (onlineVarRefs.Count > 0);
        }

        public void DisconnectFromOnlineParameter()
        {
            foreach (IOnlineVarRef tRef in onlineVarRefs)
            {
                tRef.Changed -= new OnlineVarRefEventHandler(onlineRef_Changed);
                tRef.Release();
            }
            // Cleared after release, so Changed no longer reaches this object.
            onlineVarRefs.Clear();
        }


        private void onlineDevice_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            // When the host does not ask to connect, no watches are made and no state is reported.
            if (parameterHost.IsOnlineConnectioneToDo())
            {
                ConnectToOnlineParameter();
                parameterHost.PLCStateChangedToOnline();
            }
        }

        private void onlineDevice_BeforeDeviceLogout(object sender, OnlineCancelEventArgs e)
        {
            // Watches are released before logout finishes; offline is reported in every case.
            if (onlineVarRefs.Count > 0)
            {
                DisconnectFromOnlineParameter();
            }
            parameterHost.PLCStateChangedToOffline();
        }

        private void onlineRef_Changed(IOnlineVarRef varRef)
        {
            // Ready with a null value, and any state other than Ready or Bad, are ignored.
            if ((varRef.State == VarRefState.Ready) && (varRef.Value != null))
            {
                parameterHost.OnlineValueReceived((long)((IOnlineVarRef2)varRef).Tag, varRef.Value, varRef);
            }
            else if (varRef.State == VarRefState.Bad)
            {
                parameterHost.OnlineValueIsBad((long)((IOnlineVarRef2)varRef).Tag, varRef);
            }
        }

    }
}
