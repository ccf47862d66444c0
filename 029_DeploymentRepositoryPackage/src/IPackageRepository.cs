using Deployment.Repository.Versioning;
using System;

namespace Deployment.Repository.Package
{
    /// <summary>
    /// Interface for a Deployment package repository (see also <see cref="PackageKey"/> and <see cref="PackageKey.Version"/>).
    /// </summary>
    public interface IPackageRepository : IRepository<PackageKey, SemanticVersion>, IAsyncDisposable
    {
        /// <summary>
        /// Provides methods for handling package files within the repository. Can be reached also as protected member via 
        /// <see cref="DispatcherRepositoryBase.GetPackageHandler"/>.
        /// </summary>
        PackageHandler PackageHandler { get; }
    }
}
