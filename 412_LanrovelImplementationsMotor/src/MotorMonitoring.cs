namespace Lanrovel.Implementations.Motor
{
    using System;
    using Lanrovel.Engineering;
    using Model.Device;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Engineering.Motor.Contracts.Services;

    [Component]
    public class MotorMonitoring : IMotorMonitoring
    {
        #region Constants and Fields

        private readonly ITracing tracing;

        #endregion

        public MotorMonitoring()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #region IMotorMonitoring Members

        /// <summary>
        /// Überprüft, ob die geräteabhängige Überwachung der I²xt-Überlastauslastung auswählbar ist.
        /// </summary>
        /// <param name="device">Gerät, dessen Funktion überprüft werden soll.</param>
        /// <returns>True, wenn eine Auswahl der Funktion notwendig ist</returns>
        public bool UserMustDecideAboutI2XtMonitoring(IDevice device)
        {
            // Tracing on entry happens before the null check, so a null device is still traced.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            bool result = false;

            // Devices without an IMotorMonitoringExtension strategy never require the decision, so
            // the result is false.
            IMotorMonitoringExtension monitoringExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorMonitoringExtension>(device);
            if (monitoringExtension != null)
            {
                result = monitoringExtension.UserMustDecideAboutI2XtMonitoring();
            }

            tracing.LeaveService(result);

            return result;
        }

        /// <summary>
        /// Gibt die Auswahlliste zur Funktionsauswahl der I²xt-Überwachung zurück,
        /// falls es gerätespezifisch ist, sonst Null
        /// </summary>
        /// <param name="device">Gerät, dessen Auswahlliste zurückgegeben werden soll.</param>
        /// <returns>Geräteabhängige Auswahlliste, falls es eine gibt, sonst Null</returns>
        public IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter(IDevice device)
        {
            // Tracing on entry happens before the null check, so a null device is still traced.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IAllowedValueList result = null;

            // Returns null for devices without an extension. Callers then fall back to the generic
            // value list.
            IMotorMonitoringExtension monitoringExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorMonitoringExtension>(device);
            if (monitoringExtension != null)
            {
                result = monitoringExtension.GetAllowedValueListOfI2XtMonitoringParameter();
            }

            tracing.LeaveService(result);

            return result;
        }

        #endregion
    }
}
