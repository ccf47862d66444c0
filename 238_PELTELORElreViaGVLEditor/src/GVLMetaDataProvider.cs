/*
 * Gives the generic diff viewer two property trees, one for each side, built once in the
 * constructor from the GVL object read from each project. What a tree holds depends on which GVL
 * interfaces the object implements. Accepting a single difference is delegated to the left node,
 * with the right node passed as its argument.
 */
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLEditor
{
  internal class GVLMetaDataProvider : IDiffGenericContentProvider
  {
    private readonly INetVarMetaDataNode _leftNode;
    private readonly INetVarMetaDataNode _rightNode;

    public GVLMetaDataProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
    {
    _leftNode = CreateNode(nLeftProjectHandle, leftObjectGuid);
    _rightNode = CreateNode(nRightProjectHandle, rightObjectGuid);
    }
    /// <summary>
    /// Checks the richest interface first. IGVLObject4 adds the ParameterList and
    /// AddAttributeSubsequent flags plus network variable nodes; IGVLObject3 adds ParameterList
    /// plus network variable nodes; IGVLObject2 adds only network variable nodes; anything else
    /// gets an empty Properties node. Each setter delegate lets a node write an accepted value back
    /// into the object. The cast to IGVLObject throws if the object is not one.
    /// </summary>
    private static INetVarMetaDataNode CreateNode(int nProjectHandle, Guid objectGuid)
    {
      var info = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
      IGVLObject obj = (IGVLObject)info.Object;
      IGVLObject2 gvlObject = obj as IGVLObject2;
      if (gvlObject != null)
      {
        IGVLObject3 gvlObject3 = gvlObject as IGVLObject3;
        if (gvlObject3 != null)
        {
          // add any needed property of the IGVLObject4 interface
          IGVLObject4 gvlObject4 = gvlObject3 as IGVLObject4;
          if (gvlObject4 != null)
          {
            ParentGvlMetaDataNode<IGVLObject4> parentNode = new ParentGvlMetaDataNode<IGVLObject4>(Strings.Node_Properties, null);
            parentNode.Add<bool>(Strings.Node_ParameterList, gvlObject4.ParameterList, delegate(IGVLObject4 i, bool v) { i.ParameterList = v; });
            parentNode.Add<bool>(Strings.Node_Subsequent, gvlObject4.AddAttributeSubsequent, delegate(IGVLObject4 i, bool v) { i.AddAttributeSubsequent = v; });
            parentNode.AddNetVarNodes<IGVLObject2>(gvlObject, new NetVarPropertiesAccessor<IGVLObject2>(GetNetVarProperties));
            return parentNode;
          }
          // add any needed property of the IGVLObject3 interface
          ParentGvlMetaDataNode<IGVLObject3> node = new ParentGvlMetaDataNode<IGVLObject3>(Strings.Node_Properties, null);
          node.Add<bool>(Strings.Node_ParameterList, gvlObject3.ParameterList, delegate(IGVLObject3 i, bool v) { i.ParameterList = v; });
          node.AddNetVarNodes<IGVLObject2>(gvlObject, new NetVarPropertiesAccessor<IGVLObject2>(GetNetVarProperties));
          return node;
        }
        // add any needed property of the IGVLObject2 interface
        ParentGvlMetaDataNode<IGVLObject2> node2 = new ParentGvlMetaDataNode<IGVLObject2>(Strings.Node_Properties, null);
        node2.AddNetVarNodes<IGVLObject2>(gvlObject, new NetVarPropertiesAccessor<IGVLObject2>(GetNetVarProperties));
        return node2;
      }
      return new ParentGvlMetaDataNode<IGVLObject>(Strings.Node_Properties, null);
    }
    /// <summary>
    /// The cast throws InvalidCastException if NetVarProperties does not implement
    /// INetVarProperties4.
    /// </summary>
    private static INetVarProperties4 GetNetVarProperties(IGVLObject2 gvlObject)
    {
      return (INetVarProperties4)gvlObject.NetVarProperties;
    }

    #region IDiffGenericContentProvider Members

    public bool HasChanges
    {
      get;
      set;
    }

    public IDiffGenericViewer ParentViewer
    {
      get;
      set;
    }

    public void Finish(bool commit)
    {
    }

    /// <summary>
    /// Returns the same node instance on every call, the one built in the constructor.
    /// </summary>
    public IDiffGenericNode GetLeftTree()
    {
      return _leftNode;
    }

    public IDiffGenericNode GetRightTree()
    {
      return _rightNode;
    }

    /// <summary>
    /// Both sides of the selection must be property nodes; otherwise the result is false and the
    /// left node is never asked.
    /// </summary>
    public bool CanAcceptSingle(IDiffGenericNodePair selection)
    {
      INetVarMetaDataNode left = selection.Left as INetVarMetaDataNode;
      INetVarMetaDataNode right = selection.Right as INetVarMetaDataNode;
      return left != null && right != null && left.CanAcceptSingle(right);
    }

    public bool AcceptSingle(IDiffGenericNodePair selection)
    {
      INetVarMetaDataNode left = selection.Left as INetVarMetaDataNode;
      INetVarMetaDataNode right = selection.Right as INetVarMetaDataNode;
      return left != null && right != null && left.AcceptSingle(right);
    }

    #endregion

    public bool IsDirty()
    {
      return false;
    }
  }
}
