// Stand-in for the IDE platform host (not rebuilt), the object-model types the project format contracts (173)
// name: the archive reporter a save reports through, an object's parent information, what a partly read
// object lost, and a type that is missing from the installed profile. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   [ReleasedInterface]
   public interface IArchiveReporter2 : IArchiveReporter
   {
   }

   [ReleasedInterface]
   public interface IParentInfo
   {
   }

   [ReleasedInterface]
   public interface IIncompleteDeserializationInfo
   {
   }

   [ReleasedClass]
   public partial class MissingTypeInformation2
   {
      /// <summary>The package that holds the type; Guid.Empty where none does.</summary>
      public Guid OwningPackageId { get; set; }
   }
}
