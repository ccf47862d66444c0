/*
 * Identifies which notifiable detail view the alarm class editor activates, with zero meaning
 * none.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    public enum SubObject
    {
        SubObjectUndefined = 0,
        MessageNotifiable = 1,
        VariableNotifiable = 2,
        ExecuteNotifiable = 3,
        CallNotifiable = 4
    }
}
