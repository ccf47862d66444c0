/*
 * Takes a snapshot of the visualization style repository roots in lowercase, '/'-terminated form.
 * It then tells whether a canonical path lies under one of those roots.
 */
namespace PELTELOR.ElreVia.VisualObject.ImagePoolSupport
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.VisualObject;

  class StyleReposInfo
  {
    private readonly string[] _styleReposPaths;

    internal StyleReposInfo()
    {
      _styleReposPaths = new string[APEnvironment.VisualizationStylesRepository.Sources.Count];
      for (int i = 0; i < APEnvironment.VisualizationStylesRepository.Sources.Count; i++)
      {
        _styleReposPaths[i] = ImagePoolPathUtilities.CanonicalizePath(
          APEnvironment.VisualizationStylesRepository.Sources[i].RootFolder);
        ImagePoolPathUtilities.AssureEndsWithSlash(ref _styleReposPaths[i]);
      }
    }

    /// <summary>
    /// index is the position of the first matching root in repository order, and remainingPath is
    /// what follows that root. With no match, index equals the number of roots and remainingPath is
    /// empty. The path must already be canonical, because the roots are stored that way.
    /// </summary>
    internal bool StartsWithStyleRepos(string path, out int index, out string remainingPath)
    {
      index = 0;
      remainingPath = string.Empty;

      foreach (string storePathCanonicalized in _styleReposPaths)
      {
        if (path.StartsWith(storePathCanonicalized))
        {
          remainingPath = path.Substring(storePathCanonicalized.Length);
          return true;
        }
        ++index;
      }
      return false;
    }
  }
}
