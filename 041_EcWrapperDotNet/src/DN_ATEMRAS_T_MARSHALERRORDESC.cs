/*
 * Marshal-error notification data (cookie, cause, status-command length, command code), declared
 * as a public class and as an internal struct with the same field order.
 */
using System;

namespace EcWrapperDotNet
{
	public class DN_ATEMRAS_T_MARSHALERRORDESC
	{
		public UInt32 dwCookie;
		public UInt32 dwCause;
		public UInt32 dwLenStatCmd;
		public UInt32 dwCommandCode;
	}
}

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_ATEMRAS_T_MARSHALERRORDESC
    {
        public UInt32 dwCookie;
        public UInt32 dwCause;
        public UInt32 dwLenStatCmd;
        public UInt32 dwCommandCode;
    }
}
