/*
 * Holds one runtime read result: a value, a settable error code and a 64-bit ID with the handle in
 * the high 32 bits and the index key in the low 32 bits, the layout Item.CreateRuntimeItemID uses.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    using System;

    internal class ItemRuntimeResult
    {
        #region Constructors
        public ItemRuntimeResult(uint runtimeConnectionHandle, uint indexKey, object runtimeValue, uint errorCode)
        {
            // The shift binds tighter than the OR, so the handle moves up before the key is
            // merged.
            this.RuntimeID = (ulong)runtimeConnectionHandle << 32 | indexKey;
            this.RuntimeValue = runtimeValue;
            this.ErrorCode = errorCode;
        }
        #endregion

        #region Properties

        public ulong RuntimeID
        {
            get;
        }

        public object RuntimeValue
        {
            get;
        }

        public UInt32 ErrorCode
        {
            get;
            set;
        }
        #endregion
    }
}
