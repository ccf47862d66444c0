namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;

    /// <summary>
    /// Defines a class which provides a <see cref="IPropertyModel"/> for displaying
    /// in the PropertyView.
    /// </summary>
    /// <remarks>A PropertyModelProvider has its own instance of <see cref="IPropertyModel"/>,
    /// <see cref="IPropertyComparer"/> and <see cref="IPropertyFilter"/>.</remarks>
    public interface IPropertyModelProvider
    {
        /// <summary>
        /// Gets the name of this provider.
        /// </summary>
        /// <value>The name of this provider.</value>
        string ProviderName { get; }

        /// <summary>
        /// Gets the <see cref="IPropertyModel"/> provided by this provider.
        /// </summary>
        /// <value>The <see cref="IPropertyModel"/> provided by this provider.</value>
        IPropertyModel PropertyModel { get; }

        /// <summary>
        /// Gets the root nodes of the <see cref="IPropertyModel"/> provided by this provider.
        /// </summary>
        /// <value>The root nodes of the <see cref="IPropertyModel"/> provided by this provider.</value>
        IPropertyNode[] PropertyRootNodes { get; }

        /// <summary>
        /// Gets the <see cref="IPropertyComparer"/> provided by this provider.
        /// </summary>
        /// <value>Returns <c>null</c> if sorting of <see cref="IPropertyModel"/> is not supported.</value>
        IPropertyComparer PropertyComparer { get; }

        /// <summary>
        /// Gets the <see cref="IPropertyFilter"/> provided by this provider.
        /// </summary>
        /// <value>Returns <c>null</c> if filtering of <see cref="IPropertyModel"/> is not supported.</value>
        IPropertyFilter PropertyFilter { get; }

        /// <summary>
        /// Occurs when a value of a property is changed.
        /// </summary>
        /// <remarks>This event should be raised by the <see cref="IPropertyModel"/> this provider provides.</remarks>
        event PropertyModelEventHandler ChangedProperties;
    }

    /// <summary>
    /// Extends the <see cref="IPropertyModelProvider"/> by property node expansion state persistence (s.a.).
    /// </summary>
    public interface IPropertyModelProvider2 : IPropertyModelProvider
    {
        /// <summary>
        /// Gets the the default <see cref="PropertyNodeExpansionType"/> for all property nodes of this provider.
        /// </summary>
        PropertyNodeExpansionType ExpansionType { get; }

        /// <summary>
        /// Gets the persistence key the PropertyView uses to store and load <see cref="PropertyNodeExpansionType.EXPAND_AS_BEFORE"/>.
        /// </summary>
        Guid PersistenceGuid { get; }

        /// <summary>
        /// Gets the expanded property nodes for a given <see cref="PersistenceGuid"/>.
        /// </summary>
        /// <param name="persistenceGuid"><see cref="PersistenceGuid"/>.</param>
        /// <returns>Returns <c>null</c> if given <paramref name="persistenceGuid"/> is unknown.</returns>
        string[] GetExpandedNodes(Guid persistenceGuid);

        /// <summary>
        /// Sets the expanded property nodes for a given <see cref="PersistenceGuid"/>.
        /// </summary>
        /// <param name="persistenceGuid"><see cref="PersistenceGuid"/>.</param>
        /// <param name="expandedNodes">Array of expanded nodes.</param>
        void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes);
    }

    /// <summary>
    /// Adds the category used for items with none defined, for example when grouping by category.
    /// Listing IPropertyModelProvider again adds nothing, since IPropertyModelProvider2 already
    /// derives from it.
    /// </summary>
    public interface IPropertyModelProvider3 : IPropertyModelProvider2, IPropertyModelProvider
    {
        /// <summary>
        /// Gets the default <see cref="IPropertyItem.Category"/> that is used to categorize an <see cref="IPropertyItem"/>
        /// with no category defined. E.g. for grouping by category.
        /// </summary>
        string DefaultCategory { get; }
    }

    /// <summary>
    /// Adds persistence of the topmost visible node. It is keyed by the same PersistenceGuid as the
    /// expansion state. The stored identifier is IPropertyNode6.UniqueId, so only nodes exposing it
    /// can be found again. A null result for an unknown key means there is no position to restore.
    /// The repeated base interfaces add nothing.
    /// </summary>
    public interface IPropertyModelProvider4 : IPropertyModelProvider3, IPropertyModelProvider2, IPropertyModelProvider
    {
        /// <summary>
        /// Gets the unique identifier of the property node which ist the topmost node currently visible in TreeTableView.
        /// </summary>
        /// <param name="persistenceGuid">Property node expansion state persistence key (s.a. <see cref="IPropertyModelProvider2.PersistenceGuid"/>).</param>
        /// <returns>Returns <c>null</c> if given <paramref name="persistenceGuid"/> is unknown.</returns>
        string GetTopmostNode(Guid persistenceGuid);

        /// <summary>
        /// Sets the unique identifier of the property node which ist the topmost node currently visible in TreeTableView.
        /// </summary>
        /// <param name="persistenceGuid">Property node expansion state persistence key (s.a. <see cref="IPropertyModelProvider2.PersistenceGuid"/>).</param>
        /// <param name="stUniqueIdentifier"><see cref="IPropertyNode6.UniqueId"/></param>
        void SetTopmostNode(Guid persistenceGuid, string stUniqueIdentifier);
    }
}
