// Stand-in for the IDE platform host (not rebuilt): what the option storage (316) calls of it. The
// event of an option value about to be merged into a key, and the installation's sandbox service
// (this host is no sandbox installation: its common data is the machine's). Called members only.
using System;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>A value about to be merged into a key; a listener may cancel it.</summary>
   public class OptionMergingEventArgs : OptionEventArgs
   {
      public OptionMergingEventArgs(IOptionKey optionKey, string stValue, object value)
         : base(optionKey, stValue)
      {
         NewValue = value;
      }

      public object NewValue { get; private set; }

      public bool Cancel { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Engine
{
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public sealed class HostSandboxService : ISandboxService
   {
      public bool IsSandbox => false;

      public string CommonAppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
   }
}
