/*
 * Starts setup by handing a SetupBootstrapper to WiX's ManagedBootstrapperApplication.Run.
 */
using Lanrovel.Setup.Frame.Engine;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.BootstrapperV5
{
    internal class Program
    {
        private static int Main()
        {
            ManagedBootstrapperApplication.Run(new SetupBootstrapper());
            // The exit code is fixed at zero once Run returns.
            return 0;
        }
    }
}
