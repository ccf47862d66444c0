/*
 * Lets scripts look up, install and uninstall HTML5 visual elements in the repository sources
 * exposed by APEnvironment.VisualElementRepository. Each public method first rejects null, empty
 * or whitespace arguments with ArgumentNullException. It then finds a source by name or scans
 * every source, and resolves an element by company, name and version through
 * FindHtml5ControlIdent. Found identifications are wrapped in Html5Control, which keeps the
 * identification for VisualElementSigning, and repository calls that return false become
 * exceptions.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using System;
  using PELTELOR.ElreVia.VisualElemRepository;
  using VisualElem;
  using PELTELOR.ElreVia.ApplicationObject;

#pragma warning disable 1591

  public class VisualElementRepository
  {
    public Html5Control GetHtml5Control(string stCompany, string stElementName, string stVersion)
    {
      if (string.IsNullOrWhiteSpace(stCompany))
        throw new ArgumentNullException("stCompany", Strings.NotSpecifiedElemCompany);
      if (string.IsNullOrWhiteSpace(stElementName))
        throw new ArgumentNullException("stElementName", Strings.NotSpecifiedElemName);
      if (string.IsNullOrWhiteSpace(stVersion))
        throw new ArgumentNullException("stVersion", Strings.NotSpecifiedElemVersion);

      // Sources are searched in enumeration order and the first source holding a match wins; when
      // no source has the element, null is returned rather than an exception thrown.
      foreach (IRepositorySource sRepository in APEnvironment.VisualElementRepository.Sources)
      {
        IVisualElementIdentification identification = FindHtml5ControlIdent(sRepository, stCompany, stElementName, stVersion);
        if (identification != null)
        {
          return new Html5Control(identification);
        }
      }
      return null;
    }

    public void InstallHtml5Control(string stReposName, string stElementDescriptionFilePath)
    {
      if (string.IsNullOrWhiteSpace(stReposName))
        throw new ArgumentNullException("stReposName", Strings.NotSpecifiedRepositorySource);
      if (string.IsNullOrWhiteSpace(stElementDescriptionFilePath))
        throw new ArgumentNullException("stElementDescriptionFilePath", Strings.NotSpecifiedElemDescriptionPath);

      IRepositorySource2 repo = FindRepositorySource(stReposName);
      if (repo == null)
      {
        throw new VisualElementRepositoryNotFoundException(stReposName);
      }

      // A false result from the repository becomes Html5ElementInstallationException with an empty
      // element name, as only the description file path is passed in here.
      if (!APEnvironment.VisualElementRepository.InstallHtml5Element(repo, stElementDescriptionFilePath))
        throw new Html5ElementInstallationException(string.Empty, true);
    }

    public void UninstallHtml5Control(string stReposName, string stCompany, string stElementName, string stVersion)
    {
      if (string.IsNullOrWhiteSpace(stReposName))
        throw new ArgumentNullException("stReposName", Strings.NotSpecifiedRepositorySource);
      if (string.IsNullOrWhiteSpace(stCompany))
        throw new ArgumentNullException("stCompany", Strings.NotSpecifiedElemCompany);
      if (string.IsNullOrWhiteSpace(stElementName))
        throw new ArgumentNullException("stElementName", Strings.NotSpecifiedElemName);
      if (string.IsNullOrWhiteSpace(stVersion))
        throw new ArgumentNullException("stVersion", Strings.NotSpecifiedElemVersion);

      IRepositorySource2 repo = FindRepositorySource(stReposName);
      if (repo == null)
      {
        throw new VisualElementRepositoryNotFoundException(stReposName);
      }

      IVisualElementIdentification identification = FindHtml5ControlIdent(repo, stCompany, stElementName, stVersion);
      // The is test also fails for null, so an element missing from this source and an
      // identification that is not HTML5 both raise Html5ElementNotFoundException.
      if (!(identification is IHtml5VisualElementIdentification))
        throw new Html5ElementNotFoundException(stReposName, stElementName);

      if (!APEnvironment.VisualElementRepository.UninstallHtml5Element(repo, identification))
        throw new Html5ElementInstallationException(stElementName, false);
    }

    /// <summary>
    /// Takes the control's Company, Name and Version and reruns the full validation and lookup in
    /// the named source, so the control need not come from that source.
    /// </summary>
    public void UninstallHtml5Control(string stReposName, Html5Control html5Control)
    {
      if (html5Control == null)
      {
        throw new ArgumentNullException("html5Control", Strings.ElementNullException);
      }
      UninstallHtml5Control(stReposName, html5Control.Company, html5Control.Name, html5Control.Version);
    }

    /// <summary>
    /// Compares names with ordinal, case-sensitive string equality and returns on the first hit. A
    /// matching source that is not IRepositorySource2 yields null, which callers report the same
    /// way as a missing name.
    /// </summary>
    private IRepositorySource2 FindRepositorySource(string stReposName)
    {
      foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
      {
        if (source.Name == stReposName)
        {
          return source as IRepositorySource2;
        }
      }

      return null;
    }

    private IVisualElementIdentification FindHtml5ControlIdent(IRepositorySource repo, string stCompany, string stElementName, string stVersion)
    {
      IVisualElementIdentification foundIdentification = null;
      IRepositorySource4 source4 = repo as IRepositorySource4;
      IRepositoryContent content = source4.AvailableHtml5Controls;
      // When the source offers no HTML5 control content, the lookup is skipped and null is
      // returned.
      if (content != null)
      {
        foundIdentification = APEnvironment.VisualElementRepository.FindInstalledHtml5Control(content, stCompany, stElementName, stVersion, false);
      }

      return foundIdentification;      
    }
    
  }

  public class Html5Control
  {
    internal readonly IVisualElementIdentification Ident;

    public string Company { get; private set; }

    public string Name { get; private set; }

    public string Version { get; private set; }

    public string Path { get; private set; }

    public Html5Control(IVisualElementIdentification ident)
    {
      // Null also fails the is test, so a null identification raises ArgumentException rather than
      // ArgumentNullException.
      if (!(ident is IHtml5VisualElementIdentification))
      {
        throw new ArgumentException(Strings.Html5IdentificationError, "ident");
      }
      else
      {
        this.Ident = ident;
        IHtml5VisualElementIdentification html5ident = this.Ident as IHtml5VisualElementIdentification;

        this.Company = html5ident.Company;
        // Name is read through the base identification interface, while Company, Version and Path
        // (from ElementRootPath) come from the HTML5 view of the same object.
        this.Name = this.Ident.Name;
        this.Version = html5ident.Version;
        this.Path = html5ident.ElementRootPath;
      }
    }
  }
#pragma warning restore 1591
}
