/*
 * Describes the versioned EASY Starter tool. The base class resolves its executable from the
 * ExePath value under the Lanrovel\EASYStarter key, with no command-line override.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class EasyStarter : ProgramBase, IProgram
    {
        public override string Name => "EASY Starter";

        public override bool Versioned => true;

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get
            {
                yield return new ExecutableRegistryEntry(@"Lanrovel\EASYStarter", "ExePath");
            }
        }

    }
}
