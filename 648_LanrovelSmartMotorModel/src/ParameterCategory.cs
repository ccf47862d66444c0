/*
 * Enumerates six parameter categories, with None as the zero default.
 */
namespace Lanrovel.SmartMotor.Model {

    public enum ParameterCategory {
        None,
        Info,
        Settings,
        Expert,
        History,
        Internal,
    }
}
