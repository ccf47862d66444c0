// The communication manager's contracts for objects that publish OPC UA tags and its licence group, which the
// infrastructure's metric plug-ins use; no part holds the communication manager itself.
using System.Drawing;

namespace ELREVIA.CommunicationManager
{
   /// <summary>An object that publishes OPC UA tags, counted by the tag licence.</summary>
   public interface IOpcUaTagLicensedSoftwareMetricsProvider
   {
      ulong TagCount { get; }

      bool IsRelevantObject { get; }

      Icon Icon { get; }

      bool SupportsObjectModified { get; }
   }

   /// <summary>The communication manager, a shared host instance (the OPC UA data model (479) injects it).</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ICommunicationManager
   {
   }

   /// <summary>The communication manager's object in a project, below which the OPC UA symbol publishing (487) adds its objects.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ICommunicationManagerObject : PELTELOR.ElreVia.Core.Objects.IObject
   {
   }

   /// <summary>The communication licence group, a shared host instance.</summary>
   public interface ICommuncationLicensedSoftwareMetricsCategory
   {
   }
}
namespace ELREVIA.CommunicationManager
{
   /// <summary>The communication licence group that the communication manager hands to the metric plug-ins.</summary>
   [PELTELOR.ElreVia.Core.Components.TypeGuid("{3c1f2b7e-42a0-4f0e-9a55-6d1b0c7e3342}")]
   public class CommuncationLicensedSoftwareMetricsCategory : ICommuncationLicensedSoftwareMetricsCategory, PELTELOR.ElreVia.LicenseManagement.ILicensedSoftwareMetricsCategory
   {
      public string Description => "Communication";
   }
}
