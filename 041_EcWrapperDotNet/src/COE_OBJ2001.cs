/*
 * Builds a managed snapshot of the master state object from a raw byte buffer. Create compares the
 * buffer length with SizeOf, which queries CEcWrapperDotNet for the native DN_EC_T_COE_OBJ2001
 * size. It then asks the wrapper to fill the native layout from the bytes. Unlike the identity
 * object, the raw struct goes through DN_EC_T_COE_OBJ2001_DESC.Create before its fields are
 * copied. That step yields the separate Boolean flags and the masterState value.
 */
using System;

namespace EcWrapperDotNet
{
    /// <summary>
    /// Object 2001 (master state) content.
    /// </summary>
    public class COE_OBJ2001
    {
        /*********************************
         VARIABLES
         ********************************/
        public Boolean bMasterOk;
        public DN_EC_T_STATE masterState;
        public Boolean bSlaveInReqState;
        public Boolean bMasterInReqState;
        public Boolean bBusScanMatch;
        public Boolean bDCEnabled;
        public Boolean bDCInSync;
        public Boolean bDCBusy;
        public Boolean bLinkUp;

        /*********************************
         METHODS
        *********************************/
        public static COE_OBJ2001 Create(byte[] bytes)
        {
            COE_OBJ2001 reply = new COE_OBJ2001();

            // A short buffer or a failed conversion leaves all flags false and masterState at its
            // default, with no error reported.
            if (bytes.Length >= COE_OBJ2001.SizeOf())
            {
                object arg = new DN_EC_T_COE_OBJ2001();
                ECError result = CEcWrapperDotNet.CreateObjectFromBytes(bytes, ref arg);
                if (result == ECError.EC_E_NOERROR)
                {
                    // Conversion goes through the DESC type because the fields copied below are
                    // read from it, not from the raw struct.
                    DN_EC_T_COE_OBJ2001_DESC argTmp = DN_EC_T_COE_OBJ2001_DESC.Create((DN_EC_T_COE_OBJ2001)arg);
                    reply.bMasterOk         = argTmp.bMasterOk;
                    reply.masterState       = argTmp.masterState;
                    reply.bSlaveInReqState  = argTmp.bSlaveInReqState;
                    reply.bMasterInReqState = argTmp.bMasterInReqState;
                    reply.bBusScanMatch     = argTmp.bBusScanMatch;
                    reply.bDCEnabled        = argTmp.bDCEnabled;
                    reply.bDCInSync         = argTmp.bDCInSync;
                    reply.bDCBusy           = argTmp.bDCBusy;
                    reply.bLinkUp           = argTmp.bLinkUp;
                }
            }

            return reply;
        }

        ///<summary>
        ///   Calculates the size of the object through the wrapper
        ///</summary> 
        public static uint SizeOf()
        {
            uint retSize;
            object arg = new DN_EC_T_COE_OBJ2001();
            // A failed size query yields 0, so the length check in Create accepts any non-null
            // buffer.
            if (CEcWrapperDotNet.GetSizeOfObject(arg, out retSize) != ECError.EC_E_NOERROR)
            {
                return 0;
            }
            return retSize;
        }
    }
}
