using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package;

/// <summary>
/// A collection of package repositories, looked up by name.
/// </summary>
public interface IPackageRepositoryCollection : IRepositoryCollection<IPackageRepository, PackageKey, SemanticVersion>
{
}
