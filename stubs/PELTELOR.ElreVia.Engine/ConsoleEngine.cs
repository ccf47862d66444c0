// Stand-in for the IDE platform's engine (the host, not rebuilt): a console engine with no main
// window; its resources are the plug-ins' embedded ones (ConsoleEngine.Resources.cs). It takes the program's message service and hosts no project storage.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Engine
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public partial class ConsoleEngine : IEngine7, IEngineLifetime
   {
      private IMessageService _messageService;

      public Core.Views.IFrame Frame => null;

      public IMessageService MessageService => _messageService;

      public IResourceManager ResourceManager => _resourceManager;

      public event EngineStateHandler UIReady { add { } remove { } }

      public void SetMessageService(IMessageService messageService) => _messageService = messageService;

      public event EngineStateHandler ConsoleReady;

      public void ReportConsoleReady()
      {
         ConsoleReady?.Invoke();
      }

      public void Initialize()
      {
         OnInitialized();
      }

      partial void OnInitialized();

      public void Shutdown()
      {
         _messageService = null;
      }
   }
}
