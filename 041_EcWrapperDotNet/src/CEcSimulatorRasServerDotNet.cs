namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
     *
     * Class         CEcSimulatorRasServerDotNet
     * @brief  Derived from CEcWrapperDotNet implements a .NET object compatible with EcSimulatorRasServer Lib 
     *-----------------------------------------------------------------------------------------------*/
    public class CEcSimulatorRasServerDotNet : CEcWrapperDotNet
    {
        /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcSimulatorRasServerDotNet, null on error
         *
         * Description
         * static method to create an object of this type.
         *
         *-----------------------------------------------------------------------------------------------*/
        static public CEcSimulatorRasServerDotNet Open(DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcSimulatorRasServerDotNet oEcUI = new CEcSimulatorRasServerDotNet();

            // Only success gives back a usable object; any other ECError becomes null and its
            // value is lost.
            ECError Result = oEcUI.DoOpen(oParms, bStartTimingTask);
            if (Result != ECError.EC_E_NOERROR)
            {
                // The object that failed to open is discarded without Close, so nothing here
                // releases what a partial InitInstance may have set up.
                return null;
            }

            return oEcUI;
        }


        /*-DoOpen---------------------------------------------------------------------------------------
         *
         * @brief Creates a simulator RAS server instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
         *-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER oParms, bool bStartTimingTask)
        {
            // The parameter type picks the InitInstance overload that opens the simulator RAS
            // server.
            return InitInstance(oParms, bStartTimingTask);
        }

        /*-Close-----------------------------------------------------------------------
         *
         * @brief Deinitializes the ECSimulatorRasServer Instance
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
