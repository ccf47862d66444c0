// The element repository's event arguments and localization contexts that no part declares, written from their
// callers in 665 (the repository, its sources and source collection, the profile manager, the extension list, the
// localization helper) and 661 (the options control): the constructors they call and the members they read. The
// arguments of an event that comes before a change let a handler veto it with an exception, which the raiser throws.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
   /// <summary>
   /// Arguments of an event before a change: a handler vetoes it by handing the exception that the raiser throws.
   /// </summary>
   [ReleasedClass]
   public abstract class RepositoryCancelEventArgs : EventArgs
   {
      /// <summary>The exception that vetoes the change, or null.</summary>
      public Exception CancelException { get; private set; }

      /// <summary>Vetoes the change; a null exception is refused, so that a set CancelException always means a veto.</summary>
      public void Cancel(Exception ex)
      {
         if (ex == null)
            throw new ArgumentNullException("ex");
         CancelException = ex;
      }
   }

   /// <summary>An element installed in or uninstalled from a repository source.</summary>
   [ReleasedClass]
   public class RepositoryElementEventArgs : EventArgs
   {
      public RepositoryElementEventArgs(IRepositorySource src, IVisualElementIdentification identification)
      {
         RepositorySource = src;
         Identification = identification;
      }

      public IRepositorySource RepositorySource { get; }

      public IVisualElementIdentification Identification { get; }
   }

   /// <summary>An element installed in or uninstalled from one profile of a repository source.</summary>
   [ReleasedClass]
   public class RepositoryElementEventArgsWithProfile : RepositoryElementEventArgs
   {
      public RepositoryElementEventArgsWithProfile(IRepositorySource src, IVisualElementIdentification identification, IVisualizationProfile profile)
         : base(src, identification)
      {
         Profile = profile;
      }

      public IVisualizationProfile Profile { get; }
   }

   /// <summary>An element about to be installed from a library into a repository source.</summary>
   [ReleasedClass]
   public class RepositoryElementInstallingEventArgs : RepositoryCancelEventArgs
   {
      public RepositoryElementInstallingEventArgs(IRepositorySource src, string stElementName, ISignature signature)
      {
         RepositorySource = src;
         ElementName = stElementName;
         Signature = signature;
      }

      public IRepositorySource RepositorySource { get; }

      public string ElementName { get; }

      /// <summary>The element's function block, or null where it is not known yet.</summary>
      public ISignature Signature { get; }
   }

   /// <summary>An element about to be uninstalled from a repository source.</summary>
   [ReleasedClass]
   public class RepositoryElementUninstallingEventArgs : RepositoryCancelEventArgs
   {
      public RepositoryElementUninstallingEventArgs(IRepositorySource src, IVisualElementIdentification identification)
      {
         RepositorySource = src;
         Identification = identification;
      }

      public IRepositorySource RepositorySource { get; }

      public IVisualElementIdentification Identification { get; }
   }

   /// <summary>A repository source about to be added under a name.</summary>
   [ReleasedClass]
   public class RepositorySourceAddingEventArgs : RepositoryCancelEventArgs
   {
      public RepositorySourceAddingEventArgs(string stName)
      {
         if (stName == null)
            throw new ArgumentNullException("stName");
         RepositoryName = stName;
      }

      public string RepositoryName { get; }
   }

   /// <summary>A repository source added, removed or loaded.</summary>
   [ReleasedClass]
   public class RepositorySourceEventArgs : EventArgs
   {
      public RepositorySourceEventArgs(IRepositorySource src)
      {
         if (src == null)
            throw new ArgumentNullException("src");
         RepositorySource = src;
      }

      public IRepositorySource RepositorySource { get; }
   }

   /// <summary>A repository source moved to the index that was asked for.</summary>
   [ReleasedClass]
   public class RepositorySourceMovedEventArgs : RepositorySourceEventArgs
   {
      public RepositorySourceMovedEventArgs(IRepositorySource src, int iNewIndex)
         : base(src)
      {
         NewIndex = iNewIndex;
      }

      public int NewIndex { get; }
   }

   /// <summary>A repository source about to move from one index to another.</summary>
   [ReleasedClass]
   public class RepositorySourceMovingEventArgs : RepositoryCancelEventArgs
   {
      public RepositorySourceMovingEventArgs(IRepositorySource src, int iOldIndex, int iNewIndex)
      {
         if (src == null)
            throw new ArgumentNullException("src");
         RepositorySource = src;
         OldIndex = iOldIndex;
         NewIndex = iNewIndex;
      }

      public IRepositorySource RepositorySource { get; }

      public int OldIndex { get; }

      public int NewIndex { get; }
   }

   /// <summary>A repository source about to be removed.</summary>
   [ReleasedClass]
   public class RepositorySourceRemovingEventArgs : RepositoryCancelEventArgs
   {
      public RepositorySourceRemovingEventArgs(IRepositorySource src)
      {
         if (src == null)
            throw new ArgumentNullException("src");
         RepositorySource = src;
      }

      public IRepositorySource RepositorySource { get; }
   }

   /// <summary>A repository source updated: the elements that the update installed and uninstalled.</summary>
   [ReleasedClass]
   public class RepositorySourceUpdatedEventArgs : EventArgs
   {
      public RepositorySourceUpdatedEventArgs(IRepositorySource src, IVisualElementIdentification[] installedElements, IVisualElementIdentification[] uninstalledElements)
      {
         Repository = src;
         InstalledElements = installedElements;
         UninstalledElements = uninstalledElements;
      }

      public IRepositorySource Repository { get; }

      public IVisualElementIdentification[] InstalledElements { get; }

      public IVisualElementIdentification[] UninstalledElements { get; }
   }

   /// <summary>The active extensions changed.</summary>
   [ReleasedClass]
   public class VisualizationExtensionsChangedEventArgs : EventArgs
   {
      public VisualizationExtensionsChangedEventArgs(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
      {
         OldExtensions = oldExtensions;
         NewExtensions = newExtensions;
      }

      public IVisualizationProfile[] OldExtensions { get; }

      public IVisualizationProfile[] NewExtensions { get; }
   }

   /// <summary>The active extensions about to change.</summary>
   [ReleasedClass]
   public class VisualizationExtensionsChangingEventArgs : RepositoryCancelEventArgs
   {
      public VisualizationExtensionsChangingEventArgs(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
      {
         OldExtensions = oldExtensions;
         NewExtensions = newExtensions;
      }

      public IVisualizationProfile[] OldExtensions { get; }

      public IVisualizationProfile[] NewExtensions { get; }
   }

   /// <summary>The active profile changed.</summary>
   [ReleasedClass]
   public class VisualizationProfileChangedEventArgs : EventArgs
   {
      public VisualizationProfileChangedEventArgs(IVisualizationProfile oldProfile, IVisualizationProfile newProfile)
      {
         OldProfile = oldProfile;
         NewProfile = newProfile;
      }

      public IVisualizationProfile OldProfile { get; }

      public IVisualizationProfile NewProfile { get; }
   }

   /// <summary>The active profile about to change.</summary>
   [ReleasedClass]
   public class VisualizationProfileChangingEventArgs : RepositoryCancelEventArgs
   {
      public VisualizationProfileChangingEventArgs(IVisualizationProfile oldProfile, IVisualizationProfile newProfile)
      {
         OldProfile = oldProfile;
         NewProfile = newProfile;
      }

      public IVisualizationProfile OldProfile { get; }

      public IVisualizationProfile NewProfile { get; }
   }

   /// <summary>A profile loaded, added or removed.</summary>
   [ReleasedClass]
   public class VisualizationProfileEventArgs : EventArgs
   {
      public VisualizationProfileEventArgs(IVisualizationProfile profile)
      {
         Profile = profile;
      }

      public IVisualizationProfile Profile { get; }
   }

   /// <summary>What the texts of a visualization are looked up for.</summary>
   [ReleasedInterface]
   public interface ILocalizationContext
   {
   }

   /// <summary>The texts of a library's elements.</summary>
   [ReleasedInterface]
   public interface ILibraryLocalizationContext : ILocalizationContext
   {
      string LibraryId { get; }
   }

   /// <summary>The texts of an HTML5 control, found by its company, version and name.</summary>
   [ReleasedInterface]
   public interface IHtml5ControlLocalizationContext : ILocalizationContext
   {
      string Company { get; }

      string Version { get; }

      string ElementName { get; }
   }
}

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
   /// <summary>The active extension chosen in the extension list changed from one extension to another.</summary>
   [ReleasedClass]
   public class ActiveExtensionEventArgs : EventArgs
   {
      public ActiveExtensionEventArgs(IVisualizationProfile oldActiveExtension, IVisualizationProfile newActiveExtension)
      {
         OldActiveExtension = oldActiveExtension;
         NewActiveExtension = newActiveExtension;
      }

      public IVisualizationProfile OldActiveExtension { get; }

      public IVisualizationProfile NewActiveExtension { get; }
   }
}
