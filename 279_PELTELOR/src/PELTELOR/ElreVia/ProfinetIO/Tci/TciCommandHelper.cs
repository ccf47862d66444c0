/*
 * Finds an external device tool registered for the selected PROFINET node, offers it as a
 * context-menu command and launches it with an exported parameter file. The node's vendor, device,
 * module and submodule identifiers are matched against registry keys, from most to least specific.
 * A match gives the tool's executable path, its PID file and the object GUID used as context. The
 * PID file is then deserialized to pick the entry point at the helper's index and to rename the
 * command from its localized text. Execution first checks that a COM support server is registered,
 * then writes TPF.xml to the temp folder, may open an online connection, and blocks until the tool
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Tci.Pid;
using PELTELOR.ElreVia.Utilities;
using Microsoft.Win32;
using TCISupportCOMServer;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
  internal class TciCommandHelper
  {
    /// <summary>
    /// Registry paths under HKLM. The _64 variant is chosen in a 64-bit process so that the 32-bit
    /// WOW6432Node view is read.
    /// </summary>
    private const string DEVICETOOL_PATH = @"SOFTWARE\PROFIBUS International\TCI";
    private const string DEVICETOOL_PATH_64 = @"SOFTWARE\WOW6432Node\PROFIBUS International\TCI";
    private const string KEY_PNDEVICES = "PN-Devices";
    private const string KEY_TOOLS = "Tools";
    /// <summary>
    /// Separator used to join the registry sub-key paths built below.
    /// </summary>
    private const string BACKSPACE = "\\";
    private const string APPPATH = "AppPath";
    private const string PIDPATH = "PID-File";
    /// <summary>
    /// Expected default value of the PROG_ID key under HKCR; IsTciComServerRegistered compares
    /// against it.
    /// </summary>
    private const string COM_SERVER_IDENTIFIER = "TCISupportCOMServer.ComServer";
    private const string DOTNET_PATH = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
    private const string KEY_DOTNET_INSTALLPATH = "InstallPath";
    private const string PROG_ID = "ELREVIA.ComTciSupport";

    /// <summary>
    /// Selects which entry point of the PID file this command stands for. It is fixed for the
    /// helper's lifetime.
    /// </summary>
    private readonly int _iEntryPointIndex;
    /// <summary>
    /// Caches the last visibility result together with the object GUID it was computed for. The
    /// registry and PID lookup then reruns only when a different object is selected. The cache
    /// starts at Guid.Empty.
    /// </summary>
    private bool _isVisible;
    private Guid _lastObjectGuid = Guid.Empty;

    /// <summary>
    /// Batch command path: the helper's initial name followed by "command". It keeps that initial
    /// name even after Name is replaced from the PID file.
    /// </summary>
    public readonly string[] BatchCommand;

    // List of allowed entry points by english name
    private static readonly List<string> AllowedEntryPointsEnglish = new List<string> { "PROFIsafe address assignment" };

    public TciCommandHelper(int iEntryPointIndex)
    {
      _iEntryPointIndex = iEntryPointIndex;
      // The initial name is TCIEntryPoint plus the index, e.g. TCIEntryPoint0.
      // FillNameAndDescription or CheckEntryPoints overwrite Name and Description once a PID file
      // has been read.
      Name = "TCIEntryPoint" + _iEntryPointIndex;
      Description = Name;
      ToolTipText = Name;
      BatchCommand = new string[2];
      BatchCommand[0] = Name;
      BatchCommand[1] = "command";
    }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ToolTipText { get; set; }

    public bool Enabled
    {
      get { return true; }
    }

    /// <summary>
    /// The command is shown only in the context menu and only for a single selected node. It is
    /// visible when FindTciTool returns an entry point for that node.
    /// </summary>
    public bool IsVisible(bool bContextMenu)
    {
      if (!bContextMenu)
        return false;

      ISVNode nodeSelected = GetSelectedNode();
      if (nodeSelected == null)
        return false;

      // While the same object stays selected, the cached result is returned without reading the
      // registry or the PID file again.
      if (nodeSelected.ObjectGuid != _lastObjectGuid)
      {
        string stInstallationRootPath;
        ProgramInterface pid;
        Guid context;
        EntryPoint ep = FindTciTool(_iEntryPointIndex, nodeSelected.ProjectHandle, nodeSelected.ObjectGuid,
          out stInstallationRootPath, out pid, out context);
        _isVisible = ep != null;
        _lastObjectGuid = nodeSelected.ObjectGuid;
      }
      return _isVisible;
    }

    /// <summary>
    /// Produces the two arguments that ExecuteBatch expects: the project handle and the object GUID
    /// as strings. Returns an empty array when there is no single selection or no matching tool.
    /// </summary>
    public string[] CreateBatchArguments()
    {
      ISVNode nodeSelected = GetSelectedNode();
      if (nodeSelected == null)
        return new string[0];

      string stInstallationRootPath;
      ProgramInterface pid;
      Guid context;
      EntryPoint ep = FindTciTool(_iEntryPointIndex, nodeSelected.ProjectHandle, nodeSelected.ObjectGuid,
        out stInstallationRootPath, out pid, out context);

      if (ep == null)
        return new string[0];

      string[] args = new string[2];
      args[0] = nodeSelected.ProjectHandle.ToString();
      args[1] = nodeSelected.ObjectGuid.ToString();
      return args;
    }

    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      // Exactly two arguments are accepted, matching what CreateBatchArguments produces.
      if (arguments.Length > 2)
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);
      if (arguments.Length < 2)
        throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);

      // If parsing fails, the values fall back to 0 and Guid.Empty.
      Int32.TryParse(arguments[0], out var nProjectHandle);
      Guid.TryParse(arguments[1], out var guidObject);

      // The user may register the COM server now; otherwise execution stops. Registration is
      // started without waiting for it to finish, so execution continues straight away.
      if (!IsTciComServerRegistered())
      {
        var message = Strings.TCI_NotRegistered + Environment.NewLine + Environment.NewLine + Strings.TCI_RegisterNowPrompt;
        var promptResult = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, Strings.TCI);
        if (promptResult == PromptResult.Yes)
          RegisterCOMServer();
        else
          return;
      }

      // The lookup is repeated from the parsed arguments rather than from the current selection.
      // It yields the tool path, the parsed PID and the context GUID needed to launch the tool.
      EntryPoint ep = FindTciTool(_iEntryPointIndex, nProjectHandle, guidObject,
          out var stInstallationRootPath, out var pid, out var context);
      if (ep == null)
        return;

      string stEntryPointId = ep.ID;
      ExecuteDeviceTool(nProjectHandle, guidObject, stInstallationRootPath, stEntryPointId, pid, context);
    }

    /// <summary>
    /// Returns the one selected node of the primary project. Returns null when there is no project,
    /// or when zero or several nodes are selected.
    /// </summary>
    private ISVNode GetSelectedNode()
    {
      IProject project = APEnvironment.Engine.Projects.PrimaryProject;
      if (project == null)
        return null;

      ISVNode[] selectedNodes = project.SelectedSVNodes;
      if (selectedNodes == null || selectedNodes.Length != 1)
        return null;

      return selectedNodes[0];
    }

    /// <summary>
    /// Go online because of siemens entry point ist missing all needed information
    /// </summary>
    /// <param name="nProjectHandle">project of device</param>
    /// <param name="gSelectedObject">ID of device</param>
    /// <param name="stEntryPointIndex">entry point index</param>
    /// <param name="pid">description of device</param>
    /// <returns>online device used for tool or null on error or entry point ok</returns>
    private static IOnlineDevice3 MayBeGoOnlineForSiemens(int nProjectHandle, Guid gSelectedObject, string stEntryPointIndex, ProgramInterface pid)
    {
      // Only PID files whose general vendor name equals one fixed value take this path. All others
      // return null, and the tool then runs without an online connection.
      if (pid.General.VendorName != "Siemens")
        return null;

      // The entry point ID is read as a 1-based index into EntryPoints; e.g. ID "2" selects
      // EntryPoints[1]. "0" or a non-numeric ID returns null.
      if (!int.TryParse(stEntryPointIndex, out int nEntryPointIndex)
        || nEntryPointIndex < 1 || nEntryPointIndex > pid.EntryPoints.Count)
        return null;

      string stEntryPointName = string.Empty;
      Guid gIteratorObject = gSelectedObject;
      Guid gParentGuid = gSelectedObject;
      try
      {
        // The name comes from the first English info text. Without one, the name stays empty and
        // the allow-list check rejects it.
        foreach (InfoText text in pid.EntryPoints[nEntryPointIndex - 1].InfoTextCollection)
        {
          if (text.lang == "en")
          {
            stEntryPointName = text.EntryPointName;
            break;
          }
        }

        if (!AllowedEntryPointsEnglish.Contains(stEntryPointName))
          return null;

        // Walks up the parent GUIDs until one is Guid.Empty. gIteratorObject then holds the
        // top-level object, which is the one asked for its online device.
        while (gParentGuid != Guid.Empty)
        {
          gIteratorObject = gParentGuid;
          IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gIteratorObject);
          gParentGuid = stub.ParentObjectGuid;
        }

        // The connection is made for the selected object and stays open while the tool runs;
        // ExecuteDeviceTool disconnects it afterwards.
        if (APEnvironment.OnlineMgr.GetOnlineDevice(gIteratorObject) is IOnlineDevice3 onlineDevice)
        {
          // need this for entering usernam and password once
          onlineDevice.SharedConnect(gSelectedObject);
          return onlineDevice;
        }
      }
      catch
      {
      }
      // Any failure in the lookup or the connect is swallowed and treated as no online connection.
      return null;
    }

    /// <summary>
    /// Writes the parameter file, then launches the tool and waits for it. The file path is always
    /// TPF.xml in the temp folder, so each run overwrites the previous file.
    /// </summary>
    internal static void ExecuteDeviceTool(int nProjectHandle, Guid objectGuid, string stInstallationRootPath, string stEntryPointId,
      ProgramInterface pid, Guid context)
    {
      string stTempTPFPath = Path.Combine(Path.GetTempPath(), "TPF.xml");
      if (!TciTPfExport.CreateTpf(nProjectHandle, objectGuid, stTempTPFPath, stEntryPointId, pid, context))
      {
        APEnvironment.MessageService.Error(TCIResources.Error_FailedCreateTPF, "Exception");
        return;
      }

      // The PROFINET configuration supplies the GUID for the inter-process communication manager.
      // Without it nothing is launched, even though the TPF file has already been written.
      PNIOConfig config = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuid);
      if (config == null)
        return;

      // The path is quoted so that spaces in the temp folder stay within one argument. A PID
      // invocation prefix, if present, goes in front, giving e.g. prefix "<temp>\TPF.xml".
      stTempTPFPath = "\"" + stTempTPFPath + "\"";

      if (pid != null && pid.General != null && !string.IsNullOrEmpty(pid.General.InvocationPrefix.Name))
        stTempTPFPath = pid.General.InvocationPrefix.Name + " " + stTempTPFPath;

      ProcessStartInfo devtoolProcInfo = new ProcessStartInfo
      {
        CreateNoWindow = false,
        WindowStyle = ProcessWindowStyle.Normal,
        Arguments = stTempTPFPath,
        FileName = stInstallationRootPath
      };

      // Both are declared outside the try block so that finally can tear them down whatever
      // happens while the tool runs.
      IInterProcessCommunicationManager ipcMgr = null;
      IOnlineDevice3 onlineDevice = null;

      try
      {
        // The online connection and the communication manager are set up before the tool starts.
        // They stay active until WaitForExit returns, which blocks the caller for the tool's whole
        // runtime.
        onlineDevice = MayBeGoOnlineForSiemens(nProjectHandle, objectGuid, stEntryPointId, pid);
        ipcMgr = APEnvironment.InterProcessCommunicationManager.CreateCommunicationManager(config.guid);
        using (Process devtoolProcess = Process.Start(devtoolProcInfo))
        {
          devtoolProcess.WaitForExit();
        }
      }
      catch (Exception ex)
      {
        APEnvironment.MessageService.Error(TCIResources.Error_DevicetoolRunning + ":\r\n " + ex.Message, "Exception");
      }
      finally
      {
        // Listening is switched off rather than the manager being disposed. Errors from
        // disconnecting are ignored so that they do not raise out of finally.
        if (ipcMgr != null)
          ipcMgr.IsListening = false;
        try
        {
          if (onlineDevice != null)
            onlineDevice.Disconnect();
        }
        catch
        {
          // do nothing
        }
      }
    }

    /// <summary>
    /// Chains the lookups: the PROFINET configuration for the object, the device in its index, the
    /// registry match for the tool, and finally the PID entry point. Outputs start empty and are
    /// filled only as far as the chain gets. Any miss returns null.
    /// </summary>
    private EntryPoint FindTciTool(int iEntryIndex, int projectHandle, Guid objectGuid, out string stInstallationRootPath,
      out ProgramInterface pid, out Guid context)
    {
      stInstallationRootPath = string.Empty;
      pid = null;
      context = Guid.Empty;

      PNIOConfig pnConfig = APEnvironment.ConfigController?.FindPNConfigByDevice(projectHandle, objectGuid);
      if (pnConfig != null)
      {
        PNIODevice pnDevice = null;
        if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
        {
          string stPIDFilePath;
          if (GetInstalledDeviceToolInfo(pnConfig, pnDevice, out stInstallationRootPath, out stPIDFilePath, out context))
            return CheckEntryPoints(iEntryIndex, stPIDFilePath, out pid);
        }
      }
      return null;
    }    

    /// <summary>
    /// Collects the four identifiers whatever level the node sits at. A slave supplies its own
    /// module and first internal submodule. A module takes vendor and device from its parent slave.
    /// A submodule climbs through a module, or goes directly to a slave. Returns false with all
    /// zeros when a slave or module has no internal submodule, or when the node type is none of
    /// these.
    /// </summary>
    internal static bool TryGetIdentData(
      PNIOConfig pnConfig,
      PNIODevice pnDevice,
      out ushort vendorID,
      out ushort deviceID,
      out uint moduleID,
      out uint submoduleID)
    {
      if (pnDevice != null)
      {
        if (pnDevice is SlaveConfig)
        {
          SlaveConfig slave = pnDevice as SlaveConfig;
          vendorID = slave.slaveParams.vendorID;
          deviceID = slave.slaveParams.deviceID;
          moduleID = slave.module.identNr;
          // Only the first internal submodule is used as the submodule ident.
          if (slave.internalSubmodules.Count > 0)
          {
            submoduleID = slave.internalSubmodules[0].identNr;
            return true;
          }
        }
        else if (pnDevice is ModuleConfig)
        {
          ModuleConfig module = pnDevice as ModuleConfig;
          SlaveConfig device = pnConfig.GetParent(module.guid) as SlaveConfig;
          vendorID = device.slaveParams.vendorID;
          deviceID = device.slaveParams.deviceID;
          moduleID = module.module.identNr;
          if (module.internalSubmodules.Count > 0)
          {
            submoduleID = module.internalSubmodules[0].identNr;
            return true;
          }
        }
        else if (pnDevice is SubmoduleConfig)
        {
          SubmoduleConfig subModule = pnDevice as SubmoduleConfig;
          PNIODevice parent = pnConfig.GetParent(subModule.guid);
          if (parent is ModuleConfig)
          {
            ModuleConfig module = parent as ModuleConfig;
            SlaveConfig device = pnConfig.GetParent(module.guid) as SlaveConfig;
            vendorID = device.slaveParams.vendorID;
            deviceID = device.slaveParams.deviceID;
            moduleID = module.module.identNr;
            submoduleID = subModule.submodule.identNr;
            return true;
          }
          else if (parent is SlaveConfig)
          {
            SlaveConfig device = parent as SlaveConfig;
            vendorID = device.slaveParams.vendorID;
            deviceID = device.slaveParams.deviceID;
            moduleID = device.module.identNr;
            submoduleID = subModule.submodule.identNr;
            return true;
          }
        }
      }

      vendorID = 0;
      deviceID = 0;
      moduleID = 0;
      submoduleID = 0;

      return false;
    }
    
    /// <summary>
    /// Returns true only when the AppPath value was read. The PID path and context may already be
    /// set when it returns false. An exception is shown as an error message, and the method returns
    /// what had been found up to that point.
    /// </summary>
    private bool GetInstalledDeviceToolInfo(PNIOConfig pnConfig, PNIODevice pnDevice, out string stInstallationRootPath, out string stPIDFilePath, out Guid context)
    {
      bool substituting = false;
      stInstallationRootPath = string.Empty;
      stPIDFilePath = string.Empty;
      context = Guid.Empty;
      try
      {
        string stDevToolPathReg = ComponentManager.Singleton.Is64BitProcess ? DEVICETOOL_PATH_64 : DEVICETOOL_PATH;
        string stPnDevicesPath = stDevToolPathReg + BACKSPACE + KEY_PNDEVICES;
        RegistryKey key = Registry.LocalMachine.OpenSubKey(stPnDevicesPath);
        if (key != null)
        {
          string[] subKeyNames = key.GetSubKeyNames();
          string arrVersion = string.Empty;
          ushort venID, devID;
          uint modID, subModId;
          if (TryGetIdentData(pnConfig, pnDevice, out venID, out devID, out modID, out subModId))
          {
            // first test: full vendor config
            string submoduleKey = string.Format("0x{0:X4}-0x{1:X4}-0x{2:X8}-0x{3:X8}", venID, devID, modID, subModId);
            arrVersion = FindMatchingKey(submoduleKey, subKeyNames);
            if (arrVersion != null)
              context = pnDevice.guid;

            if (arrVersion == null)
            {
              // second test: without submodule
              submoduleKey = string.Format("0x{0:X4}-0x{1:X4}-0x{2:X8}", venID, devID, modID);
              arrVersion = FindMatchingKey(submoduleKey, subKeyNames);
              if (arrVersion != null)
              {
                if (pnDevice is ModuleConfig || pnDevice is SlaveConfig)
                  context = pnDevice.guid;
                else if (pnDevice is SubmoduleConfig)
                {
                  SubmoduleConfig subModule = pnDevice as SubmoduleConfig;
                  ModuleConfig module = pnConfig.GetParent(subModule.guid) as ModuleConfig;
                  if (module != null)
                    context = module.guid;
                }
              }
            }
            if (arrVersion == null)
            {
              // third test: without module and submodule
              submoduleKey = string.Format(@"0x{0:X4}-0x{1:X4}", venID, devID);
              arrVersion = FindMatchingKey(submoduleKey, subKeyNames);
              if (arrVersion != null)
              {
                SlaveConfig slave = FindDevice(pnDevice.projectHandle, pnDevice.guid) as SlaveConfig;
                if (slave != null)
                  context = slave.guid;
              }
            }
          }
          // The matched key name, which may be a pattern, is a sub-key of PN-Devices. Its own
          // sub-key names are used as key names under Tools.
          if (arrVersion != null)
          {
            // registry path to the matching device entry
            string devToolValuePath = stDevToolPathReg + BACKSPACE  + KEY_PNDEVICES + BACKSPACE + arrVersion;
            key = Registry.LocalMachine.OpenSubKey(devToolValuePath);
            if (key != null)
            {
              // get version from last subkey
              string stVersion = null;
              // Keeps the name of the last sub-key in enumeration order. With several sub-keys,
              // only that one is used.
              foreach (string keyname in key.GetSubKeyNames())
              {
                stVersion = keyname;
              }
              if (string.IsNullOrEmpty(stVersion))
                return false;

              // registry path to devicetool installation, contains the AppPath-value
              string devToolInstallPath = stDevToolPathReg + BACKSPACE + KEY_TOOLS + BACKSPACE + stVersion;

              // get AppPath-value
              key = Registry.LocalMachine.OpenSubKey(devToolInstallPath);
              if (key == null)
                return false;

              // The return value depends only on AppPath. A missing PID-File value leaves
              // stPIDFilePath empty.
              substituting = GetRegistryValue(key, APPPATH, out stInstallationRootPath);
              GetRegistryValue(key, PIDPATH, out stPIDFilePath);
            }
          }
        }
      }
      catch (Exception ex)
      {
        APEnvironment.MessageService.Error(ex.Message, "Exception");
      }
      return substituting;
    }

    #region Use comply vendorid, deviceid, [submoduleid]
    /// <summary>
    /// compare submodulekey with pattern or full text
    /// </summary>
    /// <param name="submoduleKey">like 0x1234-000A-00020020-00020030 for 
    /// vendorid, deviceid, moduleid, submoduleid</param>
    /// <param name="subKeys">array of keys possible with placeholder ?</param>
    /// <returns>first matching key or null</returns>
    private static string FindMatchingKey(string submoduleKey, string[] subKeys)
    {
      foreach (string patternKey in subKeys)
      {
        if (patternKey.Length == submoduleKey.Length)
        {
          if (patternKey.Equals(submoduleKey))
            return patternKey;
          if (patternKey.Contains("?"))
          {
            Regex regex = new Regex(patternKey.Replace('?', '.'));
            if (regex.IsMatch(submoduleKey))
              return patternKey;
          }
        }
      }
      return null;
    }
    #endregion

    private static ProgramInterface ReadPidFile(int nIndex, string stPIDFilePath, out EntryPoint entryPoint)
    {
      entryPoint = null;
      try
      {
        using (AuthFileStream fs = AuthFile.Open(stPIDFilePath, FileMode.Open, FileAccess.Read))
        {
          if (fs == null)
            return null;

          XmlTextReader xtr = new XmlTextReader(fs);
          // With no resolver, external entities and DTD references in the file are not fetched.
          xtr.XmlResolver = null;
          XmlSerializer srx = new XmlSerializer(typeof(ProgramInterface));
          if (!srx.CanDeserialize(xtr))
            return null;

          ProgramInterface pid = srx.Deserialize(xtr) as ProgramInterface;
          // nIndex is 0-based. If the index is out of range, entryPoint stays null but the parsed
          // PID is still returned, which allows the tool-description fallback in CheckEntryPoints.
          if (pid?.EntryPoints.Count > nIndex)
            entryPoint = pid.EntryPoints[nIndex];

          return pid;
        }
      }
      catch
      {
        // XmlReader can throw various exception, so catch everything
        // to let this method return a default value
      }

      // Any read or parse failure returns null, and entryPoint stays null.
      return null;
    }

    private void FillNameAndDescription(EntryPoint entryPoint)
    {
      // A neutral UI culture such as "de" is used directly; a specific one such as "de-DE" falls
      // back to its parent "de". Only the first info text in that language renames the command; if
      // there is none, the name stays unchanged.
      System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
      string language = "en";
      if (culture.IsNeutralCulture)
        language = culture.Name.ToLowerInvariant();
      else
      {
        if (culture.Parent != null)
          language = culture.Parent.Name.ToLowerInvariant();
      }
      foreach (InfoText text in entryPoint.InfoTextCollection)
      {
        if (text.lang.ToLowerInvariant() != language)
          continue;

        Name = text.EntryPointName;
        Description = text.EntryPointDescription;
        break;
      }
    }

    /// <summary>
    /// Prefers the entry point at the helper's index. Only index 0 falls back to the PID file's
    /// first tool description: it builds a new entry point and takes the command text from that
    /// description.
    /// </summary>
    private EntryPoint CheckEntryPoints(int iEntryIndex, string stPIDFilePath, out ProgramInterface pid)
    {
      EntryPoint entryPoint;
      pid = ReadPidFile(iEntryIndex, stPIDFilePath, out entryPoint);

      if (entryPoint != null)
      {
        FillNameAndDescription(entryPoint);
        return entryPoint;
      }

      if (iEntryIndex == 0 && pid != null && pid.General != null
        && pid.General.ToolDescriptionCollection != null && pid.General.ToolDescriptionCollection.Count > 0)
      {
        foreach (ToolDescription description in pid.General.ToolDescriptionCollection)
        {
          EntryPoint ep = new EntryPoint();
          // ID "0" fails the 1-based range check in the online helper, so a fallback entry point
          // never opens an online connection.
          ep.ID = "0";
          Name = description.ToolName;
          Description = description.ToolDescriptionPid;
          return ep;
        }
      }

      return null;
    }

    /// <summary>
    /// Checks the list of value names first, so a missing value returns false with an empty string.
    /// An empty name refers to the key's default value.
    /// </summary>
    private static bool GetRegistryValue(RegistryKey key, string valueName, out string valueData)
    {
      valueData = string.Empty;
      if (key != null && key.GetValueNames().Contains(valueName))
      {
        valueData = key.GetValue(valueName).ToString();
        return true;
      }
      return false;
    }

    private static bool IsTciComServerRegistered()
    {
      // The server counts as registered only if the ProgID key exists and its default value equals
      // COM_SERVER_IDENTIFIER. A key without a default value counts as unregistered.
      RegistryKey key = Registry.ClassesRoot.OpenSubKey(PROG_ID);
      if (key == null)
        return false;

      string value;
      if (GetRegistryValue(key, string.Empty, out value))
        return value == COM_SERVER_IDENTIFIER;

      return false;
    }

    /// <summary>
    /// Registers the assembly that contains Contract using RegAsm from the .NET 4 install folder,
    /// with the type library and codebase options. The process is started elevated and not awaited,
    /// so the outcome of registration is not checked here. A missing RegAsm or assembly file is
    /// reported instead.
    /// </summary>
    private static void RegisterCOMServer()
    {
      try
      {
        string regasmPath = string.Empty;
        RegistryKey key = Registry.LocalMachine.OpenSubKey(DOTNET_PATH);
        if (GetRegistryValue(key, KEY_DOTNET_INSTALLPATH, out var installPath))
          regasmPath = Path.Combine(installPath, "RegAsm.exe");

        if (string.IsNullOrEmpty(regasmPath) || !AuthFile.Exists(regasmPath))
        {
          APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + Strings.TCI_RegisteringFailed_RegasmNotFound, Strings.TCI);
          return;
        }

        string codebase = System.Reflection.Assembly.GetAssembly(typeof(Contract)).CodeBase;
        codebase = Uri.UnescapeDataString(new UriBuilder(codebase).Path);
        if (string.IsNullOrEmpty(codebase) || !AuthFile.Exists(codebase))
        {
          APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + Strings.TCI_RegisteringFailed_DllNotFound, Strings.TCI);
          return;
        }
        var arguments = "\"" + codebase + "\" /tlb /codebase";
        // The "runas" verb requests elevation, and it only takes effect with UseShellExecute set
        // to true.
        var startInfo = new ProcessStartInfo(regasmPath, arguments)
        {
          CreateNoWindow = true,
          UseShellExecute = true,
          Verb = "runas"
        };
        Process.Start(startInfo);
      }
      catch (Exception ex)
      {
        APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + ex.Message, Strings.TCI);
      }
    }

    /// <summary>
    /// Maps a slave, module or submodule to its owning slave. Returns null when the GUID is not in
    /// the configuration index or the parent chain does not end at a slave.
    /// </summary>
    internal static PNIODevice FindDevice(int nProjectHandle, Guid objectGuid)
    {
      PNIOConfig pnConfig = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuid);
      PNIODevice pnDevice = null;
      if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
      {
        if (pnDevice is SlaveConfig)
        {
          SlaveConfig slave = pnDevice as SlaveConfig;
          return slave;
        }
        else if (pnDevice is ModuleConfig)
        {
          ModuleConfig module = pnDevice as ModuleConfig;
          SlaveConfig slave = pnConfig.GetParent(module.guid) as SlaveConfig;
          return slave;
        }
        else if (pnDevice is SubmoduleConfig)
        {
          SubmoduleConfig subModule = pnDevice as SubmoduleConfig;
          PNIODevice parent = pnConfig.GetParent(subModule.guid);
          if (parent is ModuleConfig)
          {
            ModuleConfig module = parent as ModuleConfig;
            SlaveConfig slave = pnConfig.GetParent(module.guid) as SlaveConfig;
            return slave;
          }
          else if (parent is SlaveConfig)
          {
            SlaveConfig slave = parent as SlaveConfig;
            return slave;
          }
        }
      }
      return null;
    }
  }
}
