namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
    *
    * Class CEcSimulatorDotNet
    * @brief  Derived from CEcWrapperDotNet implements a .NET object compatible with the native simulator
    *-----------------------------------------------------------------------------------------------*/
    public class CEcSimulatorDotNet : CEcWrapperDotNet
    {
        /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcSimulatorDotNet, null on error
         *
         * Description
         * = static method to create an object of this type.
         *
         *-----------------------------------------------------------------------------------------------*/
        static public CEcSimulatorDotNet Open(DN_EC_T_INIT_PARMS_SIMULATOR oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcSimulatorDotNet oEcUI = new CEcSimulatorDotNet();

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
         * @brief Creates a simulator instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
         *-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_SIMULATOR oParms, bool bStartTimingTask)
        {
            // InitInstance does the opening; this method only narrows it to the simulator
            // parameter type.
            return InitInstance(oParms, bStartTimingTask);
        }

        /*-Close-----------------------------------------------------------------------
         *
         * @brief Deinitializes the ECSimulator Instance
         * @return EC_E_NOERROR on success, error code otherwise.
         *
         * Description
         * After calling this method the EcSimulator instance is not available any more
         *
         *-------------------------------------------------------------*/
        public ECError Close()
        {
            // After this returns, whatever the result, the simulator instance must not be used
            // again.
            return DeinitInstance();
        }

    }
}
