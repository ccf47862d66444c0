using System;
using System.Diagnostics;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
  /// <summary>
  /// Base class for content providers which show the object data in a generic diff viewer.
  /// Subclasses must implement <see cref="GetLeftTree"/> and <see cref="GetRightTree"/> since these
  /// depend on the way how the object data is retrieved.
  /// </summary>
  /// <seealso cref="XmlDiffContentProvider"/>
  /// <seealso cref="PropertyXmlDiffContentProvider"/>
  /// <remarks>
  /// This class makes no assumptions whether data is stored flatly or whether the trees are
  /// static or not.
  /// </remarks>
  abstract class AbstractXmlDiffContentProvider
  {
    protected readonly int _nLeftProjectHandle;
    protected readonly int _nRightProjectHandle;
    protected readonly Guid _leftObjectGuid;
    protected readonly Guid _rightObjectGuid;
    private IDiffGenericViewer _parent;

    /// <summary>
    /// Base constructor for child classes
    /// </summary>
    /// <param name="nLeftProjectHandle">Handle to project in the left pane</param>
    /// <param name="leftObjectGuid">GUID of object in left pane</param>
    /// <param name="nRightProjectHandle">Handle to project in the right pane</param>
    /// <param name="rightObjectGuid">GUID of object in right pane</param>
    protected AbstractXmlDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
    {
      _nLeftProjectHandle = nLeftProjectHandle;
      _leftObjectGuid = leftObjectGuid;
      _nRightProjectHandle = nRightProjectHandle;
      _rightObjectGuid = rightObjectGuid;
    }

    /// <returns>Root of tree in the left pane</returns>
    public abstract IDiffGenericNode GetLeftTree();

    /// <returns>Root of tree in the right pane</returns>
    public abstract IDiffGenericNode GetRightTree();

    /// <summary>
    /// Gets or sets the diff viewer owning the content provider
    /// </summary>
    /// <exception cref="ArgumentNullException">When trying to set the property to <c>null</c></exception>
    public IDiffGenericViewer ParentViewer
    {
      get { return _parent; }
      set
      {
        // A null viewer is rejected here, so once set the parent is never null again; before the
        // first set the getter returns null.
        _parent = value ?? throw new ArgumentNullException("ParentViewer");
      }
    }

    /// <summary>
    /// Always returns false because modifications are not allowed
    /// </summary>
    public bool CanAcceptSingle(IDiffGenericNodePair selection)
    {
      // Both providers share this refusal; the property provider overrides nothing here, so single
      // accepts are never offered through this base.
      return false;
    }

    /// <summary>
    /// Has no effect because modifications are not allowed
    /// </summary>
    public bool AcceptSingle(IDiffGenericNodePair selection)
    {
      return false;
    }

    /// <returns><c>false</c> because modifications are not possible</returns>
    public bool IsDirty()
    {
      return false;
    }

    /// <summary>
    /// Has no effect because modifications are not possible
    /// </summary>
    public void Finish(bool commit)
    {
    }

    /// <summary>
    /// Creates an instance of an <see cref="XmlDiffGenericNodeBase"/>-derived class which represents
    /// <paramref name="node"/>.
    /// </summary>
    /// <param name="node">Xml node (either an <see cref="XmlElement"/> or an <see cref="XmlText"/></param>
    /// <returns>Tree representing <paramref name="node"/></returns>
    protected static XmlDiffGenericNodeBase GetTree(XmlNode node)
    {
      // Only elements and text nodes get a wrapper; any other node type yields null, which callers
      // must filter before adding to a parent.
      XmlText text = node as XmlText;
      XmlElement element = node as XmlElement;

      XmlDiffGenericNodeBase root = null;
      if (element != null)
      {
        root = new XmlElementDiffGenericNode(element);
      }
      else if (text != null)
      {
        root = new XmlTextDiffGenericNode(text);
      }
      // Returning null for unsupported types keeps the recursion below from building wrappers for
      // attributes, comments or CDATA.
      if (root == null)
        return null;

      // Children are already filtered to elements and texts, so the recursive call never returns
      // null here and AddChild's null check is never hit.
      foreach (XmlNode child in GetXmlElementsAndTexts(node))
      {
        root.AddChild(GetTree(child));
      }

      return root;
    }

    /// <summary>
    /// Creates a vector which contains all XmlNodes and XmlTexts of the children of <paramref name="node"/>.
    /// This also means that subnodes of type attribute, cdata,
    /// comment, processing instruction, entity, notation, document,
    /// document fragment, document type, etc. are ignored.
    /// </summary>
    /// <param name="node">Node to get the XmlElements and XmlTexts from</param>
    protected static XmlNode[] GetXmlElementsAndTexts(XmlNode node)
    {
      // A null node yields an empty array rather than throwing, so a document without a root
      // element gives an empty tree.
      LList<XmlNode> result = new LList<XmlNode>();
      if (node != null)
      {
        foreach (XmlNode nodeTemp in node.ChildNodes)
        {
          // CDATA sections are XmlCDataSection, not XmlText, so their content is dropped from the
          // comparison.
          if (nodeTemp is XmlElement || nodeTemp is XmlText)
          {
            result.Add(nodeTemp);
          }
        }
      }
      return result.ToArray();
    }
  }

  /// <summary>
  /// Diff content provider which retrieves the object data and shows
  /// an Xml diff.
  /// </summary>
  class XmlDiffContentProvider : AbstractXmlDiffContentProvider, IDiffGenericReadOnlyContentProvider
  {
    /// <summary>
    /// Prepares the instance by retaining some infos for later use in the methods
    /// to retrieve the data tree of both panes.
    /// </summary>
    /// <param name="nLeftProjectHandle">Handle to project in the left pane</param>
    /// <param name="leftObjectGuid">GUID of object in left pane</param>
    /// <param name="nRightProjectHandle">Handle to project in the right pane</param>
    /// <param name="rightObjectGuid">GUID of object in right pane</param>
    internal XmlDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
      : base (nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
    {
    }

    public override IDiffGenericNode GetLeftTree()
    {
      return GetTree(_nLeftProjectHandle, _leftObjectGuid);
    }

    public override IDiffGenericNode GetRightTree()
    {
      return GetTree(_nRightProjectHandle, _rightObjectGuid);
    }

    private static IDiffGenericNode GetTree(int nProjectHandle, Guid objectGuid)
    {
      XmlDocument xmlDoc = GetXmlDocument(nProjectHandle, objectGuid);

      // The sentinel collects the root element's children, so the document element itself never
      // appears as a node in the pane.
      var sentinel = new SentinelGenericNode();
      foreach (XmlNode node in GetXmlElementsAndTexts(xmlDoc.DocumentElement))
      {
        var nodeEncapsulating = GetTree(node);
        // Null results are skipped because the sentinel accepts any node and would otherwise store
        // a null child.
        if (nodeEncapsulating != null)
          sentinel.AddChild(nodeEncapsulating);
      }

      return sentinel;
    }

    private static XmlDocument GetXmlDocument(int nProjectHandle, Guid objectGuid)
    {
      IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
      // Only checked in debug builds; in release a missing object fails with a null reference on
      // the next dereference of mo.
      Debug.Assert(mo != null);

      ChunkedMemoryStream stream = new ChunkedMemoryStream();
      IArchiveWriter writer = new PrettyXmlArchiveWriter();
      // The stream is written as UTF-16; XmlDocument.Load detects the encoding from the byte order
      // mark written with it.
      writer.Initialize(stream, System.Text.Encoding.Unicode);
      writer.Save((IArchivable)mo.Object);

      // The writer leaves the position at the end of the data, so it must be rewound before the
      // document can be read back.
      stream.Position = 0;
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      // The document is fully parsed by Load, so closing the stream afterwards does not affect the
      // returned tree.
      stream.Close();

      return doc;
    }

  }

  /// <summary>
  /// Diff content provider which retrieves the data from an <see cref="IObjectProperty"/> instance
  /// and shows an Xml diff.
  /// </summary>
  class PropertyXmlDiffContentProvider : AbstractXmlDiffContentProvider, IDiffGenericContentProvider
  {
    private readonly IObjectProperty _propLeft;
    private readonly IObjectProperty _propRight;

    /// <summary>
    /// Retains the property instances and the corresponding meta object stubs. They are
    /// not used elsewhere but they are needed for the generic tree diff framework.
    /// </summary>
    /// <param name="propLeft">Property left (null is valid if there is no property)</param>
    /// <param name="mosLeft">Stub left (must not be null)</param>
    /// <param name="propRight">Property right (null is valid if there is no property)</param>
    /// <param name="mosRight">Stub right (must not be null)</param>
    internal PropertyXmlDiffContentProvider(IObjectProperty propLeft, IMetaObjectStub mosLeft,
      IObjectProperty propRight, IMetaObjectStub mosRight)
      : base (mosLeft.ProjectHandle, mosLeft.ObjectGuid, mosRight.ProjectHandle, mosRight.ObjectGuid)
    {
      _propLeft = propLeft;
      _propRight = propRight;
    }

    public override IDiffGenericNode GetLeftTree()
    {
      return GetTree(_propLeft);
    }

    public override IDiffGenericNode GetRightTree()
    {
      return GetTree(_propRight);
    }

    private static IDiffGenericNode GetTree(IObjectProperty property)
    {
      var sentinel = new SentinelGenericNode();
      // A null property yields an empty sentinel, so an object that lacks the property on one side
      // shows every node as inserted or deleted.
      if (property != null)
      {
        var xmlDoc = GetXmlDocument(property);
        foreach (XmlNode node in GetXmlElementsAndTexts(xmlDoc.DocumentElement))
        {
          var nodeEncapsulating = GetTree(node);
          if (nodeEncapsulating != null)
            sentinel.AddChild(nodeEncapsulating);
        }
      }

      return sentinel;
    }

    /// <summary>
    /// Serializes the passed object property into a memory stream and returns an <see cref="XmlDocument"/>
    /// read from the memory stream.
    /// </summary>
    /// <param name="property">Property to serialize</param>
    /// <returns>XML document containing the serialized content of <paramref name="property"/></returns>
    protected static XmlDocument GetXmlDocument(IObjectProperty property)
    {
      ChunkedMemoryStream stream = new ChunkedMemoryStream();
      IArchiveWriter writer = new PrettyXmlArchiveWriter();
      writer.Initialize(stream, System.Text.Encoding.Unicode);
      writer.Save((IArchivable)property);

      // Rewind after writing, as in the object variant; reading from the end would give an empty
      // document and a load error.
      stream.Position = 0;
      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      stream.Close();

      return doc;
    }
  }
}
