using Lanrovel.Engineering;
using System;
using System.Globalization;

namespace Lanrovel.Model.ZenmeTo
{
    public interface IProgram
    {
        string Name
        { get; }

        bool Versioned
        { get; }

        string Title
        { get; }

        string Description
        { get; }

        /// <summary>
        /// The command line depends on which installed version is launched, not only on the
        /// program.
        /// </summary>
        string GetCommandLine(IExecutableInfo executableInfo);

        ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        { get; }

        /// <summary>
        /// Chosen from ExecutableInfos when several versions are installed.
        /// </summary>
        IExecutableInfo DefaultExecutable
        { get; }

        bool Enabled
        { get; }

        bool Hide
        { get; }

        /// <summary>
        /// Gets the process name running in alternate user account to launch this program (relative to the JalreRio installation folder).
        /// </summary>
        string AlternateProcess
        { get; }

        /// <summary>
        /// Indicates whether the navigator start argument shall be passed to this application.
        /// </summary>
        bool UseNavigatorStartArgument { get; }

        /// <summary>
        /// Raised with the Installed flag when the tool is installed or removed.
        /// </summary>
        event EventHandler<ProgramChangedEventArgs> InstallationChanged;
        /// <summary>
        /// Raised with the Enabled flag when the tool is enabled or disabled.
        /// </summary>
        event EventHandler<ProgramChangedEventArgs> EnabledChanged;

        /// <summary>
        /// Writes the language setting for the tool as a whole, not for a single installed version.
        /// </summary>
        void WriteGlobalLanguage(CultureInfo culture);

        bool IsOnlineProgram { get; }
        bool ShowRevisionNumber { get; }
    }

    public enum ImageType
    {
        Normal,
        Selected,
        Pressed,
        Inactive,
        InactiveSelected
    }
}
