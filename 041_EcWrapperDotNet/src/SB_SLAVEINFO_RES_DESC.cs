/*
 * Holds a slave info response: the INFOENTRY answered, dwInfoLength and the raw pbyInfo bytes. The
 * constructor sets nothing, so pbyInfo starts null.
 */
using System;

namespace EcWrapperDotNet
{
    public class SB_SLAVEINFO_RES_DESC
    {
        /*********************************
         VARIABLES
         ********************************/
        public INFOENTRY eInfoEntry;
        public UInt32 dwInfoLength;
        public byte[] pbyInfo;

        /*********************************
         METHODS
         ********************************/
        ///<summary>
        ///   Constructor
        ///</summary>
        public SB_SLAVEINFO_RES_DESC()
        {
        }
    }
}
