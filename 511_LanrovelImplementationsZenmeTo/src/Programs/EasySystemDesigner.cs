/*
 * Describes EASY System Designer as an online tool whose single entry is one fixed web link with
 * no variants by culture. GetExecutableProgram always gives null. Enabled reads the current
 * internet state. A watcher created in the constructor reports each connection change as an
 * enabled change.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using System;
using ExecutableInfo = Lanrovel.Implementations.ZenmeTo.Model.ExecutableInfo;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class EasySystemDesigner : ProgramBase, IProgram
    {
        public EasySystemDesigner()
        {
            // The watcher is held only by this local variable. Its handler forwards connection
            // changes as enabled changes.
            InternetConnectionWatcher watcher = new InternetConnectionWatcher(true);
            watcher.InternetConnectionStateChanged += this.watcher_InternetConnectionStateChanged;

        }
        public override string Name
        {
            get { return "EASY System Designer"; }
        }

        public override bool Versioned
        {
            get { return false; }
        }

        public override bool Enabled
        {
            get { return InternetConnectionWatcher.GetInternetConnectionState().Online; }
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                // No AddUrl calls are made, so every culture receives this same link.
                var info = new ExecutableInfo(new Uri("https://systemdesigner.vendor.example"));
                return new ReadOnlyCollection<IExecutableInfo>(new IExecutableInfo[] { info });
            }
        }

        /// <summary>
        /// Returns null for every key and value name, so no local executable is resolved.
        /// </summary>
        protected override System.IO.FileInfo GetExecutableProgram(Microsoft.Win32.RegistryKey applicationRegistryKey, string executableValueName)
        {
            return null;
        }



        public override bool UseNavigatorStartArgument
        {
            get { return false; }
        }

        /// <summary>
        /// Marks the tool as online.
        /// </summary>
        public override bool IsOnlineProgram
        {
            get { return true; }
        }

        /// <summary>
        /// Passes the watcher's new online flag as this program's enabled state.
        /// </summary>
        private void watcher_InternetConnectionStateChanged(object sender, StateChangedEventArgs e)
        {
            this.OnEnabledChanged(new ProgramChangedEventArgs(this, e.State.Online, true));
        }
    }
}
