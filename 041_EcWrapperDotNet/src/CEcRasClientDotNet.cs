/*
 * Gives the RAS client wrapper a static factory. Open builds an instance and runs DoOpen, which
 * passes the client parameters to InitInstance, and returns null on any result other than
 * EC_NOERROR. Unlike the master, it derives from CEcWrapperDotNet, not CEcWrapperDotNetEx.
 */
namespace EcWrapperDotNet
{
    public class CEcRasClientDotNet : CEcWrapperDotNet
    {
        #region Start / Stop

        /****************************/
        /* Start / Stop EC RAS Client */
        /****************************/
        public static CEcRasClientDotNet Open(DN_EC_T_INIT_PARMS_RAS_CLIENT oParms, bool bStartTimingTask)
        {
            CEcRasClientDotNet retVal = new CEcRasClientDotNet();

            if (ECError.EC_NOERROR != retVal.DoOpen(oParms, bStartTimingTask))
            {
                return null;
            }

            return retVal;
        }

        public ECError DoOpen(DN_EC_T_INIT_PARMS_RAS_CLIENT oParms, bool bStartTimingTask)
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
