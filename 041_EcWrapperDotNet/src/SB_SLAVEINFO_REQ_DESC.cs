/*
 * Holds the fields of a slave info request: which INFOENTRY is asked for and the signed 16-bit
 * wAutoIncAddress. The constructor sets nothing, so both start at defaults.
 */
using System;
using EcWrapperDotNet;

namespace EcWrapperDotNet
{
    public class SB_SLAVEINFO_REQ_DESC
    {
        /*********************************
          VARIABLES
         *********************************/
        public INFOENTRY eInfoEntry;
        public Int16 wAutoIncAddress;

        /*********************************
         METHODS
        *********************************/
        ///<summary>
        ///   Constructor
        ///</summary>
        public SB_SLAVEINFO_REQ_DESC()
        {
        }
    }
}
