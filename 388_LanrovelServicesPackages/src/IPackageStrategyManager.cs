/*
 * Service contract that registers strategies, returns those of a requested type, and tests whether
 * a file is a device, motor or encoder description.
 */
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IPackageStrategyManager {
        IEnumerable<T> GetStrategies<T>();
        void RegisterStrategy<TStrategy>(TStrategy strategy);
        bool IsDeviceDescription(FileInfo file);
        bool IsMotorDescription(FileInfo file);
        bool IsEncoderDescription(FileInfo file);
    }
}
