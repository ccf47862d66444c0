using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
  /// <summary>
  /// Sammelt bei der Traversierung eines TypeNode-Baumes rekursiv alle Pfade und
  /// zugehoerigen Werte fuer TypeNodes, die "endstaendig" sind.
  /// <para>
  /// Unter endstaendig versteht man hierbei TypeNodes, die keine weitere Verzweigung enthalten.
  /// </para>
  /// </summary>
  /// <remarks>
  /// Geht man vereinfacht folgende Typdeklaration an
  /// <code>
  ///   Frame TYPE :
  ///   STRUCT
  ///     width       : INT;
  ///     height      : INT;
  ///   END_STRUCT;
  /// END_TYPE
  ///
  ///   FrameWithColor TYPE :
  ///   STRUCT
  ///     frame       : Frame;
  ///     color       : UDINT;
  ///   END_STRUCT;
  /// END_TYPE
  /// </code>
  /// ergibt dies folgendes Feld von <see cref="TypeNodePathComponent"/>
  /// <code>
  ///   {frame.width, width}
  ///   {frame.height, height}
  ///   {color, colorValue}
  /// </code>
  /// bzw. folgende Struktur
  /// <code>
  /// TypeNodePathComponent("frame")
  /// {
  ///   TypeNodePathComponent("frame.width", width)
  ///   TypeNodePathComponent("frame.height", height)
  /// }
  ///
  /// TypeNodePathComponent("color", colorValue)
  /// </code>
  /// </remarks>
  internal sealed class PathCollector : ITypeNodeVisitor
  {
    private static readonly String NULL_CHAR = new string(new char[] { (char)0 });

    /// <summary>
    /// Gesetzt auf den PathPrefix des Start-TypeNode, damit dieser wegfaellt und somit
    /// die resultierenden Paths einheitlich relativ gesetzt sind.
    /// </summary>
    private String _stPathPrefix;

    /// <summary>
    /// Pfadanteil, der evtl. einen TypeNode voranzustellen ist.
    /// </summary>
    private String _stPathPrefixToAdd;

    /// <summary>
    /// Instanz der bei der Visualisierung erzeugten Argumente.
    /// </summary>
    private VisualisationFactoryCreateArguments _createArguments;

    /// <summary>
    /// Listet die <see cref="TypeNodePathComponent"/>-Instanzen auf, ausgehend vom TypeNode, der
    /// in <see cref="DeterminePaths"/> uebergeben wird.
    /// </summary>
    private List<TypeNodePathComponent> _typeNodePathComponents = new List<TypeNodePathComponent>();

    #region construction

    /// <summary>
    /// Konstruiert eine PathCollector-Instanz.
    /// </summary>
    /// <param name="createArguments">
    ///   Instanz der bei der Visualisierung erzeugten Argumente.
    /// </param>
    internal PathCollector(VisualisationFactoryCreateArguments createArguments)
    {
      _createArguments = createArguments;
    }

    /// <summary>
    /// Konstruiert eine PathCollector-Instanz.
    /// </summary>
    /// <param name="createArguments">
    ///   Instanz der bei der Visualisierung erzeugten Argumente.
    /// </param>
    /// <param name="stPath">
    ///   Pfad, der an den Anfang der Pfade gestellt wird
    ///   (z.B. on_mouse_down_pub_fb)
    /// </param>
    internal PathCollector(VisualisationFactoryCreateArguments createArguments, String stPath)
    {
      _createArguments = createArguments;
      _stPathPrefixToAdd = stPath;
    }

    #endregion construction

    #region visiting methods

    /// <summary>
    /// Interface-Implementierung.
    /// <para>
    /// Nimmt den Zweig auf, falls nicht bereits weiter unten im Zweig ein Wert gefunden wird, der dann gesetzt wird.
    /// </para>
    /// </summary>
    /// <param name="node">Aktuell zu besuchende TypeNode-Instanz.</param>
    public void visit(IStructuredTypeNode node)
    {
      Boolean bFoundRootLevel = false;

      string nodeCompletePath = GetRelativePath(node);
      // Only when no prefix to add is set and this node lies outside the start prefix; the node
      // path then becomes the prefix to add for its subtree and is reset afterwards.
      if (String.IsNullOrEmpty(_stPathPrefixToAdd) && !_stPathPrefix.StartsWith(nodeCompletePath))
      {
        // Special case: When root structure is visited, there might not have been a value(column) to
        // set the path prefix (e.g. path="fbPathLines[0].atTestExtractionList" structure("xxx")
        bFoundRootLevel = true;
        _stPathPrefixToAdd = nodeCompletePath;
      }

      // With this attribute the children are not collected, so only the structure itself is
      // visited and no leaf paths below it are produced.
      if (!node.Attributes.HasAttribute("ieccodeconversion_gettersetter_norecursion"))
        TraverseChilds(node);

      // The reset happens only if this visit set the prefix, so a prefix given to the constructor
      // or set by an outer level is kept.
      if (bFoundRootLevel)
        _stPathPrefixToAdd = String.Empty;
    }

    public void visit(IArrayTypeNode node)
    {
      TraverseChilds(node);
    }

    public void visit(IPointerTypeNode node)
    {
      // In case of AnimationInstanceContainer: user defined structured pointer
      //  example: PT_DigitalAnimationInstanceData in VisualizationInterfaceData
      // if the stop attribute is set, the pointer value will be assigned in lib vglTypeTree.cpp
      //  -> an automatism is needed, that is why the user defined type of the pointer
      //         is not traversed 
      if (node.IsPointerToAnimation && node.Attributes.HasAttribute("ieccodeconversion_gettersetter_norecursion"))
      {
        // create an ITypeNode from the node.Type.Name, which corresponds to the pointed structure
        ICompiledType ctPointedStructure = PluginAccess.LanguageModelManagerAccess.CreateParser2(node.Type.Name).ParseTypeDeclaration();
        String stStructureName = null;
        
        if (ctPointedStructure is IPointerType)
        {
          IPointerType ptPointedStructure = (IPointerType)ctPointedStructure;
          if (ptPointedStructure.Base is IUserdefType2)
            stStructureName = ((IUserdefType2)ptPointedStructure.Base).NameExpression.ToString();
        }
        
        // A pointer type whose base is not a user-defined type yields no structure name; an error
        // is reported and nothing is added for this node.
        if (String.IsNullOrEmpty(stStructureName))
        {
          String stError = String.Format(StringsVisuGenerated.InvalidAnimationInstanceType_Error, node.CompletePath, node.Type.Name);
          _createArguments.VisuMessageManager.AddError(stError, 0L);
          return;
        }

        // A separate collector gives the pointed structure its own prefix, so its paths are
        // relative to the pointed node, not to this tree.
        PathCollector pathCollector = new PathCollector(_createArguments);
        // The pointed structure is taken as the first child of the pointer node; the nested paths
        // are computed from there.
        ITypeNode typeNodePointedStructure = node.GetChild(0);
        TypeNodePathComponent[] arTypeNodePathComponents = pathCollector.DeterminePaths(typeNodePointedStructure);
        String stPath = GetRelativePath(node);

        _typeNodePathComponents.Add(new UserDefinedTypeNodePathComponent(stPath, stStructureName, arTypeNodePathComponents));
      }
      else
        TraverseChilds(node);
    }

    /// <summary>
    /// Interface-Implementierung.
    /// <para>
    /// Sammelt Pfad und Wert ein.
    /// </para>
    /// </summary>
    /// <param name="node">Aktuell zu besuchende TypeNode-Instanz.</param>
    public void visit(IBasicTypeNode node)
    {
      ITypeNode typeNode = node;

      String stPath = GetRelativePath(typeNode);

      // Leaves without a value produce no component, and no type or size assignment is attempted
      // for them.
      if (node.Value != null)
      {
        String stValue = node.Value as string;
        // Only string values can become character arrays; non-string values skip this branch, and
        // stValue stays null for the assignments below.
        if (stValue != null && HaveToAssignAsCharacterArray(node, stValue, stPath))
        {
          _typeNodePathComponents.Add(new TypeNodePathComponent(stPath, ToIecCharArray(stValue)));
        }
        else if (Utilities.IsEnumBasicTypeNode(node))
        {
          // register enum value
          object oIecOrdinal = _createArguments.EnumValueLookup.GetEnumValue(typeNode.Type.Name, stValue);
          _typeNodePathComponents.Add(new TypeNodePathComponent(stPath, oIecOrdinal));
        }
        else
        {
          object oNodeValue = node.Value;

          // named colour values may be assigned dynamically, so check here for
          // a value of type INamedStyleColor.
          INamedStyleColor namedStyleColor = oNodeValue as INamedStyleColor;
          if (namedStyleColor != null)
          {
            string stSymbolicName;
            oNodeValue = Utilities.DetermineNamedColorAssignmentValue(namedStyleColor, _createArguments, out stSymbolicName);
          }

          _typeNodePathComponents.Add(new TypeNodePathComponent(stPath, oNodeValue));
        }

        // Type and size assignment run after the leaf's own component is added, and each may add a
        // further component for a destination node.
        HandleTypeAssignment(node, stValue);
        
        HandleSizeAssignment(node, stValue);
      }
    }

    // TypeAssignment is only done for a VARIANT variable, determined by the node which holds the "TypeAssignSource" attribute.
    // The value assigned to the VARIANT variable VarDest specifies the _GET_VariantType service to get the VARIANT class.
    private void HandleTypeAssignment(IBasicTypeNode node, String stValue)
    {
      // no value assigned => no type needed
      if (stValue == null || stValue.Length == 0)
        return;

      // determine assign source attribute
      if (false == Utilities.NodeHasAttribute(node, CommonAttributes.HAS_TYPE_ASSIGN_SOURCE_ATTR, 0, "TypeAssignSource"))
        return;

      // VarSrc ("TypeAssignSource" attribute), e.g "writable"
      String stSource = node.Attributes.GetAttributeValue("TypeAssignSource");
      // An empty source name can match no destination, so the search is skipped.
      if (stSource.Length == 0)
        return;

      // search assign destination node
      IBasicTypeNode nodeDest = FindBasicTypeNodeByAssignDest(node, stSource, "TypeAssignDest");
      
      if (nodeDest == null)
        return;

      String stPath = GetRelativePath(nodeDest);

      // evaluate the type into a type class constant
      if (nodeDest.Attributes.HasAttribute("TypeAssignUseSystemTypeClass"))
      {
        // Parse or typify failures are swallowed, so an unparsable value simply produces no type
        // class component.
        try
        {
          IExpression exprValue = PluginAccess.LanguageModelManagerAccess.CreateParser2(stValue).ParseExpression();

          IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(
            _createArguments.OnlineApplication, -1, false, false);
          typifier.TypifyExpression(exprValue);

          if (exprValue.Type != null)
            _typeNodePathComponents.Add(new TypeNodePathComponent(stPath, (int)exprValue.Type.Class));
        }
        catch (System.Exception)
        {
        }
      }
    }
    
    // BODY_SIZE attribute can be assigned to e.g. a string variable (with source "BODY_SIZE").
    // The size of the logical body member is passed to the string variable.
    private void HandleSizeAssignment(IBasicTypeNode node, String stValue)
    {
      // no value assigned => no type needed
      if (stValue == null || stValue.Length == 0)
        return;

      // determine assign source attribute
      if (false == Utilities.NodeHasAttribute(node, CommonAttributes.HAS_SIZE_ASSIGN_SOURCE_ATTR, 0, "SizeAssignSource"))
        return;

      // VarSrc ("SizeAssignSource" attribute), e.g "BODY_SIZE"
      String stSource = node.Attributes.GetAttributeValue("SizeAssignSource");
      if (stSource.Length == 0)
        return;

      // search assign destination node
      IBasicTypeNode nodeDest = FindBasicTypeNodeByAssignDest(node, stSource, "SizeAssignDest");

      if (nodeDest == null)
        return;

      String stPath = GetRelativePath(nodeDest);

      // As with the type assignment, any failure leaves the size component out instead of aborting
      // collection.
      try
      {
        IExpression exprValue = PluginAccess.LanguageModelManagerAccess.CreateParser2(stValue).ParseExpression();

        IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(
          _createArguments.OnlineApplication, -1, false, false);
        
        ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(_createArguments.OnlineApplication);
        // The scope is null when no compile context exists; it is passed to Size as is.
        IScope2 iScope = compileContext != null ? compileContext.CreateGlobalIScope() as IScope2 : null;
        
        typifier.TypifyExpression(exprValue);

        if (exprValue.Type != null)
          _typeNodePathComponents.Add(new TypeNodePathComponent(stPath, exprValue.Type.Size(iScope)));
      }
      catch (System.Exception)
      {
      }
    }

    // The destination node of the assignment might be a sibling of a sibling's subtree of the source node.
    // We search backwards and downwards.
    private IBasicTypeNode FindBasicTypeNodeByAssignDest(ITypeNode nodeSource, String stTypeAssignDest, String stAttribute)
    {
      ITypeNode nodeParent = nodeSource.Parent;

      // the source node has no parent, so there are no siblings to search
      if (nodeParent == null)
        return null;

      // Only siblings after the source node count; earlier siblings and the source itself are
      // never returned.
      Boolean bSearchStarted = false; // we only search siblings behind the source node

      foreach (ITypeNode node in nodeParent)
      {
        if (bSearchStarted == false)
        {
          // the source node is a direct sibling, where we are not interested
          if (nodeSource == node)
            bSearchStarted = true;
        }
        else
        {
          // A basic sibling is checked directly; any other sibling is searched depth first for the
          // first matching basic node.
          if (node is IBasicTypeNode)
          {
            if (IsBasicTypeNodeWithAssignDest(node, stTypeAssignDest, stAttribute))
              return (IBasicTypeNode)node;
          }
          else
          {
            // sibling is not a basic type node -> search for first basic type node on whole tree level
            IBasicTypeNode nodeBasic = FindBasicTypeNodeByAssignDestInSubtree(node, stTypeAssignDest, stAttribute);
            if (nodeBasic != null)
              return nodeBasic;
          }
        }
      }

      // assignment destination not found, try again with the parent node's siblings
      return FindBasicTypeNodeByAssignDest(nodeParent, stTypeAssignDest, stAttribute);
    }

    private IBasicTypeNode FindBasicTypeNodeByAssignDestInSubtree(ITypeNode tnSubtree, String stAssignDest, String stAttribute)
    {
      // Depth first, in child order: the first matching basic node anywhere in the subtree is
      // returned.
      foreach (ITypeNode node in tnSubtree)
      {
        if (IsBasicTypeNodeWithAssignDest(node, stAssignDest, stAttribute))
          return (IBasicTypeNode) node;

        IBasicTypeNode nodeFound = FindBasicTypeNodeByAssignDestInSubtree(node, stAssignDest, stAttribute);
        if (nodeFound != null)
          return nodeFound;
      }

      return null;
    }

    private bool IsBasicTypeNodeWithAssignDest(ITypeNode tn, String stAssignDest, String stAttribute)
    {
      if ((tn is IBasicTypeNode) == false)
        return false;

      // Only the two known attribute names are handled; any other name never matches.
      if (stAttribute == "TypeAssignDest")
      {
        // determine assign destination attribute of sibling
        if (false == Utilities.NodeHasAttribute(tn, CommonAttributes.HAS_TYPE_ASSIGN_DESTINATION_ATTR, 0, "TypeAssignDest"))
          return false;
      
        // Ordinal, case-sensitive comparison of the destination attribute with the source value.
        return String.Compare(tn.Attributes.GetAttributeValue("TypeAssignDest"), stAssignDest) == 0;
      }
      else if (stAttribute == "SizeAssignDest")
      {
        // determine assign destination attribute of sibling
        if (false == Utilities.NodeHasAttribute(tn, CommonAttributes.HAS_SIZE_ASSIGN_DESTINATION_ATTR, 0, "SizeAssignDest"))
          return false;

        return String.Compare(tn.Attributes.GetAttributeValue("SizeAssignDest"), stAssignDest) == 0;
      }

      return false;
    }

    /// <summary>
    /// A value is written as a character array when the node has the string attribute or is the
    /// column title at exactly "title.pstcolumntitle", compared case-insensitively.
    /// </summary>
    private Boolean HaveToAssignAsCharacterArray(ITypeNode node, String stValue, String stCompletePath)
    {
      if (node.Attributes.HasAttribute("Visu_TypeString"))
        return true;
      else if (node.Name.Equals("pstcolumntitle", StringComparison.OrdinalIgnoreCase)
        && stCompletePath.Equals(@"title.pstcolumntitle", StringComparison.OrdinalIgnoreCase))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Interface-Implementierung.
    /// <para>
    /// Sammelt fuer jedes Element des dynamischen Arrays die Pfade und Werte ein.
    /// </para>
    /// </summary>
    /// <param name="node">Aktuell zu besuchende TypeNode-Instanz.</param>
    public void visit(IDynamicArrayNode node)
    {
      int nChilds = node.ChildCount;
      string stChildTypeName = null;
      // One inner array per element; the element order of the dynamic array is kept.
      TypeNodePathComponent[][] arTypeNodePathComponents = new TypeNodePathComponent[nChilds][];

      for (int nChild = 0; nChild < nChilds; nChild++)
      {
        ITypeNode child = node.GetChild(nChild);

        // The type name kept is that of the last child; with no children it stays null and the
        // element count is zero.
        stChildTypeName = child.Type.Name;

        // Each element gets a fresh collector with the current prefix to add, so element paths are
        // relative to the element.
        PathCollector pc = new PathCollector(_createArguments, _stPathPrefixToAdd);
        arTypeNodePathComponents[nChild] = pc.DeterminePaths(child);
      }

      string stPath = GetRelativePath(node);
      _typeNodePathComponents.Add(new ArrayTypeNodePathComponent(stPath, stChildTypeName, nChilds, arTypeNodePathComponents));
    }

    public void visit(IVisualizationNode node)
    {
      TraverseChilds(node);
    }

    #endregion visiting methods

    /// <summary>
    /// Determines the relative path to the current node,
    /// by stripping the root path (e.g root.style.stylecolor --> style.stylecolor).
    /// </summary>
    /// <param name="node">Current node</param>
    /// <returns>stripped path relative to the root node</returns>
    private string GetRelativePath(ITypeNode node)
    {
      String nodeCompletePath = node.CompletePath;

      // A node outside the prefix-to-add subtree, and not already under the start prefix, gets the
      // prefix prepended so every result path is expressed the same way before the start prefix is
      // stripped below.
      if (!String.IsNullOrEmpty(_stPathPrefixToAdd) && !nodeCompletePath.StartsWith(_stPathPrefixToAdd) && !nodeCompletePath.Contains(_stPathPrefix))
        nodeCompletePath = _stPathPrefixToAdd + "." + nodeCompletePath;

      // The start prefix always ends with "." after DeterminePaths, so stripping it normally
      // leaves no leading dot; the extra check covers a path that carried its own separator.
      // Example: prefix "root." on "root.style.stylecolor" yields "style.stylecolor".
      if (nodeCompletePath.StartsWith(_stPathPrefix))
      {
        nodeCompletePath = nodeCompletePath.Substring(_stPathPrefix.Length);
        if(nodeCompletePath.StartsWith("."))
          nodeCompletePath = nodeCompletePath.Substring(1);
      }

      return nodeCompletePath;
    }

    private void TraverseChilds(ITypeNode typeNode)
    {
      int nChildCount = typeNode.ChildCount;

      for (int i = 0; i < nChildCount; i++)
      {
        ITypeNode childItem = typeNode.GetChild(i);

        childItem.Accept(this);
      }
    }

    private String ToIecString(String stString)
    {
      // The terminator is added only once, so a value already ending in the null character is not
      // extended. Example: "ab" becomes three characters, 'a', 'b' and the null character.
      if (!stString.EndsWith(NULL_CHAR, StringComparison.Ordinal))
      {
        stString += NULL_CHAR;
      }

      return stString;
    }

    private char[] ToIecCharArray(String stString)
    {
      stString = ToIecString(stString);

      return stString.ToCharArray();
    }

    internal TypeNodePathComponent[] DeterminePaths(ITypeNode typeNode)
    {
      // The list is cleared, so a collector reused for a second DeterminePaths call returns only
      // the paths of that call.
      _typeNodePathComponents.Clear();

      // The prefix must be set before Accept, because every visit method derives relative paths
      // from it; without it GetRelativePath and the root check in the structured visit would
      // dereference null.
      _stPathPrefix = typeNode.CompletePath;

      // Keeps the start prefix in the same form as paths built by GetRelativePath, so a collector
      // created with a prefix to add still strips its own root.
      if (!String.IsNullOrEmpty(_stPathPrefixToAdd) && !_stPathPrefix.StartsWith(_stPathPrefixToAdd))
        _stPathPrefix = _stPathPrefixToAdd + "." + _stPathPrefix;

      // A trailing "." keeps a sibling such as "rootX" from matching the prefix "root" and avoids
      // leaving a leading separator on the relative path.
      if (!_stPathPrefix.EndsWith("."))
        _stPathPrefix += ".";

      typeNode.Accept(this);

      return _typeNodePathComponents.ToArray();
    }
  }
}
