namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.Core;
  using System.Diagnostics;
  using System.IO;

  /// <summary>
  /// Static methods for handling visualization style image paths depending on project path or style path.
  /// </summary>
  internal static class ImagePoolPathUtilities
  {
    /// <summary>
    /// Returns the canonical project path.
    /// </summary>
    internal static string GetCanonicalProjectPath()
    {
      Debug.Assert(
        APEnvironment.Engine.Projects.PrimaryProject != null,
        "APEnvironment.Engine.Projects.PrimaryProject != null");

      // Uses the folder that contains the project file, not the file itself.
      string path = CanonicalizePath(Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path));

      AssureEndsWithSlash(ref path);

      return path;
    }

    /// <summary>
    /// Ensures the path ends with a slash.
    /// </summary>
    internal static void AssureEndsWithSlash(ref string path)
    {
      Debug.Assert(path != null, "path != null");

      if (!path.EndsWith("/"))
      {
        path = path + "/";
      }
    }

    /// <summary>
    /// Canonicalizes the path.
    /// </summary>
    /// <param name="path">The unchanged path.</param>
    /// <returns>The canonicalized path, if everything is canonicalized as expected.</returns>
    internal static string CanonicalizePath(string path)
    {
      Debug.Assert(path != null, "path != null");

      // Lowercasing makes prefix comparisons ignore case; the result cannot be used as a real path
      // on case-sensitive file systems.
      return path.ToLowerInvariant().Replace('\\', '/');
    }

    /// <summary>
    /// Only '\\' counts as a separator, so callers convert '/' first.
    /// </summary>
    internal static string GetFilenameWithoutPath(string stFilePath)
    {
      if (stFilePath != null && stFilePath.IndexOf("\\") >= 0)
        return stFilePath.Substring(stFilePath.LastIndexOf("\\") + 1);
      else
        return stFilePath;
    }
  }
}
