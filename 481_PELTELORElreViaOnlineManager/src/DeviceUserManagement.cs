/*
 * Wraps a device's user and group management as request and reply services sent through one
 * IOnlineDevice. Each device call builds a service in group 0x0C with an operation number, adds
 * tagged data, executes it and scans the reply tags, reading tag 0xFF7F as the result code. Upload
 * fills the cached user and group lists from the device, Download writes them back, and Load and
 * Save move the same lists to and from XML. On runtimes at or above RTS_VERSION_35160 that offer
 * IOnlineDeviceSecurity2, password operations use two steps: step 1 fetches a challenge, a seed
 * and a service string, and step 2 sends the password encrypted with them.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.OnlineManager
{
  using System;
  using System.IO;
  using System.Text;
  using System.Windows.Forms;
  using System.Globalization;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.Online;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.OnlineUI;
  using PELTELOR.ElreVia.Logging;
  using System.Diagnostics;
  using System.Xml;
  using ELREVIA.Online.Services;

  [SuppressMessage("Major Code Smell",
    "S1200:Classes should not be coupled to too many other classes",
    Justification = "Could be done by a specific issue")]
  internal class DeviceUserManagement : IDeviceUserManagement5
  {
    /// <summary>
    /// Connection on which every service is created and executed. It is set once in the
    /// constructor, which rejects null, so later code uses it without checks.
    /// </summary>
    private readonly IOnlineDevice _onlineDevice;

    /// <summary>
    /// Cached users. Upload replaces it with a fresh empty list before parsing, so after a failed
    /// upload it holds only what was parsed before the failure, not the earlier content. Download
    /// sends it and Save writes it.
    /// </summary>
    private DeviceUserList _userList;
    /// <summary>
    /// Cached groups. They are reset and filled by Upload just like the user list, and are written
    /// by Download and Save.
    /// </summary>
    private DeviceGroupList _groupList;

    /* OnlineManager global constants
     * ---------------------------------------
     */

    // Version of user management since ELREVIA V3.5 SP12
    private const uint USER_MGR_VERSION_35SP12 = 0x03050C00;
    /// <summary>
    /// Prefix the device puts on backup file paths. Export strips it from the server file name to
    /// build the local name. Import writes the same text followed by a slash when it names the
    /// destination on the device.
    /// </summary>
    private const string USER_MGR_BACKUP_PLACEHOLDER = "$UserMgr$";

    // Device error codes:
    private enum ErrorCodes : uint
    {
      ERR_OK = 0,
      ERRO_FAILED = 0x01,
      ERR_PARAMETER = 0x02,
    }

    // Device service tags:
    private enum ServiceTags : uint
    {
      /// <summary>
      /// TAG_USERMGR_USER carries the user name in the SP16 remove-user request. The same value
      /// 0x10 is written literally as the user-name tag in services 0x12 and 0x0B and in the step-2
      /// requests of services 0x09 and 0x0C.
      /// </summary>
      TAG_USERMGR_USER = 0x10,
      TAG_PROPERTY = 0x04,
      TAG_ERROR = 0xFF7F,
    }

    /// <summary>
    /// Version from which the runtime implements new user management services that implement session IDs in the calls
    /// </summary>
    internal static readonly Version RTS_VERSION_35160 = new Version(3, 5, 16, 0);

    /// <summary>
    /// Both lists start empty and bound to this instance. They hold content only after Upload or
    /// Load.
    /// </summary>
    internal DeviceUserManagement(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null)
        throw new ArgumentNullException(@"onlineDevice");

      _onlineDevice = onlineDevice;
      _userList = new DeviceUserList(this);
      _groupList = new DeviceGroupList(this);
    }

    #region IDeviceUserManagement2 Members

    /// <summary>
    /// Access the collection of all users in the device
    /// </summary>
    public IDeviceUserList UserList => UserListImpl;

    /// <summary>
    /// Access the collection of all users in the device
    /// </summary>
    internal DeviceUserList UserListImpl => _userList;

    /// <summary>
    /// Access the collection of all groups in the device
    /// </summary>
    public IDeviceGroupList GroupList => GroupListImpl;

    /// <summary>
    /// Access the collection of all groups in the device
    /// </summary>
    internal DeviceGroupList GroupListImpl => _groupList;

    /// <summary>
    /// Asks service 0x12 for one user's password permission bits. Returns true only when the reply
    /// contains result tag 0xFF7F with code 0. The ref outputs change only if property tag 0x0004
    /// arrives; otherwise they keep the caller's values, so callers should initialise them.
    /// </summary>
    public bool GetUserPasswordPermissions(string user, ref bool canChangePw, ref bool mustChangePw)
    {
      bool result = false;

      // Get the password change for a user
      var committmentWrite = _onlineDevice.CreateService(0x0C, 0x12);
      // The user name is written as fixed UTF-8 into tag 0x10, then aligned with fill byte 0. The
      // other services encode names with CommonHelper.GetUserAndGroupEncoding instead.
      var node3 = committmentWrite.AddDataTag(0x10, ContentAlignment.Align42);
      node3.Write(user, Encoding.UTF8);
      node3.AlignWithFillByte(0);

      // Every tag in the reply is visited, so a property tag that arrives after the result tag is
      // still read.
      var doResult = _onlineDevice.ExecuteService(committmentWrite);
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0x0004)
        {
          // Upload user property
          var flags = tag.ReadUInt();

          // Example: flags 0x2000 give canChangePw true and, because bit 0x1000 is clear,
          // mustChangePw true. Flags 0x3000 give canChangePw true and mustChangePw false.
          canChangePw = (flags & 0x2000u) != 0;
          mustChangePw = (flags & 0x1000u) == 0;
        }
        else if (tag.TagId == 0xFF7F && tag.ReadUShort() == 0)
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Reloads every user and group from the device with service 0x01 and raises
    /// OnlineManagerException when access is refused twice, when the reply names a lone user with
    /// no groups, or when nothing usable was parsed.
    /// </summary>
    public void Upload()
    {
      // The lists are recreated before the request so that parsed entries are added to empty
      // collections rather than appended to old ones.
      _userList = new DeviceUserList(this);
      _groupList = new DeviceGroupList(this);

      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x01);
      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      // The result is true when the reply held a flags tag, a user tag or a group tag, or when its
      // result tag was passed to ThrowResultException and that call returned.
      var result = Upload_HandleReply(doResult, out bool bObjectTagPresent, out bool noAccess);
      // On a no-access reply the identical request object is executed once more. If the second
      // reply again reports NoAccessRights, authentication is treated as invalid.
      if (noAccess)
      {
        // check once again for "no access", now with session id:
        doResult = _onlineDevice.ExecuteService(nodeWrite);
        result = Upload_HandleReply(doResult, out bObjectTagPresent, out noAccess);
        Debug.WriteLine("Upload() got no NoAccess reply: retrying");
        if (noAccess)
        {
          throw new OnlineManagerException(Strings.InvalidUserAuthentication);
        }
      }
      // Object tag 0x0083 together with exactly one user and no groups is reported as an
      // access-level error that names that user.
      if (bObjectTagPresent && (_userList.Count == 1) && _groupList.Count == 0)
      {
        throw new OnlineManagerException(string.Format(CultureInfo.InvariantCulture, Strings.Err_AccessLevel_UserName, _userList[0].Name));
      }
      // This check comes after the access checks, so their more specific messages take precedence
      // over the generic upload failure.
      if (!result)
        throw new OnlineManagerException(Strings.UserMgmtUploadFailed);
    }

    // Upload_HandleReply returns false on failure
    private bool Upload_HandleReply(IServiceReader reader, out bool bObjectTagPresent, out bool noAccess)
    {
      // All out values start false, so a reply without the matching tags reports neither an object
      // tag nor missing access.
      noAccess = false;
      bool doResult = false;
      bObjectTagPresent = false;

      foreach (var tag in reader)
      {
        // A result tag ends parsing at once. Its code goes to ThrowResultException, and if that
        // call returns, the reply counts as a success without reading any later tags.
        if (tag.TagId == 0xFF7F)
        {
          OnlineUtility.ThrowResultException((ERROR)tag.ReadUShort());
          return true;
        }
        else if (tag.TagId == 0x0001)
        {
          // Flags
          _userList.Flags = (DeviceUserManagementFlags)tag.ReadUInt();
          // doResult keeps the outcome of the latest recognised flags, user or group tag. Since
          // each of these sets true, any one of them makes the reply a success.
          doResult = true;
        }
        else if (tag.TagId == 0x0002)
        {
          // Flags
          _groupList.Flags = (DeviceUserManagementFlags)tag.ReadUInt();
          doResult = true;
        }
        else if (tag.TagId == 0x0081)
        {
          // User tag
          doResult = Upload_HandleUserTag(tag);
        }
        else if (tag.TagId == 0x0082)
        {
          // Group tag
          doResult = Upload_HandleGroupTag(tag);
        }
        else if (tag.TagId == 0x0083)
        {
          // Only the presence of tag 0x0083 matters; its content is never read.
          bObjectTagPresent = true;
        }
        else if (tag.TagId == 0xFF82)
        {
          // OnlineAccessResult
          noAccess = Upload_HandleOnlineAccessResult(tag);
        }
      }
      // Returns false when none of the recognised tags came, for example an empty reply or one
      // holding only tags 0x0083 or 0xFF82.
      return doResult;
    }

    /// <summary>
    /// Collects name 0x0003, flags 0x0004 and password digest 0x0005 from a user complex tag, in
    /// any order; a repeated tag overwrites the earlier value. It then adds one user. Returns true
    /// in every case, including when the user is dropped.
    /// </summary>
    private bool Upload_HandleUserTag(IServiceTagReader tagReply)
    {
      string name = null;
      var flags = (DeviceUserManagementFlags)0;
      string pwDigest = null;

      foreach (var tag in tagReply)
      {
        if (tag.TagId == 0x0003)
        {
          // Name
          name = tag.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          continue;
        }
        if (tag.TagId == 0x0004)
        {
          // Flags
          flags = (DeviceUserManagementFlags)tag.ReadUInt();
          continue;
        }
        if (tag.TagId == 0x0005)
        {
          // PasswordDigest
          pwDigest = tag.ReadString(Encoding.ASCII);
          continue;
        }
      }

      // A user tag without a name is dropped silently. Missing flags stay 0.
      if (name != null)
      {
        DeviceUser item = new DeviceUser(this, flags, name);
        _userList.AddNoCheck(item);
        if (pwDigest != null)
          item.SetPasswordHashNoCheck(pwDigest);
      }
      return true;
    }

    /// <summary>
    /// Works like the user handler, but member tags may repeat. Each 0x0007 adds a user member and
    /// each 0x0006 adds a group member, in reply order. A group without a name tag is dropped, and
    /// the method always returns true.
    /// </summary>
    private bool Upload_HandleGroupTag(IServiceTagReader tagReply)
    {
      string name = null;
      var flags = (DeviceUserManagementFlags)0;
      var userMembers = new LList<string>();
      var groupMembers = new LList<string>();

      foreach (var tag in tagReply)
      {
        if (tag.TagId == 0x0003)
        {
          // Name
          name = tag.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          continue;
        }
        if (tag.TagId == 0x0004)
        {
          // Flags
          flags = (DeviceUserManagementFlags)tag.ReadUInt();
          continue;
        }
        // Member names use the same device-specific encoding as the group name.
        if (tag.TagId == 0x0007)
        {
          // User
          userMembers.Add(tag.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice)));
          continue;
        }
        if (tag.TagId == 0x0006)
        {
          // Group
          groupMembers.Add(tag.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice)));
          continue;
        }
      }

      // Both member lists are passed even when empty, so a nameless-member group is still created.
      if (name != null)
      {
        DeviceGroup item = new DeviceGroup(this, flags, name, userMembers, groupMembers);
        _groupList.AddNoCheck(item);
      }
      return true;
    }

    /// <summary>
    /// Reads the nested result code from tag 0x20. When several are present the last one wins.
    /// Without any 0x20 tag the default NotSupported stays, which yields false.
    /// </summary>
    private bool Upload_HandleOnlineAccessResult(IServiceTagReader tagReply)
    {
      ERROR error = ERROR.NotSupported;

      foreach (var tag in tagReply)
      {
        if (tag.TagId == 0x20)
        {
          error = (ERROR)tag.ReadUShort();
        }
      }
      // Only NoAccessRights counts as missing access. Any other code, including one that reports a
      // failure, returns false here.
      if (error == ERROR.NoAccessRights)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Writes the whole cached configuration back with service 0x02. It sends the list-wide flags
    /// first, then one 0x81 complex tag per user and one 0x82 tag per group, using the same inner
    /// tags that Upload parses.
    /// </summary>
    public void Download()
    {
      // 7/2019: V3.5 SP16 : authentication will be required for this service
      if (IsRuntimeAtLeastSP16())
      {
        // Refused before anything is sent on runtimes at or above RTS_VERSION_35160. Devices that
        // do not implement IOnlineDevice17 count as older and proceed.
        throw new OnlineManagerException(Strings.ErrNotSupported);
      }

      // Tags 0x01 and 0x02 carry the user-list and group-list flags, the same tags Upload reads
      // them from.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x02);
      // Flags are now about all users and groups
      nodeWrite.AddDataTag(0x01, ContentAlignment.Align40).Write((uint)_userList.Flags);
      nodeWrite.AddDataTag(0x02, ContentAlignment.Align40).Write((uint)_groupList.Flags);

      // Each user carries its name, flags, stored hash and a format version tag 0x000F with
      // USER_MGR_VERSION_35SP12.
      foreach (var user in _userList)
      {
        var node2 = nodeWrite.AddComplexTag(0x81);
        var node3 = node2.AddDataTag(0x03, ContentAlignment.Align42);
        node3.Write(user.Name, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        node2.AddDataTag(0x04, ContentAlignment.Align40).Write((uint)user.Flags);
        var node4 = node2.AddDataTag(0x05, ContentAlignment.Align42);
        // The stored hash goes out as ASCII in tag 0x05, the tag Upload reads the digest from, so
        // an uploaded configuration can be sent back unchanged.
        node4.Write(user.PasswordHash, Encoding.ASCII);
        node4.AlignWithFillByte(0);

        // Version of the user management format
        node2.AddDataTag(0x000F, ContentAlignment.Align40).Write(USER_MGR_VERSION_35SP12);
      }

      // Groups follow all users. Each group lists its user members (0x07) before its group members
      // (0x06).
      foreach (var group in _groupList)
      {
        var node2 = nodeWrite.AddComplexTag(0x82);
        var node3 = node2.AddDataTag(0x03, ContentAlignment.Align42);
        node3.Write(group.Name, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        node2.AddDataTag(0x04, ContentAlignment.Align40).Write((uint)group.Flags);
        foreach (var member in group.UserMembers)
        {
          var node4 = node2.AddDataTag(0x07, ContentAlignment.Align42);
          node4.Write(member, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
        foreach (var member in group.GroupMembers)
        {
          var node4 = node2.AddDataTag(0x06, ContentAlignment.Align42);
          node4.Write(member, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
      }

      // Only the first result tag is evaluated. A reply without one returns without error.
      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0xFF7F)
        {
          ushort error = tag.ReadUShort();
          // Codes 39 and 16 get their own messages; 16 maps to the message asking for an upload
          // first. Any other nonzero code goes to ThrowResultException, and 0 returns.
          if (error == 39)
          {
            throw new OnlineManagerException(Strings.OnlineUser_ConfigurationDenied);
          }
          if (error == 16)
          {
            throw new OnlineManagerException(Strings.OnlineUserMgmt_UploadFirst);
          }

          if (error != 0)
            OnlineUtility.ThrowResultException((ERROR)error);
          return;
        }
      }
    }

    /// <summary>
    /// Exports the device's user management to a local temporary file in two steps of service 0x10
    /// followed by a file upload. On success it returns the local path and the file name without
    /// the backup prefix and without slashes.
    /// </summary>
    public void ExportUserManagement(string password, out string exportedTempFile, out string fileName)
    {
      // Outputs must be assigned on every path. They stay empty strings unless the transfer
      // completes.
      exportedTempFile = "";
      fileName = "";
      string serverfileName = "";
      // Only runtimes at or above RTS_VERSION_35160 that implement IOnlineDeviceSecurity2 run the
      // export. Every other device ends at the final NotSupported exception.
      if (IsRuntimeAtLeastSP16())
      {
        IOnlineDeviceSecurity2 securityDev = _onlineDevice as IOnlineDeviceSecurity2;
        if (securityDev != null)
        {
          ERROR deviceError = ERROR.Failed;

          // The algorithm reported by the device is sent in both steps and is also passed to
          // EncryptPassword, so the request and the encryption agree.
          uint algo = securityDev.UsedCryptType;
          uint nStep = 1;
          var nodeWrite = _onlineDevice.CreateService(0x0C, 0x10);
          nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
          nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);

          var resultExport = _onlineDevice.ExecuteService(nodeWrite);
          string additionalService = string.Empty;
          // If step 1 omits a tag, these defaults are used: an empty challenge, an empty service
          // string and seed 0.
          Byte[] challenge = new byte[0];
          uint seed = 0;
          // For export, step 1 supplies the challenge in tag 0x26 and the seed in 0x23, whereas
          // the add-user and set-credentials steps use 0x28 and 0x29.
          foreach (var tag in resultExport)
          {
            switch (tag.TagId)
            {
              case 0x27:
                additionalService = tag.ReadString(Encoding.UTF8);
                break;
              case 0x26:
                challenge = tag.ReadBytes();
                break;
              case 0x23:
                seed = tag.ReadUInt();
                break;
              case 0xFF7F:
                {
                  deviceError = (ERROR)tag.ReadUShort();
                  // L7UnknownCmdGrp means the device offers no user-management service group.
                  // Pending is the expected step-1 answer, and any other code goes to
                  // ThrowResultException.
                  if (deviceError == ERROR.L7UnknownCmdGrp)
                  {
                    throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                  }
                  else
                  if (deviceError == ERROR.Pending)
                  {
                    // response received, there is still work to do
                  }
                  else
                  {
                    OnlineUtility.ThrowResultException(deviceError);
                  }
                }
                break;
              default:
                // ignore other tags
                break;
            }
          }
          // There will be a second request/reply 
          if (deviceError == ERROR.Pending)
          {
            // The step counter becomes 2, which marks the request that carries the encrypted
            // password.
            nStep++;

            nodeWrite = _onlineDevice.CreateService(0x0C, 0x10);
            nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
            nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);
            var cryptInput = nodeWrite.AddComplexTag(0x81);
            // The encryption context receives the device only when it implements IOnlineDevice17;
            // otherwise the context's device is null.
            EncryptionContext encContext = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
            // The password is encrypted with the challenge, service string and seed from step 1,
            // and then sent in tag 0x11 inside complex tag 0x81.
            byte[] encryptedPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, password, challenge, additionalService, seed, encContext);

            var node4 = cryptInput.AddDataTag(0x11, ContentAlignment.Align40);
            node4.Write(encryptedPassword);
            node4.AlignWithFillByte(0);

            // The step-2 reply names the backup file on the device in tag 0x13.
            var result = _onlineDevice.ExecuteService(nodeWrite);

            foreach (var tag in result)
            {
              switch (tag.TagId)
              {
                case 0x13:
                  serverfileName = tag.ReadString(Encoding.UTF8);
                  break;
                // After the two dedicated cases, every result code, including 0, is handed to
                // ThrowResultException.
                case 0xFF7F:
                  {
                    deviceError = (ERROR)tag.ReadUShort();
                    if (deviceError == ERROR.L7UnknownCmdGrp)
                    {
                      throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                    }
                    else if (deviceError == ERROR.OperationDenied)
                    {
                      throw new OnlineManagerException(Strings.Err_OperationDenied);
                    }
                    else
                    {
                      OnlineUtility.ThrowResultException(deviceError);
                    }
                  }
                  break;
                default:
                  // ignore other tags
                  break;
              }
            }
          }
          else
          {
            // If step 1 did not report Pending, its code goes to ThrowResultException. When no
            // result tag arrived at all, the code is still the initial Failed.
            OnlineUtility.ThrowResultException(deviceError);
          }
          // Transfer starts only if step 2 left code 0 and named a file. Example: the server name
          // "$UserMgr$/users.bak" gives fileName "users.bak", while the full server name is used
          // for the upload.
          if (deviceError == 0 && serverfileName != "")
          {
            fileName = serverfileName.Replace(USER_MGR_BACKUP_PLACEHOLDER, "");
            // Slashes are removed after the prefix, so nested paths collapse. For example,
            // "$UserMgr$/a/b" becomes "ab".
            fileName = fileName.Replace("/", "");
            // A new GUID gives each export its own temporary file name.
            string tempFile = Guid.NewGuid().ToString();
            string absoluteTempFilePath = APEnvironment.Engine.TemporaryFileService.GetTempFile(tempFile);
            using (Stream file = new AuthFileStream(absoluteTempFilePath, FileMode.Open))
            {
              IFileUpload upl = ((IOnlineDevice2)_onlineDevice).CreateFileUpload(file, serverfileName);
              // The upload runs asynchronously. The loop polls IsCompleted every 10 ms and pumps
              // Windows messages with Application.DoEvents, so the calling thread keeps handling
              // events during the transfer.
              IAsyncResult asyncres = upl.BeginUpload(true, null, null);
              try
              {
                while (!asyncres.IsCompleted)
                {
                  // for Unit Tests the message pump must be running
                  Application.DoEvents();
                  System.Threading.Thread.Sleep(10);
                }
              }
              finally
              {
                // EndUpload sits in finally, so the asynchronous upload is ended even if the wait
                // loop throws.
                if (upl != null)
                  upl.EndUpload(asyncres);
              }
            }
            // Output: ExportedTempFile
            exportedTempFile = absoluteTempFilePath;          
            return;
          }
          // Reached when step 2 left a nonzero code that ThrowResultException did not raise
          // earlier, or when no file name came back.
          OnlineUtility.ThrowResultException(deviceError);
          return;
        }
      }
      // Only reached if the runtime is older than SP16 or offers no security services
      throw new OnlineManagerException(Strings.ErrNotSupported);
    }
    /// <summary>
    /// Imports a user-management file. The local file is first downloaded to the device, then
    /// service 0x11 runs in two steps; the second step carries the encrypted password and the
    /// device path of the downloaded file.
    /// </summary>
    public void ImportUserManagement(string password, string fileToImport)
    {
      // Only runtimes at or above RTS_VERSION_35160 with IOnlineDeviceSecurity2 are supported; all
      // others reach the final NotSupported exception.
      if (IsRuntimeAtLeastSP16())
      {
        IOnlineDeviceSecurity2 securityDev = _onlineDevice as IOnlineDeviceSecurity2;
        if (securityDev != null)
        {
          ERROR deviceError = ERROR.Failed;

          // Only the file-name part of the local path is kept. For example, a local file users.bak
          // in any folder is sent to "$UserMgr$/users.bak".
          System.IO.FileInfo fInfo = new System.IO.FileInfo(fileToImport);
          string fileDest = "$UserMgr$/" + fInfo.Name;
          using (Stream file = new AuthFileStream(fileToImport, FileMode.Open))
          {
            IFileDownload downl = ((IOnlineDevice2)_onlineDevice).CreateFileDownload(file, fileDest);
            AsyncCallback callback = new AsyncCallback(FileDownloadCallback);
            // The download object itself is the async state, so FileDownloadCallback can cast it
            // back and call EndDownload.
            IAsyncResult asyncres = downl.BeginDownload(true, callback, downl);

            // When the download reports synchronous completion, the callback is called here
            // directly.
            if (asyncres.CompletedSynchronously)
            {
              FileDownloadCallback(asyncres);
            }

            // The same polling loop as export: check every 10 ms while pumping Windows messages,
            // until the download reports completion.
            while (!asyncres.IsCompleted)
            {
              // for Unit Tests the message pump must be running
              Application.DoEvents();
              System.Threading.Thread.Sleep(10);
            }
          }

          // The crypt algorithm is read only after the file transfer, then used in both service
          // steps and in the encryption.
          uint algo = securityDev.UsedCryptType;
          uint nStep = 1;

          var nodeWrite = _onlineDevice.CreateService(0x0C, 0x11);
          nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
          nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);

          var resultImport = _onlineDevice.ExecuteService(nodeWrite);
          string additionalService = string.Empty;
          uint seed = 0;
          Byte[] challenge = new byte[0];
          // As in export, step 1 supplies the challenge in 0x26 and the seed in 0x23, and defaults
          // remain when a tag is missing.
          foreach (var tag in resultImport)
          {
            switch (tag.TagId)
            {
              case 0x27:
                additionalService = tag.ReadString(Encoding.UTF8);
                break;
              case 0x26:
                challenge = tag.ReadBytes();
                break;
              case 0x23:
                seed = tag.ReadUInt();
                break;
              case 0xFF7F:
                {
                  deviceError = (ERROR)tag.ReadUShort();
                  if (deviceError == ERROR.L7UnknownCmdGrp)
                  {
                    throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                  }
                  else
                  if (deviceError == ERROR.Pending)
                  {
                    // response received, there is still work to do
                  }
                  else
                  {
                    OnlineUtility.ThrowResultException(deviceError);
                  }
                }
                break;
              default:
                // ignore
                break;
            }
          }
          // There will be a second request/reply 
          if (deviceError == ERROR.Pending && fileToImport != "")
          {
            // The second step also requires fileToImport to differ from the empty string;
            // otherwise the Pending code goes to ThrowResultException.
            nStep++;

            nodeWrite = _onlineDevice.CreateService(0x0C, 0x11);
            nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
            nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);
            var cryptInput = nodeWrite.AddComplexTag(0x81);

            EncryptionContext encContext = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
            byte[] encryptedPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, password, challenge, additionalService, seed, encContext);

            var node4 = cryptInput.AddDataTag(0x11, ContentAlignment.Align40);
            node4.Write(encryptedPassword);
            node4.AlignWithFillByte(0);

            // The device path from the download goes in tag 0x13 at the top level, next to complex
            // tag 0x81 rather than inside it.
            var node5 = nodeWrite.AddDataTag(0x13, ContentAlignment.Align42);
            node5.Write(fileDest, Encoding.UTF8);
            node5.AlignWithFillByte(0);
            var result = _onlineDevice.ExecuteService(nodeWrite);

            foreach (var tag in result)
            {
              // Each result tag in the step-2 reply is evaluated. Parameter and
              // SecurityChecksFailed both report a failed import.
              if (tag.TagId == 0xFF7F)
              {
                deviceError = (ERROR)tag.ReadUShort();
                if (deviceError == ERROR.L7UnknownCmdGrp)
                {
                  throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                }
                else if (deviceError == ERROR.OperationDenied)
                {
                  throw new OnlineManagerException(Strings.Err_OperationDenied);
                }
                else if ((deviceError == ERROR.Parameter) || (deviceError == ERROR.SecurityChecksFailed))
                {
                  // Both codes give the same import-failed message, so callers cannot tell them
                  // apart.
                  throw new OnlineManagerException(Strings.OnlineUserMgmt_ImportFailed);
                }
                else
                {
                  OnlineUtility.ThrowResultException(deviceError);
                }
              }
            }
          }
          else
          {
            OnlineUtility.ThrowResultException(deviceError);
          }
          // Any code other than 0 left in deviceError goes to ThrowResultException. When step 2
          // returned no result tag, this is still step 1's Pending.
          if (deviceError != 0)
          {
            OnlineUtility.ThrowResultException(deviceError);
          }
          return;
        }
      }
      // Should not be reached since COMMAND would not be visible
      throw new OnlineManagerException(Strings.ErrNotSupported);
    }

    /// <summary>
    /// Ends the asynchronous download. The async state must be the IFileDownload given to
    /// BeginDownload, or the cast throws InvalidCastException.
    /// </summary>
    private static void FileDownloadCallback(IAsyncResult asyncResult)
    {
      IFileDownload offlineFileDownload = (IFileDownload)asyncResult.AsyncState;
      offlineFileDownload.EndDownload(asyncResult);
    }

    /// <summary>
    /// Reads user and group lists from XML into the existing list objects, which are not recreated.
    /// </summary>
    public void Load(XmlElement element)
    {
      if (element == null)
        throw new ArgumentNullException(@"element");

      // Only direct child elements named UserList and GroupList are passed on, and in any order;
      // other nodes, including text and comments, are ignored.
      foreach (XmlNode node in element.ChildNodes)
      {
        if (node is XmlElement elem && node.Name == @"UserList")
          _userList.Load(elem);
        else if (node is XmlElement xmlElement && node.Name == @"GroupList")
          _groupList.Load(xmlElement);
      }
    }

    /// <summary>
    /// Writes a DeviceUserManagement element that holds the user list followed by the group list,
    /// which is the layout Load reads back.
    /// </summary>
    public void Save(XmlWriter writer)
    {
      if (writer == null)
        throw new ArgumentNullException(@"writer");

      // Start and end element must stay paired around the two list writers, or the XML becomes
      // unbalanced.
      writer.WriteStartElement(@"DeviceUserManagement");
      _userList.Save(writer);
      _groupList.Save(writer);
      writer.WriteEndElement(); // DeviceUserManagement
    }

    #endregion

    #region IDeviceUserManagement3 Members

    /// <summary>
    /// Get the online device access object.
    /// </summary>
    public IOnlineDevice OnlineDevice => _onlineDevice;

    #endregion

    /// <summary>
    /// Checks whether the runtime system of the device is at least V3.5 SP16.
    /// </summary>
    private bool IsRuntimeAtLeastSP16()
    {
      // Only devices implementing IOnlineDevice17 expose a runtime version. Other devices count as
      // below RTS_VERSION_35160.
      IOnlineDevice17 devSpecific = this.OnlineDevice as IOnlineDevice17;
      if (devSpecific != null)
      {
        if (devSpecific.RuntimeSystemVersion >= RTS_VERSION_35160)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      // No version available means false, which sends callers to their pre-SP16 paths or their
      // not-supported errors.
      return false;
    }

    /// <summary>
    /// Triggering UI refresh after changing the user list
    /// </summary>
    private void PublishUserListChanges()
    {
      // The refresh is optional. Devices without ISupportsOnlineUserManagementItemsRefresh are
      // skipped without error.
      if (_onlineDevice is ISupportsOnlineUserManagementItemsRefresh supportsRefresh)
      {
        supportsRefresh.TriggerOnlineUserManagementItemsChanged(this);
      }
    }

    #region IDeviceUserManagement4 Members

    /// <summary>
    /// Adds a user with default flags.
    /// </summary>
    public void AddOnlineUser(string userName, string userPassword)
    {
      // Default flags are the complement of 0x80, that is, every flag bit except 0x80.
      AddOnlineUser(userName, userPassword, ~(DeviceUserManagementFlags)0x80);
    }

    /// <summary>
    /// SP16 runtimes with security services use the encrypted two-step service 0x09. All others
    /// fall through to service 0x05, which sends the password as ASCII text.
    /// </summary>
    public void AddOnlineUser(string userName, string userPassword, DeviceUserManagementFlags flags)
    {
      // Both conditions must hold. An SP16 device without IOnlineDeviceSecurity2 uses the
      // single-step request below.
      if (IsRuntimeAtLeastSP16())
      {
        if (_onlineDevice is IOnlineDeviceSecurity2 securityDev)
        {
          AddOnlineUserMultiStep(userName, userPassword, flags, securityDev);
          return;
        }
      }

      // Name, flags and password share complex tag 0x81, with the same inner tags that Download
      // uses for users.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x05);
      var node2 = nodeWrite.AddComplexTag(0x81);
      var node3 = node2.AddDataTag(0x03, ContentAlignment.Align42);
      node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
      node3.AlignWithFillByte(0);
      node2.AddDataTag(0x04, ContentAlignment.Align40).Write((uint)flags);

      // The password is written as ASCII and no length limit is checked on this path.
      var node4 = node2.AddDataTag(0x05, ContentAlignment.Align42);
      node4.Write(userPassword, Encoding.ASCII);
      node4.AlignWithFillByte(0);
      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      // Only the first result tag counts. A reply without one returns without error, and this path
      // publishes no refresh.
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0xFF7F)
        {
          ushort error = tag.ReadUShort();
          // Code 769 gets the no-user-management message; any other nonzero code goes to
          // ThrowResultException.
          if (error == 769)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          if (error != 0)
            OnlineUtility.ThrowResultException((ERROR)error);
          return;
        }
      }
    }

    /// <summary>
    /// SP16: for security reasons (ELREVIA-15008 Uploaded config file saved password gets
    /// transmited unencrypted to target) Passwords should no longer be sent in clear text
    /// protocol changes: 
    /// old protocol: Step 1: AddUser with clear text password
    /// new protocol: Step 1: AddUser
    /// Step 2: encrypted password
    /// </summary>
    private void AddOnlineUserMultiStep(string userName, string userPassword, DeviceUserManagementFlags flags, IOnlineDeviceSecurity2 secDev)
    {
      // deviceError starts as Failed, so a step-1 reply without a result tag ends in
      // ThrowResultException with that code.
      ERROR deviceError = ERROR.Failed;
      uint algo = secDev.UsedCryptType;
      // Passwords over 60 characters are refused before any request. A null password passes this
      // check, because the null-conditional comparison yields false.
      if (userPassword?.Length > 60)
      {
        throw new OnlineManagerException(Strings.Error_PwdTooLong);
      }
      uint nStep = 1;
      // Step 1 sends only the algorithm and the step number 1.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x09);
      nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
      nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);

      var result = _onlineDevice.ExecuteService(nodeWrite);
      string additionalService = string.Empty;
      Byte[] challenge = new byte[0];
      uint seed = 0;
      foreach (var tag in result)
      {
        switch (tag.TagId)
        {
          case 0x27:
            additionalService = tag.ReadString(Encoding.UTF8);
            break;
          // For adding a user, the challenge comes from tag 0x28 and the seed from tag 0x29.
          case 0x28:
            challenge = tag.ReadBytes();
            break;
          case 0x29:
            seed = tag.ReadUInt();
            break;
          case 0xFF7F:
            {
              deviceError = (ERROR)tag.ReadUShort();
              if (deviceError == ERROR.L7UnknownCmdGrp)
              {
                throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
              }
              else
              if (deviceError == ERROR.Pending)
              {
                // response received, there is still work to do
              }
              else
              {
                OnlineUtility.ThrowResultException(deviceError);
              }
            }
            break;
          default:
            // ignore other tags
            break;
        }
      }
      // There will be a second request/reply 
      if (deviceError == ERROR.Pending)
      {
        // Step 2 reuses the algorithm and sends step number 2.
        nStep++;
        nodeWrite = _onlineDevice.CreateService(0x0C, 0x09);
        nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
        nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);
        // Step 2 sends the user name in tag 0x10 and the flags in tag 0x04 at the top level.
        var node3 = nodeWrite.AddDataTag(0x10, ContentAlignment.Align42);
        node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        nodeWrite.AddDataTag(0x04, ContentAlignment.Align40).Write((uint)flags);
        // The encrypted password goes in tag 0x12 inside complex tag 0x81.
        var cryptInput = nodeWrite.AddComplexTag(0x81);
        EncryptionContext encContext = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
        byte[] encryptedPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, userPassword, challenge, additionalService, seed, encContext);

        var node4 = cryptInput.AddDataTag(0x12, ContentAlignment.Align40);
        node4.Write(encryptedPassword);
        node4.AlignWithFillByte(0);

        var result2 = _onlineDevice.ExecuteService(nodeWrite);

        foreach (var tag in result2)
        {
          if (tag.TagId == 0xFF7F)
          {
            // Only the first result tag is acted on. Duplicate, OperationDenied, NotSupported and
            // password-policy errors get their own messages. A refresh is published only when
            // ThrowResultException returns for the code. A reply without a result tag returns
            // without publishing.
            deviceError = (ERROR)tag.ReadUShort();
            if (deviceError == ERROR.L7UnknownCmdGrp)
            {
              throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
            }
            else if (deviceError == ERROR.Duplicate)
            {
              throw new OnlineManagerException(Strings.Err_Duplicate);
            }
            else if (deviceError == ERROR.OperationDenied)
            {
              throw new OnlineManagerException(Strings.Err_OperationDenied);
            }
            else if (deviceError == ERROR.NotSupported)
            {
              throw new OnlineManagerException(Strings.ErrNotSupported);
            }
            else if (deviceError == ERROR.PasswordPolicyError)
            {
              throw new OnlineManagerException(Strings.ErrPasswordPolicyCheckFailed);
            }
            else
            {
              OnlineUtility.ThrowResultException(deviceError);
            }
            // Recreate exported UserMgmt configuration (after it has changed)
            PublishUserListChanges();
            return;
          }
        }
      }
      else
      {
        // If step 1 did not report Pending, including the case where its code stayed Failed, that
        // code goes to ThrowResultException.
        OnlineUtility.ThrowResultException(deviceError);
      }
    }

    /// <summary>
    /// Creates a group with service 0x0D. The name goes in tag 0x03, followed by one 0x06 tag per
    /// group member and one 0x07 tag per user member, all at the top level rather than in a complex
    /// tag.
    /// </summary>
    public void AddGroup(string groupName, IList<string> groupMembers, IList<string> userMembers)
    {
      // A null member list throws NullReferenceException in its foreach before anything is sent.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0D);
      {
        var node3 = nodeWrite.AddDataTag(0x03, ContentAlignment.Align42);
        node3.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        // Group members are written before user members, the opposite order to Download.
        foreach (string grp in groupMembers)
        {
          var node4 = nodeWrite.AddDataTag(0x06, ContentAlignment.Align42);
          node4.Write(grp, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
        foreach (string user in userMembers)
        {
          var node4 = nodeWrite.AddDataTag(0x07, ContentAlignment.Align42);
          node4.Write(user, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
      }

      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      // Only the first result tag is evaluated. Duplicate names and denied operations get their
      // own messages.
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0xFF7F)
        {
          ERROR error = (ERROR)tag.ReadUShort();
          if (error == ERROR.L7UnknownCmdGrp)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          else if (error == ERROR.Duplicate)
          {
            throw new OnlineManagerException(Strings.Err_Duplicate);
          }
          else if (error == ERROR.OperationDenied)
          {
            throw new OnlineManagerException(Strings.Err_OperationDenied);
          }
          else
          {
            OnlineUtility.ThrowResultException(error);
          }
          return;
        }
      }
    }

    /// <summary>
    /// Sends an existing group's name with both member lists through service 0x0F, laid out like
    /// AddGroup. NoObject reports an unknown group.
    /// </summary>
    public void SetGroupConfig(string groupName, IList<string> groupMembers, IList<string> userMembers)
    {
      // The layout is identical to AddGroup; only the service number differs.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0F);
      {
        var node3 = nodeWrite.AddDataTag(0x03, ContentAlignment.Align42);
        node3.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        foreach (string grp in groupMembers)
        {
          var node4 = nodeWrite.AddDataTag(0x06, ContentAlignment.Align42);
          node4.Write(grp, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
        foreach (string user in userMembers)
        {
          var node4 = nodeWrite.AddDataTag(0x07, ContentAlignment.Align42);
          node4.Write(user, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
          node4.AlignWithFillByte(0);
        }
      }

      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      foreach (var tag in doResult)
      {
        // A refresh is published only when ThrowResultException returns for the code. A reply
        // without a result tag returns silently.
        if (tag.TagId == 0xFF7F)
        {
          ERROR error = (ERROR)tag.ReadUShort();
          if (error == ERROR.L7UnknownCmdGrp)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          else if (error == ERROR.NoObject)
          {
            throw new OnlineManagerException(Strings.Err_NoObject);
          }
          else if (error == ERROR.OperationDenied)
          {
            throw new OnlineManagerException(Strings.Err_OperationDenied);
          }
          else
          {
            OnlineUtility.ThrowResultException(error);
          }
          // Recreate exported UserMgmt configuration (after it has changed)
          PublishUserListChanges();
          return;
        }
      }
    }

    /// <summary>
    /// Deletes a group by name with service 0x0E. No member data is sent.
    /// </summary>
    public void RemoveGroup(string groupName)
    {
      // The group name is the only tag and uses the device-specific encoding.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0E);
      var node3 = nodeWrite.AddDataTag(0x03, ContentAlignment.Align42);
      node3.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
      node3.AlignWithFillByte(0);

      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      foreach (var tag in doResult)
      {
        // NoObject means the group name was not found. Only the first result tag counts.
        if (tag.TagId == 0xFF7F)
        {
          ERROR error = (ERROR)tag.ReadUShort();
          if (error == ERROR.L7UnknownCmdGrp)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          else if (error == ERROR.NoObject)
          {
            throw new OnlineManagerException(Strings.Err_NoObject);
          }
          else if (error == ERROR.OperationDenied)
          {
            throw new OnlineManagerException(Strings.Err_OperationDenied);
          }
          else
          {
            OnlineUtility.ThrowResultException(error);
          }
          return;
        }
      }
    }

    /// <summary>
    /// Fixed English messages that the three-argument ChangePasswordOnlineUser uses for
    /// NotSupported and OperationDenied, in place of localized Strings.
    /// </summary>
    const string TG_SERVICE_MSG_NOT_IMPLEMENTED = "Operation not supported";
    const string TG_SERVICE_MSG_OP_DENIED = "Operation denied";

    /// <summary>
    /// UserMgmt Service 12: must be authenticated with an Admin or SuperUser user
    /// </summary>
    public void SetCredentialsUser(string userName, string userPassword)
    {
      // Only SP16 runtimes with security services get the two-step exchange. Any other device
      // reaches ThrowResultException with NotSupported at the end.
      if (IsRuntimeAtLeastSP16())
      {
        IOnlineDeviceSecurity2 securityDev = _onlineDevice as IOnlineDeviceSecurity2;
        if (securityDev != null)
        {
          ERROR deviceError = ERROR.Failed;
          uint algo = securityDev.UsedCryptType;
          uint nStep = 1;
          // Service 0x0C, step 1: only the algorithm and step number are sent.
          var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0C);
          nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
          nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);

          var result1 = _onlineDevice.ExecuteService(nodeWrite);
          string additionalService = string.Empty;
          Byte[] challenge = new byte[0];
          uint seed = 0;
          foreach (var tag in result1)
          {
            switch (tag.TagId)
            {
              case 0x27:
                additionalService = tag.ReadString(Encoding.UTF8);
                break;
              // As when adding a user, the challenge is read from 0x28 and the seed from 0x29.
              case 0x28:
                challenge = tag.ReadBytes();
                break;
              case 0x29:
                seed = tag.ReadUInt();
                break;
              case 0xFF7F:
                {
                  deviceError = (ERROR)tag.ReadUShort();
                  if (deviceError == ERROR.L7UnknownCmdGrp)
                  {
                    throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                  }
                  else
                  if (deviceError == ERROR.Pending)
                  {
                    // response received, there is still work to do
                  }
                  else
                  {
                    OnlineUtility.ThrowResultException(deviceError);
                  }
                }
                break;
              default:
                // ignore
                break;
            }
          }
          // There will be a second request/reply 
          if (deviceError == ERROR.Pending)
          {
            nStep++;
            nodeWrite = _onlineDevice.CreateService(0x0C, 0x0C);
            nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
            nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);
            // In step 2 both the user name (tag 0x10) and the encrypted password (tag 0x12) sit
            // inside complex tag 0x81.
            var cryptInput = nodeWrite.AddComplexTag(0x81);
            var node5 = cryptInput.AddDataTag(0x10, ContentAlignment.Align42);
            node5.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
            node5.AlignWithFillByte(0);
            EncryptionContext encContext = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
            byte[] encryptedPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, userPassword, challenge, additionalService, seed, encContext);

            var node4 = cryptInput.AddDataTag(0x12, ContentAlignment.Align40);
            node4.Write(encryptedPassword);
            node4.AlignWithFillByte(0);

            var result = _onlineDevice.ExecuteService(nodeWrite);

            // The first result tag decides. OperationDenied, NoObject and NotSupported get their
            // own messages, and any other code goes to ThrowResultException.
            foreach (var tag in result)
            {
              if (tag.TagId == 0xFF7F)
              {
                deviceError = (ERROR)tag.ReadUShort();
                if (deviceError == ERROR.L7UnknownCmdGrp)
                {
                  throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                }
                else if (deviceError == ERROR.OperationDenied)
                {
                  throw new OnlineManagerException(Strings.Err_OperationDenied);
                }
                else if (deviceError == ERROR.NoObject)
                {
                  throw new OnlineManagerException(Strings.Err_NoObject);
                }
                else if (deviceError == ERROR.NotSupported)
                {
                  throw new OnlineManagerException(Strings.ErrNotSupported);
                }
                else
                {
                  OnlineUtility.ThrowResultException(deviceError);
                }
                return;
              }
            }
          }
          else
          {
            // If step 1 did not report Pending, including when no result tag arrived and the code
            // stays Failed, that code goes to ThrowResultException.
            OnlineUtility.ThrowResultException(deviceError);
          }
          // Reached when the step-2 reply had no result tag, or when ThrowResultException
          // returned.
          return;
        }
      }
      // Unsupported devices get NotSupported through ThrowResultException, not a direct
      // OnlineManagerException as in the other methods.
      OnlineUtility.ThrowResultException(ERROR.NotSupported);
    }

    /// <summary>
    /// UserManagement Service 11: must be authenticated with an Admin or SuperUser user
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="flags"></param>
    public void SetPropertyUser(string userName, DeviceUserManagementFlags flags)
    {
      // Single-step service 0x0B. The user name goes in tag 0x10 and the new flags in tag 0x04,
      // with no password involved.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0B);
      var node3 = nodeWrite.AddDataTag(0x10, ContentAlignment.Align42);
      node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
      node3.AlignWithFillByte(0);
      nodeWrite.AddDataTag(0x04, ContentAlignment.Align40).Write((uint)flags);

      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0xFF7F)
        {
          ERROR error = (ERROR)tag.ReadUShort();
          if (error == ERROR.L7UnknownCmdGrp)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          else if (error == ERROR.NoObject)
          {
            throw new OnlineManagerException(Strings.Err_NoObject);
          }
          else if (error == ERROR.OperationDenied)
          {
            throw new OnlineManagerException(Strings.Err_OperationDenied);
          }
          else
          {
            OnlineUtility.ThrowResultException(error);
          }
          return;
        }
      }
    }

    /// <summary>
    /// In RTS Versions prior to SP16: authentication must be done with SuperUser or Admin User.
    /// In SP16 RTS: authentication must be done with the User to be removed.
    /// </summary>
    public void RemoveOnlineUser(string userName, string userPassword)
    {
      // On SP16 runtimes with security services, only the user name is sent, with service 0x0A.
      // Every other device uses service 0x06 with complex tag 0x81.
      if (IsRuntimeAtLeastSP16() && _onlineDevice is IOnlineDeviceSecurity2)
      {
        // The removal request holds just the name tag, with no password or flags.
        var nodeWrite = _onlineDevice.CreateService(0x0C, 0x0A);
        // TAG_USERMGR_USER: Indicates the user to be removed
        var node3 = nodeWrite.AddDataTag((uint)ServiceTags.TAG_USERMGR_USER, ContentAlignment.Align42);
        node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);

        var doResult = _onlineDevice.ExecuteService(nodeWrite);
        foreach (var tag in doResult)
        {
          // The first result tag decides. NoObject means an unknown user and NotSupported means
          // the last admin. A refresh follows only when ThrowResultException returns for the code.
          if (tag.TagId == 0xFF7F)
          {
            ERROR error = (ERROR)tag.ReadUShort();
            if (error == ERROR.L7UnknownCmdGrp)
            {
              throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
            }
            else if (error == ERROR.NoObject)
            {
              // reply sent by RTS 3.5.16, invalid username (not existing in UserMgmt)
              throw new OnlineManagerException(Strings.OnlineUser_WrongUser);
            }
            else if (error == ERROR.OperationDenied)
            {
              throw new OnlineManagerException(Strings.Err_OperationDenied);
            }
            else if (error == ERROR.NotSupported)
            {
              // reply sent by RTS 3.5.16, the user to remove is the last admin -> not allowed
              throw new OnlineManagerException(Strings.OnlineUser_CannotRemoveLastAdmin);
            }
            else
            {
              OnlineUtility.ThrowResultException(error);
            }
            // Recreate exported UserMgmt configuration (after it has changed)
            PublishUserListChanges();
            return;
          }
        }
      }
      else
      {
        // The legacy removal uses the same 0x81 layout as the legacy add-user request.
        var nodeWrite = _onlineDevice.CreateService(0x0C, 0x06);
        var node2 = nodeWrite.AddComplexTag(0x81);
        var node3 = node2.AddDataTag(0x03, ContentAlignment.Align42);
        node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
        node3.AlignWithFillByte(0);
        // Reset flags
        node2.AddDataTag(0x04, ContentAlignment.Align40).Write(0xFFFFFF7F);
        // The password tag is optional. A null password leaves out tag 0x05 entirely.
        if (userPassword != null)
        {
          var node4 = node2.AddDataTag(0x05, ContentAlignment.Align42);
          node4.Write(userPassword, Encoding.ASCII);
          node4.AlignWithFillByte(0);
        }

        var doResult = _onlineDevice.ExecuteService(nodeWrite);
        foreach (var tag in doResult)
        {
          if (tag.TagId == 0xFF7F)
          {
            // Legacy codes are matched by number: 769 means no user management, 2 a wrong user, 1
            // a wrong password, 24 the last admin. Other codes go to ThrowResultException.
            ushort error = tag.ReadUShort();
            if (error == 769)
            {
              throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
            }
            else if (error == 2)
            {
              throw new OnlineManagerException(Strings.OnlineUser_WrongUser);
            }
            else if (error == 1)
            {
              throw new OnlineManagerException(Strings.OnlineUser_WrongPassword);
            }
            else if (error == 24)
            {
              throw new OnlineManagerException(Strings.OnlineUser_CannotRemoveLastAdmin);
            }
            else
              OnlineUtility.ThrowResultException((ERROR)error);
            return;
          }
        }
      }
    }

    /// <summary>
    /// In RTS Versions prior to SP16: authentication must be done with SuperUser or Admin User.
    /// In SP16 RTS: authentication must be done with the User whose password is to be changed.
    /// SuperUser/Admin users should use the new method ChangePasswordOnlineUser(string userName, string newPassword, string oldPassword)
    /// </summary>
    public void ChangePasswordOnlineUser(string userName, string newPassword, string oldPassword)
    {
      // The length is checked before the version test, so a password over 60 characters is refused
      // even on devices that would then get Err_ServiceRequires35160. A null password passes.
      if (newPassword?.Length > 60)
      {
        throw new OnlineManagerException(Strings.Error_PwdTooLong);
      }
      // Only SP16 runtimes with security services can change a password this way; all other
      // devices throw at the end.
      if (IsRuntimeAtLeastSP16())
      {
        IOnlineDeviceSecurity2 securityDev = _onlineDevice as IOnlineDeviceSecurity2;
        if (securityDev != null)
        {
          ERROR deviceError = ERROR.Failed;
          uint algo = securityDev.UsedCryptType;
          uint nStep = 1;
          var nodeWrite = _onlineDevice.CreateService(0x0C, 0x08);
          nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
          nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);

          var result1 = _onlineDevice.ExecuteService(nodeWrite);
          string additionalService = string.Empty;
          Byte[] challenge = new byte[0];
          // This service reads two challenge and seed pairs: 0x26 with 0x23 for the old password,
          // and 0x28 with 0x29 for the new one.
          Byte[] seed = new byte[0];
          uint dseed = 0;
          uint dueSeed = 0;
          foreach (var tag in result1)
          {
            switch (tag.TagId)
            {
              case 0x27:
                additionalService = tag.ReadString(Encoding.UTF8);
                break;
              case 0x26:
                challenge = tag.ReadBytes();
                break;
              case 0x28:
                seed = tag.ReadBytes();
                break;
              case 0x23:
                dseed = tag.ReadUInt();
                break;
              case 0x29:
                dueSeed = tag.ReadUInt();
                break;
              case 0xFF7F:
                {
                  deviceError = (ERROR)tag.ReadUShort();
                  if (deviceError == ERROR.L7UnknownCmdGrp)
                  {
                    throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                  }
                  else
                  if (deviceError == ERROR.Pending)
                  {
                    // response received, there is still work to do
                  }
                  else
                  {
                    OnlineUtility.ThrowResultException(deviceError);
                  }
                }
                break;
              default:
                // ignore
                break;
            }
          }
          // There will be a second request/reply 
          if (deviceError == ERROR.Pending)
          {
            // Step 2 of service 0x08 sends both encrypted passwords inside complex tag 0x81.
            nStep++;
            nodeWrite = _onlineDevice.CreateService(0x0C, 0x08);
            nodeWrite.AddDataTag(0x22, ContentAlignment.Align40).Write(algo);
            nodeWrite.AddDataTag(0x25, ContentAlignment.Align40).Write(nStep);
            var cryptInput = nodeWrite.AddComplexTag(0x81);
            EncryptionContext encContext = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
            // The old password is encrypted with the challenge and dseed, and goes in tag 0x11.
            byte[] encryptedOldPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, oldPassword, challenge, additionalService, dseed, encContext);
            var node4 = cryptInput.AddDataTag(0x11, ContentAlignment.Align40);
            node4.Write(encryptedOldPassword);
            node4.AlignWithFillByte(0);
            // The new password is encrypted with the second byte array and dueSeed, and goes in
            // tag 0x12. Swapping either pair would give a value the device cannot match.
            byte[] encryptedNewPassword = APEnvironment.SecurityEncryptionService.EncryptPassword(algo, newPassword, seed, additionalService, dueSeed, encContext);
            var node5 = cryptInput.AddDataTag(0x12, ContentAlignment.Align40);
            node5.Write(encryptedNewPassword);
            node5.AlignWithFillByte(0);
            var result = _onlineDevice.ExecuteService(nodeWrite);

            foreach (var tag in result)
            {
              // The first result tag decides. NotSupported and OperationDenied raise the fixed
              // English messages defined above.
              if (tag.TagId == 0xFF7F)
              {
                deviceError = (ERROR)tag.ReadUShort();
                if (deviceError == ERROR.L7UnknownCmdGrp)
                {
                  throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
                }
                else if (deviceError == ERROR.NotSupported)
                {
                  throw new OnlineManagerException(TG_SERVICE_MSG_NOT_IMPLEMENTED);
                }
                else if (deviceError == ERROR.OperationDenied)
                {
                  throw new OnlineManagerException(TG_SERVICE_MSG_OP_DENIED);
                }
                else
                {
                  OnlineUtility.ThrowResultException(deviceError);
                }
                return;
              }
            }
          }
          else
          {
            // If step 1 did not report Pending, including a missing result tag that leaves Failed,
            // that code goes to ThrowResultException.
            OnlineUtility.ThrowResultException(deviceError);
          }
          return;
        }
      }
      // Devices below RTS_VERSION_35160, or without security services, get a message saying that
      // this service needs that runtime version.
      throw new OnlineManagerException(Strings.Err_ServiceRequires35160);
    }

    /// <summary>
    /// In RTS Versions prior to SP16: authentication must be done with SuperUser or Admin User.
    /// In SP16 RTS: authentication must be done with the User whose password is to be changed.
    /// SuperUser/Admin user shoud use the new method ChangePasswordOnlineUser(string userName, string newPassword, string oldPassword)
    /// </summary>
    public void ChangePasswordOnlineUser(string userName, string userPassword)
    {
      // Legacy single-step password change with service 0x07. It uses the same 0x81 layout as the
      // legacy removal, but the password tag is always written.
      var nodeWrite = _onlineDevice.CreateService(0x0C, 0x07);
      var node2 = nodeWrite.AddComplexTag(0x81);
      var node3 = node2.AddDataTag(0x03, ContentAlignment.Align42);
      node3.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
      node3.AlignWithFillByte(0);
      // Reset flags
      node2.AddDataTag(0x04, ContentAlignment.Align40).Write(0xFFFFFF7F);
      var node4 = node2.AddDataTag(0x05, ContentAlignment.Align42);
      // The password is sent as ASCII text, and unlike the three-argument overload there is no
      // length check.
      node4.Write(userPassword, Encoding.ASCII);
      node4.AlignWithFillByte(0);

      var doResult = _onlineDevice.ExecuteService(nodeWrite);
      // Only the first result tag counts. Code 769 gets the no-user-management message, any other
      // nonzero code goes to ThrowResultException, and 0 returns.
      foreach (var tag in doResult)
      {
        if (tag.TagId == 0xFF7F)
        {
          ushort error = tag.ReadUShort();
          if (error == 769)
          {
            throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
          }
          else if (error != 0)
            OnlineUtility.ThrowResultException((ERROR)error);
          return;
        }
      }
    }

    #endregion
  }
}
