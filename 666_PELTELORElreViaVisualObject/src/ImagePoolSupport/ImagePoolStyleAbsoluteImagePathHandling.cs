/*
 * Maps absolute style image paths to a path variable plus the remaining path. Paths under the
 * default style image folder get the default style image variable, and paths under a style
 * repository get that repository's numbered variable. Matching is done on the canonical form of
 * the path.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.ImagePool;
  using System;

  class ImagePoolStyleAbsoluteImagePathHandling : IAbsoluteImagePathHandling
  {
    private const string FOLDER_PREFIX = "visustyledefaultimages_";
    private StyleReposInfo _styleReposInfo = new StyleReposInfo();

    public IImagePathReplacementInfo GetPathReplacement(string pathToCheck)
    {
      if (pathToCheck == null)
      {
        throw new ArgumentException(pathToCheck);
      }

      string canonicalizedPathToCheck = ImagePoolPathUtilities.CanonicalizePath(pathToCheck);
      int pathIndex;
      string remainingPath;

      if ((pathIndex = canonicalizedPathToCheck.IndexOf(FOLDER_PREFIX)) >= 0)
      {
        int idx = canonicalizedPathToCheck.IndexOf('/', pathIndex);
        // The text after the first '/' past the marker is cut from the original path, keeping its
        // case. This works because canonicalizing does not shift positions.
        return new ImagePathReplacementInfo(
          "Visu__VisualManager__GVL__3.__VISU_DEFAULTSTYLEIMAGEPATH",
          pathToCheck.Substring(idx + 1));
      }

      // Unlike the default-folder case, the remaining path here comes from the lowercase canonical
      // form.
      if (_styleReposInfo.StartsWithStyleRepos(canonicalizedPathToCheck, out pathIndex, out remainingPath))
      {
        return new ImagePathReplacementInfo(
          string.Format("Visu__VisualManager__GVL__3.__VISU_STYLEREPOSPATH_{0}", pathIndex),
          remainingPath);
      }

      return null;
    }
  }
}
