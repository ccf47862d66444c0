/*
 * Lists the smart motor types, with Unknown first as the zero default. The members keep their
 * underscores, and the naming rule warning is suppressed for each of them.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.SmartMotor.Model {

    public enum SmartMotorType {
        Unknown,

        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MSEMAxx_063_42,

        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
        MSEMAxx_080_42
    }
}
