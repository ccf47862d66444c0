// Stand-in for the IDE platform host members that the motion-and-logic plug-in (part 624) calls and that no
// part declares (the host is not rebuilt). Called members only.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The project structure with its change and transaction events and its top-level nodes.</summary>
   [ReleasedInterface]
   public interface IProjectStructure9 : IProjectStructure8, IProjectStructure6
   {
   }

   /// <summary>The object manager as the motion-and-logic plug-in asks for it (interface version 22).</summary>
   public partial class ObjectManager : IObjectManager22
   {
      /// <summary>The stand-in keeps its projects unencrypted.</summary>
      public bool IsProjectEncrypted(int nProjectHandle) => false;

      /// <summary>Loads the project; the stand-in keeps no recovery copies, so the recovery folder is not used.</summary>
      public int LoadProject(Stream stream, string stStreamName, string stWorkingFolder, string stRecoveryFolder) => LoadProject(stream, stStreamName, stWorkingFolder);

      public int CreateProject(string stWorkingFolder, string stStorageProfileName, Profile storageProfile, IProjectSource projectSource, string stRecoveryFolder) => CreateProject(stWorkingFolder, stStorageProfileName, storageProfile, projectSource);
   }

   /// <summary>A change of the project structure that renamed its node.</summary>
   public interface IPSRename : IPSChange
   {
      string OldName { get; }

      string NewName { get; }
   }

   public sealed partial class HostProjectStructure : IProjectStructure9
   {
      public void PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped, PasteFolderHandling folderHandling) => throw new NotSupportedException("The project structure stand-in does not paste objects from streams.");
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A compiler message about to be shown; a handler that sets Ignore keeps it out of the message view.</summary>
   public class FilterMessageOutputEventArgs : EventArgs
   {
      public FilterMessageOutputEventArgs(IMessageCategory messageCategory, IMessage message)
      {
         MessageCategory = messageCategory;
         Message = message;
      }

      public IMessageCategory MessageCategory { get; }

      public IMessage Message { get; }

      public bool Ignore { get; set; }
   }

   public partial interface ILanguageModelManager31
   {
      /// <summary>Raised for each compiler message before it is shown.</summary>
      event EventHandler<FilterMessageOutputEventArgs> FilterMessageOutput;
   }
}
