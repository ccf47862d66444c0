/*
 * Describes the versioned Application Loader tool. The base class resolves its executable from two
 * registry key and value pairs: one under the shared EASYStarter key and one under the loader's
 * own key.
 */
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class ApplicationLoader : ProgramBase, IProgram
    {
        public override string Name => "Application Loader";

        public override bool Versioned => true;

        /// <summary>
        /// Both entries are yielded in this order. The shared EASYStarter key uses a value name
        /// specific to the loader rather than ExePath.
        /// </summary>
        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries =>
        new[]
        {
            new ExecutableRegistryEntry(@"Lanrovel\EASYStarter", "ExePathApplicationLoader"),
            new ExecutableRegistryEntry(@"Lanrovel\EASYStarter.ApplicationLoader", "ExePath")
        };
    }
}
