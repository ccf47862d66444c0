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
  internal class NamespacesMappingTable : INamespacesMappingTable
  {
    private Dictionary<int, List<Namespace>> _allDerivedNamespaces = null;
    private readonly NamespacesSearcher _searcher;


    internal NamespacesMappingTable(NamespacesSearcher searcher)
    {
      Debug.Assert(searcher != null, "searcher != null");
      _searcher = searcher;
    }

    /// <summary>
    /// Liste von Projekthandles, welche für die IVisualStructProvider-Aufrufe hergenommen werden. Hauptsächlich für "To-Search-For".
    /// </summary>
    private readonly List<int> _projectHandles2ToSearchFor = new List<int>();
    /// <summary>
    /// Rootprojekthandle, welche für die IVisualStructProvider-Aufrufe benötigt wird.
    /// </summary>
    private int _rootProjectHandle = -1;
    /// <summary>
    /// Welche Applikation angesehen werden soll
    /// </summary>
    private Guid _searchApplication = Guid.Empty;

    // uebergibt alle fuer diesen Fall (iRootProjectHandle, guidApplModuleToSearchIn) auf die Abbgebildeten (Libraries- und Project-)namespaces gemappt
    // in erster Linie zur Übergabe an den BaseNameTable
    public void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor, INamespaceExpressionProvider optNamespaceExprProvider)
    {
      // #607: Bausteine im Schwesterprojekt finden
      if (_rootProjectHandle == projectHandleToSearchFor)
        return;

      // #534: Wenn der Projekt-Handle dazukommt, haben wir alle Namen schon mal ermittelt. Deshalb gleich wieder weg.
      if (_projectHandles2ToSearchFor.Contains(projectHandleToSearchFor))
        return;

      _projectHandles2ToSearchFor.Add(projectHandleToSearchFor);
      // All calls are expected to pass the same root handle and application, because a single
      // combined search covers them all.
      Debug.Assert(_rootProjectHandle == -1 || _rootProjectHandle == rootProjectHandle, "_rootProjectHandle == -1 || rootProjectHandle == rootProjectHandle");
      _rootProjectHandle = rootProjectHandle;
      Debug.Assert(_searchApplication == Guid.Empty || _searchApplication == searchApplication, "_searchApplication == Guid.Empty || _searchApplication == searchApplication");
      _searchApplication = searchApplication;
    }

    private Dictionary<int, List<Namespace>> DeriveAllNamespaces(int rootProjectHandle, Guid searchApplication, List<int> projectHandlesToSearchFor)
    {
      return _searcher.GetAllNamespacesFromProjects(rootProjectHandle, searchApplication, projectHandlesToSearchFor);

    }

    /// <summary>
    /// Gibt für die mehrdeutigen Libraries den INamespacesLanguageModelInfo für den LanguageModelBuilder
    /// </summary>
    public INamespacesLanguageModelInfo GetLMInfoForAmbigousLibs()
    {
      List<KeyValuePair<Namespace, int>> listOfNamespacesAndProjectHandle = new List<KeyValuePair<Namespace, int>>();
      // All projects are searched once, on first use; projects added after that are not picked up
      // by this table.
      if (_allDerivedNamespaces == null)
      {
        _allDerivedNamespaces = DeriveAllNamespaces(_rootProjectHandle, _searchApplication, _projectHandles2ToSearchFor);
      }

      foreach (KeyValuePair<int, List<Namespace>> keyValuePair in _allDerivedNamespaces)
      {
        if (keyValuePair.Value.Count > 1)
        {
          foreach (Namespace nsp in keyValuePair.Value)
            listOfNamespacesAndProjectHandle.Add(new KeyValuePair<Namespace, int>(nsp, keyValuePair.Key));
        }
      }
      return new NamespacesLanguageModelInfo(listOfNamespacesAndProjectHandle);
    }
  }

  /// <summary>Stellt einen (kompletten) Namespaces art</summary>
  class Namespace
  {
    string[] _accessTokens;

    internal Namespace(string[] tokens)
    {
      Debug.Assert(tokens != null, "tokens != null");
      _accessTokens = tokens;
    }

    internal Namespace(string st)
      : this(st.Split('.'))
    {
    }

    /// <summary>
    /// Ruft die Namespace access tokens ab.
    /// </summary>
    internal IEnumerable<string> Tokens { get { return _accessTokens; } }
  }
}
