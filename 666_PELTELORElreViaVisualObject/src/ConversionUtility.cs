using System;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Collections;
using System.IO;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
  /// <summary>
  /// Elrevia 2 allowed comments in the language model which come in handy
  /// as the XSLT magic stuff needs an area to store findings within the LM
  /// text.
  /// </summary>
  public class ConversionUtility
  {
    /// <summary>
    /// Initializes the ConversionUtility.
    /// </summary>
    /// <param name="stLm">The language model, as a string</param>
    public ConversionUtility(string stLm)
    {
      // The raw text is kept so Prepare can parse it later; the version comment is read
      // immediately, so a model without a leading comment or element fails here rather than in
      // Prepare.
      _stLm = stLm;
      _bConversionDone = false;
      
      // extract and store 
      ParseForLanguageModelVersion();
    }

    /// <summary>
    /// Checks whether the ConversionUtility already prepared.
    /// </summary>
    public bool ReadyForConversion
    {
      get
      {
        // Readiness depends only on entries being set, so Prepare with null leaves the instance
        // unusable and every public member guarded by CheckPreparation throws.
        return _entries != null;
      }
    }

    /// <summary>
    /// Prepares the ConversionUtility. This method needs to be called exactly once after ConversionUtility 
    /// instantiation!
    /// </summary>
    /// <param name="entries">The prepared entries object with the 
    /// header data read from the application.</param>
    public void Prepare ( GeneratedLanguageModelEntriesData entries )
    {
      // Entries must be set before FillCache, and calling Prepare a second time re-parses into the
      // same cache, overwriting pous by name instead of clearing them.
      _entries = entries;
      FillCache(_stLm);
    }

    /// <summary>
    /// Gets the language model version.
    /// </summary>
    public int LanguageModelVersion
    {
      get
      {
        return _iLmVersion;
      }
    }

    /// <summary>
    /// Checks whether the specified pou has a method.
    /// </summary>
    /// <param name="stPou">The name of a pou, may never be <see langword="null"/>.</param>
    /// <param name="stMethod">The name of a method, may never be <see langword="null"/>.</param>
    /// <returns><see langword="true"/> if the specified method exists.</returns>
    /// <exception cref="InvalidOperationException">If the ConversionUtility instance is not prepared for usage.</exception>
    public bool HasMethod ( string stPou, string stMethod )
    {
      CheckPreparation();

      if (!HasPou(stPou))
      {
        return false;
      }

      // The cache is case-insensitive, so a pou name differing only in case from the stored one
      // still finds it here.
      PouInfo piPou = (PouInfo) _htNamePouInfoCache[stPou];
      if (piPou.GetMethod ( stMethod ) != null)
      {
        return true;
      }
      
      return false;
    }

    /// <summary>
    /// Checks whether the specified pou exists.
    /// </summary>
    /// <param name="stPou">The name of a pou, may never be <see langword="null"/>.</param>
    /// <returns><see langword="true"/> if the specified pou exists.</returns>
    /// <exception cref="InvalidOperationException">If the ConversionUtility instance is not prepared for usage.</exception>
    public bool HasPou ( string stPou )
    {
      CheckPreparation();

      return _htNamePouInfoCache.ContainsKey(stPou);
    }

    /// <summary>
    /// Adds the specified method.
    /// </summary>
    /// <param name="stPou">The name of the parent pou. Must never be <see langword="null"/>.</param>
    /// <param name="stMethod">The name of the method. Must never be <see langword="null"/>.</param>
    /// <param name="stInterface">The interface (signature) of the method. Must never be <see langword="null"/>.</param>
    /// <param name="stBody">The body of the method. Must never be <see langword="null"/>.</param>
    /// <exception cref="InvalidOperationException">If the ConversionUtility instance is not prepared for usage.</exception>
    public void AddMethod ( string stPou, string stMethod, string stInterface, string stBody )
    {
      CheckPreparation();
      // The duplicate check runs before the pou check, so for a missing pou HasMethod returns
      // false and the pou error below is thrown instead.
      if ( HasMethod ( stPou, stMethod ) )
      {
        throw new ArgumentException ( string.Format ( "Method {0}.{1} already exists", stPou, stMethod ) );
      }
      if ( !HasPou ( stPou ) )
      {
        throw new ArgumentOutOfRangeException ( string.Format ( "Pou {0} not found", stPou ) );
      }

      PouInfo piParent = (PouInfo) _htNamePouInfoCache[stPou];
      Debug.Assert ( piParent != null );
      // This comparison is ordinal and case-sensitive, while the cache lookup above ignores case,
      // so a pou found with different casing is still rejected here.
      if (stPou != VisuFb)
      {
        throw new InvalidOperationException ( "Only methods on visualizations are supported in the ConversionUtility at the moment." );
      }

      // Every added method gets a fresh guid, which both the method node and the entries
      // description use to link it back to its parent pou.
      Guid gd = Guid.NewGuid ();
      piParent.AddMethod(new PouInfo(gd, stMethod, stInterface, stBody, piParent));

      // The in-memory tree and the entries description are updated together; if this call throws,
      // the method stays in the tree without a matching entry.
      _entries.VisuFbDescription.AddMethod ( stMethod, gd );

      SetDirty();
    }


    /// <summary>
    /// Adds the method with the empty method.
    /// </summary>
    /// <param name="stPou"></param>
    /// <param name="stMethod"></param>
    /// <param name="stInterface"></param>
    public void AddEmptyMethod ( string stPou, string stMethod, string stInterface )
    {
      // A lone semicolon is used as the body so the method carries a non-empty, empty statement.
      AddMethod ( stPou, stMethod, stInterface, ";" );
    }


    /// <summary>
    /// Adds the specified pou.
    /// </summary>
    /// <param name="stPou"></param>
    /// <param name="stInterface"></param>
    /// <param name="stBody"></param>
    public void AddPou(string stPou, string stInterface, string stBody)
    {
      CheckPreparation();

      throw new InvalidOperationException("AddPou is not yet supported in the ConversionUtility.");
    }
    /// <summary>
    /// Removes the specified method.
    /// </summary>
    /// <param name="stPou">The name of an existing pou.  Must never be <see langword="null"/>.</param>
    /// <param name="stMethod">The name of an existing method. Must never be <see langword="null"/>.</param>
    public void RemoveMethod ( string stPou, string stMethod )
    {
      CheckPreparation();

      if ( !HasPou ( stPou ) )
      {
        throw new ArgumentOutOfRangeException ( string.Format ( "Pou {0} not found", stPou ) );
      }

      PouInfo piParent = (PouInfo)_htNamePouInfoCache[stPou];
      Debug.Assert(piParent != null);
      if (stPou != VisuFb)
      {
        throw new InvalidOperationException("Only methods on visualizations are supported in the ConversionUtility at the moment.");
      }

      // Removing an unknown method name is silently ignored by the hashtable, but the entries
      // description is still asked to remove it.
      piParent.RemoveMethod(stMethod);

      _entries.VisuFbDescription.RemoveMethod(stMethod);

      SetDirty();
    }

    /// <summary>
    /// Removes the specified pou.
    /// </summary>
    /// <param name="stName">The name of an existing pou.</param>
    public void RemovePou(string stName)
    {
      CheckPreparation();

      throw new InvalidOperationException("RemovePou is not yet supported in the ConversionUtility.");
    }

    /// <summary>
    /// Gets the identifier of the visu fb.
    /// </summary>
    public string VisuFb
    {
      get
      {    
        // Reading this before Prepare throws because entries are still null.
        return _entries.VisuFbDescription.FbName;
      }
    }

    /// <summary>
    /// Gets the generated entries data collection.
    /// </summary>
    public GeneratedLanguageModelEntriesData LanguageModelEntries
    {
      get
      {
        return _entries;
      }
    }

    /// <summary>
    /// Adds the specified pou.
    /// </summary>
    /// <param name="stPou">The name of the new pou. Must never be <see langword="null"/>.</param>
    /// <param name="stInterface">The interface for the new pou. Must never be <see langword="null"/>.</param>
    public void AddEmptyPou(string stPou, string stInterface)
    {
      CheckPreparation();

      // AddPou always throws, so this method always fails after the preparation check.
      AddPou(stPou, stInterface, ";");
    }

    /// <summary>
    /// Writes this instance to the specified xml document.
    /// </summary>
    /// <param name="iMaxLmVersion">Maximum language model version supported by the runtime engine.</param>
    /// <returns>A list of xml nodes to be used as the language model (equivalent to a child nodelist of ATTR_LANGUAGE_MODEL in GEN_LANGUAGE_MODEL_RUNTIME.StBlockPutListForWoft)</returns>
    /// <exception cref="InvalidOperationException">If the ConversionUtility instance is not prepared for usage.</exception>
    public XmlNodeList WriteXml(int iMaxLmVersion)
    {
      CheckPreparation();

      // The version comment and the language-model element become two top-level siblings, so the
      // returned list holds the comment first and the element second.
      XmlDocument doc = new XmlDocument();

      // create version comment node
      doc.AppendChild ( doc.CreateComment(LanguageModelVersionHelper.GetVersionString(iMaxLmVersion)) );

      // create the language model xml hierarchy
      XmlNode nodeParent = doc.CreateElement("language-model");

      // append old unknown things
      foreach (XmlAttribute attr in _savedUnknownAttributes)
      {
        // Unknown top-level parts are written before the pous, so their order relative to pous is
        // not kept from the input.
        XmlUtils.AddExternalAttribute(nodeParent, doc, attr);
      }
      foreach (XmlNode node in _savedUnknownNodes)
      {
        XmlUtils.AddExternalNode(nodeParent, doc, node);
      }

      // insert our pous into the xml tree
      foreach (PouInfo piPou in _htNamePouInfoCache.Values)
      {
        // Pous come out in hashtable order, which is not the order they had in the input.
        piPou.WriteToXmlDoc(nodeParent, doc);
      }

      // append the frame (no HTML changes into the LM need to be made)
      doc.AppendChild(nodeParent);

      // The returned list is live and belongs to this new document; callers get an exactly
      // two-entry list.
      return doc.ChildNodes;
    }

    /// <summary>
    /// Gets whether this ConversionUtilty did change anything.
    /// </summary>
    public bool ConversionDone
    {
      get
      {
        return _bConversionDone;
      }
    }

    /// <summary>
    /// Sets the dirty flag.
    /// </summary>
    private void SetDirty()
    {
      // Once set, the flag is never cleared, so removing a method that was just added still counts
      // as a change.
      _bConversionDone = true;
    }


    /// <summary>
    /// Initializes the pou cache.
    /// </summary>
    /// <param name="stLm">The language model, as a string</param>
    private void FillCache(string stLm)
    {
      try
      {
        // build root
        XmlDocument doc = new XmlDocument();
        // The model is a fragment with several top-level nodes and a leading comment, so it is
        // wrapped in a dummy root to make it loadable as one document.
        StringBuilder sb = new StringBuilder();
        sb.Append("<a>");
        sb.Append(stLm);
        sb.Append("</a>");
        doc.LoadXml(sb.ToString());
        
        // parse the xml data and fill the cache
        XmlNode nodeRoot = doc["a"];
        ParseChildren(nodeRoot.ChildNodes);
      }
      catch(Exception ex)
      {
        // Any parse failure, including a bad guid or a method without a parent, surfaces as this
        // exception with the original as inner exception.
        throw new InvalidLanguageModelException(ex);
      }
    }

    /// <summary>
    /// Retrieves pou names.
    /// </summary>
    /// <param name="nodeRoot">The xml root node with a language model subtree</param>
    private void ParseAttributes(XmlNode nodeRoot)
    {  
      // clear name collection
      ArrayList alSavedAttributes = new ArrayList(); // list of xml nodes

      // run through nodes, save all unknown nodes
      foreach (XmlAttribute attr in nodeRoot.Attributes)
      {
        // because of lambda style language model - there are no pous: why bother?
        alSavedAttributes.Add(attr);
      }

      // keep unknown nodes to re-add them later
      _savedUnknownAttributes = new XmlAttribute[alSavedAttributes.Count];
      // This method is never called from the shown code, so _savedUnknownAttributes stays empty
      // and WriteXml writes no root attributes.
      alSavedAttributes.CopyTo(_savedUnknownAttributes);
    }

    /// <summary>
    /// Retrieves pou names.
    /// </summary>
    /// <param name="nodesChildren">A child xml node list of the route element</param>
    private void ParseChildren(XmlNodeList nodesChildren)
    {
      // clear name collection
      ArrayList alSavedNodes = new ArrayList(); // list of xml nodes
      // Pous are keyed by guid first because methods refer to their parent by guid, not by name.
      Hashtable htGuidPou = new Hashtable (); // temporal guid to pou map mapping
      ArrayList alMethods = new ArrayList();

      // run through nodes, collect pou objects
      foreach (XmlNode node in nodesChildren)
      {      
        switch (node.Name)
        {
          case "pou":
            PouInfo piPou = new PouInfo(node);
            // A later pou with the same guid replaces an earlier one.
            htGuidPou[piPou.Guid] = piPou; // I want to be able to overwrite
            break;
          case "method":
            PouInfo piMethod = new PouInfo(node);
            alMethods.Add ( piMethod );
            break;
          default:
            // keep unknown nodes to re-add them later
            alSavedNodes.Add(node);
            break;
        }
      }

      // now order methods below pous
      foreach ( PouInfo piMethod in alMethods )
      {
        // A method whose parent guid matches no pou is dropped and will be missing from the
        // written model.
        PouInfo piPou = (PouInfo) htGuidPou[piMethod.ParentGuid];
        if (piPou != null)
        {
          piPou.AddMethod ( piMethod );
        }
      }

      // Add map to cache (thats why I saved it, I need it to keep the order and add methodes withing a pou node )
      foreach (PouInfo piPou in htGuidPou.Values)
      {
        // Two pous whose names differ only in case collapse into one entry, the later one winning.
        _htNamePouInfoCache[piPou.Name] = piPou;
      }

      // keep unknown nodes to re-add them later
      _savedUnknownNodes = new XmlNode[alSavedNodes.Count];
      alSavedNodes.CopyTo(_savedUnknownNodes);
    }

    /// <summary>
    /// Gets the language model version.
    /// </summary>
    private void ParseForLanguageModelVersion()
    {
      try
      {
        // rebuild the xml tree
        StringReader sr = new StringReader(_stLm);
        XmlTextReader tr = new XmlTextReader(sr);
        // External entity and DTD resolution are turned off while scanning for the version
        // comment.
        tr.XmlResolver = null;

        // get the comment statement
        do
        {
          // Scanning stops at the first comment or the first element; if the element comes first,
          // the version stays zero. An empty string makes Read return false with NodeType None,
          // and the loop would not end on its own.
          tr.Read();
          if (tr.NodeType == XmlNodeType.Comment)
          {
            // Only the first comment before any element is taken as the version.
            _iLmVersion = LanguageModelVersionHelper.GetVersionNumber(tr.Value);
            break;
          }
        } while (tr.NodeType != XmlNodeType.Element);

        // cleanup
        tr.Close();
        sr.Close();
      }
      catch
      {
        Debug.Assert (false, "ParseForLanguageModelVersion called with invalid languagemodel!");
        // The original exception is rethrown unchanged, so the constructor fails with the reader's
        // error, not InvalidLanguageModelException.
        throw;
      }
    }

    /// <summary>
    /// Checks weather prepared or not.
    /// </summary>
    private void CheckPreparation()
    {
      if (!ReadyForConversion)
      {
        throw new InvalidOperationException("ConversionUtilitiy not ready!");
      }
    }
    
    /// <summary>
    /// POU tree helper for method storage.
    /// </summary>
    private class PouInfo
    {
      /// <summary>
      /// Constructs xml hierarchy for one POU from an xml node.
      /// </summary>
      /// <param name="node">The pou child xml node</param>
      public PouInfo(XmlNode node)
      {
        ParsePouInfo(node);
      }

      /// <summary>
      /// Initializes the PouInfo.
      /// </summary>
      /// <param name="gd"></param>
      /// <param name="stName"></param>
      /// <param name="stInterface"></param>
      /// <param name="stBody"></param>
      public PouInfo(Guid gd, string stName, string stInterface, string stBody)
        : this(gd, stName, stInterface, stBody, null)
      {
      }

      /// <summary>
      /// Initializes the PouInfo.
      /// </summary>
      /// <param name="gd"></param>
      /// <param name="stName"></param>
      /// <param name="stInterface"></param>
      /// <param name="stBody"></param>
      /// <param name="piParent"></param>
      public PouInfo(Guid gd, string stName, string stInterface, string stBody, PouInfo piParent)
      {
        _gd = gd;
        _stName = stName;
        _stInterface = stInterface;
        _stBody = stBody;
        if (piParent !=null)
        {
          // A parent-less node keeps Guid.Empty, which WriteToXmlDoc uses to write it as a pou
          // rather than a method.
          _gdParent = piParent.Guid;
        }
      }

      /// <summary>
      /// Gets/sets the name.
      /// </summary>
      public string Name
      {
        get
        {
          return _stName;
        }
        set
        {
          _stName = value;
        }
      }

      /// <summary>
      /// Gets/sets the interface (PU prototype).
      /// </summary>
      public string Interface
      {
        get
        {
          return _stInterface;
        }
        set
        {
          _stInterface = value;
        }
      }

      /// <summary>
      /// Gets/sets the body.
      /// </summary>
      public string Body
      {
        get
        {
          return _stBody;
        }
        set
        {
          _stBody = value;
        }
      }

      /// <summary>
      /// Gets the guid.
      /// </summary>
      public Guid Guid
      {
        get
        {
          return _gd;
        }
      }

      /// <summary>
      /// Gets the guid of a parent (used for method -> POU relations)
      /// </summary>
      public Guid ParentGuid
      {
        get
        {
          return _gdParent;
        }
      }

      /// <summary>
      /// Adds a method to the parent.
      /// </summary>
      public void AddMethod(PouInfo method)
      {
        if (method == null)
        {
          throw new ArgumentNullException("method");
        }
        // Methods are keyed case-insensitively by name; adding one with an existing name replaces
        // it silently.
        _htMethodNamePouInfo[method.Name] = method;
      }

      /// <summary>
      /// Removes a method from the parent.
      /// </summary>
      public void RemoveMethod(string stName)
      {
        _htMethodNamePouInfo.Remove(stName);
      }

      /// <summary>
      /// Gets the named method.
      /// </summary>
      /// <param name="stName"></param>
      /// <returns></returns>
      public PouInfo GetMethod(string stName)
      {
        return (PouInfo)_htMethodNamePouInfo[stName];
      }

      /// <summary>
      /// Writes the xml fragment.
      /// </summary>
      /// <param name="nodeParent">The parent xml node.</param>
      /// <param name="doc">A valid xml doc.</param>
      public void WriteToXmlDoc(XmlNode nodeParent, XmlDocument doc)
      {
        // Whether a node is written as method or pou is decided only by the parent guid, not by
        // the element name it was read from.
        bool bIsMethod = ParentGuid != Guid.Empty;

        XmlElement nodePou = doc.CreateElement(bIsMethod ? "method" : "pou");
        XmlAttribute attrPouId = doc.CreateAttribute("id");
        // XmlConvert writes the guid in the same form that the Guid string constructor reads back
        // in ParseAttributes.
        attrPouId.InnerText = XmlConvert.ToString(Guid);
        nodePou.Attributes.Append(attrPouId);
        attrPouId = doc.CreateAttribute("name");
        attrPouId.InnerText = Name;
        nodePou.Attributes.Append(attrPouId);
        if ( bIsMethod )
        {
          attrPouId = doc.CreateAttribute("pou-id");
          attrPouId.InnerText = XmlConvert.ToString ( ParentGuid );
          nodePou.Attributes.Append ( attrPouId );
        }

        // external nodes and attr first
        foreach (XmlAttribute attr in _savedAttributes)
        {
          XmlUtils.AddExternalAttribute(nodePou, doc, attr);
        }

        XmlElement nodeInterface = doc.CreateElement("interface");
        nodeInterface.InnerText = _stInterface;
        nodePou.AppendChild(nodeInterface);

        XmlElement nodeBody = doc.CreateElement("body");
        nodeBody.InnerText = _stBody;
        nodePou.AppendChild(nodeBody);

        // Unknown child elements follow interface and body, so their position relative to those
        // two is not kept.
        foreach (XmlNode node in _savedNodes)
        {
          XmlUtils.AddExternalNode(nodePou, doc, node);
        }

        // done, append
        nodeParent.AppendChild(nodePou);

        // run though existing childs, append them after this node
        foreach (PouInfo piPou in _htMethodNamePouInfo.Values)
        {
          // Methods are written as siblings after their pou, not nested inside it, matching the
          // flat layout read by ParseChildren.
          piPou.WriteToXmlDoc(nodeParent, doc);
        }
      }

      /// <summary>
      /// Parses the xml pou node.
      /// </summary>
      /// <param name="node">The xml subtree</param>
      private void ParsePouInfo(XmlNode node)
      {
        ParseAttributes(node);
        if (node.Name == "method")
        {
          // This runs after ParseAttributes so pou-id has already been read; a method without it
          // would otherwise be written back as a pou.
          if ( _gdParent == Guid.Empty )
          {
            throw new ArgumentException("Node for a method does not contain a parent guid");
          }
        }
        ParseChildren(node);  
      }

      /// <summary>
      /// Retrieves pou names.
      /// </summary>
      /// <param name="node">The pou xml element node</param>
      private void ParseAttributes(XmlNode node)
      {
        // clear name collection
        ArrayList alSavedAttributes = new ArrayList(); // List of XmlAttribute

        // run through nodes
        foreach (XmlAttribute attr in node.Attributes)
        {
          switch (attr.Name)
          {
            case "id":
              // The Guid constructor throws FormatException on a malformed id, which FillCache
              // wraps.
              _gd = new Guid(attr.InnerText);
              break;
            case "pou-id":
              _gdParent = new Guid(attr.InnerText);
              break;            
            case "name":
              _stName = attr.InnerText;
              break;
            default:
              alSavedAttributes.Add(attr);
              break;
          }
        }

        // according check has to be done in caller
        if (_gd == Guid.Empty)
        {
          throw new ArgumentException("Node does not contain a ATTR_ID", "node");
        }

        // keep unknown nodes to re-add them later
        _savedAttributes = new XmlAttribute[alSavedAttributes.Count];
        alSavedAttributes.CopyTo(_savedAttributes);
      }

      /// <summary>
      /// Retrieves pou names.
      /// </summary>
      /// <param name="node">The pou xml element node</param>
      private void ParseChildren(XmlNode node)
      {
        // clear name collection
        ArrayList alSavedNodes = new ArrayList(); // list of xml nodes

        // run through nodes
        foreach(XmlNode nodePouChild in node.ChildNodes)
        {
          switch (nodePouChild.Name)
          {
            case "interface":
              // A missing interface or body leaves the field null, and WriteToXmlDoc then writes
              // an empty element.
              _stInterface = nodePouChild.InnerText;
              break;
            case "body":
              _stBody = nodePouChild.InnerText;
              break;
            default:
              alSavedNodes.Add(nodePouChild);
              break;
          }
        }

        // keep unknown nodes to re-add them later
        _savedNodes = new XmlNode[alSavedNodes.Count];
        alSavedNodes.CopyTo(_savedNodes);
      }

      #region Members
      /// <summary>
      /// Holds the name.
      /// </summary>
      private string _stName;

      /// <summary>
      /// Holds the interface.
      /// </summary>
      private string _stInterface;

      /// <summary>
      /// Holds the body.
      /// </summary>
      private string _stBody;
      
      /// <summary>
      /// Holds the guid.
      /// </summary>
      private Guid _gd;

      /// <summary>
      /// Holds the guid of the parent object.
      /// </summary>
      private Guid _gdParent;

      /// <summary>
      /// Holds all saved, unknown, child xml nodes.
      /// </summary>
      private XmlNode[] _savedNodes = new XmlNode[0];

      /// <summary>
      /// Holds all saved, unknown, xml attributes.
      /// </summary>
      private XmlAttribute[] _savedAttributes = new XmlAttribute[0];

      /// <summary>
      /// Holds all child objects.
      /// </summary>
      private Hashtable _htMethodNamePouInfo = new CaseInsensitiveHashtable();
      #endregion Members
    }  // PouInfo

    #region Members
    
    /// <summary>
    /// Holds language model version.
    /// </summary>
    private int _iLmVersion;

    /// <summary>
    /// Holds all saved, unknown, child xml nodes.
    /// </summary>
    private XmlNode[] _savedUnknownNodes = new XmlNode[0];

    /// <summary>
    /// Holds all saved, unknown, xml attributes.
    /// </summary>
    private XmlAttribute[] _savedUnknownAttributes = new XmlAttribute[0];

    /// <summary>
    /// Holds the language model.
    /// </summary>
    private string _stLm;

    /// <summary>
    /// Holds whether a conversion on the LM has been done.
    /// </summary>
    private bool _bConversionDone;

    /// <summary>
    /// Holds a mapping with keys of pou names and values of 
    /// type PouInfo (containing another mapping with child objects by name)
    /// </summary>
    private Hashtable _htNamePouInfoCache = new CaseInsensitiveHashtable();

    /// <summary>
    /// Holds the entry information for the entire project.
    /// </summary>
    private GeneratedLanguageModelEntriesData _entries;
    #endregion Members
  } // ConversionUtility  


  /// <summary>
  /// Thrown when an invalid language model is detected.
  /// </summary>
  class InvalidLanguageModelException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidLanguageModelException"/> class.
    /// </summary>
    /// <param name="exBase">The ex base.</param>
    public InvalidLanguageModelException(Exception exBase)
      : base("", exBase)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidLanguageModelException"/> class.
    /// </summary>
    public InvalidLanguageModelException() 
    {
    }
  }

}
