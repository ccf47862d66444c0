/*
 * An option with no overrides, so values use the base formatting and parsing.
 */
namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class RawOption : ParameterOption {
    }
}
