/*
 * Describes an online program with no installed executable. Its single entry is built from a web
 * address, it reports enabled only while a connection snapshot says online, and it forwards
 * connection changes as enabled-changed notifications. The constructor creates an enabled
 * connection watcher and subscribes to it without keeping it in a field.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class ProductFinder : ProgramBase, IProgram
    {
        public ProductFinder()
        {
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
            // Each read makes a fresh native connection query instead of using the watcher's last
            // snapshot.
            get { return InternetConnectionWatcher.GetInternetConnectionState().Online; }
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                ExecutableInfo info = new ExecutableInfo(new Uri("https://productfinder.example"));

                return new ReadOnlyCollection<IExecutableInfo>(new[] { info });
            }
        }
        /// <summary>
        /// There is no local executable, so the file lookup always yields null.
        /// </summary>
        protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
        {
            return null;
        }

        public override bool UseNavigatorStartArgument
        {
            get
            {
                return false;
            }
        }

        public override bool IsOnlineProgram
        {
            get { return true; }
        }

        private void watcher_InternetConnectionStateChanged(object sender, StateChangedEventArgs e)
        {
            // Passes the snapshot's online flag as the new enabled state.
            this.OnEnabledChanged(new ProgramChangedEventArgs(this, e.State.Online, true));
        }
    }
}
