using Lanrovel.Setup.Frame.Engine;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Bootstrapper
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static int Main()
        {
            ManagedBootstrapperApplication.Run(new SetupBootstrapper());

            // Exit code zero is returned regardless of outcome; Run's own result is not inspected
            // here.
            return 0;
        }
    }
}
