/*
 * Runs the setup frame's bootstrapper code in-process through ManagedBootstrapperApplication.Run
 * with two small BootstrapperApplication subclasses. One builds the WiX setup controller and a
 * no-UI application and runs it; the other only reads command-line options. The tests cover option
 * parsing, a quiet install with its debug log and requested packages, the message tunnel into the
 * controller's log, and plug-in effects on files and folders. The final jobs program is started as
 * a separate mono process.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Controller.WiX;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;
using Lanrovel.Setup.Frame.Silent;
using Lanrovel.Setup.MessageTunnel;
using WixToolset.BootstrapperApplicationApi;
using Xunit;

namespace Setup.Tests
{
    public class SetupFrameTests
    {
        /// <summary>The silent path of the frame's bootstrapper, on the bundle host stand-in, without a licence store.</summary>
        private class SilentBootstrapper : BootstrapperApplication
        {
            private ISetupApplication app;

            public WiXSetupController Controller { get; private set; }

            /// <summary>
            /// Builds the variables, translations and controller before the base call and gives the
            /// no-UI app the action from the command. Run depends on this, since it uses app.
            /// </summary>
            protected override void OnCreate(CreateEventArgs args)
            {
                var variables = new WiXVariables(args.Engine);
                this.Controller = new WiXSetupController(this, args.Engine, args.Command, null, variables, new WxlTranslations(variables.LocalisationFileName, null));
                this.app = new NoUiSetupApplication(this.Controller, EnumConverter.Convert(args.Command.Action));
                base.OnCreate(args);
            }

            protected override void Run() => this.app.Run();
        }

        /// <summary>Reads the program's options from the bundle command line, and runs nothing.</summary>
        private class OptionsReader : BootstrapperApplication
        {
            public Lanrovel.Setup.Frame.Contracts.Parameters.ICommandParameters Options { get; private set; }

            /// <summary>
            /// Options are resolved as if the program were /setup/Setup.exe, so a relative path is
            /// joined to /setup.
            /// </summary>
            protected override void OnCreate(CreateEventArgs args) => this.Options = new WiXCommandParameterExtractor(args.Command).GetOptions("/setup/Setup.exe");

            protected override void Run() { }
        }

        [Fact]
        public void AQuotedConfigFilePathWithASpaceIsRead()
        {
            var reader = new OptionsReader();

            // The /M value is quoted to keep its space. The quotes are removed and the path is
            // joined to the program's folder.
            ManagedBootstrapperApplication.Run(reader, new[] { "/M=\"my configs/setup.xml\"", "/norestart" });

            Assert.Equal(Path.Combine("/setup", "my configs/setup.xml"), reader.Options.ConfigurationFile);
        }

        [Fact]
        public void SilentSetupRunsThePluginStepsAndEndsWithSuccess()
        {
            var debugLog = Path.Combine(Path.GetTempPath(), "SetupDebugLog.txt");
            // Deleting the log first leaves only this run's entries, and File.Delete does not
            // throw when the file is absent.
            File.Delete(debugLog);
            var ba = new SilentBootstrapper();

            var exitCode = ManagedBootstrapperApplication.Run(ba, new[] { "-quiet" });

            Assert.Equal((int)ActionResultType.Success, exitCode);
            var log = File.ReadAllText(debugLog);
            Assert.Contains("OnStep2Initialized", log);
            Assert.Contains("OnStep6InstallationDone", log);
            Assert.Contains("PACKAGE DisplayName:\tTools for the try", log);
            // Exactly two packages end with the requested state Present.
            Assert.Equal(2, ba.Controller.Content.Packages.Count(p => p.RequestedState == RequestStateType.Present));
        }

        [Fact]
        public void MessageTunnelPassesALineToTheSetupLog()
        {
            var ba = new SilentBootstrapper();
            // The bootstrapper runs to its end first, and the controller it built then serves as
            // the tunnel's receiver.
            ManagedBootstrapperApplication.Run(ba, new[] { "-quiet" });
            var received = new BlockingCollection<string>();
            // Entries may arrive on another thread, so they are collected in a BlockingCollection.
            ba.Controller.LogReceived += (s, e) => received.Add(e.Entry.Message);
            var watcher = new MessageFileWatcher();
            watcher.Start(ba.Controller);
            try
            {
                // The text is sent with spaces around it, and the check below expects it trimmed.
                new MessageFileWriter().SendText("  Installing plug-in 42  ");

                string line;
                var deadline = DateTime.Now.AddSeconds(10);
                // Polls in half-second steps for up to ten seconds, skipping other log lines.
                // TryTake leaves line null when it times out.
                do
                {
                    received.TryTake(out line, 500);
                }
                while (line != "Installing plug-in 42" && DateTime.Now < deadline);
                Assert.Equal("Installing plug-in 42", line);
            }
            finally
            {
                // Stops the watcher even when the assertion fails.
                watcher.Stop();
            }
        }
    

        [Fact]
        public void ToolsPluginCopiesTheLicenceFilesAfterASilentInstall()
        {
            // A fixed path that is cleared first, so the licence file found afterwards comes from
            // this run.
            var target = "/tmp/SetupTryLicenses";
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }

            var exitCode = ManagedBootstrapperApplication.Run(new SilentBootstrapper(), new[] { "-quiet" });

            Assert.Equal((int)ActionResultType.Success, exitCode);
            Assert.Equal("licence file made for the try", File.ReadAllText(Path.Combine(target, "Try.lic")).Trim());
        }

        [Fact]
        public void EasyStarterPluginRemovesTheLanrovelTempFolderWhenTheSetupEnds()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Lanrovel");
            // The folder gets a file inside, so the test shows that a non-empty folder is removed.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "left.txt"), "left from the install");

            ManagedBootstrapperApplication.Run(new SilentBootstrapper(), new[] { "-quiet" });

            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void FinalJobsPrepareStepRunsFromItsCommandLine()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lanrovel.Setup.Plcd.FinalJobs.exe");
            var log = "FinalJobsTry.log";
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, log));
            // Runs the final jobs program in Prepare mode for an install. Its log name is
            // relative, and the working directory puts the log in the test folder read below.
            var start = new ProcessStartInfo("mono", $"\"{exe}\" -m Prepare -a Install -l {log}")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };

            using (var process = Process.Start(start))
            {
                // Waits up to 60 seconds before the exit code is read.
                process.WaitForExit(60000);
                Assert.Equal(0, process.ExitCode);
            }

            var text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, log));
            Assert.Contains("ModeOperation = Prepare", text);
            Assert.Contains("Starting SubstituteFilesAction", text);
            Assert.Contains("PlcDesigner4", text);
        }
    }
}
