// Stand-in for the IDE platform's object manager (see Objects/ObjectManager.cs): the versions 15 to 20
// of its interface, which the file commands (part 270) are handed. Certificates, storage profiles and
// project inspection are not hosted.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ObjectManager : IObjectManager20
   {
      private readonly System.Collections.Generic.HashSet<int> _integrityCheckedProjects = new System.Collections.Generic.HashSet<int>();

      public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource) => throw NotHosted();

      /// <summary>Whether a save of the project might lose data: the stand-in keeps no storage that could.</summary>
      public bool IsSaveCritical(int nProjectHandle) => false;

      public void EnableX509ProjectEncryption(int nProjectHandle, System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> certificates) => throw NotHosted();

      public System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> GetX509CircleOfTrust(int nProjectHandle) => null;

      /// <summary>The types the profile cannot save: the stand-in's profiles hold every type.</summary>
      public System.Collections.Generic.IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile) => new Guid[0];

      public bool InspectAndLoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stProjectPath, IProjectInspectionReporter reporter, out int nProjectHandle) => throw NotHosted();

      /// <summary>Protects the project by an integrity check (instead of encryption) when it is saved.</summary>
      public void EnableProjectIntegrityCheck(int nProjectHandle)
      {
         _integrityCheckedProjects.Add(nProjectHandle);
      }

      public bool IsProjectIntegrityCheckEnabled(int nProjectHandle) => _integrityCheckedProjects.Contains(nProjectHandle);
   }
}
