/*
 * Connection-notification cause and cookie, held in a public class and a matching internal struct.
 */
using System;

namespace EcWrapperDotNet
{
	public class DN_ATEMRAS_T_CONNOTIFYDESC
	{
		public UInt32 dwCause;
		public UInt32 dwCookie;
	}
}

namespace EcWrapperDotNet.InternalTypes
{
    internal struct SDN_ATEMRAS_T_CONNOTIFYDESC
    {
        public UInt32 dwCause;
        public UInt32 dwCookie;
    }
}
