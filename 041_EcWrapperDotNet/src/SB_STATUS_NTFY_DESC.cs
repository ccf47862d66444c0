/*
 * Holds a bus scan status notification: an ECScanBus result code and dwSlaveCount. The empty
 * constructor leaves both at their default values until a caller assigns them.
 */
using System;
using EcWrapperDotNet;

namespace EcWrapperDotNet
{
    public class SB_STATUS_NTFY_DESC
    {
        /*********************************
         VARIABLES
        **********************************/
        public ECScanBus eResultCode;
        public UInt32 dwSlaveCount;

        /*********************************
         METHODS
        **********************************/
        ///<summary>
        ///   Constructor
        ///</summary>
        public SB_STATUS_NTFY_DESC()
        {
        }
    }
}
