using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Describes the exit of an a extenal process.
    /// </summary>
    [ReleasedInterface("3.5.7.0")]
    public interface IProcessExit
    {
        /// <summary>
        /// The exit code
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        System.Nullable<int> Code { get; }

        /// <summary>
        /// <c>true</c> if considered an error, <c>false</c> else
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        bool IsError { get; }

        /// <summary>
        /// The message to display to the user 
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        ILocalizedString Message { get; }
    }

    /// <summary>
    /// Describes the exit of an a extenal process.
    /// May have to be used instead of <see cref="IProcessExit"/> in newly built items.
    /// </summary>
    [ReleasedInterface("3.5.10.0")]
    public interface IProcessExit2 : IProcessExit
    {
        /// <summary>
        /// Stop installation/deinstallation if exit code indicates an error 
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        bool AbortOnError { get; }
    }
}
