/*
 * Collects small helpers used by package management. They match a manifest against an ID and
 * version constraint, convert icons to and from bytes, and find the next free integer ID. They
 * also read a process image path through Win32 and record a plug-in folder for later deletion in a
 * uniquely named text file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Helper extension methods of the package management.
  /// </summary>
  public static class ExtensionMethods
  {
    /// <summary>
    /// This declares the Win32 QueryFullProcessImageName import; flag 0 asks for a Win32 path
    /// format.
    /// </summary>
    [DllImport("Kernel32.dll", EntryPoint = "QueryFullProcessImageName")]
    private static extern bool QueryFullProcessImageName([In] IntPtr hProcess, [In] uint dwFlags, [Out] StringBuilder lpExeName, [In, Out] ref uint lpdwSize);

    /// <summary>
    /// Matches on either the Guid Id, when stringId parses as a Guid, or the string Id2. In both
    /// cases the manifest version must be the one the constraint picks from a single-element list.
    /// A null manifest returns false.
    /// </summary>
    public static bool FulfillsConstraint(this IPackageManifest manifest, string stringId, VersionConstraint constraint)
    {
      Guid id;
      if (Guid.TryParse(stringId, out id) && manifest != null && manifest.Id == id
        && manifest.Version == constraint.FindVersionFast(new Version[] { manifest.Version }))
        return true;

      if (manifest != null && manifest.Id2 == stringId
        && manifest.Version == constraint.FindVersionFast(new Version[] { manifest.Version }))
        return true;

      return false;
    }

    public static byte[] ToBytes(this Icon icon)
    {
      using (var stream = new MemoryStream())
      {
        icon.Save(stream);
        return stream.ToArray();
      }
    }

    public static Icon ToIcon(this byte[] bytes)
    {
      using (var stream = new MemoryStream(bytes))
      {
        return new Icon(stream);
      }
    }

    /// <summary>
    /// Merges both sequences, removes duplicates, sorts them and returns the first gap above the
    /// smallest ID. For example, {1, 2, 5} with used {3} sorts to 1, 2, 3, 5 and returns 4, while
    /// {3, 4} returns 5. With both sequences empty, previous stays null and int.MaxValue is
    /// returned.
    /// </summary>
    public static int Next(this IEnumerable<int> source, IEnumerable<int> alreadyUsedIds)
    {
      int? previous = null;
      var ids = new List<int>(source);
      ids.AddRange(alreadyUsedIds);
      foreach (int id in ids.Distinct().OrderBy(c => c))
      {
        if (previous.HasValue && previous.Value + 1 != id)
          return previous.Value + 1;
        previous = id;
      }
      int? next = previous + 1;
      if (!next.HasValue)
        return int.MaxValue;
      return next.GetValueOrDefault();
    }

    public static string GetMainModuleFileName(this Process process, int buffer = 1024)
    {
      try
      {
        var fileName = new StringBuilder(buffer);
        uint size = (uint)(fileName.Capacity + 1);
        // A failed API call returns null instead of a partial name.
        return QueryFullProcessImageName(process.Handle, 0u, fileName, ref size) ? fileName.ToString() : null;
      }
      catch (Win32Exception)
      {
        return null;
      }
      catch (InvalidOperationException)
      {
        return null;
      }
    }

    /// <summary>
    /// Writes a new DisposeLater_&lt;guid&gt;.txt file into the deferred install folder. The file
    /// holds the path plug-ins folder/plug-in Guid/version, and the additional plug-ins folder
    /// takes precedence when it is set.
    /// </summary>
    internal static void DisposeLater(this PlugInInformation pluginInfo)
    {
      Guid guid = Guid.NewGuid();
      string fileName = LongPath.Combine(ComponentManager.Singleton.DeferredInstallFolder, "DisposeLater_" + guid.ToString() + ".txt");
      Stream stream = null;
      try
      {
        stream = new AuthFileStream(fileName, FileMode.Create, FileAccess.Write);
        using (var writer = new StreamWriter(stream))
        {
          string path = LongPath.Combine(ComponentManager.Singleton.AdditionalPlugInsFolder ?? ComponentManager.Singleton.PlugInsFolder, pluginInfo.Name.Guid.ToString());
          path = LongPath.Combine(path, pluginInfo.Name.Version.ToString());
          writer.WriteLine(path);
        }
      }
      finally
      {
        // This disposes the file stream when the StreamWriter was never created; the using block
        // already covers the normal path.
        stream?.Dispose();
      }
    }
  }
}
