using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
  /// <summary>
  /// Utility-Algorithmen rund um Dateien und Verzeichnisse/ Utility Algorithms around Files, and Folders
  /// </summary>
  public abstract class FileSystemHelper
  {
    /// <summary>
    /// Erzeuge das Verzeichnis, wenn es nicht existiert/generate folder, if it is not existing
    /// </summary>
    /// <param name="stDirectory"></param>
    public static void CreateDirectoryIfNotExisting(string stDirectory)
    {
      // Ancestors are created first, from the root down.
      if (!Directory.Exists(stDirectory))
      {
        string stParent = Path.GetDirectoryName(stDirectory);
        // A root path has no parent, which ends the recursion.
        if (!string.IsNullOrEmpty(stParent))
        {
          CreateDirectoryIfNotExisting(stParent);
        }
        Directory.CreateDirectory(stDirectory);
      }
    }

    /// <summary>
    /// Verzeichnis rekursiv löschen, ggf. Schreibschutzattribut entfernen/ erasing folders recursively, if applicable, removing attributes
    /// </summary>
    /// <param name="stDirectory"></param>
    public static void RemoveDirectoryRecurseForce(string stDirectory)
    {
      // stepping into all subfolders
      if (Directory.Exists(stDirectory))
      {
        // Subfolders are emptied first because Directory.Delete without recursion fails on a
        // folder that is not empty.
        foreach (string stSubDirectory in Directory.GetDirectories(stDirectory))
        {
          RemoveDirectoryRecurseForce(stSubDirectory);
        }
        
        // removing all files
        foreach (string stFile in Directory.GetFiles(stDirectory))
        {
          // Clearing the read-only flag first lets the delete go through for write-protected
          // files.
          AuthFile.SetAttributes(stFile, AuthFile.GetAttributes(stFile) & (~FileAttributes.ReadOnly));
          AuthFile.Delete(stFile);
        }

        // and finally removing the tree
        Directory.Delete(stDirectory);
      }
    }

  }
}
