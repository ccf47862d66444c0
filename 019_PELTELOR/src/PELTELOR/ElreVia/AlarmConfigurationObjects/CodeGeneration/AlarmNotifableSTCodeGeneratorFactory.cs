using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Factory to create <see cref="IAlarmNotifableSTCodeGenerator"/>.
    /// </summary>
    internal sealed class AlarmNotifableSTCodeGeneratorFactory
    {
        #region "SINGLETON"

        static AlarmNotifableSTCodeGeneratorFactory _instance;

        internal static AlarmNotifableSTCodeGeneratorFactory Instance
        {
            get
            {
                // Creates the instance on first access; the private constructor keeps other code
                // from making more.
                if (_instance == null)
                    _instance = new AlarmNotifableSTCodeGeneratorFactory();
                return _instance;
            }
        }

        private AlarmNotifableSTCodeGeneratorFactory()
        {
        }
        #endregion

        #region interface

        internal IAlarmNotifableSTCodeGenerator GetAlarmNotifableSTCodeGenerator(IAlarmNotificationAction alarmNotificationAction,
            int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName,
            OnlineChangeLicensing onlineChangeLicensing)
        {
            // The type tests below examine the executable, not the action, but the action itself
            // is still passed to each generator.
            IAlarmNotifiable alNotifiable = alarmNotificationAction.Executable;

            IAlarmNotifableSTCodeGenerator alarmNotifableSTCodeGenerator = null;
            if (alNotifiable is VariableNotifiable)
            {
                alarmNotifableSTCodeGenerator = new VariableNotifableSTCodeGenerator((VariableNotifiable)alNotifiable, alarmNotificationAction,
                    iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName, onlineChangeLicensing);
            }
            else if (alNotifiable is CallNotifiable)
            {
                alarmNotifableSTCodeGenerator = new CallNotifableSTCodeGenerator((CallNotifiable)alNotifiable, alarmNotificationAction,
                    iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName, onlineChangeLicensing);
            }
            else if (alNotifiable is ExecuteNotifiable)
            {
                alarmNotifableSTCodeGenerator = new ExecuteNotifableSTCodeGenerator((ExecuteNotifiable)alNotifiable, alarmNotificationAction,
                    iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName, onlineChangeLicensing);
            }
            return alarmNotifableSTCodeGenerator;
        }
        #endregion
    }
}
