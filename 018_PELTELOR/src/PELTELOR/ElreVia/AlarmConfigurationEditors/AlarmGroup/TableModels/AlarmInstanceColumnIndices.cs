/*
 * Gives the column positions of the alarm instance table, starting at zero.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    public enum AlarmInstanceColumnIndices
    {
        VariableInstance = 0,
        AlarmGroupTemplate = 1,
        CountAlarms = 2
    }
}
