using System.Collections.Generic;
using Lanrovel.Implementations.ZenmeTo.Model;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    /// <summary>
    /// Versioned lookup under Lanrovel\Navigator using the ExePath value; all other behavior comes
    /// from ProgramBase.
    /// </summary>
    internal class Navigator : ProgramBase
    {
        public override string Name
        {
            get { return "EASY Navigator"; }
        }

        public override bool Versioned
        {
            get { return true; }
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get { return new[] { new ExecutableRegistryEntry(@"Lanrovel\Navigator", "ExePath") }; }
        }

    }
}
