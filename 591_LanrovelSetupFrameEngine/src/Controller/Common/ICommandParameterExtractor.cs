using Lanrovel.Setup.Frame.Contracts.Parameters;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common
{
    /// <summary>Reads the program's own options and switches from the setup's command line.</summary>
    public interface ICommandParameterExtractor
    {
        ICommandParameters GetOptions(string sourceExePath);

        bool HasSwitch(string switchName);
    }
}
