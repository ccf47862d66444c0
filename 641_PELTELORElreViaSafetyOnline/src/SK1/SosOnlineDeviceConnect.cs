using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineHelpers;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

using ElreviaMessageService;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    // Implements stuff to be called after the regular new connection handling
    // to open a connection to a SK-OS device (already connected to any SrtsMaster) and start the new SK-OS session on it.
    [ConditionalActivateMessages("AP.Safety")]
    static class SosOnlineDeviceConnect
    {
        /// <summary>
        /// Begin phase prepared device configuration.
        /// </summary>
        /// <param name="guidDeviceObject">The device object guid of the to the current SosOnlineDeviceConnect object associated device object.</param>
        /// <param name="stProjectName">The project name of the to the current SosOnlineDeviceConnect object associated device object.</param>
        /// <param name="ciLastConnectIdent">The last successful prepared connect (saved explicitly in the Project by using the configured "PropReplyValues").</param>
        /// <param name="uiConnectID">Output of the already exsiting connect ID, if set to valid. Otherwise = 0</param>
        internal static void BeginDeviceConnect(Guid guidDeviceObject, string stProjectName, SosConnectionIdent ciLastConnectIdent, out UInt32 uiConnectID)
        {
            // Throws on an empty guid or a null project name. An empty project name is accepted
            // and is compared like any other value.
            if (Guid.Empty == guidDeviceObject || null == stProjectName)
            {
                throw new ArgumentException();
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // Because of the duration of a PLC connect, without delayed actions, the dialog and parsing must not be valid together.
            SosOnlineController.AddDialogConfirmation(guidDeviceObject, 0);

            // Build here decision conditions for "already connected", if something has changed since last valid connection.
            if (null == ciLastConnectIdent
                || stProjectName != ciLastConnectIdent.ProjectName
                || InternalHelper.GetUniqueHostID() != ciLastConnectIdent.HostName
                || InternalHelper.GetWindowsUserName() != ciLastConnectIdent.UserName
                || guidDeviceObject != ciLastConnectIdent.DeviceObjectGuid)
            {
                uiConnectID = 0; // Return: No connect ident setup generating.
            }
            else
            {
                uiConnectID = ciLastConnectIdent.ID; // Return: Connect ident setup for generating is already available.
            }
        }


        /// <summary>
        /// Stop phase prepared device configuration.
        /// </summary>
        /// <param name="guidDeviceObject">The device object guid of the to the current SosOnlineDeviceConnect object associated device object.</param>
        internal static void EndDeviceConnect(Guid guidDeviceObject)
        {
            SosOnlineController.RemoveDialogConfirmation(guidDeviceObject, 0);
        }


        /// <summary>
        /// Maps the two dialog outcomes to one of four results. Example: OK with no confirmation
        /// gives ACCESS_TELEACCESS, and Cancel with confirmation gives CANCELLED_CONFIRMED.
        /// </summary>
        private static SosDialogConnectResult BuildSosDialogConnectResult(bool bOk, bool bConfirmed)
        {
            if (bOk)
            {
                if (bConfirmed)
                {
                    return SosDialogConnectResult.ACCESS_CONFIRMED;
                }
                else
                {
                    return SosDialogConnectResult.ACCESS_TELEACCESS;
                }
            }
            else //  (bCancel)
            {
                if (bConfirmed)
                {
                    return SosDialogConnectResult.CANCELLED_CONFIRMED;
                }
                else
                {
                    return SosDialogConnectResult.CANCELLED_TELEACCESS;
                }
            }
        }

        /// <summary>
        /// Begin phase new configuration. Again: This must be called after successful reception of the reply for the phases: 0x8200/0x0000 and 0x3000/0x0002 .
        /// </summary>
        /// <param name="guidDeviceObject">The device object guid of the to the current SosOnlineDeviceConnect object associated device object.</param>
        /// <param name="uiTempConnectID">The result by 'BeginDeviceConnect': If !=0:  already connected by give identification; if 0: not already configured for connection by this identification.</param>
        /// <param name="stNameOfDeviceObject">The device object name of the to the current SosOnlineDeviceConnect object associated device object.</param>
        /// <param name="stNodeName">The name of an available PLC node.</param>
        /// <param name="stPlcIdent">The PLC identification.</param>
        /// <param name="stCustomPlcInfo">Custom defined information, which are not at least PLC overall scope.</param>
        /// <param name="ctConnectionType">The type of the Link connect operation.</param>
        /// <param name="dtDialogType">The type of the dialog displayed for the user.</param>
        /// <param name="stUserName">An additional user name text for a dedicated and specfific confirmation handling.</param>
        /// <param name="abyRequestData">Output of a full filled request data buffer ready for sending via SrtsService 0x3000/0x0001.</param>
        internal static SosDialogConnectResult BeginDeviceNewConnect(        
            Guid guidDeviceObject, 
            UInt32 uiTempConnectID, 
            string stNameOfDeviceObject, 
            string stNodeName, 
            string stPlcIdent, 
            string stCustomPlcInfo, 
            SosConnectionType ctConnectionType, 
            SosDialogConnectDisplayType dtDialogType, 
            string stUserName,
            out byte[] abyRequestData)
        {
            abyRequestData = null;  // Return value by out parameter.
            SosDialogConnectResult dlgresponse;
            String stNewInstanceID = null;
            String stNewNodeName = null;
            byte[] abyTelePwHash = null;                            // More than 32 Byte for long passwords is possible.
            bool bCnnIsConfirmed = false;
            s_stNodeNameFromDialog = String.Empty;

            InternalHelper.AssertArgument(Guid.Empty != guidDeviceObject);
            InternalHelper.AssertArgument(false == String.IsNullOrEmpty(stNameOfDeviceObject));
            InternalHelper.AssertArgument(false == String.IsNullOrEmpty(stNodeName));
            InternalHelper.AssertArgument(false == String.IsNullOrEmpty(stCustomPlcInfo));
            InternalHelper.AssertArgument(false == String.IsNullOrEmpty(stPlcIdent));
            InternalHelper.AssertArgument(false == String.IsNullOrEmpty(stUserName));
            // Only the two confirm types are accepted, so the dialogs never see any other
            // connection type.
            InternalHelper.AssertArgument(SosConnectionType.CONFIRM_BY_ACTION == ctConnectionType || SosConnectionType.CONFIRM_BY_ID == ctConnectionType);    // Unknown types are here not allowed.  

            SrtsServiceWriter serviceWrtieRequest;
            if (SosDialogConnectDisplayType.RENAME_NO_TELEACCESS == dtDialogType)
            {                
                // Special dialog for renamng.
                bCnnIsConfirmed = true;
                DialogSafetyRenameDevice dlgrename = new DialogSafetyRenameDevice();
                // stNewNodeName is still null at this point. The dialog receives null, and the
                // entered name is read back from NewNodeName after it closes.
                dlgrename.Initialize(guidDeviceObject, ctConnectionType, stNameOfDeviceObject, stPlcIdent, stNodeName, stNewNodeName, stCustomPlcInfo);
                DialogResult resultdlg = DialogResult.Cancel;
                resultdlg = dlgrename.ShowDialog(SosHelper.FrameForm);
                dlgresponse = BuildSosDialogConnectResult(resultdlg == DialogResult.OK, true);                            
                stNewNodeName = dlgrename.NewNodeName;
                stNewInstanceID = dlgrename.InstanceID;
                // Not:  Confirmation id  must be all the time forced here.
                abyTelePwHash = null;
            }
            else
            {
                // Normal dialog for ordinary new connect.
                DialogSafetyNewConnect dlgnewconnect = new DialogSafetyNewConnect();
                dlgnewconnect.Initialize(guidDeviceObject, ctConnectionType, stNameOfDeviceObject, stPlcIdent, stNodeName, stCustomPlcInfo, SosDialogConnectDisplayType.NEWCONNECT_TELEACCESS_ENABLED == dtDialogType);
                DialogResult resultdlg = DialogResult.Cancel;
                resultdlg = dlgnewconnect.ShowDialog(SosHelper.FrameForm);
                // In the normal dialog the user's choice decides between the confirmed request and
                // the tele-access request.
                bCnnIsConfirmed = dlgnewconnect.IsSelectedConfirmedConnection;
                dlgresponse = BuildSosDialogConnectResult(resultdlg == DialogResult.OK, bCnnIsConfirmed);
                // A normal new connect keeps the given node name, and only the rename dialog can
                // change it.
                stNewNodeName = stNodeName;
                stNewInstanceID = dlgnewconnect.InstanceID;
                // The hash has to stay available until it is written into the request below.
                abyTelePwHash = dlgnewconnect.GetTelePwHash();          // Must now still be in scope for the followed service request.
            }
            // The rename dialog always forces the confirmed path. Only the normal dialog can
            // choose the tele-access path, where a password hash and the user name replace the
            // connect ID and node name in the request.
            if (bCnnIsConfirmed)
            {
                // Builds full filled request data buffer, ready for sending via SrtsService 0x3000/0x0001
                InternalHelper.AssertInternal(null == abyTelePwHash || SosDialogConnectDisplayType.RENAME_NO_TELEACCESS != dtDialogType);
                InternalHelper.AssertInternal(false == String.IsNullOrEmpty(stNewNodeName));
                InternalHelper.AssertInternal(null != stNewInstanceID);

                // Before reading / configuring any further new PLC: Store which master we want to use from now on.
                SosOnlineController.AddDialogConfirmation(guidDeviceObject, 1);

                // Builds request data buffer, ready for sending via SrtsService 0x3000/0x0001
                serviceWrtieRequest = new SrtsServiceWriter();
                // The first field is the connect ID from BeginDeviceConnect: 0 means no earlier
                // identity fits, so the controller is asked to set up a new one.
                serviceWrtieRequest.WriteUInt32(uiTempConnectID);                
                // In the confirmed branch the result can only be ACCESS_CONFIRMED or
                // CANCELLED_CONFIRMED, so the flag written is 1 for accept and 0 for cancel. The
                // request is still built on cancel so the controller receives the refusal.
                if (dlgresponse == SosDialogConnectResult.ACCESS_CONFIRMED)
                {
                    serviceWrtieRequest.WriteUInt32(1);
                }
                else
                {
                    InternalHelper.AssertInternal(dlgresponse == SosDialogConnectResult.CANCELLED_CONFIRMED);
                    serviceWrtieRequest.WriteUInt32(0);
                }
                // The node name (0x9002) and the instance ID (0x9003) go after the connect ID and
                // the accept flag, in that order.
                serviceWrtieRequest.WriteStrBlob(0x9002, stNewNodeName);
                serviceWrtieRequest.WriteStrBlob(0x9003, stNewInstanceID);                
                // Both branches finish with WriteAlign40 so the buffer is padded before GetBuffer.
                serviceWrtieRequest.WriteAlign40();
            }
            else
            {
                // Builds request data buffer, ready for sending via SrtsService 0x3000/0x0001
                InternalHelper.AssertInternal(null != abyTelePwHash);
                InternalHelper.AssertInternal(false == String.IsNullOrEmpty(stNewNodeName));
                InternalHelper.AssertInternal(null != stNewInstanceID);
                serviceWrtieRequest = new SrtsServiceWriter();
                // The tele-access layout is the password hash blob (0x9051), the user name blob
                // (0x9050), then the accept flag. The hash can be longer than 32 bytes, so it is
                // written as a blob and not at a fixed width.
                serviceWrtieRequest.WriteMemBlob(0x9051, abyTelePwHash);
                serviceWrtieRequest.WriteStrBlob(0x9050, stUserName);
                if (dlgresponse == SosDialogConnectResult.ACCESS_TELEACCESS)
                {
                    serviceWrtieRequest.WriteUInt32(1);
                }
                else
                {
                    InternalHelper.AssertInternal(dlgresponse == SosDialogConnectResult.CANCELLED_TELEACCESS);
                    serviceWrtieRequest.WriteUInt32(0);
                }
                serviceWrtieRequest.WriteAlign40();                
            }

            abyRequestData = serviceWrtieRequest.GetBuffer();   // Out parameter
            // The node name is kept in a static field until ParseNewConnect or EndDeviceNewConnect
            // clears it. Because there is only one slot, only one new connect can be open at a
            // time. A second BeginDeviceNewConnect before the parse would overwrite the first
            // one's name.
            s_stNodeNameFromDialog = stNewNodeName;             // Store for later using in parse.
            return dlgresponse; // Out parameter return. Evaluated by Mgr for initiating the next protocol phase or canceling.
        }


        /// <summary>
        /// Parse reply of new configuration. Again: This must be called after successful reception of the reply for the phases:   0x8200/0x0000, 0x3000/0x0002 and: 0x3000/0x0001 .
        /// </summary>
        /// <param name="srReply">Received service protocol reply.</param>
        /// <param name="guidDeviceObject">The actuel configured device object reference.</param>
        /// <param name="stProjectName">The active project name.</param>
        /// <param name="cpConnectionIdent">Output of a full filled connection identification. (Only a parameter. Nut stored internally.)</param>
        internal static void ParseNewConnect(SosSrtsReply srReply, Guid guidDeviceObject, string stProjectName, out SosConnectionIdent cpConnectionIdent)
        {            
            // The out parameter is set first so that a rejected reply returns null and an
            // exception leaves it unassigned in no case.
            cpConnectionIdent = null; // Return out parameter not nullable.
            if (null == srReply || Guid.Empty == guidDeviceObject || null == stProjectName)
            {
                throw new System.ArgumentException();
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // Only service code 0x0201 is accepted as a new-connect reply. Any other reply is
            // rejected before its data is read.
            if (0x0201 != srReply.ServiceCode)
            {
                throw new System.ArgumentException();
            }
            InternalHelper.DoNothingButRespectCodingRules();           

            // Reply code 1 means confirmed and yields an identity. Code 0 means rejected and
            // leaves the out parameter null without an error. Any other code throws with the
            // connection-error text.
            if (1 != srReply.ReplyCode)
            {
                if (0 != srReply.ReplyCode)
                {
                    Debug.WriteLine("Error while parsing new connection reply: " + srReply.ReplyCode);
                    throw new ArgumentException(ResourcesSK1.FeedbackErrConnection);
                }
                {
                    // Nothing to do for rejecting replies.
                    InternalHelper.DoNothingButRespectCodingRules();
                }                
            }
            else            
            {
                // Parse mandatory confirmed replies
                SrtsSafetyReader serviceReadReply = new SrtsSafetyReader(srReply.GetData());
                // The first UInt32 of a confirmed reply is the connect ID that BeginDeviceConnect
                // later returns when nothing has changed.
                UInt32 uiConnectID = serviceReadReply.ReadUInt32();                
                // Host and user are read again now, so the stored identity describes the machine
                // and account that made this connection.
                cpConnectionIdent = new SosConnectionIdent(
                    uiConnectID,
                    stProjectName,
                    guidDeviceObject,
                    InternalHelper.GetUniqueHostID(),
                    InternalHelper.GetWindowsUserName(),
                    s_stNodeNameFromDialog);
                // After a confirmed parse the static node name is cleared. After a rejected reply
                // (code 0) it is left as set and is only cleared by the next BeginDeviceNewConnect
                // or by EndDeviceNewConnect.
                s_stNodeNameFromDialog = String.Empty; // Clean up.
            }
            // Confirmation level 1 is removed after both confirmed and rejected replies. When the
            // reply code is unknown, the throw skips this step, so the caller must then call
            // EndDeviceNewConnect to release it.
            SosOnlineController.RemoveDialogConfirmation(guidDeviceObject, 1);   
        }

        /// <summary>
        /// Error: Stop phase new configuration. 
        /// </summary> 
        /// <param name="guidDeviceObject">The device object guid of the to the current SosOnlineDeviceConnect object associated device object.</param>
        internal static void EndDeviceNewConnect(Guid guidDeviceObject)
        {
            if (Guid.Empty == guidDeviceObject)
            {
                throw new System.ArgumentException();
            }
            InternalHelper.DoNothingButRespectCodingRules();

            // Clears the name kept from the dialog and releases level 1 when a new connect is
            // abandoned.
            s_stNodeNameFromDialog = String.Empty; // Clean up.
            SosOnlineController.RemoveDialogConfirmation(guidDeviceObject, 1);
        }


        // The data resource must be stored between begin and end. 
        static private String s_stNodeNameFromDialog = String.Empty;
    }

    // Connect Identification with guaranteed uniqueness.
    [ConditionalActivateMessages("AP.Safety")]
    class SosConnectionIdent
    {
        private UInt32 _uiID = 0;
        private String _stProjectName = String.Empty;
        private Guid _guidDeviceObject = Guid.Empty;
        private String _stHostName = String.Empty;
        private String _stUserName = String.Empty;
        private String _stNodeName = String.Empty;

        /// <summary>
        /// Stores the values as given. Null strings are not replaced by the empty-string defaults.
        /// </summary>
        internal SosConnectionIdent(UInt32 uiID, String stProjectName, Guid guidDeviceObjectGuid, String stHostName, String stUserName, String stNodeName)
        {
            this._uiID = uiID;
            this._guidDeviceObject = guidDeviceObjectGuid;
            this._stHostName = stHostName;
            this._stProjectName = stProjectName;
            this._stUserName = stUserName;
            this._stNodeName = stNodeName;
        }

        internal UInt32 ID
        {
            get { UInt32 v = this._uiID; return v; }
            set { this._uiID = value; }
        }

        internal String ProjectName
        {
            get { String v = this._stProjectName; return v; }
            set { this._stProjectName = value; }
        }

        internal Guid DeviceObjectGuid
        {
            get { Guid v = this._guidDeviceObject; return v; }
            set { this._guidDeviceObject = value; }
        }

        internal String HostName
        {
            get { String v = this._stHostName; return v; }
            set { this._stHostName = value; }
        }

        internal String UserName
        {
            get { String v = this._stUserName; return v; }
            set { this._stUserName = value; }
        }

        internal String NodeName
        {
            get { String v = this._stNodeName; return v; }
            set { this._stNodeName = value; }
        }
    }
}
