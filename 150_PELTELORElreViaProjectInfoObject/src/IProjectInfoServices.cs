namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>
    /// The project information services (the project info editor, 344, serves them; the library manager
    /// parts 573/574 call them). Only the members callers use.
    /// </summary>
    public interface IProjectInfoServices
    {
    }

    public interface IProjectInfoServices2 : IProjectInfoServices
    {
        /// <summary>Whether the project is signed when saved as a library, and the key file it is signed with.</summary>
        bool GetActivateSigning(IProjectInfoObject pio, out string privateKeyFile);
    }

    public interface IProjectInfoServices3 : IProjectInfoServices2
    {
    }
}
