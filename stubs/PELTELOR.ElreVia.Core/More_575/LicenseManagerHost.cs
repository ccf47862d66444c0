// Stand-in for the IDE platform's licence-management contracts that the licence manager plug-in (part 575)
// implements and calls and that no part declares (the host is not rebuilt): the container, licence, activation
// and repository contracts of its version, the image provider it asks for and the names its enums use. Called
// members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LicenseManagement
{
   [ReleasedInterface]
   public interface ILicenseContainer2 : ILicenseContainer
   {
      /// <summary>The firm codes whose licences the container holds.</summary>
      IEnumerable<uint> FirmCodes { get; }

      /// <summary>Activates the licences of the parts of a mixed ticket, leaving out the unchecked licences.</summary>
      bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds);
   }

   [ReleasedInterface]
   public interface ILicenseContainer3 : ILicenseContainer2
   {
      bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes);

      bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<uint> licenseIds);
   }

   [ReleasedInterface]
   public interface ILicenseActivationContext2 : ILicenseActivationContext
   {
   }

   /// <summary>The ticket and licences the user picked in the licence repository.</summary>
   [ReleasedInterface]
   public interface ILicenseRepositoryResult
   {
      string TicketId { get; }

      IEnumerable<int> SelectedLicenseIds { get; }

      IEnumerable<int> UnselectedLicenseIds { get; }

      IEnumerable<uint> FirmCodes { get; }

      /// <summary>Whether the ticket holds licences of several firm codes, activated part by part.</summary>
      bool MixedTicket { get; }
   }

   /// <summary>Gives the licence manager's images, where an installation brings its own.</summary>
   [ReleasedInterface]
   public interface ILicenseManagerImageProvider
   {
   }
}

// Platform namespaces that the licence manager (575) names in using lines only.
namespace PELTELOR.ElreVia.Controls.Views { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.OnlineClient { public static class NamespaceDoc { } }
