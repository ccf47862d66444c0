/*
 * Registration notification data (cookie, result, instance id, client id) in a public class and an
 * internal struct whose fields follow the same order.
 */
using System;

namespace EcWrapperDotNet
{
	public class DN_ATEMRAS_T_REGNOTIFYDESC
	{
		public UInt32 dwCookie;
		public UInt32 dwResult;
		public UInt32 dwInstanceId;
		public UInt32 dwClientId;
	}
}

namespace EcWrapperDotNet.InternalTypes
{
    internal struct SDN_ATEMRAS_T_REGNOTIFYDESC
    {
        public UInt32 dwCookie;
        public UInt32 dwResult;
        public UInt32 dwInstanceId;
        public UInt32 dwClientId;
    }
}
