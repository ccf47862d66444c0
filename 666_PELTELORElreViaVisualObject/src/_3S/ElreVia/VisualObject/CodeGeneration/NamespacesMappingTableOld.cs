namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Diagnostics;

  /// <summary>
  /// Diese Klasse verwaltet projekt-namespaces und deren Zuordnung zu den
  /// Bausteinen in den jeweiligen Dateien (projectHandles).
  /// <remarks>Sollte vorerst ein Brückenklasse für den notwendigen Wechsel von 
  /// *Version_35 und *Version_36 sein.</remarks>
  /// </summary>
  internal class NamespacesMappingTableOld : INamespacesMappingTable
  {
    private readonly NamespacesSearcher _searcher;

    private readonly Dictionary<int, List<Namespace>> _projectHandle2Namespaces = new Dictionary<int, List<Namespace>>();

    internal NamespacesMappingTableOld(NamespacesSearcher searcher)
    {
      Debug.Assert(searcher != null, "searcher != null");
      _searcher = searcher;
    }


    // uebergibt alle fuer diesen Fall (iRootProjectHandle, guidApplModuleToSearchIn) auf die Abbgebildeten (Libraries- und Project-)namespaces gemappt
    // in erster Linie zur Übergabe an den BaseNameTable
    public void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor, INamespaceExpressionProvider optNamespaceExprProvider)
    {
      // #607: Bausteine im Schwesterprojekt finden
      if (rootProjectHandle == projectHandleToSearchFor)
        return;

      // #534: Wenn der Projekt-Handle dazukommt, haben wir alle Namen schon mal ermittelt. Deshalb gleich wieder weg.
      if (_projectHandle2Namespaces.ContainsKey(projectHandleToSearchFor))
        return;

      IEnumerable<Namespace> namespaceTokens = DeriveAllNamespaces(rootProjectHandle, searchApplication, projectHandleToSearchFor);
      // A handle whose search yields null is not recorded.
      if (namespaceTokens != null)
      {
        _projectHandle2Namespaces.Add(projectHandleToSearchFor, new List<Namespace>(namespaceTokens));
      }
    }

    private IEnumerable<Namespace> DeriveAllNamespaces(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
    {
      IEnumerable<string> allNamespacesFromProjectString = _searcher.GetAllNamespacesFromProject(rootProjectHandle, searchApplication, projectHandleToSearchFor);

      IEnumerable<Namespace> allNamespaces =
        System.Linq.Enumerable.Select(allNamespacesFromProjectString, (st) => new Namespace(st));

      return allNamespaces;
    }

   

    /// <summary>
    /// Gibt für die mehrdeutigen Libraries den INamespacesLanguageModelInfo für den LanguageModelBuilder
    /// </summary>
    public INamespacesLanguageModelInfo GetLMInfoForAmbigousLibs()
    {
      List<KeyValuePair<Namespace, int>> listOfNamespacesAndProjectHandle = new List<KeyValuePair<Namespace, int>>();

      foreach (KeyValuePair<int, List<Namespace>> keyValuePair in _projectHandle2Namespaces)
      {
        // Only projects reachable through more than one namespace are reported as ambiguous; every
        // namespace of such a project is listed with its handle.
        if (keyValuePair.Value.Count > 1)
        {
          foreach (Namespace nsp in keyValuePair.Value)
            listOfNamespacesAndProjectHandle.Add(new KeyValuePair<Namespace, int>(nsp, keyValuePair.Key));
        }
      }
      return new NamespacesLanguageModelInfo(listOfNamespacesAndProjectHandle);
    }
  }

}
