// Stand-in for the OPC DA COM interop assembly (OpcRcw.Comn / OpcRcw.Da): the COM interfaces and
// structures that the OPC communication adapter calls, declared with their COM interface ids so
// that the runtime can bind them where an OPC server is registered. No server is implemented here.
using System;
using System.Runtime.InteropServices;

namespace OpcRcw.Comn
{
  [ComImport, Guid("13486D50-4821-11D2-A494-3CB306C10000"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCServerList
  {
    void EnumClassesOfCategories(int cImplemented, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Guid[] rgcatidImpl, int cRequired, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] Guid[] rgcatidReq, [MarshalAs(UnmanagedType.IUnknown)] out IEnumGUID ppenumClsid);

    void GetClassDetails(ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string ppszProgID, [MarshalAs(UnmanagedType.LPWStr)] out string ppszUserType);
  }

  [ComImport, Guid("0002E000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IEnumGUID
  {
    void Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Guid[] rgelt, out int pceltFetched);
  }

  [ComImport, Guid("00000101-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IEnumString
  {
    void RemoteNext(int celt, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] rgelt, out int pceltFetched);
  }

  /// <summary>
  /// The library's IOPCCommon also has SetLocaleID before GetLocaleID, and QueryAvailableLocaleIDs
  /// and GetErrorString before SetClientName.
  /// </summary>
  [ComImport, Guid("F31DFDE2-07B6-11D2-B2D8-0060083BA1FB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCCommon
  {
    void GetLocaleID(out int pdwLcid);

    void SetClientName([MarshalAs(UnmanagedType.LPWStr)] string szName);
  }

  /// <summary>
  /// The library's IConnectionPointContainer has EnumConnectionPoints before FindConnectionPoint,
  /// which this stub leaves out.
  /// </summary>
  [ComImport, Guid("B196B284-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IConnectionPointContainer
  {
    void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP);
  }

  /// <summary>
  /// The library's IConnectionPoint also has GetConnectionInterface and GetConnectionPointContainer
  /// before Advise, and EnumConnections after Unadvise.
  /// </summary>
  [ComImport, Guid("B196B286-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IConnectionPoint
  {
    void Advise([MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, out int pdwCookie);

    void Unadvise(int dwCookie);
  }
}

namespace OpcRcw.Da
{
  using OpcRcw.Comn;

  public enum OPCDATASOURCE
  {
    OPC_DS_CACHE = 1,
    OPC_DS_DEVICE = 2
  }

  public enum OPCBROWSETYPE
  {
    OPC_BRANCH = 1,
    OPC_LEAF = 2,
    OPC_FLAT = 3
  }

  public enum OPCBROWSEDIRECTION
  {
    OPC_BROWSE_UP = 1,
    OPC_BROWSE_DOWN = 2,
    OPC_BROWSE_TO = 3
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct FILETIME
  {
    public int dwLowDateTime;
    public int dwHighDateTime;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
  public struct OPCITEMDEF
  {
    [MarshalAs(UnmanagedType.LPWStr)] public string szAccessPath;
    [MarshalAs(UnmanagedType.LPWStr)] public string szItemID;
    public int bActive;
    public int hClient;
    public int dwBlobSize;
    public IntPtr pBlob;
    public short vtRequestedDataType;
    public short wReserved;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct OPCITEMRESULT
  {
    public int hServer;
    public short vtCanonicalDataType;
    public short wReserved;
    public int dwAccessRights;
    public int dwBlobSize;
    public IntPtr pBlob;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct OPCITEMSTATE
  {
    public int hClient;
    public FILETIME ftTimeStamp;
    public short wQuality;
    public short wReserved;
    [MarshalAs(UnmanagedType.Struct)] public object vDataValue;
  }

  /// <summary>
  /// The library's IOPCServer also has GetErrorString, GetGroupByName and GetStatus between these
  /// two methods, and CreateGroupEnumerator after them.
  /// </summary>
  [ComImport, Guid("39C13A4D-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCServer
  {
    void AddGroup([MarshalAs(UnmanagedType.LPWStr)] string szName, int bActive, int dwRequestedUpdateRate, int hClientGroup, IntPtr pTimeBias, IntPtr pPercentDeadband, int dwLCID, out int phServerGroup, out int pRevisedUpdateRate, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown, IidParameterIndex = 9)] out object ppUnk);

    void RemoveGroup(int hServerGroup, int bForce);
  }

  /// <summary>
  /// The library's IOPCGroupStateMgt also has GetState before SetState, and SetName and CloneGroup
  /// after it.
  /// </summary>
  [ComImport, Guid("39C13A50-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCGroupStateMgt
  {
    void SetState(IntPtr pRequestedUpdateRate, out int pRevisedUpdateRate, IntPtr pActive, IntPtr pTimeBias, IntPtr pPercentDeadband, IntPtr pLCID, IntPtr phClientGroup);
  }

  /// <summary>
  /// The library's IOPCItemMgt also has ValidateItems between these two methods, and four more
  /// methods after RemoveItems.
  /// </summary>
  [ComImport, Guid("39C13A54-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCItemMgt
  {
    void AddItems(int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCITEMDEF[] pItemArray, out IntPtr ppAddResults, out IntPtr ppErrors);

    void RemoveItems(int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer, out IntPtr ppErrors);
  }

  [ComImport, Guid("39C13A52-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCSyncIO
  {
    void Read(OPCDATASOURCE dwSource, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] phServer, out IntPtr ppItemValues, out IntPtr ppErrors);
  }

  /// <summary>
  /// The library's IOPCAsyncIO2 also has Read before Write, Refresh2 before Cancel2, and SetEnable
  /// and GetEnable after them.
  /// </summary>
  [ComImport, Guid("39C13A71-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCAsyncIO2
  {
    void Write(int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] object[] pItemValues, int dwTransactionID, out int pdwCancelID, out IntPtr ppErrors);

    void Cancel2(int dwCancelID);
  }

  /// <summary>
  /// The library's IOPCBrowseServerAddressSpace also has QueryOrganization first and
  /// BrowseAccessPaths last.
  /// </summary>
  [ComImport, Guid("39C13A4F-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCBrowseServerAddressSpace
  {
    void ChangeBrowsePosition(OPCBROWSEDIRECTION dwBrowseDirection, [MarshalAs(UnmanagedType.LPWStr)] string szString);

    void BrowseOPCItemIDs(OPCBROWSETYPE dwBrowseFilterType, [MarshalAs(UnmanagedType.LPWStr)] string szFilterCriteria, short vtDataTypeFilter, int dwAccessRightsFilter, out IEnumString ppIEnumString);

    void GetItemID([MarshalAs(UnmanagedType.LPWStr)] string szItemDataID, [MarshalAs(UnmanagedType.LPWStr)] out string szItemID);
  }

  [ComImport, Guid("39C13A72-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCItemProperties
  {
    void GetItemProperties([MarshalAs(UnmanagedType.LPWStr)] string szItemID, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] pdwPropertyIDs, out IntPtr ppvData, out IntPtr ppErrors);
  }

  [ComImport, Guid("39C13A70-011E-11D0-9675-0020AFD8ADB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOPCDataCallback
  {
    void OnDataChange(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] phClientItems, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 4)] object[] pvValues, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] short[] pwQualities, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] FILETIME[] pftTimeStamps, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] pErrors);

    void OnReadComplete(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] phClientItems, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 4)] object[] pvValues, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] short[] pwQualities, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] FILETIME[] pftTimeStamps, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] pErrors);

    void OnWriteComplete(int dwTransid, int hGroup, int hrMastererr, int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] pClienthandles, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] pErrors);

    void OnCancelComplete(int dwTransid, int hGroup);
  }
}
