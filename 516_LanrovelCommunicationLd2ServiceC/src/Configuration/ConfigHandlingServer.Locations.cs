using Lanrovel.Common.Tools.Contracts.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Core.Configuration;

public partial class ConfigHandlingServer
{
    /// <summary>
    /// The given file paths are tried first, then the search paths; the reader reports each reload.
    /// </summary>
    public ConfigHandlingServer(IConfigurationReader<Ld2ServerSettings> configurationReader, IEnumerable<string> filePaths)
    {
        this.configLock = new object();
        this.configurationReader = configurationReader;
        this.environmentVariableAccess = new EnvironmentVariableAccess();
        foreach (var path in filePaths.Concat(GetConfigSearchPaths()))
        {
            configurationReader.AppendFilePathLocation(path);
        }
        configurationReader.ConfigurationChanged += this.OnConfigurationChanged;
    }
}
