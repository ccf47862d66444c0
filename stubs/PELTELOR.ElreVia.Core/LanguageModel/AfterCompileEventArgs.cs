// Stand-in for the platform's after-compile event arguments (the host that loads the plug-in parts is
// not rebuilt): the application compiled and whether its compile reported errors.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public class AfterCompileEventArgs : CompileEventArgs
   {
      public AfterCompileEventArgs(Guid applicationGuid, bool bErrorsOccured) : base(applicationGuid)
      {
         ErrorsOccured = bErrorsOccured;
      }

      public bool ErrorsOccured { get; }
   }
}
