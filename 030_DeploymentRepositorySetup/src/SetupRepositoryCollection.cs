namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A programmatically configured collection of setup repositories.
    /// For more information, refer to <see cref="RepositoryCollectionBase{TRepository,TKey,TVersion}"/>.
    /// </summary>
    public class SetupRepositoryCollection : RepositoryCollectionBase<ISetupRepository, SetupKey, SetupVersion>, ISetupRepositoryCollection
    {
    }
}
