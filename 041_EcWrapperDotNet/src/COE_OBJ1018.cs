/*
 * Copies identity object content (wSubIndex0, vendor ID, product code, revision and serial number)
 * out of a raw byte buffer into a managed object. Create first compares the buffer length with
 * SizeOf, which asks CEcWrapperDotNet for the size of the native DN_EC_T_COE_OBJ1018 layout. It
 * then has the wrapper fill that layout from the bytes and copies each field across one by one.
 */
using System;

namespace EcWrapperDotNet
{
    /// <summary>
    /// Object 1018 (identity) content.
    /// </summary>
    public class COE_OBJ1018
    {
        /*********************************
         VARIABLES
        **********************************/
        public UInt16 wSubIndex0;
        public UInt32 dwVendorID;
        public UInt32 dwProductcode;
        public UInt32 dwRevision;
        public UInt32 dwSerialnumber;

        /*********************************
         METHODS
        **********************************/
        public static COE_OBJ1018 Create(byte[] bytes)
        {
            COE_OBJ1018 reply = new COE_OBJ1018();

            // A buffer shorter than the native size, or a failed conversion, returns an object
            // with every field zero and raises no error; a null buffer throws here.
            if (bytes.Length >= COE_OBJ1018.SizeOf())
            {
                object arg = new DN_EC_T_COE_OBJ1018();
                // The target is passed as object by ref so the wrapper can hand back the filled
                // instance, which the cast below expects to still be a DN_EC_T_COE_OBJ1018.
                ECError result = CEcWrapperDotNet.CreateObjectFromBytes(bytes, ref arg);
                if (result == ECError.EC_E_NOERROR)
                {
                    DN_EC_T_COE_OBJ1018 argTmp = (DN_EC_T_COE_OBJ1018)arg;

                    reply.wSubIndex0        = argTmp.wSubIndex0;
                    reply.dwVendorID        = argTmp.dwVendorID;
                    reply.dwProductcode     = argTmp.dwProductcode;
                    reply.dwRevision        = argTmp.dwRevision;
                    reply.dwSerialnumber    = argTmp.dwSerialnumber;
                }
            }
            return reply;
        }

        public static uint SizeOf()
        {
            uint retSize;
            object arg = new DN_EC_T_COE_OBJ1018();
            // Returning 0 on failure means the length check in Create then lets any buffer through
            // to the conversion.
            if (CEcWrapperDotNet.GetSizeOfObject(arg, out retSize) != ECError.EC_E_NOERROR)
            {
                return 0;
            }
            return retSize;
        }
    }
}
