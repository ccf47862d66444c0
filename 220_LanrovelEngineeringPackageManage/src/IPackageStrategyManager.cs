namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Service interface for the <see cref="PackageStrategyManager"/>.
    /// </summary>
    [Service]
    public interface IPackageStrategyManager
    {
        /// <summary>
        /// Returns every registered strategy of type T. RegisterStrategy returns the manager
        /// itself, so registrations can be chained in one expression. The three Is...Description
        /// checks classify a file as a device, motor or encoder description.
        /// </summary>
        IEnumerable<T> GetStrategies<T>();

        /// <summary>
        /// Registers a strategy.
        /// </summary>
        /// <param name="strategy">The strategy.</param>
        IPackageStrategyManager RegisterStrategy<TStrategy>(TStrategy strategy);

        /// <summary>
        /// Determines whether the <paramref name="file"/> is a module description.
        /// </summary>
        /// <param name="file">The module.</param>
        bool IsDeviceDescription(FileInfo file);
        /// <summary>
        /// Determines whether the <paramref name="file"/> is a motor description.
        /// </summary>
        /// <param name="file">The motor file.</param>
        bool IsMotorDescription(FileInfo file);
        /// <summary>
        /// Determines whether the <paramref name="file"/> is a encoder description.
        /// </summary>
        /// <param name="file">The encoder file.</param>
        bool IsEncoderDescription(FileInfo file);
    }
}
