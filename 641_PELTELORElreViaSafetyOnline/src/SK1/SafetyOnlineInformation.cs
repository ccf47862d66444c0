// Written from its callers (SafetyOnlineInformationPage, which derives from it, and the online commands that
// refresh or reset the page in front; in no part): the safety online information page's view.
using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>
    /// The information view of a safety controller: a refresh button and the controller's state as the device
    /// answers it (state, firmware, node name, boot application, tele access, confirmed connection), or the
    /// message why there is none.
    /// </summary>
    public class SafetyOnlineInformation : UserControl
    {
        private readonly SafetyOnlineDevice _safetyOnlineDevice;
        private readonly ISafetyPinUtil _safetyPinUtil;
        private readonly ICommandManager2 _commandManager;
        private readonly TextBox _textInformation;

        public SafetyOnlineInformation(SafetyOnlineDevice safetyOnlineDevice, ISafetyPinUtil safetyPinUtil, ICommandManager2 commandManager)
        {
            _safetyOnlineDevice = safetyOnlineDevice;
            _safetyPinUtil = safetyPinUtil;
            _commandManager = commandManager;

            _textInformation = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            Button buttonRefresh = new Button { Text = "Refresh", Dock = DockStyle.Top };
            buttonRefresh.Click += (sender, e) => UpdateContent();
            Controls.Add(_textInformation);
            Controls.Add(buttonRefresh);
            ResetPageView();
        }

        /// <summary>The text the view shows.</summary>
        internal string InformationText
        {
            get { return _textInformation.Text; }
        }

        /// <summary>Forgets the shown information (the device's address changed, or its application was deleted).</summary>
        public void ResetPageView()
        {
            _textInformation.Text = Strings.ErrorNoInfoAvailable;
        }

        /// <summary>Asks the device for its state and shows it, or the message why there is none.</summary>
        public void UpdateContent()
        {
            if (_safetyOnlineDevice == null)
            {
                ResetPageView();
                return;
            }
            SafetyOnlineInformationDeviceState state;
            SosSrtsReply reply;
            byte[] baInfo;
            string stMessages;
            bool bShowMessagesInDialog;
            if (!_safetyOnlineDevice.GetOnlineInformation(this, out state, out reply, out baInfo, out stMessages, out bShowMessagesInDialog) || state == null)
            {
                _textInformation.Text = string.IsNullOrEmpty(stMessages) ? Strings.ErrorNoInfoAvailable : stMessages;
                if (bShowMessagesInDialog)
                    MessageBox.Show(this, _textInformation.Text);
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("State: " + state.SrtsDeviceState);
            sb.AppendLine("Firmware: " + state.Firmware);
            sb.AppendLine("Node name: " + state.NodeName);
            sb.AppendLine("Boot application: " + (state.HasBootAppOnDevice ? "yes" : "no") + (state.HasBootAppPin ? " (pin)" : string.Empty));
            sb.AppendLine("Tele access: " + state.TeleAccessState);
            sb.AppendLine("Confirmed connection: " + (state.ConfirmedConnection ? "yes" : "no"));
            _textInformation.Text = sb.ToString();
        }
    }
}
