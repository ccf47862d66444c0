/*
 * A WiX bootstrapper application that, when run, logs the command-line settings and then starts
 * either a GUI or a silent setup application, depending on the requested display mode. Both kinds
 * of application share one setup controller, which is built lazily from the engine's WiX
 * variables, translations loaded from the localisation file those variables name, and a license
 * access object created in the constructor. Because the controller is only built on first access,
 * the engine is read during Run rather than at construction.
 */
using System.Collections.Generic;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Engine.Controller.WiX;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;
using Lanrovel.Setup.Frame.Engine.Core;
using Lanrovel.Setup.Frame.Gui;
using Lanrovel.Setup.Frame.License;
using Lanrovel.Setup.Frame.Silent;
using Lanrovel.Setup.Plugin.Common;
using Lanrovel.Setup.Plugin.DebugLog;
using Lanrovel.Setup.Plugin.JalreRio;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Lanrovel.Setup.Bootstrapper
{
    public class SetupBootstrapper : BootstrapperApplication
    {
        public SetupBootstrapper()
        {
            var _ = new List<System.Type> // Include plugins and dependent assemblies to the resulting Bootstrapper assembly
            {
                typeof(System.Runtime.CompilerServices.Unsafe),
                typeof(Extensions),
                typeof(DebugLogPlugin),
                typeof(ToolsPlugin)
            };

            licAccess = new LicenseAccess();
            // CreateController runs once, on the first Value access, and every later access
            // returns the same controller.
            setupController = new System.Lazy<Frame.Contracts.ISetupController>(CreateController);
        }

        protected override void Run()
        {
            // If Engine is null, this log line is skipped.
            Engine?.Log(LogLevel.Standard, $"### Starting 'SetupBootstrapper'. Action={Command.Action}, " +
                $"Display={Command.Display}, LayoutDirectory={Command.LayoutDirectory}, Passthrough={Command.Passthrough}, " +
                $"Relation={Command.Relation}, Restart={Command.Restart}, Resume={Command.Resume}");

            var app = CreateSetupApplication();
            app?.Run();
        }

        private Frame.Contracts.ISetupController CreateController()
        {
            var variables = new WiXVariables(Engine);
            var translations = new WxlTranslations(variables.LocalisationFileName, null);
            return new WiXSetupController(this, licAccess, variables, translations);
        }

        private Frame.Contracts.ISetupApplication CreateSetupApplication()
        {
            // Any display mode other than Full takes the no-UI path.
            if (Command.Display == Display.Full)
                return new GuiSetupApplication(setupController.Value);

            // Only the no-UI path receives the command's action, converted from the engine's enum.
            var action = EnumConverter.Convert(Command.Action);
            return new NoUiSetupApplication(setupController.Value, action);
        }

        private readonly ILicenseAccess licAccess;
        private readonly System.Lazy<Frame.Contracts.ISetupController> setupController;
    }
}
