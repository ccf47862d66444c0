namespace _3S.ElreVia.Safety.Application
{
  using System;
  using System.Collections.Generic;

  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.DeviceObject;
  using _3S.ElreVia.SafetyEditor;
  using PELTELOR.ElreVia.SafetyEditor.MonUtil;

  /// <summary>
  /// Monitoring of an opened Safety Application
  /// </summary>
  public class SafetyMonitoringManager : ISafetyMonitoringManager2, ISafetyMonitoringManager
  {
    /// <summary>
    /// Application Access
    /// </summary>
    private readonly SafetyApplicationObject _myAppObj = null;

    /// <summary>
    /// Monitoring access to originating safety application
    /// </summary>
    private readonly MonitoringUtil _monUtil = null;

    /// <summary>
    /// Mapping between the monitoring id and the address info object
    /// </summary>
    private readonly Dictionary<long, IAddressInfo> _uiIdToAddr = new Dictionary<long, IAddressInfo>();

    /// <summary>
    /// Unique ID for monitoring
    /// </summary>
    private long _lUniqueId = 0;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="appObj">safety application object</param>
    /// <param name="abyBinaryApp">Binary safety application</param>
    public SafetyMonitoringManager(SafetyApplicationObject appObj, byte[] abyBinaryApp)
    {
      this._myAppObj = appObj;
      this._monUtil = new MonitoringUtil(abyBinaryApp);
    }

    /// <summary>
    /// Returns the logic binary segments for a symbolic path.<br/>
    /// The elements of the returned array are part of a hierarchy from first "0" to last "n".<br/>
    /// Following segments are expected if the symbolic path includes more information then
    /// returned in the integer array:
    /// - 1. element: offset of global variables
    /// - 2. element: offset of retain variables
    /// - 3. element: offset of persistent variables
    /// Null must be returned if the symbolic part does not contain logic segments at all.
    /// </summary>
    /// <param name="stSymbolicPath">symbolic path</param>
    /// <returns>logic segment path</returns>
    public int[] GetBinaryPath(string stSymbolicPath)
    {
      string stRelativePath;
      // The match ignores case and also hits segments that only contain the text, while the loop
      // below drops only segments equal to it; a path with no exact match passes through
      // unchanged.
      bool isGlobalsInstance = stSymbolicPath.ToLowerInvariant().Contains("ioconfigremote_globals");
      if (isGlobalsInstance)
      {
        // Need to remove the ioconfigremote_globals since this instance does not exist in the remote configuration
        string[] stringSegments = stSymbolicPath.Split(new[] { '.' });
        string stInstanceWithoutGlobalsSegment = string.Empty;
        for (int i = 0; i < stringSegments.Length; i++)
        {
          if (stringSegments[i].ToLowerInvariant() != "ioconfigremote_globals")
          {
            stInstanceWithoutGlobalsSegment += stringSegments[i];
            // Trailing separator is skipped only for the last input segment, so when the removed
            // segment is last the result keeps a trailing dot, e.g. "A.ioconfigremote_globals"
            // becomes "A.".
            if (i != stringSegments.Length - 1)
            {
              stInstanceWithoutGlobalsSegment += ".";
            }
          }
        }
        stSymbolicPath = stInstanceWithoutGlobalsSegment;
      }

      bool containsAppName = stSymbolicPath.ToLowerInvariant().Contains(this._myAppObj.ObjectName.ToLowerInvariant());
      if (containsAppName)
      {
        // Cuts everything before the first case-insensitive occurrence of the application name,
        // keeping the original casing, e.g. "Dev.App.x" with name "App" gives "App.x".
        stRelativePath = stSymbolicPath.Substring(stSymbolicPath.ToLowerInvariant().IndexOf(this._myAppObj.ObjectName.ToLowerInvariant()));
      }
      else
      {
        // Without the name, the path is taken as relative to the application and prefixed, e.g.
        // "x" becomes "App.x".
        stRelativePath = this._myAppObj.ObjectName + "." + stSymbolicPath;
      }

      // Any null return for a path without logic segments comes from the monitoring utility, not
      // from this method.
      int[] aRet = this._monUtil.GetBinaryPath(stRelativePath);
      return aRet;
    }

    /// <summary>
    /// Returns a value for the given monitoring tag based on the current monitoring data.
    /// The current monitoring cycle is given so that a tag can start monitoring connection, in case
    /// that this was not. In this case, returned value should be a placeholder.
    /// </summary>
    /// <param name="lUiId">ID of monitored register/instance</param>
    /// <param name="ulCurrentCycle">current monitoring cycle</param>
    /// <param name="tag">tag of the variable/register</param>
    /// <param name="addrInfo">address information</param>
    /// <returns>the monitoring data for the given ID.</returns>
    public object GetMonitoringValue(long lUiId, ulong ulCurrentCycle, ISafetyMonitoringTag tag, IAddressInfo addrInfo)
    {
      // A negative id is the -1 returned by a failed registration, so it never maps to an address.
      if (this._myAppObj == null || tag == null || lUiId < 0)
      {
        return MonitoringUtil.PlaceHolder;
      }

      IDeviceObject mainDevObj = ObjectsCommon.FindParentDeviceObject(this._myAppObj);
      if (mainDevObj == null || mainDevObj.MetaObject == null)
      {
        return MonitoringUtil.PlaceHolder;
      }

      // Looks the parent device up a second time; the checks above only hold if both lookups
      // return the same object.
      string stDevObjName = ObjectsCommon.FindParentDeviceObject(this._myAppObj).MetaObject.Name;

      if (this._uiIdToAddr.ContainsKey(lUiId))
      {
        // Passes both the address stored at registration and the caller's address to the utility.
        return MonitoringUtil.GetMonitoringValue(stDevObjName, ulCurrentCycle, this._uiIdToAddr[lUiId], addrInfo, tag);
      }

      return MonitoringUtil.PlaceHolder;
    }

    /// <summary>The first version's form: the value of a variable registered by its instance path.</summary>
    public object GetMonitoringValue(long lUiId, ulong ulCurrentCycle, ISafetyMonitoringTag tag)
    {
      return this.GetMonitoringValue(lUiId, ulCurrentCycle, tag, null);
    }

    /// <summary>
    /// Registers a register or instance for monitoring.  This ID represents the ID for the
    /// application monitoring.<br/>
    /// This method is only called for instance fb monitoring (old syntax)
    /// </summary>
    /// <param name="stInstancePath">instance path of the register to monitor</param>
    /// <param name="lUiId">an auto-generated ID for monitoring</param>
    public void RegisterVarRef(string stInstancePath, out long lUiId)
    {
      // The out value stays -1 whenever registration fails, which later reads as a placeholder.
      lUiId = -1;

      IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(stInstancePath);

      if (varRef == null)
      {
        return;
      }

      this.RegisterVarRef(varRef.AddressInfo, out lUiId);
    }

    /// <summary>
    /// Registers a register or instance for monitoring.  This ID represents the ID for the
    /// application monitoring.<br/>
    /// This method is only called for instance fb monitoring (new syntax)
    /// </summary>
    /// <param name="addrInfo">Address information</param>
    /// <param name="lUiId">an auto-generated ID for monitoring</param>
    public void RegisterVarRef(IAddressInfo addrInfo, out long lUiId)
    {
      lUiId = -1;

      // Checked before the null test, so the exception is thrown even for a null address once ids
      // run out.
      if (this._lUniqueId == long.MaxValue)
      {
        throw new SafetyException(StringsSafety.OutOfMonitoringIDs);
      }

      if (addrInfo == null)
      {
        return;
      }

      // Ids are only handed out in increasing order from zero and never reused; the counter
      // advances only for a non-null address.
      long lId = this._lUniqueId++;
      // Because ids never repeat, this check only keeps Add from throwing on a duplicate key.
      if (this._uiIdToAddr.ContainsKey(lId) == false)
      {
        lUiId = lId;
        this._uiIdToAddr.Add(lUiId, addrInfo);
      }
    }
  }
}
