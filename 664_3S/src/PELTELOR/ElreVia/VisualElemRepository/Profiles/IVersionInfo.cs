using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>ReleasedInterface IVersionInfo
    /// represents a "full" version number consisting of a product / service version and a patch consisting of two values for product and a single value for service version
    /// <para>Example: V3.5.3.0 resp. product V3.5 and SP3 and Patch 0</para>
    /// </summary>
    [ReleasedInterface]
    public interface IVersionInfo
    {
        /// <summary>
        /// Only the major and minor parts are shown here; the service pack and patch parts are not
        /// part of this contract.
        /// </summary>
        int MajorVersion { get; }
        int MinorVersion { get; }

        bool IsEqual( IVersionInfo versionInfo );
        /// <summary>
        /// True when this version is greater than or equal to the given major.minor.
        /// </summary>
        bool GE( int nMajor, int nMinor );
        bool GE( IVersionInfo versionInfo );
    }
}
