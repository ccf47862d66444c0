/*
 * Keeps a cached snapshot of who is logged in to the online device of the primary project's active
 * application, and shows it as a status bar field. The model listens to application login and
 * logout, to primary project switches and to active application changes, and calls Update to look
 * up the online application again and refill its strings. The status field holds one model and
 * reads only its IsOnline flag and cached strings for its text, tooltip and visibility. Dispose
 * unhooks the global handlers that the constructor attached.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class OnlineUserStatusFieldModel : IDisposable
    {
        private IOnlineApplication _onlApp;
        private string _onlineUserName = string.Empty, _onlineDeviceName = string.Empty, _deviceName = string.Empty, _targetVendor = string.Empty, _targetNodeName = string.Empty, _targetNodeAddress = string.Empty;
        internal OnlineUserStatusFieldModel()
        {
            // These handlers live on global managers and keep the model reachable until Dispose
            // removes them.
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnApplicationLoginOrLogout;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnApplicationLoginOrLogout;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Moves the active-application handler from the old project to the new one, so that
            // only the current primary project's changes cause a refresh.
            if (oldProject != null)
                oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
            if (newProject != null)
                newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
        }

        private void OnActiveApplicationChanged(IProject project)
        {
            Update();
        }

        public void Dispose()
        {
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnApplicationLoginOrLogout;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnApplicationLoginOrLogout;
            // Only the current primary project is unhooked here, which matches the single project
            // that OnPrimaryProjectSwitched keeps subscribed.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                APEnvironment.Engine.Projects.PrimaryProject.ActiveApplicationChanged-= OnActiveApplicationChanged;
        }

        private void OnApplicationLoginOrLogout(object sender, OnlineEventArgs e)
        {
            Update();
        }
        
        private void OnActiveOnlineUserChanged(object sender, OnlineEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            try
            {
                //ActiveApplication of this device?
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                // With no primary project, or no active application, this falls back to
                // Guid.Empty.
                Guid activeApp = project?.ActiveApplication ?? Guid.Empty;

                // Unhook the previous device's user-change event before _onlApp is replaced, so
                // that handlers do not pile up across updates and an old device no longer triggers
                // refreshes.
                if (_onlApp != null)
                {
                    var device = _onlApp.OnlineDevice as IOnlineDeviceSecurity2;
                    if (device != null)
                        device.ActiveOnlineUserChanged -= OnActiveOnlineUserChanged;
                }

                _onlApp = APEnvironment.OnlineMgr.GetApplication(activeApp);
                
                if (IsOnline)
                {
                    ResetTexts();
                    _onlineUserName = _onlApp.Equals(Guid.Empty) ? null : UserManagementHelper.GetOnlineUserName(_onlApp.OnlineDevice);

                    IOnlineDevice4 onlineDevice4 = _onlApp.OnlineDevice as IOnlineDevice4;
                    if (onlineDevice4 != null)
                    {
                        // The address currently in use is stored as display text for the tooltip.
                        IDeviceAddress deviceAddress = onlineDevice4.GetDeviceAddressInUse();
                        _targetNodeAddress = deviceAddress.ToString();
                    }

                    IOnlineDevice10 onlineDevice10 = _onlApp.OnlineDevice as IOnlineDevice10;
                    if (onlineDevice10 != null)
                    {
                        Guid devObjGuid = onlineDevice10.DeviceObjectGuid;
                        // The device object's GUID is looked up in the primary project to get its
                        // object name, and a missing stub gives an empty name.
                        var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, devObjGuid);
                        _deviceName = metaObjectStub?.Name ?? string.Empty;
                    }

                    // The out arguments write straight into the cached fields.
                    if (_onlApp.OnlineDevice is IOnlineDevice11)
                        (_onlApp.OnlineDevice as IOnlineDevice11).GetTargetIdent(out _onlineDeviceName, out _targetVendor, out _targetNodeName);
                    
                    // Subscribing here means that a user change on the device refreshes the user
                    // name without a new login.
                    var onlineDevice = _onlApp.OnlineDevice as IOnlineDeviceSecurity2;
                    if(onlineDevice!= null)
                        onlineDevice.ActiveOnlineUserChanged += OnActiveOnlineUserChanged;
                }
                else
                    ResetTexts();
            }
            catch { }
        }

        private void ResetTexts()
        {
            _onlineUserName = _onlineDeviceName = _targetVendor = _targetNodeName = _targetNodeAddress = string.Empty;
        }

        internal bool IsOnline
        {
            get
            {
                try
                {
                    // Reading OnlineDevice can throw, and that case is reported as offline.
                    return _onlApp != null && _onlApp.OnlineDevice != null;
                }
                catch
                {
                    return false;
                }
            }
        }
        internal string OnlineUserName { get { return _onlineUserName; } }
        internal string OnlineDeviceName { get { return _onlineDeviceName; } }
        internal string DeviceName { get { return _deviceName; } }
        internal string TargetNodeName { get { return _targetNodeName; } }
        internal string TargetNodeAddress { get { return _targetNodeAddress; } }
    }

    /// <summary>
    /// The fixed GUID gives the status field type a stable identity.
    /// </summary>
    [TypeGuid("{20A2C813-0253-495E-8EFC-E9D0076F999D}")]
    public class OnlineUserStatusField : ITextStatusField, IHasToolTip
    {
        private readonly OnlineUserStatusFieldModel _model;

        public OnlineUserStatusField()
        {
            _model = new OnlineUserStatusFieldModel();
        }

        public Color BackColor
        {
            get { return Color.Transparent; }
        }

        public ICommand DoubleClickCommand
        {
            get { return null; }
        }

        public Color ForeColor
        {
            get { return Color.Black; }
        }

        public string Text
        {
            // When offline, the Anonymous text is inserted into the OnlineUser format in place of
            // a user name.
            get { return string.Format(Strings.OnlineUser, _model.IsOnline ? _model.OnlineUserName : Strings.Anonymous); }
        }

        public string ToolTipText
        {
            get
            {
                // The tooltip is filled from the cached model strings only while online, and is
                // empty otherwise.
                if (_model.IsOnline)
                    return string.Format(Strings.ToolTipOnlineUserStatusField, _model.DeviceName, _model.OnlineDeviceName, _model.TargetNodeName,_model.TargetNodeAddress);
                return string.Empty;
            }
        }

        public bool Visible
        {
            // The field hides itself whenever the model has no online device.
            get { return _model.IsOnline; }
        }

        public int Width
        {
            get { return 200; }
        }
    }
}
