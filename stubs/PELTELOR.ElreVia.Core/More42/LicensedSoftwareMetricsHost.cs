// Stand-in for the IDE platform's licence metric contracts (the host's licence usage overview and the online
// manager's download check, which find these plug-ins; the host is not rebuilt) and the object manager's name
// clash exception. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.LicenseManagement
{
   /// <summary>One counted entry of a licence metric, with its children.</summary>
   public interface ILicensedSoftwareMetric
   {
      string Description { get; }

      Icon Icon { get; }

      /// <summary>The counted size; null where it cannot be read.</summary>
      ulong? Size { get; }

      string Unit { get; }

      Guid ObjectGuid { get; }

      IEnumerable<ILicensedSoftwareMetric> SubMetrics { get; }
   }

   /// <summary>The group a licence metric is shown in.</summary>
   public interface ILicensedSoftwareMetricsCategory
   {
      string Description { get; }
   }

   /// <summary>A plug-in that counts one licensed quantity of a device's project part.</summary>
   public interface ILicensedSoftwareMetricProvider
   {
      string Description { get; }

      ILicensedSoftwareMetricsCategory Category { get; }

      Icon Icon { get; }

      bool Available { get; }

      ulong Size { get; }

      IEnumerable<ILicensedSoftwareMetric> Metrics { get; }

      string Unit { get; }

      int SortOrder { get; }

      IEnumerable<Type> RelevantObjectTypes { get; }

      bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice);

      /// <summary>A fresh provider of the same kind, to be initialized for another device.</summary>
      ILicensedSoftwareMetricProvider Duplicate();

      void Initialize(int iProjectHandle, Guid gdDevice);

      bool ObjectAdded(Guid gdObject, Guid gdParentObject);

      bool ObjectRemoved(Guid gdObject);

      bool ObjectRenamed(Guid gdObject);

      void CodeChanged(Guid gdApplication, bool bClean);
   }

   public interface ILicensedSoftwareMetricProvider2 : ILicensedSoftwareMetricProvider
   {
      uint ProductCode { get; }

      string UnitLicenseLimit { get; }

      double ConversionFactor { get; }

      bool SupportsObjectModified { get; }

      bool ObjectModified(Guid gdObject);

      string GetMetricSizeToolTipText(bool bChildNode);
   }
}

namespace PELTELOR.ElreVia.Core.Online.OnlineManager
{
   /// <summary>The value of one licensed quantity that a download sends to the controller.</summary>
   public interface ILicensedSoftwareMetricCheckableDuringDownload
   {
      int ProductCode { get; }

      long Value { get; }

      uint ConversionFactor { get; }
   }

   /// <summary>A plug-in that counts one licensed quantity of an application for the download.</summary>
   public interface ILicensedSoftwareMetricCheckableDuringDownloadProvider
   {
      ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, Guid gdApp);

      void Initialize(bool firstCall);
   }
}


namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Thrown where an object is added under a name its parent holds already.</summary>
   [Serializable]
   public class ObjectNameNotUniqueException : Exception
   {
      public ObjectNameNotUniqueException(int nProjectHandle, Guid objectGuid, string stName)
         : base("The name '" + stName + "' is used already.")
      {
      }
   }
}
