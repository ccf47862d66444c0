using System.Reflection;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// Gives access to dependent parameter values.
    /// 
    /// The DependencyManager is introduced to load dependent assemblies containing the extension (VB.NET) for the specific functional block.
    /// For this the DependencyManager has to know the base directory where the extension should be found.
    /// </summary>
    [Service]
    public interface IDependencyManager
    {
        /// <summary>
        /// Sets the root directory where the grdll reader searches for grdll files.
        /// </summary>
        /// <param name="directoryPath">The root directory path of all grdlls.</param>
        void SetRootDirectory(string directoryPath);

        /// <summary>
        /// Gets the method of the SPP handler for the specified libId and call name.
        /// Can return null if there is no method with specified libId and call.
        /// </summary>
        /// <param name="device">A device were the request is made. Used to get the device type and version.</param>
        /// <param name="libId">LibId.</param>
        /// <param name="call">Call name.</param>
        /// <returns>A reference to the method or <c>null</c> if the specified method does not exist.</returns>
        MethodInfo GetDependencyMethod(IDevice device, string libId, string call);

        /// <summary>
        /// Gets or sets whether the dependency manager is active or not.
        /// Inactive means that no methods can be returned.
        /// </summary>
        bool IsActive { get; set; }
    }
}
