/*
 * Gives image pool code generation fixed global-variable expressions for image paths. It also
 * rewrites absolute image paths under the primary project's folder as a project-path expression
 * plus a suffix. The project folder is computed lazily once and cached.
 * GetPathReplacementIfNecessary compares a lowercased, forward-slash form of the candidate against
 * that folder. Image pools named __VisualizationStyle, in any letter case, are handed to
 * ImagePoolStyleAbsoluteImagePathHandling for separate treatment.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ImagePool;
  using PELTELOR.ElreVia.VisualObject.CodeGeneration;
  using System;
  using System.Diagnostics;

  [TypeGuid("{6A649E0F-6C39-4542-B1A9-2CCC145E762A}")]
  public class ImagePoolCodegenAdjustmentProvider : IImagePoolCodeGenerationEnvironment
  {
    /// <summary>
    /// Holds the canonical project folder ending in '/', or null if no primary project existed on
    /// first access. Lazy keeps whichever result came first, so this instance never sees a project
    /// opened later.
    /// </summary>
    private readonly Lazy<string> _optProjectPath;

    private readonly IImagePoolCodeGenerationAdjustmentExpressions _pathExpressions = new PathExpressions();

    public ImagePoolCodegenAdjustmentProvider()
    {
      _optProjectPath = new Lazy<string>(() =>
      {
        if (APEnvironment.Engine.Projects.PrimaryProject != null)
        {
          string path = ImagePoolPathUtilities.GetCanonicalProjectPath();
          Debug.Assert(path != null, "path != null");
          Debug.Assert(path.EndsWith("/"), "path.EndsWith(\"/\")");
          return path;
        }

        return null;
      });
    }

    public IImagePoolCodeGenerationAdjustmentExpressions PathAdjustmentExpressions
    {
      get { return _pathExpressions; }
    }

    public IImagePathReplacementInfo GetPathReplacementIfNecessary(string pathToCheck)
    {
      if (pathToCheck == null)
      {
        throw new ArgumentException(pathToCheck);
      }

      // Without a primary project, no path can be relative to it, so no path is rewritten.
      if (_optProjectPath.Value == null)
      {
        return null;
      }

      string canonicalizedPathToCheck = ImagePoolPathUtilities.CanonicalizePath(pathToCheck);
      // Only the canonical form is compared. For example, 'C:\Proj\img\a.png' becomes
      // 'c:/proj/img/a.png', which starts with the project path 'c:/proj/'.
      if (canonicalizedPathToCheck.StartsWith(_optProjectPath.Value))
      {
        // image is in the project path
        if (CompilerVersions.GE_V35_11_40)
        {
          // The suffix is cut from the original path, so it keeps its case and separators. Cutting
          // by the prefix length still lands correctly because canonicalizing keeps the length.
          // For example, 'C:\Proj\img\a.png' minus 8 characters gives 'img\a.png'.
          return new ImagePathReplacementInfo(
            "Visu__VisualManager__GVL__3.__VISU_PROJECTPATH",
            pathToCheck.Substring(_optProjectPath.Value.Length));
        }
        // Otherwise only the bare file name is kept. Slashes are turned into backslashes first so
        // GetFilenameWithoutPath can split on them, so 'C:/Proj/img/a.png' gives 'a.png'.
        return new ImagePathReplacementInfo(
          "Visu__VisualManager__GVL__3.__VISU_PROJECTPATH",
          ImagePoolPathUtilities.GetFilenameWithoutPath(pathToCheck.Replace("/","\\")));
      }

      // Paths outside the project folder return null and are left as they are.
      return null;
    }

    public IAbsoluteImagePathHandling IsHandledSpecially(IImagePoolObject imagePool)
    {
      if (imagePool == null)
      {
        throw new ArgumentNullException("imagePool");
      }

      // The name match ignores letter case, and every other image pool gets null.
      if (imagePool.MetaObject.Name.Equals("__VisualizationStyle", StringComparison.OrdinalIgnoreCase))
      {
        return new ImagePoolStyleAbsoluteImagePathHandling();
      }

      return null;
    }

    /// <summary>
    /// Fixed names of global variables that generated code reads for file extensions, the project
    /// and root paths, and the transfer flag.
    /// </summary>
    private class PathExpressions : IImagePoolCodeGenerationAdjustmentExpressions
    {
      public string SVGFileExtension
      {
        get { return "Visu__VisualManager__GVL__3.__VISU_SVGFILE_EXTENSION"; }
      }

      public string SVGTinyFileExtension
      {
        get { return "Visu__VisualManager__GVL__3.__VISU_SVGFILE_EXTENSION_TINY"; }
      }

      public string ProjectPath
      {
        get { return "Visu__VisualManager__GVL__3.__VISU_PROJECTPATH"; }
      }

      public string ImageReplacementExtension
      {
        get { return "Visu__VisualManager__GVL__3.__VISU_IMAGE_REPLACEMENT_EXTENSION"; }
      }

      public string TransferFilesToPlc
      {
        get { return "Visu__VisualManager__GVL__3.g_bTransferFilesToPlc"; }
      }

      public string RootPath
      {
        get { return "Visu__VisualManager__GVL__3.__VISU_ROOT_DIRECTORY"; }
      }
    }
  }
}
