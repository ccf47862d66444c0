using System.Runtime.InteropServices;

namespace EcWrapperDotNet.InternalTypes
{
    // Fixed size ANSI string buffer, EC_T_STRING_HLP
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct SDN_EC_STRING_HLP
    {
        // EC_T_CHAR [512]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string Data;
    }
}
