/*
 * Defines a versioned program entry that keeps its settings under its own registry path and always
 * launches with online-only and view-only switches.
 */
namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    using Lanrovel.Model.ZenmeTo;

    internal class EasyStarterDiagnostic : ProgramBase, INavigatorProgram
    {
        public override string Name => "EASY Starter (online and view only)";

        public override bool Versioned => true;

        protected override string RegistryPath => @"Lanrovel\EASYStarter";

        public override string GetCommandLine(IExecutableInfo executableInfo)
        {
            // The executableInfo argument is not read, so every executable gets these same fixed
            // switches.
            return "/onlineonly /viewonly";
        }
    }
}
