/*
 * Describes EASY Starter launched in online-only mode. It uses the same registry key and value as
 * EasyStarter but always passes /onlineonly.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class EasyStarterOnline : ProgramBase, IProgram
    {
        public override string Name => "EASY Starter (online only)";

        public override bool Versioned => true;

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get
            {
                yield return new ExecutableRegistryEntry(@"Lanrovel\EASYStarter", "ExePath");
            }
        }

        /// <summary>
        /// The executableInfo argument is ignored. ZenmeTo.StartExe may prefix the switch, giving
        /// "/navigator /onlineonly".
        /// </summary>
        public override string GetCommandLine(IExecutableInfo executableInfo)
        {
            return "/onlineonly";
        }
    }
}
