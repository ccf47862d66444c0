namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A collection of setup repositories, looked up by name.
    /// </summary>
    public interface ISetupRepositoryCollection : IRepositoryCollection<ISetupRepository, SetupKey, SetupVersion>
    {
    }
}
