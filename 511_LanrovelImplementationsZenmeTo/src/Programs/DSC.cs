/*
 * Describes the EASY Product Finder as an online tool that is reached through a web link chosen by
 * culture. Its availability follows the internet connection. Enabled reads the current state on
 * each query. A watcher created in the constructor turns every later connection change into an
 * enabled-change notification. The class also supplies a registry entry and a GetExecutableProgram
 * override that points at DSC.exe below the BaseDir value.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using ExecutableInfo = Lanrovel.Implementations.ZenmeTo.Model.ExecutableInfo;
using ExecutableRegistryEntry = Lanrovel.Implementations.ZenmeTo.Model.ExecutableRegistryEntry;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class DSC : ProgramBase, IProgram
    {
        public DSC()
        {
            // The watcher is held only by this local variable. Its subscribed handler forwards
            // each connection change to listeners of this program.
            InternetConnectionWatcher watcher = new InternetConnectionWatcher(true);
            watcher.InternetConnectionStateChanged += this.watcher_InternetConnectionStateChanged;
        }

        public override string Name
        {
            get { return "EASY Product Finder"; }
        }

        public override bool Versioned
        {
            get { return false; }
        }

        public override bool Enabled
        {
            // Queried live on every read, so the value can differ between two reads without any
            // event in between.
            get { return InternetConnectionWatcher.GetInternetConnectionState().Online; }
        }
        #region INavigatorProgram Members
        #region IExecutableProgram Members
        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                // The constructor link carries lang=E. AddUrl attaches links for German, French,
                // Italian and Russian, and the German one is the bare site root without the
                // deep-link query.
                var info = new ExecutableInfo(new Uri("http://dsc.vendor.example/dsc/deepLink.jsp?lang=E"));
                info.AddUrl(new CultureInfo("de"), new Uri("http://dsc.vendor.example"));
                info.AddUrl(new CultureInfo("fr"), new Uri("http://dsc.vendor.example/dsc/deepLink.jsp?lang=F"));
                info.AddUrl(new CultureInfo("it"), new Uri("http://dsc.vendor.example/dsc/deepLink.jsp?lang=I"));
                info.AddUrl(new CultureInfo("ru"), new Uri("http://dsc.vendor.example/dsc/deepLink.jsp?lang=R"));

                // A new ExecutableInfo and collection are built on every read, so no instance is
                // shared between callers.
                return new ReadOnlyCollection<IExecutableInfo>(new IExecutableInfo[] {info});
            }
        }

        public override bool IsOnlineProgram
        {
            get { return true; }
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get
            {
                yield return new ExecutableRegistryEntry(@"Lanrovel\dsc", "ExePath");
            }
        }

        #endregion

        #region IExecutableProgramImplementation Members

        /// <summary>
        /// Gets the executable program.
        /// </summary>
        /// <param name="applicationRegistryKey">The application registry key.</param>
        /// <param name="executableValueName">Name of the executable value.</param>
        /// <returns>The executable program.</returns>
        protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
        {
            // The executableValueName argument is ignored here. The path is always DSC.exe inside
            // the BaseDir directory, and a missing or non-string BaseDir gives null.
            var installationDirectory = applicationRegistryKey.GetValue("BaseDir") as string;
            if (installationDirectory != null)
            {
                try
                {
                    // Path.Combine or the FileInfo constructor can throw on malformed path text.
                    // Such a failure is reported as null, the same as a missing directory.
                    return new FileInfo(Path.Combine(installationDirectory, "DSC.exe"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }
        #endregion
        public override bool UseNavigatorStartArgument
        {
            get { return false; }
        }

        #endregion


        /// <summary>
        /// Passes the watcher's new online flag as this program's enabled state in the change
        /// notification.
        /// </summary>
        private void watcher_InternetConnectionStateChanged(object sender, StateChangedEventArgs e)
        {
            this.OnEnabledChanged(new ProgramChangedEventArgs(this, e.State.Online, true));
        }

    }
}
