/*
 * Names which scalar trend-storage setting an editable compare node writes back.
 */
namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    public enum ConfigurationEntry {
        Undefined,
        MaxNumberOfVariables,
        StoreEveryNMilliseconds
    }
}
