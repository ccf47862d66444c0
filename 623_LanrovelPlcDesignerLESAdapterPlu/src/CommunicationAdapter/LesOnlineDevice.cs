using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using LesDeviceGuid = System.Guid;

using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
	/// <summary>
	/// Represents an PLC device
	/// </summary>
	internal class LesOnlineDevice : ILesOnlineDevice
	{
		/// <summary>
		/// Tracks one connector editor's device and keeps a data connection only while the
		/// application for that device is logged in.
		/// </summary>
		private readonly IConnectorEditor editor;
		public bool IsOnline { get; private set; }
		private IOnlineDevice onlineDevice;
		private Lanrovel.Engineering.Communication.Contracts.Model.IConnection lesConnection;

		/// <summary>
		///     Initializes a new instance of the <see cref="LesOnlineDevice" /> class.
		/// </summary>
		/// <param name="editor">The editor object.</param>
		public LesOnlineDevice(IConnectorEditor editor)
		{
			this.editor = editor;
		}

		/// <summary>
		///     Registers the online events of the editor's device; a device already connected goes
		///     online at once.
		/// </summary>
		public void Init()
		{
			var deviceObject = (IDeviceObject)this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false).GetDeviceObject();
			onlineDevice = SystemInstances.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);
			SystemInstances.OnlineMgr.AfterApplicationLogin += LesOnlineDevice_AfterApplicationLogin;
			((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout += LesOnlineDevice_BeforeApplicationLogout;
			SystemInstances.OnlineMgr.AfterDeviceLogout += OnlineMgr_AfterDeviceLogout;
			if (onlineDevice != null && onlineDevice.IsConnected)
			{
				SetLesDeviceOnline();
			}
		}

		/// <summary>
		///     Unregister all events.
		/// </summary>
		public void Exit()
		{
			// Unsubscribes the online manager handlers and, if a connection is held, releases it
			// and raises the offline state change.
			SystemInstances.OnlineMgr.AfterApplicationLogin -= LesOnlineDevice_AfterApplicationLogin;
			((IOnlineManager6)SystemInstances.OnlineMgr).BeforeApplicationLogout -= LesOnlineDevice_BeforeApplicationLogout;
			SystemInstances.OnlineMgr.AfterDeviceLogout -= OnlineMgr_AfterDeviceLogout;
			if (lesConnection != null)
			{
				LES_Adapter.Instance.RemoveConnection(lesConnection, this);
				lesConnection = null;
				IsOnline = false;
				OnLesOnlineStateChanged(new LesOnlineDeviceEventArgs(IsOnline));
			}
		}

		/// <summary>
		///     Called from LES adapter if the device is online.
		/// </summary>
		private void SetLesDeviceOnline()
		{
			// DE: Gerät ist online von der LES Datenbank hohlen.
			var mixedConnector = this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
			// Starts as the editor's own connector; replaced below when the device is found
			// through a device module or its host.
			var deviceConnector = (IConnector)mixedConnector;
			var deviceObject = (IDeviceObject)mixedConnector.GetDeviceObject();
			var deviceGuid = deviceObject.MetaObject.ObjectGuid;

			var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceGuid);

			if (lesDevice == null)
			{
				// Second lookup: the device may be a module under a data-service device, whose
				// parent connector is then used.
				lesDevice = LES_Adapter.Instance.GetLesDeviceFromDeviceModule(deviceGuid);
				if (lesDevice != null)
				{
					deviceConnector = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(mixedConnector);
				}
			}

			if (lesDevice == null)
			{
				// If Device is not found, find LES device by parent (LES Adapter interface parent device)
				lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(((IConnector5)mixedConnector).GetHost().MetaObject.ObjectGuid);
				// Cleared so that only a connector on the host device that carries the adapter is
				// used; if none has it, no connection is made.
				deviceConnector = null;
				if (lesDevice != null)
				{
					var les_deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid).Object as IDeviceObject;
					if (les_deviceObject != null)
					{
						//check for lesAdapter
						foreach (IConnector connector in les_deviceObject.Connectors)
						{
							if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(connector))
							{
								deviceConnector = connector;
								break;
							}
						}
					}
				}
			}

			var device = lesDevice?.GetDeviceFromLes();
			if (device == null)
			{
				// Without a device description from the data service the state stays unchanged and
				// no event is raised.
				return;
			}

			// DE: Einen neuen Kanal hinzufügen, dann wird der LES Runnable RealExec.r gestartet.
			if (lesDevice != null && deviceConnector != null)
			{
				lesConnection = LES_Adapter.Instance.AddConnection(this, deviceConnector, device);
				IsOnline = true;
				OnLesOnlineStateChanged(new LesOnlineDeviceEventArgs(IsOnline));
			}
		}

		/// <summary>
		/// Only acts when the guid is this editor's device and a connection is held; any exception
		/// while releasing is swallowed so logout handling continues.
		/// </summary>
		public void SetOffline(LesDeviceGuid guidDevice)
		{
			try
			{
				if (onlineDevice != null && guidDevice == ((IOnlineDevice10)onlineDevice).DeviceObjectGuid && lesConnection != null)
				{
					LES_Adapter.Instance.RemoveConnection(this.lesConnection, this);
					lesConnection = null;
					this.IsOnline = false;
					this.OnLesOnlineStateChanged(new LesOnlineDeviceEventArgs(this.IsOnline));
				}
			}
			catch (Exception)
			{ }
		}

		private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			SetOffline(e.GuidObject);
		}

		private void LesOnlineDevice_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
		{
			if (!(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object is IApplicationObject appObject))
			{
				return;
			}

			// Order matters: the client is removed and state raised before the controller's
			// channels are dropped from the local list.
			if (onlineDevice != null && appObject != null && lesConnection != null && appObject.DeviceGuid == ((IOnlineDevice10)onlineDevice).DeviceObjectGuid)
			{
				LES_Adapter.Instance.RemoveConnection(lesConnection, this);
				lesConnection = null;
				IsOnline = false;
				OnLesOnlineStateChanged(new LesOnlineDeviceEventArgs(IsOnline));

				// The Channle will be removed when the connection to the plc will be terminated (because of Logout)
				// So Channel needs to be removed from local list
				LES_Adapter.Instance.RemoveAllChannelsFromController(onlineDevice);
			}
		}
		private void LesOnlineDevice_AfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			if (!(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object is IApplicationObject appObject))
			{
				return;
			}

			// Only logins of applications on this editor's device bring it online.
			if (onlineDevice != null && appObject.DeviceGuid == ((IOnlineDevice10)onlineDevice).DeviceObjectGuid)
			{
				// Gerät ist online
				SetLesDeviceOnline();
			}
		}

		public event EventHandler<LesOnlineDeviceEventArgs> LesOnlineStateChanged;
		protected virtual void OnLesOnlineStateChanged(LesOnlineDeviceEventArgs e)
		{
			LesOnlineStateChanged?.Invoke(this, e);
		}

		public class LesOnlineDeviceEventArgs : EventArgs
		{
			public LesOnlineDeviceEventArgs(bool isOnline)
			{
				IsOnline = isOnline;
			}

			public bool IsOnline { get; }
		}
	}
}
