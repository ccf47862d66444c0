/*
 * Identifies which observation type detail view the alarm group editor shows; zero means none and
 * the types run from 1 to 6.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    public enum SubObject
    {
        SubObjectUndefined = 0,
        ObservationTypeDigital = 1,
        ObservationTypeUpperLimit = 2,
        ObservationTypeLowerLimit = 3,
        ObservationTypeOutOfArea = 4,
        ObservationTypeForbiddenArea = 5,
        ObservationTypeChange = 6
    }
}
