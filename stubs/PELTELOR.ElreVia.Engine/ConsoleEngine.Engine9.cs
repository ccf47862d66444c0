// Stand-in for the IDE platform's engine (the host, not rebuilt): the level-9 engine that the visual styles (668)
// and their editor's start-up (669) ask for; it tells when it is initialized.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Engine
{
   public partial class ConsoleEngine : IEngine9
   {
      public event EngineStateHandler Initialized;

      partial void OnInitialized()
      {
         Initialized?.Invoke();
      }
   }
}
