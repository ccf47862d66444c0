namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
     *
     * Class         CEcMasterMbxGatewayServerDotNet
     * @brief  Derived from CEcWrapperDotNet implements a .NET object compatible with EcMasterMbxGatewayServer Lib 
     *-----------------------------------------------------------------------------------------------*/
    public class CEcMasterMbxGatewayServerDotNet : CEcWrapperDotNet
    {
 /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcMasterMbxGatewayServerDotNet, null on error
         *
         * Description
         * = static method to create an object of this type.
         *
         *-----------------------------------------------------------------------------------------------*/
        static public CEcMasterMbxGatewayServerDotNet Open(DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcMasterMbxGatewayServerDotNet oEcUI = new CEcMasterMbxGatewayServerDotNet();

            // The error code is thrown away here; callers only see null. Call DoOpen directly when
            // the exact failure reason is needed.
            ECError Result = oEcUI.DoOpen(oParms, bStartTimingTask);
            if (Result != ECError.EC_E_NOERROR)
            {
                // The failed object goes to the garbage collector with no Close, so nothing here
                // undoes a partly finished InitInstance.
                return null;
            }

            return oEcUI;
        }


        /*-DoOpen---------------------------------------------------------------------------------------
         *
         * @brief Creates a mailbox gateway server instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
         *-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT oParms, bool bStartTimingTask)
        {
            // This takes the client parameter type, the same one used by
            // CEcMasterMbxGatewayClientDotNet, so the InitInstance overload is picked by that type
            // and not by this class.
            return InitInstance(oParms, bStartTimingTask);
        }

        /*-Close-----------------------------------------------------------------------
         *
         * @brief Deinitializes the instance
         * @return EC_E_NOERROR on success, error code otherwise.
         *
         * Description
         * After calling this method the instance is not available any more
         *
         *-------------------------------------------------------------*/
        public ECError Close()
        {
            // Once this returns, the instance is unusable no matter what code comes back, so the
            // caller should not try the call again on the same object.
            return DeinitInstance();
        }

    }
}
