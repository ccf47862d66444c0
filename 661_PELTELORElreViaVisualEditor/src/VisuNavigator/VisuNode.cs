using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using LibManObj = PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
  /// <summary>
  /// This class represents folders inside the visualization tree.
  /// </summary>
  [DebuggerDisplay("VisuNodeFolder: {Text}")]
  internal class VisuNodeFolder : VisuNodeObjectBased, IVisuNavigatorFolderNode
  {
    /// <summary>
    /// The node wraps the object stub looked up by the tree node's project handle and object guid,
    /// so it shares the stub handling of visualization nodes.
    /// </summary>
    internal VisuNodeFolder(ISVNode folderNode)
      :
      base(((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(folderNode.ProjectHandle, folderNode.ObjectGuid))
    {
      // Only folder tree nodes are expected here. The check runs in debug builds only.
      Debug.Assert(folderNode.IsFolder, "folderNode.IsFolder");
    } // VisuNodeFolder
  } // VisuNodeFolder

  
  /// <summary>
  /// This class represents a single visualization.
  /// </summary>
  [DebuggerDisplay("VisuNode: {Text}")]
  internal class VisuNode : VisuNodeObjectBased, IVisuNavigatorVisuNode
  {
    internal VisuNode(IMetaObjectStub mos)
      :
      base(mos)
    {
      // Ugly special case: There is no point in having an extra interface just for visualizations, so ImagePoolNodes inherit from VisuNode, too. Unfortunately, 
      // this leads to the problem that the mos type is not IVisualObject. As a result, we have to do this special case handling here.
      if ( this is ImagePoolNode == false )
        Debug.Assert(typeof(IVisualObject).IsAssignableFrom(mos.ObjectType), "typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)");
    } // VisuNode
  } // VisuNode
  

  /// <summary>
  /// Tree node for an image pool. It derives from VisuNode so the tree can treat it like a
  /// visualization, even though its object type is not a visual object.
  /// </summary>
  [DebuggerDisplay("ImagePoolNode: {Text}")]
  internal class ImagePoolNode : VisuNode, IVisuNavigatorVisuNode
  {
    internal ImagePoolNode(IMetaObjectStub mos)
      :
      base(mos)
    {
      Debug.Assert(typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType), "typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType)");
    } // ImagePoolNode
  } // ImagePoolNode
  


  /// <summary>
  /// This class represents a single namespace. It can be used for representing the namespace of a single visualization, but also as local 
  /// namespaces with further namespaces within.
  /// Note: All elements may only have a single namespace. The namespace of a namespace can be empty (in this case it is the invisible "root" 
  /// namespace).
  /// </summary>
  [DebuggerDisplay("VisuNodeNamespace: {Text}")]
  internal class VisuNodeNamespace : VisuNodeBase, IVisuNavigatorNamespaceNode
  {
    /// <summary>
    /// projectHandle is not used; the node keeps only the namespace text.
    /// </summary>
    internal VisuNodeNamespace(string localNamespace, int projectHandle)
    {
      Debug.Assert(localNamespace != null, "localNamespace != null");
      _namespace = localNamespace;
    } // VisuNodeNamespace


    /// <summary>
    /// Gets the local namespace presented by this node.
    /// </summary>
    internal override string Text
    {
      get { return _namespace; }
    } // Text


    protected override System.Drawing.Image Icon
    {
      get { return s_namespaceIcon; }
    } // Icon;


    /// <summary>
    /// Gets a string with the full namespace this node represents.
    /// </summary>
    public string Namespace
    {
      // This returns the same string as Text.
      get { return _namespace; }
    } // Namespace


    #region Fields
    // The namespace this node represents
    private readonly string _namespace;

    /// <summary>
    /// Image used for namespace nodes.
    /// </summary>
    private static readonly Image s_namespaceIcon = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
      typeof(VisuNodeNamespace), "PELTELOR.ElreVia.VisualEditor.Resources.NamespaceSmall.ico").Handle);
    #endregion
  } // VisuNodeNamespace



  /// <summary>
  /// This class represents a project. It is internal.
  /// </summary>
  [DebuggerDisplay("VisuNodeProject: {Text}")]
  internal class VisuNodeProject : VisuNodeBase
  {
    internal VisuNodeProject(int projectHandle)
    {
      IProject pro = ((IEngine)APEnvironment.Engine).Projects.GetProjectByHandle(projectHandle);
      Debug.Assert(pro != null, "pro != null");
      // The node text is the project file name without directory and extension. For example, a
      // project stored as Line1.project shows as Line1.
      _name = System.IO.Path.GetFileNameWithoutExtension(pro.Path);
    } // VisuNodeProject


    /// <summary>
    /// Gets the text of this node containing the project name.
    /// </summary>
    internal override string Text
    {
      get { return _name; }
    } // Text


    protected override System.Drawing.Image Icon
    {
      get { return s_projectIcon; }
    } // Icon;



    #region Fields
    // Name of the project this node presents
    private readonly string _name;

    /// <summary>
    /// Image used for the project node.
    /// </summary>
    private static readonly Image s_projectIcon = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
      typeof(VisuNodeNamespace), "PELTELOR.ElreVia.VisualEditor.Resources.TopLevelSmall.ico").Handle);
    #endregion
  } // VisuNodeProject
} // namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
