using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Engineering.ZenmeTo.Contracts.Services;
using Lanrovel.Implementations.ZenmeTo.Model;
using Lanrovel.Implementations.ZenmeTo.Programs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Lanrovel.Implementations.ZenmeTo
{
    /// <summary>
    /// Provides a method to start Lanrovel tools.
    /// </summary>
    [Component]
    // ReSharper disable once InheritdocConsiderUsage
    public class ZenmeTo : IZenmeTo
    {
        /// <summary>
        /// Event id passed to the event log when writing the global language into the registry
        /// fails, so that failure can be told apart from other entries.
        /// </summary>
        private const int EventIdWriteRegistryFailed = 1001;

        /// <summary>
        /// Processes started by this service that are still running. It is shared with the Exited
        /// handlers, which run on other threads, so every access locks on this list.
        /// </summary>
        private readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// Fixed set of known tools. Programs, GetInstalledToolsList and StartUp all read from this
        /// list, so a tool not listed here is never offered or watched.
        /// </summary>
        private readonly List<IProgram> lanrovelPrograms = new List<IProgram>
                                                        {
                                                            new EasySystemDesignerDriveSizing(), new DSD(),
                                                            new ProductFinder(), new EasySystemDesigner(), new Engineer(),
                                                            new PlcDesigner(), new SmartMotor(),
                                                            new RaldeRenNetProfessional(), new RaldeRenNetSmart(),
                                                            new RaldeRenNet(), new EasyUiDesigner(), new EasyStarterOnline(),
                                                            new EasyStarterViewOnly(), new EasyStarter(),
                                                            new ApplicationLoader(), new FirmwareLoader()
                                                        };

        /// <summary>
        /// Gets the programs.
        /// </summary>
        /// <value>The programs.</value>
        public ReadOnlyCollection<IProgram> Programs
        {
            // A new read-only wrapper is built on each call. It is a view over the live list, not
            // a copy.
            get { return new ReadOnlyCollection<IProgram>(this.lanrovelPrograms); }
        }

        /// <summary>
        /// Occurs when the installation information changed.
        /// </summary>
        public event EventHandler InstallationChanged;


        /// <summary>
        /// Executes the specified program.
        /// </summary>
        public void Execute(IProgram program, IExecutableInfo executableInfo)
        {
            // A null path means no local executable is known, so the tool's web page is opened
            // instead.
            if (executableInfo.ExecutablePath != null)
            {
                // start the installed program
                bool useNavigatorStartArgument = program.UseNavigatorStartArgument;
                // Installer entries never get the navigator argument, even when the program itself
                // asks for it. The test is a case-sensitive substring match on the display name.
                if (executableInfo.DisplayName.Contains("PLC Designer Installer"))
                {
                    useNavigatorStartArgument = false;
                }
                // If the tool hands over to another process, it is located later by the
                // AlternateProcess name.
                StartExe(executableInfo.ExecutablePath, program.GetCommandLine(executableInfo), program.AlternateProcess, useNavigatorStartArgument);    
            }
            else
            {
                // go to program website in default browser
                StartLink(executableInfo.GetUrl(this.CurrentCulture));
            }
            
        }

        /// <summary>
        /// Occurs when the program starts.
        /// </summary>
        public event EventHandler ProcessStarting;

        /// <summary>
        /// Occurs when the program is started.
        /// </summary>
        public event EventHandler ProcessStarted;

        /// <summary>
        /// Occurs when the all program has been stopped.
        /// </summary>
        public event EventHandler AllProcessesDetermined;

        #region public methods
        /// <summary>
        /// Returns all Lanrovel tools which are compatible with the current
        /// .NET framework and the executable could be found.
        ///  </summary>
        /// <returns>List of Lanrovel tools</returns>
        public IList<IProgram> GetInstalledToolsList()
        {
            // Only tools in the export list that report installation information are returned. The
            // result is a new list on every call.
            IList<IProgram> installedTools = new List<IProgram>();
            string[] exportedPrograms = 
            {
              "EASY Starter", 
              "Lorlatix Engineer", 
              "Drive Solution Designer",
              "Lorlatix PLC Designer", 
              "RaldeRenNetProfessional",
              "RaldeRenNetSmart",
              "EasyUiDesigner"
           };

            // The match is on Title, not Name. A program whose Title is not spelled exactly as in
            // the list is left out.
            foreach (var p in Programs)
            {
                if (exportedPrograms.Contains(p.Title))
                {
                    // A null ExecutableInfos means nothing was found in the registry. An empty
                    // collection still counts as installed.
                    if (p.ExecutableInfos != null)
                    {
                        installedTools.Add(p);
                    }
                }
            }

            return installedTools;
        }
        #endregion

        /// <summary>
        /// Registers the event handlers. This is only called at the container
        /// start up.
        /// </summary>
        public void StartUp()
        {
            // Subscribes once per program. Calling this a second time would raise
            // InstallationChanged twice for each change.
            foreach (var p in Programs)
            {
                p.InstallationChanged += this.OnInstallationChanged;
            }
        }

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        /// <value>The current culture.</value>
        private CultureInfo CurrentCulture
        {
            get { return CultureSettings.Language; }
        }

        /// <summary>
        /// Raises the <see cref="E:InstallationChanged"/> event.
        /// </summary>
        private void OnInstallationChanged(object sender, ProgramChangedEventArgs args)
        {
            // Any program's change is re-raised with this service as sender. The program-specific
            // arguments are dropped.
            if (this.InstallationChanged != null)
            {
                this.InstallationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Writes into the registry.
        /// </summary>
        private static void WriteRegistry(string name)
        {
            // Any failure is written to the event log and never thrown, so the caller never learns
            // whether the language was stored.
            try
            {
                // Als erstes kommt das Unternehmen
                Microsoft.Win32.RegistryKey software =
                    RegistryReader.GetKeyFromCurrentUser("SOFTWARE", true);
                // Als Zweites kommt der Produktname
                if (software == null)
                {
                    return;
                }
                // The key path under the current user is SOFTWARE\Lanrovel\Lanrovel Engineering.
                // Any missing key is created, then opened again for writing.
                Microsoft.Win32.RegistryKey produkt =
                    software.OpenSubKey("Lanrovel", true);
                if (produkt == null)
                {
                    software.CreateSubKey("Lanrovel");
                    // and let us get it again:
                    produkt = software.OpenSubKey("Lanrovel", true);
                }
                if (produkt == null)
                {
                    return;
                }
                // Und nun die Versionsinformationen
                Microsoft.Win32.RegistryKey version =
                    produkt.OpenSubKey("Lanrovel Engineering", true);
                if (version == null)
                {
                    produkt.CreateSubKey("Lanrovel Engineering");
                }
                // Opened again even when it already existed. CreateSubKey's result is not used, so
                // this re-open is what supplies a writable key.
                version = produkt.OpenSubKey("Lanrovel Engineering", true);
                if (version == null)
                {
                    return;
                }
                version.SetValue("CurrentGlobalLanguage", name);
                version.Close();
            }
            catch (Exception exception)
            {
                string text =
                    string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                  "Can not write global language into registry. {0}",
                                  exception.Message);
                EventLogging.WriteLog(EventLogEntryType.Error, text, EventIdWriteRegistryFailed);
            }
        }

        /// <summary>
        /// Executes the specified file.
        /// </summary>
        /// <param name="executable">the executing file</param>
        /// <param name="commandLine">the parameters for the call</param>
        /// <param name="alternateProcessName">a alternate process has to be used</param>
        /// <param name="useNavigatorArgument">The flag whether the /navigator argument should be used.</param>
        private void StartExe(FileInfo executable, string commandLine, string alternateProcessName, bool useNavigatorArgument)
        {
            // Start failures are only written to the console. The caller gets no error and no
            // events are raised.
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(executable.FullName);
                if (useNavigatorArgument)
                {
                    // "/navigator" always comes first. With no other arguments it is used alone,
                    // e.g. "/x" becomes "/navigator /x".
                    if (string.IsNullOrEmpty(commandLine))
                    {
                        commandLine = "/navigator";
                    }
                    else
                    {
                        commandLine = "/navigator " + commandLine;
                    }
                }
                info.Arguments = commandLine;
                // The working directory is set to the executable's own folder, so the tool
                // resolves relative files from where it is installed.
                if (executable.DirectoryName != null)
                {
                    info.WorkingDirectory = executable.DirectoryName;
                }
                this.StartProcess(info, alternateProcessName);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return;
            }
        }

        /// <summary>
        /// Starts the specified program.
        /// </summary>
        /// <param name="url">the url</param>
        private void StartLink(Uri url)
        {
            try
            {
                // OriginalString is started through the shell, which opens the URL in the default
                // browser.
                ProcessStartInfo info = new ProcessStartInfo(url.OriginalString);
                this.StartProcess(info, null);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Starts the specified process.
        /// </summary>
        /// <param name="processStartInfo">the process to start</param>          
        /// <param name="alternateProcessName">a alternate process has to be used</param>
        private void StartProcess(ProcessStartInfo processStartInfo, string alternateProcessName)
        {
            // ProcessStarting is raised only after Start returns. If Start throws, neither event
            // is raised.
            Process process = Process.Start(processStartInfo);
            this.OnProcessStarting(new EventArgs());

            // Without an alternate name, the started process itself is tracked. Process.Start can
            // return null when the shell reuses an existing process, and then nothing is tracked.
            if (alternateProcessName == null)
            {
                if (process != null)
                {
                    process.EnableRaisingEvents = true;
                    process.Exited += this.process_Exited;
                    lock (this.processes)
                    {
                        this.processes.Add(process);
                    }
                }
            }
            else
            {
                // We should wait for a bit to let the process start.
                Thread.Sleep(3000);
                // After a fixed 3 s wait on the calling thread, the process is tracked only if
                // exactly one process has that name. Zero matches, or two or more, leave it
                // untracked.
                Process[] processes = Process.GetProcessesByName(alternateProcessName);
                if (processes.Length == 1)
                {
                    processes[0].EnableRaisingEvents = true;
                    processes[0].Exited += this.process_Exited;
                    lock (this.processes)
                    {
                        this.processes.Add(processes[0]);
                    }
                }
            }
            this.OnProcessStarted(new EventArgs());
        }

        /// <summary>
        /// handels the closing of the program
        /// </summary>
        private void process_Exited(object sender, EventArgs e)
        {
            // Only removals of tracked processes count. AllProcessesDetermined is raised, while
            // the lock is held, when the list goes from one entry to zero.
            Process process = sender as Process;

            if (process == null)
            {
                return;
            }

            lock (this.processes)
            {
                if (this.processes.Contains(process))
                {
                    this.processes.Remove(process);

                    if (this.processes.Count == 0)
                    {
                        this.OnAllProcessesDetermined(new EventArgs());
                    }
                }
            }
        }

        #region Event Invocation

        /// <summary>
        /// Raises the <see cref="E:ProcessStarting"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnProcessStarting(EventArgs e)
        {
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // cause a null call.
            var handler = ProcessStarting;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:ProcessStarted"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnProcessStarted(EventArgs e)
        {
            var handler = ProcessStarted;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:AllProcessesDetermined"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAllProcessesDetermined(EventArgs e)
        {
            var handler = AllProcessesDetermined;
            if (handler != null) handler(this, e);
        }
        #endregion
    }
}
