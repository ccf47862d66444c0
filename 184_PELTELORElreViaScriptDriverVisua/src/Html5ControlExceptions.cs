// The errors the script driver's HTML5 element installer (Html5ControlInstaller.cs) throws: in no part; written from
// their callers. A repository that is not found is the repository's own VisualElementRepositoryNotFoundException.
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using System;
  using PELTELOR.ElreVia.VisualElemRepository;

  /// <summary>The repository source holds no HTML5 element of that name.</summary>
  [Serializable]
  public class Html5ElementNotFoundException : VisualElementRepositoryException
  {
    public Html5ElementNotFoundException(string stRepositoryName, string stElementName)
    {
      RepositoryName = stRepositoryName;
      _stParameter = stElementName;
    }

    public string RepositoryName { get; }

    public override string Message => string.Format("The HTML5 element '{0}' is not installed in the repository '{1}'.", _stParameter, RepositoryName);
  }

  /// <summary>The repository did not install, or did not uninstall, the HTML5 element.</summary>
  [Serializable]
  public class Html5ElementInstallationException : VisualElementRepositoryException
  {
    public Html5ElementInstallationException(string stElementName, bool bInstall)
    {
      _stParameter = stElementName;
      Installing = bInstall;
    }

    /// <summary>True where the element was to be installed, false where it was to be uninstalled.</summary>
    public bool Installing { get; }

    public override string Message => string.Format(Installing ? "The HTML5 element {0}could not be installed." : "The HTML5 element {0}could not be uninstalled.",
      string.IsNullOrEmpty(_stParameter) ? string.Empty : "'" + _stParameter + "' ");
  }
}
