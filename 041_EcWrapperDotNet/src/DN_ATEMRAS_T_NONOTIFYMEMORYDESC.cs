/*
 * Cookie and code for a notification, kept in a public class and a matching internal struct.
 */
using System;

namespace EcWrapperDotNet
{
	public class DN_ATEMRAS_T_NONOTIFYMEMORYDESC
	{
		public UInt32 dwCookie;
		public UInt32 dwCode;
	}
}

namespace EcWrapperDotNet.InternalTypes
{
    internal struct SDN_ATEMRAS_T_NONOTIFYMEMORYDESC
    {
        public UInt32 dwCookie;
        public UInt32 dwCode;
    }
}
