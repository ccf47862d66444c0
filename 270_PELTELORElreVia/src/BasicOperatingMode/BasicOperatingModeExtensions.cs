/*
 * Declares the COM interop interfaces and structures a managed host uses to talk to an embedded
 * browser. The interfaces are IAuthenticate, IServiceProvider, IOleClientSite and
 * IDocHostUIHandler, and the structures are the value types their methods marshal. Native code
 * calls these interfaces by vtable slot, so the member order in each declaration is binding.
 */
namespace PELTELOR.ElreVia.BasicOperatingMode
{
    using global::System;
    using System.Runtime.InteropServices;

    #region interfaces
    /// <summary>
    /// PreserveSig passes the int HRESULT straight back to the native caller instead of turning
    /// failures into exceptions. The three ref IntPtr values are native pointers.
    /// </summary>
    [ComImport]
    [Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    interface IAuthenticate
    {
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig]
        int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword);
    }

    /// <summary>
    /// This interface is declared locally and is distinct from System.IServiceProvider.
    /// QueryService hands back the requested interface pointer in ppvObject and returns its HRESULT
    /// unchanged.
    /// </summary>
    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    interface IServiceProvider
    {
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig]
        int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
    };

    [ComImport]
    [Guid("00000118-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleClientSite
    {
        /// <summary>
        /// The methods stay in this order to match their vtable slots. Inserting or moving one
        /// would shift every later call onto the wrong method.
        /// </summary>
        void SaveObject();
        void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk);
        void GetContainer(object ppContainer);
        void ShowObject();
        void OnShowWindow(bool fShow);
        void RequestNewObjectLayout();
    }


    /// <summary>
    /// The browser's UI callbacks to its host; the order follows the vtable after IUnknown.
    /// </summary>
    [ComImport]
    [Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IDocHostUIHandler
    {
        /// <summary>
        /// Under PreserveSig the uint result is the HRESULT returned to the browser. Members
        /// without PreserveSig report a thrown exception as a failing HRESULT instead.
        /// </summary>
        [PreserveSig]
        uint ShowContextMenu(uint dwID, ref tagPOINT ppt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);
        void GetHostInfo(ref DOCHOSTUIINFO pInfo);
        void ShowUI(uint dwID, ref object pActiveObject, ref object pCommandTarget, ref object pFrame, ref object pDoc);
        void HideUI();
        void UpdateUI();
        void EnableModeless(int fEnable);
        void OnDocWindowActivate(int fActivate);
        void OnFrameWindowActivate(int fActivate);
        void ResizeBorder(ref tagRECT prcBorder, int pUIWindow, int fFrameWindow);
        [PreserveSig]
        uint TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID);
        void GetOptionKeyPath([MarshalAs(UnmanagedType.BStr)] ref string pchKey, uint dw);
        [PreserveSig]
        uint GetDropTarget(int pDropTarget, ref int ppDropTarget);
        void GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);
        [PreserveSig]
        uint TranslateUrl(uint dwTranslate, [MarshalAs(UnmanagedType.BStr)] string pchURLIn, [MarshalAs(UnmanagedType.BStr)] ref string ppchURLOut);
        System.Windows.Forms.IDataObject FilterDataObject(System.Windows.Forms.IDataObject pDO);
    }

    #endregion

    #region structures

    /// <summary>
    /// This struct has no StructLayout attribute, but C# structs are laid out sequentially by
    /// default, so the field order shown is the order that gets marshaled.
    /// </summary>
    public struct tagMSG
    {
        public IntPtr hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
        public uint time;
        public tagPOINT pt;
    }
    /// <summary>
    /// Pack = 4 keeps both ints on 4-byte boundaries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Filled in by the host during GetHostInfo. The two strings are marshaled as BSTRs.
    /// </summary>
    public struct DOCHOSTUIINFO
    {
        public uint cbSize;
        public uint dwFlags;
        public uint dwDoubleClick;
        [MarshalAs(UnmanagedType.BStr)]
        public string pchHostCss;
        [MarshalAs(UnmanagedType.BStr)]
        public string pchHostNS;
    }

    #endregion
}
