namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// A project element that the connection manager can bind to a connection.
    /// </summary>
    public interface IConnectableElement
    {
    }
}
