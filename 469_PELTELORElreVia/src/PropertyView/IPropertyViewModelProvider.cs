using System;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Signature of the ChangedProperties and ChangedViewProperties events.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate()]
	public delegate void PropertyViewModelEventHandler(object sender, PropertyViewModelEventArgs e);

	/// <summary>
	/// Source of the root nodes, sorting and filtering for a property view.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewModelProvider
	{
		string ProviderName{get;}
		IPropertyViewNode[] PropertyRootNodes{get;}
		IPropertyViewComparer PropertyComparer {get;}
		IPropertyViewFilter PropertyFilter{get;}

		/// <summary>
		/// Raised with PropertyViewModelEventArgs naming the changed nodes, so the view can refresh
		/// them.
		/// </summary>
		event PropertyViewModelEventHandler ChangedProperties;
	}

	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewModelProvider2 : IPropertyViewModelProvider
	{
		/// <summary>
		/// Tells the view whether to show expert entries.
		/// </summary>
		bool ShowExpert {get;}
		/// <summary>
		/// Settable, so the view can switch the shown category at run time.
		/// </summary>
		string CategoryFilter {get;set;}
		string DefaultCategory {get;}
	}

    /// <summary>
    /// Adds the state needed to restore which nodes were expanded between sessions.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewModelProvider3 : IPropertyViewModelProvider2
    {
        /// <summary>
        /// Persistence GUID of the model provider which is persisted (the objectId member of the provider). See <see cref="IPersistable"/>
        /// </summary>
        Guid PersistenceGuid { get; }

        /// <summary>
        /// Type of node expansion.
        /// </summary>
        PropertyViewNodeExpansionType ExpansionType { get; }

        /// <summary>
        /// Get all expanded node IDs from property view.
        /// </summary>
        /// <param name="persistenceGuid">ID of property view that persists all node IDs.</param>
        /// <returns>Array of node IDs.</returns>
        string[] GetExpandedNodes(Guid persistenceGuid);

        /// <summary>
        /// Preserve all expanded node IDs and store them in .project file.
        /// </summary>
        /// <param name="persistenceGuid">ID of property view that preserve all node IDs.</param>
        /// <param name="expandedNodes">Array of nodes to persist</param>
        void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes);
    }

    /// <summary>
    /// Lets a provider state that its own help data overrides the help data of the selected node.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewModelProvider4 : IPropertyViewModelProvider3
    {
        /// <summary>
        /// Query whether to use the help URL and help keyword provided by the model provider (true) or that from the currently
        /// selected PV node (false). Clients should always use the help URL and keyword from the model provider in such a case,
        /// if true is returned.
        /// Although all model providers implementing this interface should return true, plug-in clients may use this information if different
        /// model providers are available contributing both help information on root and node level.
        /// </summary>
        bool UseProviderOnlineHelp { get; }
    }

    /// <summary>
    /// ThreadQuery interface for IPropertyViewModelProvider.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewModelProviderSaveWhenFocusedConditionally
    {
        /// <summary>
        /// Client query if his provider shall be called to save the current value, when the property view focus is changedL
        /// </summary>
        /// <param name="propertyView">Calling property view.</param>
        bool SaveEditor(IPropertyView propertyView);
    }
}
