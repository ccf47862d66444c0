// Stand-in for the IDE platform's licensing and message-service interfaces (the platform host is not
// rebuilt): what the host's start-up hands its licensing reporter and its console message service.
// Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Licensing
{
   /// <summary>
   /// Where a licensing reporter is used: while the host starts, or later while it runs.
   /// </summary>
   public enum ReporterUsage
   {
      StartUp,
      Runtime
   }

   /// <summary>
   /// A licensing reporter that knows where it is used.
   /// </summary>
   [ReleasedInterface]
   public interface ILicensingInitializationReporter2 : ILicensingInitializationReporter
   {
      ReporterUsage Usage { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>
   /// A message service whose prompts can be silenced: they then return their default results.
   /// </summary>
   [ReleasedInterface]
   public interface ISilencableMessageService
   {
      bool Silent { get; set; }
   }
}
