using System.Collections.Generic;
using System.IO.Abstractions;
using System.Reflection;

namespace ELREVIA.APPlugInAnalyzer;

/// <summary>
/// Provides access to the environment in which plug-ins are analyzed. This allows running the analysis in environments with multiple installations of the system that is the host for the plug-ins being analyzed.
/// </summary>
public interface IPlugInAnalyzerEnvironment {

  /// <summary>
  /// All file access goes through this abstraction, so the analysis can target a chosen host
  /// installation or an in-memory file system from TestableIO in tests.
  /// </summary>
  IFileSystem FileSystem { get; }

  /// <summary>
  /// Folder of the host installation that this environment exposes. Each environment may point at a
  /// different installation.
  /// </summary>
  string CommonFolder { get; }

  /// <summary>
  /// Folders probed for shared assemblies. Enumerating them may yield nothing.
  /// </summary>
  IEnumerable<string> GacSearchPaths { get; }

  /// <summary>
  /// Determines whether the assembly is supplied by the .Net Framework setup.
  /// </summary>
  /// <param name="assemblyName">Assembly name.</param>
  /// <returns><see langword="true"/> if the assembly belongs to the .Net Framework; otherwise, <see langword="false"/>.</returns>
  bool IsFrameworkAssembly(AssemblyName assemblyName);

  /// <summary>
  /// Determines whether the assembly is located in the Global Assembly Cache.
  /// </summary>
  /// <param name="assemblyName">Assembly name.</param>
  /// <returns><see langword="true"/> if the assembly is located in the Global Assembly Cache; otherwise, <see langword="false"/>.</returns>
  bool IsAssemblyInGac(AssemblyName assemblyName);
}

/// <summary>
/// Indicates the kind of a type.
/// </summary>
public enum TypeKind {

  /// <summary>
  /// The type is an interface.
  /// </summary>
  Interface,

  /// <summary>
  /// The type is a class.
  /// </summary>
  Class,

  /// <summary>
  /// The type is an enum.
  /// </summary>
  Enum,

  /// <summary>
  /// The type is a delegate.
  /// </summary>
  Delegate,

  /// <summary>
  /// The type is a struct.
  /// </summary>
  Struct
}
