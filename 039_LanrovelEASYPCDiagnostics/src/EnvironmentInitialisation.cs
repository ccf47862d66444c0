/*
 * Sets up tracing from the executable's folder, then starts the shared SystemManager with its
 * license, GUI support and package modules. Program calls it with the main form after building it
 * and before Application.Run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.EasyLicense.Implementations;
using Lanrovel.Engineering.GuiSupport.Implementations;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages;

namespace Lanrovel.EASYPCDiagnostics
{
    class EnvironmentInitialisation
    {
        private ITracing tracing;

        public void InitializeEnvironment(object app)
        {
            FileInfo executableFile = new FileInfo(Application.ExecutablePath);
            DirectoryInfo binDirectory = executableFile.Directory;
            if (binDirectory != null)
            {
                // Tracing is set up only when the executable's folder is known; the tracing lookup
                // on the next line runs in both cases.
                TracingStartUp.InitializeTracing(binDirectory);
            }
            tracing = SystemManager.GetTracing(this);
            InitializeLanrovelEngineeringSystem(app, binDirectory);
        }

        private void InitializeLanrovelEngineeringSystem(object app, DirectoryInfo applicationDirectory)
        {
            // Returns early if the system is already running, so calling this twice adds no
            // modules a second time.
            if (SystemManager.IsInitialized)
            {
                return;
            }
            // The form is passed as the object that marshals calls onto the UI thread; the modules
            // are added before Startup.
            SystemManager.Initialize(app as ISynchronizeInvoke)
                .Add(new EasyLicenseModule())
                .Add(new GuiSupportModule())
                .Add(new PackagesModule((Action<IPackageStrategyManager>)null));
            SystemManager.Startup();
        }
    }
}
