/*
 * Gives the column positions of the alarm manager table, from zero to three.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
    public enum ColumnIndices
    {
        VariableInstance = 0,
        AlarmgroupTemplate = 1,
        AlarmgroupInstance = 2,
        Create = 3,
    }
}
