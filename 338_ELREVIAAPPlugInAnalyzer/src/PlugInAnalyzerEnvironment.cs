using System.Collections.Generic;
using System.IO.Abstractions;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ELREVIA.APPlugInAnalyzer;

/// <summary>
/// The environment of the running host: the given file system, the folder this analyzer is installed in as
/// common folder, no extra shared-assembly folders, and the framework and Global Assembly Cache of this machine.
/// </summary>
public class PlugInAnalyzerEnvironment : IPlugInAnalyzerEnvironment {

  public PlugInAnalyzerEnvironment(IFileSystem fileSystem) {
    FileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
    CommonFolder = fileSystem.Path.GetDirectoryName(typeof(PlugInAnalyzerEnvironment).Assembly.Location);
  }

  public IFileSystem FileSystem { get; }

  public string CommonFolder { get; }

  public IEnumerable<string> GacSearchPaths => Array.Empty<string>();

  /// <summary>
  /// The framework's assemblies, facades included, lie in the runtime directory of this machine.
  /// </summary>
  public bool IsFrameworkAssembly(AssemblyName assemblyName) {
    string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();
    string fileName = assemblyName.Name + ".dll";
    return File.Exists(Path.Combine(runtimeDir, fileName)) || File.Exists(Path.Combine(runtimeDir, "Facades", fileName));
  }

  public bool IsAssemblyInGac(AssemblyName assemblyName) {
    try {
      return Assembly.ReflectionOnlyLoad(assemblyName.FullName).GlobalAssemblyCache;
    }
    catch (Exception) {
      return false;
    }
  }
}
