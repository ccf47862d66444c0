// Stand-in for the IDE platform's object manager (see Objects/ObjectManager.cs): the versions 9 to 14
// of its interface, which plug-ins such as the trace online communication (part 655) ask for.
// Storage profiles, archives and dongle encryption are not hosted.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ObjectManager : IObjectManager14
   {
      public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile) => throw NotHosted();

      public void ExportObject(int nProjectHandle, Guid objectGuid, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, IArchiveReporter reporter) => throw NotHosted();

      public void ImportObject(Stream stream, Guid archiveReaderGuid, out Guid parentObjectGuid, out Guid objectGuid, out IObject obj, out string stName, out IObjectProperty[] properties, out Profile profile, out string stProfileName) => throw NotHosted();

      public event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword { add { } remove { } }

      public event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning { add { } remove { } }

      public void EnableDongleEncryption(int nProjectHandle, IDongleEncryption dongleEncryption) => throw NotHosted();

      public IDongleEncryption CreateDongleEncryption() => throw NotHosted();

      public IDongleEncryption GetDongleEncryption(int nProjectHandle) => null;

      public void RaiseObjectExporting(object sender, ObjectCancelEventArgs e) => ObjectExporting?.Invoke(sender, e);

      public void RaiseObjectExported(object sender, ObjectEventArgs e) => ObjectExported?.Invoke(sender, e);

      public void ForceUpgradeStorageProfile(int projectHandle) => throw NotHosted();

      public event ObjectSetEventHandler ObjectSet { add { } remove { } }

      public IObjectRelationshipChecker ObjectRelationshipChecker => null;

      public bool UpgradeStorageProfileWithUserInteraction(int projectHandle, Guid objectGuid) => false;
   }
}
