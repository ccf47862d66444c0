/*
 * Supplies the updaters that a profile switch runs for the key
 * "UpdateLanguageModelForConvertibleLibraries". One updater works on library managers and swaps
 * VisuDialogs library entries; the other works on visualizations and sets their major language
 * model version. The provider returns null for any other key, and it never supplies element
 * updaters. Moving to newer replaces VisuDialogs entries with a concrete version at or below
 * 3.3.0.0. Moving to older replaces wildcard entries or entries above 3.3.0.0. In both directions
 * the replacement is the library name from the resolver, added as a managed, non-system entry.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles {
  /// <summary>
  /// Liefert die Updater für Visualisierungen und Bibliotheken.
  /// </summary>
  [TypeGuid("{6CB1CDE1-D5DC-4a3b-9054-21FA756A3FA4}")]
  public class ProfileSwitchUpdateProviders : IVisualizationUpdaterProvider, ILibrariesUpdaterProvider {
    #region IVisualizationUpdaterProvider Members

    public IVisualizationElementUpdater CreateElementUpdater(string stUpdaterKey, string stElementTypeName, Version changingVersion) {
      // Always throws, so this provider cannot serve element updaters.
      throw new Exception("Invalid Updater requested");
    }

    public IVisualizationUpdater CreateVisualizationUpdater(string stUpdaterKey, Version changingVersion) {
      // The key is compared case-sensitively and the version argument is ignored. The change
      // description in this document turns a null result into UpdaterInstanceNotCreatedException.
      if(stUpdaterKey == "UpdateLanguageModelForConvertibleLibraries") {
        return new LanguageModelForConvertibleLibrariesUpdater();
      }
      return null;
    }

    #endregion
    #region ILibrariesUpdaterProvider Members

    public ILibrariesUpdater CreateUpdater(string stUpdaterKey, Version changingVersion) {
      if(stUpdaterKey == "UpdateLanguageModelForConvertibleLibraries") {
        return new LibrariesForConvertibleLibrariesUpdated();
      }
      return null;
    }

    #endregion
  }

  /// <summary>
  /// Updater für Bibliotheken.
  /// </summary>
  public class LibrariesForConvertibleLibrariesUpdated : ILibrariesUpdater {
    #region ILibrariesUpdater Members


    public void ChangeToNewerVersion(ILibManObject libmanToUpdate) {
      // alte Visus-VisuDialogs* Bibliotheken raus..
      // neue rein...
      FindAndReplaceVisuDialogsLibrary(libmanToUpdate, false);
    }

    public void ChangeToOlderVersion(ILibManObject libmanToUpdate) {
      // zurueckrollen..

      // neue VisuDialogs* Library raus..
      // alte rein..
      FindAndReplaceVisuDialogsLibrary(libmanToUpdate, true);
    }

    private void FindAndReplaceVisuDialogsLibrary(ILibManObject lmo, bool bAdd33) {
      ILibManItem[] items = lmo.GetAllLibraries(false);
      foreach(ILibManItem item in items) {
        string stOutTitle, stOutVersion, stOutCompany;
        if(!(item is IManagedLibManItem)) {
          continue;
        }
        if(APEnvironment.LibraryLoader.ParseDisplayName(item.Name, out stOutTitle, out stOutVersion, out stOutCompany)) {
          // zB "VisuDialogs, *, " => VisuDialogs
          if(stOutTitle == "VisuDialogs") {
            if((!bAdd33 && SafeVersionAtLast(stOutVersion)) ||
              (bAdd33 && SafeVersionLarger33(stOutVersion))) {
              lmo.Remove(item);

              // Fallback name, kept if the resolver throws.
              string stNewLib = "VisuDialogs, * (System)";
              try {
                stNewLib = APEnvironment.LibraryResolver.GetLibraryDisplayName("PELTELOR.ElreVia.VisualObject.VisuDialogs");
              } catch { }

              // Library in LibMan (LibraryManger)
              LibraryUtils.AddManagedLibrary(lmo, stNewLib, false);
            }
          }
        }
      }
    }

    private static bool SafeVersionLarger33(string stVersion) {
      try {
        if(stVersion.Contains("*")) {
          return true;
        }
        return new Version(stVersion) > new Version(3, 3, 0, 0);
      } catch {
        return false;
      }
    }
    private static bool SafeVersionAtLast(string stVersion) {
      try {
        if(stVersion.Contains("*")) {
          return false;
        }
        return new Version(stVersion) <= new Version(3, 3, 0, 0);
      } catch {
        return false;
      }
    }

    #endregion
  }

  /// <summary>
  /// Die <see cref="IVisualizationUpdater"/>-Umsetzung, die die Hauptversion des Sprachmodells
  /// der Visualisierung umstellt.
  /// </summary>
  public class LanguageModelForConvertibleLibrariesUpdater : IVisualizationUpdater {
    #region IVisualizationUpdater Members

    public void ChangeToNewerVersion(IVisualObject visualizationToUpdate) {
      // Sets the major language model version to 1. A visualization without IVisualObject3 makes
      // this throw, and Execute wraps the exception as a failed update.
      IVisualObject3 newVisu = visualizationToUpdate as IVisualObject3;
      if(!(visualizationToUpdate is IVisualObject3)) {
        throw new Exception("IVisualObject3 necessary for new visualization libraries (>= 3.3.0.10)");
      }
      newVisu.MajorLanguageModelVersion = 1;
    }

    public void ChangeToOlderVersion(IVisualObject visualizationToUpdate) {
      // Rolls back to version 0, but silently skips visualizations that lack IVisualObject3,
      // unlike the newer direction.
      IVisualObject3 newVisu = visualizationToUpdate as IVisualObject3;
      if(newVisu == null) {
        return;
      }
      newVisu.MajorLanguageModelVersion = 0;
    }

    #endregion
  }



}
