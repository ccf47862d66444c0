/*
 * Describes EASY Explorer as an online tool. Its single entry holds an English web link plus
 * German, French and Italian variants, and GetExecutableProgram always gives null. Enabled reads
 * the current internet state. A watcher created in the constructor turns each connection change
 * into an enabled-change notification for listeners.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using ExecutableInfo = Lanrovel.Implementations.ZenmeTo.Model.ExecutableInfo;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class EasyExplorer : ProgramBase, IProgram
    {
        public EasyExplorer()
        {
            // The watcher is held only by this local variable. Its handler forwards each
            // connection change as an enabled change.
            InternetConnectionWatcher watcher = new InternetConnectionWatcher(true);
            watcher.InternetConnectionStateChanged += this.watcher_InternetConnectionStateChanged;

        }
        public override string Name
        {
            get { return "EASY Explorer"; }
        }

        public override bool Versioned
        {
            get { return false; }
        }

        public override bool Enabled
        {
            // Queried live on every read, independent of the watcher events.
            get { return InternetConnectionWatcher.GetInternetConnectionState().Online; }
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                var info = new ExecutableInfo(new System.Uri("http://dsc.vendor.example/dsc/index.jsp?redirect=qst&lang=E"));
                info.AddUrl(new System.Globalization.CultureInfo("de"), new System.Uri("http://dsc.vendor.example/dsc/index.jsp?redirect=qst&lang=D"));
                info.AddUrl(new System.Globalization.CultureInfo("fr"), new System.Uri("http://dsc.vendor.example/dsc/index.jsp?redirect=qst&lang=F"));
                info.AddUrl(new System.Globalization.CultureInfo("it"), new System.Uri("http://dsc.vendor.example/dsc/index.jsp?redirect=qst&lang=I"));
                return new ReadOnlyCollection<IExecutableInfo>(new IExecutableInfo[] { info });
            }
        }

        /// <summary>
        /// Returns null for every key and value name, so no registry entry can resolve to a local
        /// executable for this tool.
        /// </summary>
        protected override System.IO.FileInfo GetExecutableProgram(Microsoft.Win32.RegistryKey applicationRegistryKey, string executableValueName)
        {
            return null;
        }



        /// <summary>
        /// Stops ZenmeTo.Execute from adding the /navigator prefix when an executable path is
        /// present.
        /// </summary>
        public override bool UseNavigatorStartArgument
        {
            get { return false; }
        }

        public override bool IsOnlineProgram
        {
            get { return true; }
        }

        /// <summary>
        /// Passes the watcher's new online flag as the enabled state in the notification.
        /// </summary>
        private void watcher_InternetConnectionStateChanged(object sender, StateChangedEventArgs e)
        {
            this.OnEnabledChanged(new ProgramChangedEventArgs(this, e.State.Online, true));
        }
    }
}
