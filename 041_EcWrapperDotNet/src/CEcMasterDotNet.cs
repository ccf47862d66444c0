/*
 * Gives the master wrapper a static factory. Open builds an instance and runs DoOpen, which hands
 * the master init parameters to InitInstance. Any result other than EC_NOERROR makes Open return
 * null, so callers must check for null. Close hands teardown to DeinitInstance.
 */
namespace EcWrapperDotNet
{
    public class CEcMasterDotNet : CEcWrapperDotNetEx
    {
        #region Start / Stop

        /*************************/
        /* Start / Stop EcMaster */
        /*************************/
        public static CEcMasterDotNet Open(DN_EC_T_INIT_PARMS_MASTER oParms, bool bStartTimingTask)
        {
            CEcMasterDotNet retVal = new CEcMasterDotNet();

            if (ECError.EC_NOERROR != retVal.DoOpen(oParms, bStartTimingTask))
            {
                return null;
            }

            return retVal;
        }

        public ECError DoOpen(DN_EC_T_INIT_PARMS_MASTER oParms, bool bStartTimingTask)
        {
            return InitInstance(oParms, bStartTimingTask);
        }

        public ECError Close()
        {
            return DeinitInstance();
        }

        #endregion
    }
}
