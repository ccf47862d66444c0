// Stand-in pieces of the IDE platform (the host, not rebuilt) that the LES adapter plug-in's parameter-set save
// dialog (623) uses. Called members only.
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Core
{
   public static class SystemInstancesOfTheLesAdapter
   {
      extension(SystemInstances)
      {
         /// <summary>
         /// Runs the action for a caller that must go on whatever it does: an exception it throws is traced, not
         /// passed on.
         /// </summary>
         public static void SafeExecution(Action action)
         {
            try
            {
               action();
            }
            catch (Exception exception)
            {
               Trace.TraceError("SafeExecution: " + exception);
            }
         }
      }
   }
}
