using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	/// <summary>
	/// base class that wraps an instance of <see cref="IOnlineDevice"/> optionally, which gets invoked when the generic code path hits the plugin.
	/// </summary>
	public abstract class AbstractUnderlyingConnection
    {
		
        /// <summary>
        /// initializer, to be invoked directly after the constructor
        /// </summary>
        /// <param name="guidDeviceObject">guid of device object</param>
        /// <param name="onlinedeviceToWrap">eigentliche Kommunikationssteuerung - kann auch null sein, dann wird die Implementierung gekapselt</param>
        public virtual void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
        {
            SafetyOnlineDeviceInterfaceGuid = guidDeviceObject;
            // The cast gives null when the wrapped device does not implement IOnlineDevice11. In
            // that case a plain IOnlineDevice is handled as if no device were wrapped.
            _onldevInterfaceSafetySP = onlinedeviceToWrap as IOnlineDevice11; //zeigt entweder auf Base-Implementation, oder evtl. auf einen gerade gekappselten IOnlineDevice

            // This must come after the guid assignment, because the name is looked up through
            // SafetyOnlineDeviceInterfaceGuid.
            UpdatePlcObjectName();
            // The project name is read once here and is not refreshed afterwards.
            _stProjectName = CommHelper.GetPrimaryProjectName();
		}

        private IOnlineDevice11 _onldevInterfaceSafetySP = null;

        /// <summary>
        /// access to the IOnlineDevice that is wrapped, which is either the default one, or something that is later inserted into the chain of IOnlineDevices
        /// </summary>
        internal IOnlineDevice11 SafetyOnlineDeviceInterface
        {
            // The setter lets another device be inserted into the chain after Initialize.
            // SessionId, IsConnected, the events and connect/disconnect all follow the current
            // value.
            get { return _onldevInterfaceSafetySP; }
            set { _onldevInterfaceSafetySP = value; }
        }

        #region implement IOnlineDevice
        /// <summary>
        /// getter for wrapped IOnlineDevice-Interface
        /// </summary>
        internal IOnlineDevice WrappedIOnlineDevice
        {
            get { return _onldevInterfaceSafetySP; }
        }
        #endregion

        private Guid _guidDeviceObject = Guid.Empty; // safety project's device object GUID

        internal Guid SafetyOnlineDeviceInterfaceGuid { get { return _guidDeviceObject; } private set { _guidDeviceObject = value; } }

        private string _stPlcObjectName = string.Empty; // device object name

        /// <summary>
        /// name of device object and program name 
        /// </summary>
        internal string PlcObjectName { get { return _stPlcObjectName; } private set { _stPlcObjectName = value; } }

        protected void UpdatePlcObjectName()
        {
            PlcObjectName = CommHelper.GetNameOfDeviceObject(SafetyOnlineDeviceInterfaceGuid);
        }

		private string _stProjectName = string.Empty;

		internal string ProjectName { get { return _stProjectName; } }

        /// <summary>
        /// the session id of the wrapped connection, 0 if there is no wrapped device
        /// </summary>
        public int SessionId
        {
            // Zero means "no session" when nothing is wrapped.
            get { return _onldevInterfaceSafetySP == null ? 0 : _onldevInterfaceSafetySP.SessionId; }            
        }

        /// <summary>
        /// whether there is a physical connection
        /// </summary>
        public virtual bool IsConnected
        {
            // This is false rather than an exception when nothing is wrapped.
            get { return _onldevInterfaceSafetySP != null && _onldevInterfaceSafetySP.IsConnected; }
        }

		#region wrapped events

        public event BeforeDeviceLoginEventHandler BeforeDeviceLogin
        {
            // Handlers are attached to the wrapped device itself. If SafetyOnlineDeviceInterface
            // is later replaced, they stay attached to the previous instance.
            add { _onldevInterfaceSafetySP.BeforeDeviceLogin += value; }
            remove { _onldevInterfaceSafetySP.BeforeDeviceLogin -= value; }
        }

        public event AfterDeviceLogoutEventHandler AfterDeviceLogout
        {
            add { _onldevInterfaceSafetySP.AfterDeviceLogout += value; }
            remove { _onldevInterfaceSafetySP.AfterDeviceLogout -= value; }
        }
		#endregion

	    internal void DoOnlDevDisconnect()
	    {
	        if (_onldevInterfaceSafetySP != null)
	        {
	            _onldevInterfaceSafetySP.Disconnect();
	        }
	    }

	    internal void DoOnlDevConnect()
	    {
	        try
	        {
	            if (!IsConnected)
	            {
	                // Connect is called through the AbstractSessionInterface type when the wrapped
	                // device is one. Otherwise it is called through the interface, if a device is wrapped.
	                if (_onldevInterfaceSafetySP is AbstractSessionInterface)
	                {
	                    ((AbstractSessionInterface) _onldevInterfaceSafetySP).Connect();
	                }
	                else if (_onldevInterfaceSafetySP != null)
	                {
	                    _onldevInterfaceSafetySP.Connect();
	                }
	            }
	        }
	        catch
	        {
	            // A failed connect can leave the link open, so it is closed before rethrowing. The
	            // caller then gets the original exception with no live connection left behind.
	            if (IsConnected)
	            {
	                DoOnlDevDisconnect();                    
	            }
	            // A bare throw keeps the original exception and its stack trace.
	            throw;
	        }

	    }

    }







}
