using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace _3S.ElreVia.NavigatorControl {

  #region IProjectModel
  /// <summary>
  /// Only the ReleasedInterface attribute precedes the XML doc comment. The doc comment still
  /// attaches because attributes do not break doc-comment association.
  /// </summary>
  [ReleasedInterface]
	/// <summary>
	/// Interface used by Navigator to connect extension 
	/// to Navigator data model.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Extensions may provide their own implementations of this
	/// interface by providing an implementation for
	/// IProjectModelProvider.
	/// </para>
	/// </remarks>
	public interface IProjectModel : IDisposable {
    #region Events
    /// <summary>
    /// Occurs when a node has been added to the model.
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

    /// <summary>
    /// Occurs when a node has been removed from the model.
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

    /// <summary>
    /// Occurs when a node is loaded in a background thread.
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

    /// <summary>
    /// Occurs when a node has been modified. 
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeModified;

    /// <summary>
    /// Occurs when a node has been moved to another parent node.
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeMoved;

    /// <summary>
    /// Occurs when a node has been renamed.
    /// </summary>
    event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;
    #endregion Events

    /// <summary>
    /// Returns the <see cref="IProjectModelNode"/> for the META-object with the
    /// specified Guid. This method returns null when no node has been
    /// created for the specified META-object.
    /// </summary>
    /// <param name="objectGuid">META-object guid</param>
    /// <returns>The <see cref="IProjectModelNode"/> for the 
    /// META-object with the specified guid.</returns>
    IProjectModelNode GetNode(Guid objectGuid);

    /// <summary>
    /// Gets a collection of all <see cref="IProjectModelNode"/> instances
    /// created so far.
    /// </summary>
    /// <returns><see cref="IProjectModelNode"/> enumerator.</returns>
    IEnumerable<IProjectModelNode> GetNodes();

    /// <summary>
    /// copies PROJECTNAVIGATOR data from the METAOBJECT belonging to the IProjectModelNode array to the stream
    /// </summary>
    /// <param name="nodes">array of IProjectModelNode</param>
    /// <param name="stream">stream</param>
    /// <param name="drag">if this is called at a drag (for special processing and message ressource accessing)</param>
    /// <param name="recursive">if the given nodes and all their subNodes (METALEVEL) should be added</param>
    void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive);

    /// <summary>
    /// pastes PROJECTNAVIGATOR data form the stream to a newly created METAOBJECT below the given destination node
    /// </summary>
    /// <param name="destinationNode">IProjectModelNode, where additional IProjectModelNodes will be added 
    /// (if destinationNode = null, the method returns false)</param>
    /// <param name="stream">stream</param>
    /// <param name="drop">if this is called at a drop (for special processing and message ressource accessing)</param>
    /// <param name="objectsWereSkipped">if METAOBJECTs were skipped during drop</param>
    void PasteFromStream(IProjectModelNode destinationNode, Stream stream, 
      bool drop, out bool objectsWereSkipped);

    /// <summary>
    /// removes the IProjectModelNodes and their METAOBJECTs
    /// </summary>
    /// <param name="nodes">array of IProjectModelNode</param>
    void Remove(IProjectModelNode[] nodes);
	}
  #endregion IProjectModel
}
