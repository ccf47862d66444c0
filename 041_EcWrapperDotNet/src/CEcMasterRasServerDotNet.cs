namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
     *
     * Class         CEcMasterRasServerDotNet
     * @brief  Derived from CEcWrapperDotNet implements a .NET object compatible with EcMasterRasServer Lib 
    **-----------------------------------------------------------------------------------------------*/
    public class CEcMasterRasServerDotNet : CEcWrapperDotNet
    {
        /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcMasterRasServerDotNet, null on error
         *
         * Description
         * static method to create an object of this type.
         *
        **-----------------------------------------------------------------------------------------------*/
        static public CEcMasterRasServerDotNet Open(DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcMasterRasServerDotNet oEcUI = new CEcMasterRasServerDotNet();

            // Open only hands out the new object when DoOpen reports success, so callers test for
            // null instead of reading an error code.
            ECError Result = oEcUI.DoOpen(oParms, bStartTimingTask);
            if (Result != ECError.EC_E_NOERROR)
            {
                // The half-initialised object is dropped without calling Close, so nothing here
                // releases whatever a failed InitInstance may have left behind.
                return null;
            }

            return oEcUI;
        }


        /*-DoOpen---------------------------------------------------------------------------------------
         *
         * @brief Creates a master RAS server instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
        **-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER oParms, bool bStartTimingTask)
        {
            // All of the work and the meaning of bStartTimingTask belong to InitInstance in the
            // base class; this overload only fixes the parameter type to the RAS server
            // parameters.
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
            // Once this returns, the object must not be used again, whatever the result code was.
            return DeinitInstance();
        }
    }
}
