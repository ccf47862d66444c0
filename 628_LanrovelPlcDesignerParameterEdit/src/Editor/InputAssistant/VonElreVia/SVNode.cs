/*
 * Represents a node of the structured view in the input assistant as a name, an object GUID and a
 * parent link, set by the constructor and by SetParent. Nearly every other ISVNode member returns
 * a fixed value (null, -1, false or Guid.Empty) or does nothing. As a result, the node reports no
 * children, no project handle, no object type and no meta object.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Kapselt Attribute, die für den "Struktur Block" benötigt werden.
  /// </summary>
  public class SVNode : IComparable, ISVNode
  {
    public ISVNode[] Children => null;
    public int ChildCount => -1;
    public PELTELOR.ElreVia.Core.StructuredView.IStructuredView StructuredView => null;
    /// <summary>
    /// Fixed at -1 for every instance, so a key built from the handle plus ObjectGuid tells
    /// instances of this class apart only by their GUID.
    /// </summary>
    public int ProjectHandle => -1;
    public Guid ObjectGuid => _objectGuid;
    /// <summary>
    /// Null für Root Element.
    /// </summary>
    public ISVNode Parent => _parent;
    /// <summary>
    /// Name im Asisstenten / Intellisense 
    /// </summary>
    public string Name => _stName;
    public Type ObjectType => null;
    public bool IsFolder => false;
    public int Index => -1;
    public bool OrderedSubObjects => false;

    /// <summary>
    /// A null parent makes this node a root, and the name is kept exactly as given for both Name
    /// and GetFullName.
    /// </summary>
    public SVNode(string stName, Guid objectGuid, SVNode svNodeParent)
    {
      _stName = stName;
      _objectGuid = objectGuid;
      _parent = svNodeParent;
    }

    /// <summary>
    /// Ignores its argument, so ChildCount stays -1 and Children stays null.
    /// </summary>
    public void AddChild(SVNode svNode)
    {
    }

    public ISVNode GetChild(int nIndex)
    {
      return null;
    }

    public int CompareTo(object obj)
    {
      return 0;
    }

    public override bool Equals(object obj)
    {
      return false;
    }

    /// <summary>
    /// Hashes only the GUID, so nodes with the same GUID share a hash code even when their names or
    /// parents differ.
    /// </summary>
    public override int GetHashCode()
    {
      return _objectGuid.GetHashCode();
    }

    /// <summary>
    /// Replaces the parent after construction, which moves the node wherever a tree is built by
    /// following Parent links.
    /// </summary>
    public void SetParent(SVNode parent)
    {
      _parent = parent;
    }

    public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex)
    {
    }

    public void AddObject(Guid objectGuid
      , IObject obj
      , string stName
      , int nIndex
      , out Guid resultObjectGuid)
    {
      // Nothing is added, and the caller always receives Guid.Empty as the resulting GUID.
      resultObjectGuid = Guid.Empty;
    }

    public void ExportObject(out byte[] metaObjectData, out byte[] objectData)
    {
      metaObjectData = null;
      objectData = null;
    }

    public void Remove()
    {
    }

    public void Rename(string stNewName)
    {
    }

    public IMetaObjectStub GetMetaObjectStub()
    {
      return null;
    }

    public IMetaObject GetObjectToRead()
    {
      return null;
    }

    public IMetaObject GetObjectToModify()
    {
      return null;
    }

    public void MoveObject(ISVNode newParentNode, int nNewIndex)
    {
    }

    public void RenameObject(string stNewName)
    {
    }

    public string GetFullName()
    {
      // Only the node's own name is returned, without parent names, so a node "B" under "A" gives
      // "B".
      return _stName;
    }

    public void CopyToStream(Stream stream)
    {
    }

    public bool CanPasteFromStream(Stream stream)
    {
      return false;
    }

    public void PasteFromStream(Stream stream)
    {
    }

    /// <summary>
    /// Name, der im Assistent angezeigt wird
    /// </summary>
    private string _stName = string.Empty;
    Guid _objectGuid;
    SVNode _parent;
  }
}
