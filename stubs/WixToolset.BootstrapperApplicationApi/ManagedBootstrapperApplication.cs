// Stand-in for the WiX v5 bundle engine host (the burn engine and ManagedBootstrapperApplication.Run). It does
// not install anything: it reads the bootstrapper application data file and the bundle variables, takes the
// display mode and action from the command line like the bundle engine does, and walks the bootstrapper
// application through create, detect, plan, apply and destroy, raising the engine's events for every package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WixToolset.BootstrapperApplicationApi
{
    public static class ManagedBootstrapperApplication
    {
        /// <summary>Name of the data file the stand-in reads beside the program (bundle variables are its Variable elements, Id and Value).</summary>
        public const string DataFileName = "BootstrapperApplicationData.xml";

        public static int Run(BootstrapperApplication ba) => Run(ba, Environment.GetCommandLineArgs().Skip(1).ToArray());

        public static int Run(BootstrapperApplication ba, string[] args)
        {
            var command = new Command(args);
            var engine = new Engine(ba, command);
            ba.Create(new CreateEventArgs(engine, command));
            ba.RunApplication();
            ba.Destroy(new DestroyEventArgs());
            return engine.ExitCode;
        }

        private sealed class Command : IBootstrapperCommand
        {
            public Command(string[] args)
            {
                var switches = args.Where(a => a.StartsWith("-") || a.StartsWith("/")).Select(a => a.Substring(1).ToLowerInvariant()).ToList();
                this.CommandLine = string.Join(" ", args);
                this.Display = switches.Any(s => s == "q" || s == "quiet" || s == "s" || s == "silent") ? Display.None
                    : switches.Contains("passive") ? Display.Passive : Display.Full;
                this.Action = switches.Contains("uninstall") ? LaunchAction.Uninstall
                    : switches.Contains("repair") ? LaunchAction.Repair
                    : switches.Contains("modify") ? LaunchAction.Modify
                    : switches.Contains("layout") ? LaunchAction.Layout
                    : LaunchAction.Install;
                this.BootstrapperWorkingFolder = AppDomain.CurrentDomain.BaseDirectory;
                this.BootstrapperApplicationDataPath = Path.Combine(this.BootstrapperWorkingFolder, DataFileName);
            }

            public LaunchAction Action { get; }
            public Display Display { get; }
            public string CommandLine { get; }
            /// <summary>
            /// CmdShow, Resume, SplashScreen, Relation, Passthrough and LayoutDirectory are fixed
            /// values here. The real engine derives them from how the process was started and from
            /// its command line, such as the folder given after -layout.
            /// </summary>
            public int CmdShow => 1;
            public ResumeType Resume => ResumeType.None;
            public IntPtr SplashScreen => IntPtr.Zero;
            public RelationType Relation => RelationType.None;
            public bool Passthrough => false;
            public string LayoutDirectory => null;
            public string BootstrapperWorkingFolder { get; }
            public string BootstrapperApplicationDataPath { get; }
        }

        private sealed class Engine : IEngine
        {
            private readonly BootstrapperApplication ba;
            private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            private readonly List<string> packages = new List<string>();
            private readonly string logFile;
            private bool quit;

            public Engine(BootstrapperApplication ba, IBootstrapperCommand command)
            {
                this.ba = ba;
                this.logFile = Path.Combine(Path.GetTempPath(), "SetupBundle.log");
                this.variables["WixBundleOriginalSource"] = Path.Combine(command.BootstrapperWorkingFolder, AppDomain.CurrentDomain.FriendlyName);
                this.variables["WixBundleLog"] = this.logFile;
                if (File.Exists(command.BootstrapperApplicationDataPath))
                {
                    var root = XDocument.Load(command.BootstrapperApplicationDataPath).Root;
                    foreach (var v in root.Descendants().Where(e => e.Name.LocalName == "Variable"))
                    {
                        this.variables[(string)v.Attribute("Id")] = (string)v.Attribute("Value") ?? "";
                    }

                    this.packages.AddRange(root.Descendants().Where(e => e.Name.LocalName == "WixPackageProperties")
                                               .Select(e => (string)e.Attribute("Package")).Where(id => !string.IsNullOrEmpty(id)));
                }
            }

            public int ExitCode { get; private set; }

            public bool ContainsVariable(string name) => this.variables.ContainsKey(name);

            public string GetVariableString(string name) => this.variables.TryGetValue(name, out var v) ? v : "";

            public long GetVariableNumeric(string name) => long.TryParse(this.GetVariableString(name), out var v) ? v : 0;

            /// <summary>
            /// The formatted argument is ignored, so the value is stored and read back as given.
            /// The real engine marks such a variable as formatted.
            /// </summary>
            public void SetVariableString(string name, string value, bool formatted) => this.variables[name] = value;

            public void Log(LogLevel level, string message)
            {
                File.AppendAllText(this.logFile, $"[{DateTime.Now:HH:mm:ss}] {level}: {message}{Environment.NewLine}");
            }

            /// <summary>
            /// Every package is reported as Absent without looking at the machine, and all events
            /// are raised before the call returns. The real engine detects the actual state and
            /// reports it later on the application's thread.
            /// </summary>
            public void Detect()
            {
                foreach (var id in this.packages)
                {
                    this.ba.Raise(BootstrapperApplication.OnDetectPackageComplete, new DetectPackageCompleteEventArgs { PackageId = id, State = PackageState.Absent });
                }

                this.ba.Raise(BootstrapperApplication.OnDetectComplete, new DetectCompleteEventArgs());
            }

            public void Plan(LaunchAction action)
            {
                foreach (var id in this.packages)
                {
                    this.ba.Raise(BootstrapperApplication.OnPlanPackageBegin, new PlanPackageBeginEventArgs { PackageId = id });
                }

                this.ba.Raise(BootstrapperApplication.OnPlanComplete, new PlanCompleteEventArgs());
            }

            /// <summary>
            /// Nothing is installed. Each package only gets execute begin, one progress event and
            /// execute complete, and none of the real engine's cache or per-phase events are
            /// raised.
            /// </summary>
            public void Apply(IntPtr hwndParent)
            {
                this.ba.Raise(BootstrapperApplication.OnApplyBegin, new ApplyBeginEventArgs { PhaseCount = 1 });
                var status = 0;
                for (var n = 0; n < this.packages.Count; n++)
                {
                    this.ba.Raise(BootstrapperApplication.OnExecutePackageBegin, new ExecutePackageBeginEventArgs { PackageId = this.packages[n], ShouldExecute = true });
                    var progress = new ProgressEventArgs { ProgressPercentage = 100, OverallPercentage = (n + 1) * 100 / this.packages.Count };
                    this.ba.Raise(BootstrapperApplication.OnProgress, progress);
                    if (progress.Cancel)
                    {
                        status = 1602;
                        break;
                    }

                    this.ba.Raise(BootstrapperApplication.OnExecutePackageComplete, new ExecutePackageCompleteEventArgs { PackageId = this.packages[n] });
                }

                this.ba.Raise(BootstrapperApplication.OnApplyComplete, new ApplyCompleteEventArgs { Status = status });
            }

            public void Quit(int exitCode)
            {
                if (this.quit)
                {
                    return;
                }

                this.quit = true;
                this.ExitCode = exitCode;
                this.ba.Raise(BootstrapperApplication.OnShutdown, new ShutdownEventArgs());
            }
        }
    }
}
