namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// Represents a method to handle events of the PropertyView.
    /// </summary>
    public delegate void TreeTableViewEventHandler(object sender, TreeTableViewEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a treetable mouse event of the PropertyView.
    /// </summary>
    public delegate void TreeTableViewMouseEventHandler(object sender, TreeTableViewMouseEventArgs args);

    /// <summary>
    /// Represents a method to handle events of a cancel treetable event.
    /// </summary>
    public delegate void TreeTableViewCancelEventHandler(object sender, TreeTableViewCancelEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a treetable node collection event.
    /// </summary>
    public delegate void TreeTableViewNodeCollectionEventHandler(object sender, TreeTableViewNodeCollectionEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a treetable drag event.
    /// </summary>
    public delegate void TreeTableViewDragEventHandler(object sender, TreeTableViewDragEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a treetable edit event.
    /// </summary>
    public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a property model.
    /// </summary>
    public delegate void PropertyModelEventHandler(object sender, PropertyModelEventArgs e);

    /// <summary>
    /// Represents a method to handle events of a treetable mouse event of the PropertyView.
    /// </summary>
    public delegate void PropertyControlMouseEventHandler(object sender, PropertyControlMouseEventArgs e);
}
