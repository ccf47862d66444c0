namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The system interface under which the component manager creates the PROFINET configuration controller once
    /// (ConfigController's SystemInterface); the part reaches the controller itself through APEnvironment.
    /// </summary>
    public interface IConfigController
    {
    }
}
