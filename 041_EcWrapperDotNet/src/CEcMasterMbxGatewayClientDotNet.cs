namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
     *
     * Class         CEcMasterMbxGatewayClientDotNet
     * @brief  Derived from CEcWrapperDotNet implements a .NET object compatible with EcMasterMbxGatewayClient Lib 
     **-----------------------------------------------------------------------------------------------*/
    public class CEcMasterMbxGatewayClientDotNet : CEcWrapperDotNet
    {
 /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcMasterMbxGatewayClientDotNet, null on error
         *
         * Description
         * static method to create an object of this type.
         *
         **-----------------------------------------------------------------------------------------------*/
        static public CEcMasterMbxGatewayClientDotNet Open(DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcMasterMbxGatewayClientDotNet oEcUI = new CEcMasterMbxGatewayClientDotNet();

            // The error code from DoOpen is not passed on; a caller that needs it must create the
            // object itself and call DoOpen directly.
            ECError Result = oEcUI.DoOpen(oParms, bStartTimingTask);
            if (Result != ECError.EC_E_NOERROR)
            {
                // The object that failed to open is discarded without Close, so nothing here
                // undoes a partly completed InitInstance.
                return null;
            }

            return oEcUI;
        }


        /*-DoOpen---------------------------------------------------------------------------------------
         *
         * @brief Creates a mailbox gateway client instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
         **-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT oParms, bool bStartTimingTask)
        {
            // The parameter type picks the InitInstance overload in the base class, so it decides
            // which kind of native instance is created.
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
         **-------------------------------------------------------------*/
        public ECError Close()
        {
            // Once this returns, the instance is unusable no matter what code comes back, so the
            // caller should not try the call again on the same object.
            return DeinitInstance();
        }

    }
}
