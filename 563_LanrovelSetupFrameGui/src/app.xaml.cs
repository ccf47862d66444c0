/*
 * Bootstraps the Prism application on DryIoc. It registers the setup controller and shared
 * services, adds the views module to the catalog, and resolves and shows the Shell window. Once
 * modules are initialized, it starts the setup through GuiApplicationController. The hosting code
 * sets Controller before running; when Controller is left null, a mockup controller is registered
 * instead.
 */
using System.Windows;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Contracts.Mockup;
using Lanrovel.Setup.Frame.Gui.Common;
using Lanrovel.Setup.Frame.Gui.Common.Services;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Lanrovel.Setup.Frame.Gui.Main.UserControls;
using Lanrovel.Setup.Frame.Gui.Themes;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;

namespace Lanrovel.Setup.Frame.Gui
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        public ISetupController Controller { get; set; }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            var type = typeof(ViewsModule);
            // The module is entered by its type name and assembly-qualified type name, from which
            // Prism loads it.
            moduleCatalog.AddModule(new ModuleInfo
            {
                ModuleName = type.Name,
                ModuleType = type.AssemblyQualifiedName
            });
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<Shell>();
        }

        protected override void InitializeModules()
        {
            // The base call runs first, so the views module is initialized before StartSetup
            // begins controller initialization.
            base.InitializeModules();
            Container.Resolve<GuiApplicationController>().StartSetup();
        }

        protected override void InitializeShell(Window shell)
        {
            base.InitializeShell(shell);

            MainWindow = shell;
            MainWindow?.Show();
        }

        protected override void OnInitialized()
        {
            var dep = new[] {typeof(System.Runtime.CompilerServices.Unsafe)};// this line keeps the System.Runtime.CompilerServices.Unsafe.dll available in the Setup.Frame.Gui folder
            InitializeComponent();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            if (Controller == null)
            {
                // When no controller was assigned, a mockup is registered as a singleton so the
                // GUI can still run.
                containerRegistry.RegisterSingleton<ISetupController, MockupSetupController>();
            }
            else
            {
                containerRegistry.RegisterInstance(Controller);
            }

            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.RegisterSingleton<ICompanyReader, CompanyReader>();
            containerRegistry.RegisterSingleton<IVersionHelper, VersionHelper>();
            containerRegistry.RegisterSingleton<ISerializer, XmlSerializer>();
            containerRegistry.RegisterSingleton<IThemeReader, ThemeReader>();

            // The Resolver wraps this same container, so IResolver lookups in the views use the
            // registrations above.
            containerRegistry.RegisterInstance<IResolver>(new Resolver(Container));
        }
    }
}
