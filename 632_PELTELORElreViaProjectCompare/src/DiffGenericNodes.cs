using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using  PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
  /// <summary>
  /// Simplified base class for generic tree nodes
  /// </summary>
  abstract class DiffGenericNodeBase : IDiffGenericNode
  {
    /// <summary>
    /// Compares only this node's own data; the viewer matches children separately, so subclasses
    /// must not include descendants.
    /// </summary>
    public abstract bool EqualsFlat(IDiffGenericNode other);

    public abstract string GetString();

    /// <summary>
    /// The implementation of this method always returns false, implement by overriding if you want to treat your children
    /// as lists which should be compared without taking ordering into account.
    /// </summary>
    public virtual bool CompareChildrenAsLists
    {
      get { return false; }
    }

    /// <summary>
    /// The default implementation returns <c>null</c>, subclasses should implement this property if they
    /// want to display an icon next to the tree item.
    /// </summary>
    public virtual Icon Icon
    {
      get { return null; }
    }

    /// <summary>
    /// The default implementation returns the contents of the protected field _children; subclasses
    /// may add children and implement further methods to populate a child list.
    /// </summary>
    public IList<IDiffGenericNode> ChildNodes
    {
      get { return _children; }
    }

    /// <summary>
    /// The list is exposed directly through ChildNodes, so callers holding the IList can change the
    /// tree without going through AddChild.
    /// </summary>
    protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
  }

  /// <summary>
  /// Node type which is not supposed to be displayed, but which holds other <see cref="IDiffGenericNode"/>
  /// instances
  /// </summary>
  sealed class SentinelGenericNode : DiffGenericNodeBase
  {
    /// <summary>
    /// Adds a child to this instance; the child becomes owned by this node
    /// </summary>
    /// <param name="node">Child to add</param>
    internal void AddChild(IDiffGenericNode node)
    {
      // No null check here, unlike the XML base; callers filter null subtrees before adding.
      _children.Add(node);
    }

    /// <summary>
    /// Always returns false
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other)
    {
      // A sentinel never matches anything, including another sentinel, so roots are never paired
      // as equal.
      return false;
    }

    /// <summary>
    /// Always throws because this class is intended not to be displayed
    /// </summary>
    public override string GetString()
    {
      // Tree roots are sentinels; the viewer must only call GetString on their descendants.
      throw new InvalidOperationException("SentinelGenericNode is not expected to be displayed");
    }
  }

  /// <summary>
  /// Base class for all nodes which wrap around XmlNodes
  /// </summary>
  abstract class XmlDiffGenericNodeBase : DiffGenericNodeBase
  {
    /// <summary>
    /// Adds a child node to this instance. Ownership of the child node is transfered to this instance.
    /// </summary>
    /// <param name="node">Child to add</param>
    internal void AddChild(XmlDiffGenericNodeBase node)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      _children.Add(node);
    }
  }

  /// <summary>
  /// Diffable node wrapping an <see cref="XmlElement"/> instance
  /// </summary>
  class XmlElementDiffGenericNode : XmlDiffGenericNodeBase
  {
    private readonly XmlElement _xmlElement;

    /// <summary>
    /// Constructor retaining the element
    /// </summary>
    /// <param name="xmlElement">Xml element to retain</param>
    internal XmlElementDiffGenericNode(XmlElement xmlElement)
    {
      if (xmlElement == null)
        throw new ArgumentNullException("xmlElement");
      _xmlElement = xmlElement;
    }

    /// <summary>
    /// Compares against the other node instance of type <see cref="XmlElementDiffGenericNode"/> by comparing
    /// only its name and its attributes but not its child nodes.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other)
    {
      XmlElementDiffGenericNode otherXmlElem = other as XmlElementDiffGenericNode;
      if (otherXmlElem == null)
        return false;
      if (_xmlElement.Name != otherXmlElem._xmlElement.Name)
        return false;
      // Equal counts plus the lookup below make attribute order irrelevant: 'a=1 b=2' equals 'b=2
      // a=1'.
      if (_xmlElement.Attributes.Count != otherXmlElem._xmlElement.Attributes.Count)
        return false;

      foreach (XmlAttribute attrib in _xmlElement.Attributes)
      {
        XmlAttribute attribOtherElem = otherXmlElem._xmlElement.GetAttributeNode(attrib.Name);
        if (attribOtherElem == null || attrib.Value != attribOtherElem.Value)
          return false;
      }
      // With equal counts the first loop already covers every attribute, so this second pass only
      // repeats the check in the other direction.
      foreach (XmlAttribute attrib in otherXmlElem._xmlElement.Attributes)
      {
        XmlAttribute attribThisElem = _xmlElement.GetAttributeNode(attrib.Name);
        if (attribThisElem == null || attribThisElem.Value != attrib.Value)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Returns a string which represents this node without its child nodes.
    /// </summary>
    public override string GetString()
    {
      LStringBuilder sb = new LStringBuilder();
      sb.Append("<");
      sb.Append(_xmlElement.Name);

      foreach (XmlAttribute attrib in _xmlElement.Attributes)
      {
        sb.Append(" ");
        sb.Append(attrib.Name);
        sb.Append("='");
        sb.Append(attrib.Value);
        sb.Append("'");
      }

      // Elements whose only content was filtered out (comments, CDATA) still print as
      // self-closing.
      sb.Append(_children.Count > 0 ? ">" : "/>");

      return sb.ToString();
    }
  }

  /// <summary>
  /// Diffable node wrapping an <see cref="XmlText"/> instance
  /// </summary>
  class XmlTextDiffGenericNode : XmlDiffGenericNodeBase
  {
    private readonly XmlText _xmlText;

    /// <summary>
    /// Constructor retaining the Xml text node
    /// </summary>
    /// <param name="xmlText">Xml text node to retain</param>
    internal XmlTextDiffGenericNode(XmlText xmlText)
    {
      if (xmlText == null)
        throw new ArgumentNullException("xmlText");
      _xmlText = xmlText;
    }

    /// <summary>
    /// Compares the contents of the retained Xml node with the Xml node of the other node.
    /// Because this instance must be of type <see cref="XmlTextDiffGenericNode"/> the other
    /// instance is cast to this type.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other)
    {
      XmlTextDiffGenericNode otherXmlText = other as XmlTextDiffGenericNode;
      if (otherXmlText == null)
        return false;
      return (_xmlText.Value == otherXmlText._xmlText.Value);
    }

    /// <summary>
    /// Returns the contents of the retained Xml node, truncating the string (and appending "...") if
    /// too long.
    /// </summary>
    public override string GetString()
    {
      // Only display text is shortened; EqualsFlat still compares the full value, so two texts
      // differing after 1024 characters show identical strings but stay unequal.
      if (_xmlText.Value.Length <= 1024)
        return _xmlText.Value;
      else
        return _xmlText.Value.Substring(0, 1024) + "...";
    }
  }
}
