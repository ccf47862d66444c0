using System.Threading;

namespace EcWrapperDotNet
{
    /*-CLASS---------------------------------------------------------------------------------------
     *
     * Class         CEcMonitorDotNet
     * @brief  Derived from CEcWrapperDotNetEx implements a .NET object compatible with the native Monitor
     *-----------------------------------------------------------------------------------------------*/
    public class CEcMonitorDotNet : CEcWrapperDotNetEx
    {
        /*-OPEN----------------------------------------------------------------------------------------
         *
         * @brief Open static object constructor
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         * @return an object of type CEcMonitorDotNet, null on error
         *
         * Description
         * = static method to create an object of this type.
         *
         *-----------------------------------------------------------------------------------------------*/
        static public CEcMonitorDotNet Open(DN_EC_T_INIT_PARMS_MONITOR oParms, bool bStartTimingTask)
        {
            /* instantiate object */
            CEcMonitorDotNet oEcUI = new CEcMonitorDotNet();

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
         * @brief Creates a monitor instance
         * @param oParms initialization parameters
         * @param bStartTimingTask start the timing task
         *
         *-----------------------------------------------------------------------------------------------*/
        public ECError DoOpen(DN_EC_T_INIT_PARMS_MONITOR oParms, bool bStartTimingTask)
        {
            // This class derives from CEcWrapperDotNetEx and not from CEcWrapperDotNet, so
            // InitInstance here is the one that Ex provides or inherits.
            return InitInstance(oParms, bStartTimingTask);
        }

        /*-Close-----------------------------------------------------------------------
         *
         * @brief Deinitializes the ECMonitor Instance
         * @return EC_E_NOERROR on success, error code otherwise.
         *
         * Description
         * After calling this method the EcMonitor instance is not available any more
         *
         *-------------------------------------------------------------*/
        public ECError Close()
        {
            // After this returns, whatever the result, the monitor instance must not be used
            // again.
            return DeinitInstance();
        }

    }
}
