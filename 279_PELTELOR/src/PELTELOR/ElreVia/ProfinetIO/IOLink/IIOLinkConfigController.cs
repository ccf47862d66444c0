namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The system interface under which the component manager creates the IO-Link configuration controller once
    /// (IOLinkConfigController's SystemInterface), as the configuration controller's IConfigController.
    /// </summary>
    public interface IIOLinkConfigController
    {
    }
}
