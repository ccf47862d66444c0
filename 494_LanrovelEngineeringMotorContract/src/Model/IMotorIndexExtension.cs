using System.Collections.Generic;
using System.IO;
using DorsaVo;

namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Functionality for indices (motor specific data).
    /// </summary>
    public interface IMotorIndexExtension {
        /// <summary>
        /// Gets the motor index file.
        /// </summary>
        FileInfo MotorIndexFile { get; }

        /// <summary>
        ///  Creates the corresponding additional text items for the given culture and the given motor.
        /// </summary>
        /// <param name="cultures">The cultures.</param>
        /// <param name="lxd">The lxd.</param>
        /// <returns>An <see cref="IEnumerable{IndexTextItem}" /> containing the additional TextItems.</returns>
        IEnumerable<IndexTextItem> GetAdditionalTextItems(IEnumerable<System.Globalization.CultureInfo> cultures, LXD lxd);

        /// <summary>
        /// Creates the corresponding additional value items for the given motor.
        /// </summary>
        /// <param name="lxd">The lxd.</param>
        /// <returns>An <see cref="IEnumerable{IndexValueItem}" /> containing the additional value items.</returns>
        IEnumerable<IndexValueItem> GetAdditionalValueItems(LXD lxd);
    }
}
