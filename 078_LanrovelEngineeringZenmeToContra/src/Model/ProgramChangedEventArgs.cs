/*
 * Event data that carries a program with its enabled and installed flags, as raised by IProgram's
 * InstallationChanged and EnabledChanged. All values are set only by the constructor.
 */
namespace Lanrovel.Engineering.ZenmeTo.Contracts.Model
{
  public class ProgramChangedEventArgs : System.EventArgs
  {
    public ProgramChangedEventArgs(IProgram program, bool enabled, bool installed)
    {
      Program = program;
      Enabled = enabled;
      Installed = installed;
    }

    public IProgram Program { get; private set; }

    public bool Enabled { get; private set; }

    public bool Installed { get; private set; }
  }
}
