/*
 * Builds a code expression that joins a global path variable with the rest of an image path. This
 * applies to paths under the project folder and, for the __VisualizationStyle pool only, to paths
 * under the default style image folder or a style repository. Initialize must run before
 * GetReplacedPath, because it sets the concatenation function name and the style flag.
 * GetReplacedPath returns null when no rule matches.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ImagePool;
  using System;
  using System.Diagnostics;

  [TypeGuid("{F611DE40-48AD-4130-8935-750F01F3EF03}")]
  public class ImagePoolLegacyAbsoluteImagePathProvider : ILegacyAbsoluteImagePathProvider
  {
    private bool _handleStyleImages;
    private string _concatExpression;
    /// <summary>
    /// The repository roots are read once, when this provider is constructed.
    /// </summary>
    private readonly StyleReposInfo _styleReposInfo = new StyleReposInfo();

    public void Initialize(IImagePoolObject imagePool, string concatExpression)
    {
      if (imagePool == null)
      {
        throw new ArgumentException("imagePool");
      }

      if (concatExpression == null)
      {
        throw new ArgumentNullException("concatExpression");
      }

      _handleStyleImages = imagePool.MetaObject.Name.Equals(
        "__VisualizationStyle",
        StringComparison.OrdinalIgnoreCase);
      _concatExpression = concatExpression;
    }

    public string GetReplacedPath(string pathToCheck)
    {
      if (pathToCheck == null)
      {
        throw new ArgumentException(pathToCheck);
      }

      pathToCheck = ImagePoolPathUtilities.CanonicalizePath(pathToCheck);

      // A primary project is required here, since GetCanonicalProjectPath reads its path.
      Debug.Assert(
        APEnvironment.Engine.Projects.PrimaryProject != null,
        "APEnvironment.Engine.Projects.PrimaryProject != null");
      string projectPath = ImagePoolPathUtilities.GetCanonicalProjectPath();
      if (pathToCheck.StartsWith(projectPath))
      {
        // The suffix comes from the canonical form, so it is lowercase with '/' separators.
        return ConcatCode("__VISU_PROJECTPATH", pathToCheck.Substring(projectPath.Length));
      }

      if (_handleStyleImages)
      {
        int pathIndex;
        string remainingPath;

        // Takes the text after the first '/' that follows the marker, so
        // '.../visustyledefaultimages_x/icons/a.png' gives 'icons/a.png'. If no '/' follows, idx
        // is -1 and the whole path is used.
        if ((pathIndex = pathToCheck.IndexOf("visustyledefaultimages_")) >= 0)
        {
          int idx = pathToCheck.IndexOf('/', pathIndex);
          return ConcatCode("__VISU_DEFAULTSTYLEIMAGEPATH", pathToCheck.Substring(idx + 1));
        }

        if (_styleReposInfo.StartsWithStyleRepos(pathToCheck, out pathIndex, out remainingPath))
        {
          // The variable name carries the repository's position, so the second root gives
          // __VISU_STYLEREPOSPATH_1.
          return ConcatCode(string.Format("__VISU_STYLEREPOSPATH_{0}", pathIndex), remainingPath);
        }
      }

      return null;
    }

    private string ConcatCode(string var, string path)
    {
      // With concatExpression CONCAT, this gives
      // CONCAT(Visu__VisualManager__GVL__3.__VISU_PROJECTPATH, 'img/a.png'). The path is inserted
      // between single quotes unchanged.
      return string.Format("{0}(Visu__VisualManager__GVL__3.{1}, '{2}')", _concatExpression, var, path);
    }
  }
}
