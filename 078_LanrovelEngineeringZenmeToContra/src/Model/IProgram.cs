using System;
using Lanrovel.Engineering;

namespace Lanrovel.Engineering.ZenmeTo.Contracts.Model
{
  /// <summary>
  /// A launchable tool and all its installed versions, which may be empty when nothing is
  /// installed.
  /// </summary>
  public interface IProgram
  {
    string Name { get; }

    bool Versioned { get; }

    string Title { get; }

    string Description { get; }

    /// <summary>
    /// The command line depends on the chosen executable, so it is built per version rather than
    /// stored on the program.
    /// </summary>
    string GetCommandLine(IExecutableInfo executableInfo);

    ReadOnlyCollection<IExecutableInfo> ExecutableInfos { get; }

    /// <summary>
    /// The version started when the caller does not choose one explicitly.
    /// </summary>
    IExecutableInfo DefaultExecutable { get; }

    bool Enabled { get; }

    bool Hide { get; }

    string AlternateProcess { get; }

    bool UseNavigatorStartArgument { get; }

    /// <summary>
    /// Both events pass the program's current enabled and installed state in their arguments.
    /// </summary>
    event EventHandler<ProgramChangedEventArgs> InstallationChanged;

    event EventHandler<ProgramChangedEventArgs> EnabledChanged;

    void WriteGlobalLanguage(System.Globalization.CultureInfo culture);

    /// <summary>
    /// Is an online program if the program need an actual Link to access an service and does not choose an explicitly driver version
    /// </summary>
    bool IsOnlineProgram { get; }

    /// <summary>
    /// Indicate if the revision number is used in for the App
    /// </summary>
    bool ShowRevisionNumber { get; }
  }
}
