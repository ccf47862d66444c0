/*
 * Event data for IProgram's InstallationChanged and EnabledChanged events, holding the program and
 * its enabled and installed flags.
 */
using System;

namespace Lanrovel.Model.ZenmeTo
{
    public class ProgramChangedEventArgs : EventArgs
    {
        public ProgramChangedEventArgs(IProgram program, bool enabled, bool installed)
        {
            this.Program = program;
            this.Enabled = enabled;
            this.Installed = installed;
        }

        /// <summary>
        /// Private setters mean only the constructor assigns these values, so handlers cannot
        /// change them.
        /// </summary>
        public IProgram Program
        { get; private set; }

        public bool Enabled
        { get; private set; }

        public bool Installed
        { get; private set; }
    }
}
