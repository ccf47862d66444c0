/*
 * The WiX bootstrapper application entry point. OnCreate logs the command settings, then builds
 * the setup application once from the engine and command, using license access, WiX variables,
 * translations from the localisation file and a setup controller. A full display gets the
 * graphical front end, and any other display mode gets the no-UI front end with the converted
 * launch action. Run delegates to whichever front end was built, and OnDestroy drops it after the
 * base teardown.
 */
namespace Lanrovel.Setup.Frame.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using Contracts;
    using Controller.WiX;
    using Controller.WiX.Readers;
    using Gui;
    using License;
    using Silent;
    using WixToolset.BootstrapperApplicationApi;

    public class SetupBootstrapper : BootstrapperApplication
    {
        private ISetupApplication setupApp;

        protected override void OnCreate(CreateEventArgs args)
        {
            var message = $"### Starting 'SetupBootstrapper'. Action={args.Command.Action}, " +
                          $"Display={args.Command.Display}, " +
                          $"LayoutDirectory={args.Command.LayoutDirectory}, " +
                          $"Pass-through={args.Command.Passthrough}, " +
                          $"Relation={args.Command.Relation}, " +
                          $"Resume={args.Command.Resume}";
            // If the engine is null, the log line is skipped, but the setup application is still
            // created with that null engine.
            args.Engine?.Log(LogLevel.Standard, message);
            // This must be assigned before Run, because Run does nothing while it is null.
            setupApp = this.CreateSetupApplication(args.Engine, args.Command);
            base.OnCreate(args);
        }

        protected override void OnDestroy(DestroyEventArgs args)
        {
            base.OnDestroy(args);
            setupApp = null;
        }

        protected override void Run()
        {
            // The field is null if OnCreate has not assigned it or after OnDestroy, and in either
            // case Run returns at once.
            setupApp?.Run();
        }

        private ISetupApplication CreateSetupApplication(IEngine eng, IBootstrapperCommand command)
        {
            var licenseAccess = new LicenseAccess();
            var variables = new WiXVariables(eng);
            var wxlTranslations = new WxlTranslations(variables.LocalisationFileName, null);
            var setupController = new WiXSetupController(this, eng, command, licenseAccess, variables, wxlTranslations);
            switch (command.Display)
            {
                case Display.Full:
                    return CreateGuiSetupApplication(setupController);
                default:
                    return new NoUiSetupApplication(setupController, EnumConverter.Convert(command.Action));
            }
        }

        /// <summary>
        /// Kept out of CreateSetupApplication so that the silent path runs where the WPF assemblies cannot be loaded
        /// (Mono): the runtime loads the graphical front end's types only when this method is compiled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ISetupApplication CreateGuiSetupApplication(ISetupController setupController)
        {
            return new GuiSetupApplication(setupController);
        }
    }
}
