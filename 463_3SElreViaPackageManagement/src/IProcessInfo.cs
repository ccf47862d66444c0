using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Describes an external process to be started during setup.
    /// </summary>
    [ReleasedInterface("3.5.7.0")]
    public interface IProcessInfo
    {
        /// <summary>
        /// The path of the process to start.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// The arguments passed to the process.
        /// </summary>
        string Arguments { get; }

        /// <summary>
        /// Whether to start the process hidden or not. 
        /// </summary>
        bool CreateNoWindow { get; }

        /// <summary>
        /// A list of environment variables that should be created for the process.
        /// </summary>
        IDictionary<string, string> EnvironmentVariables { get; }

        /// <summary>
        /// Ways to recognize the partiular process exit (and how to handle it).
        /// </summary>
        IProcessExit[] Exits { get; }
    }
}
