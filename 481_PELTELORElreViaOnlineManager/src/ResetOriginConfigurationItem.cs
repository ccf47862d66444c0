namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Default implementation of the <see cref="Core.Online.IResetOriginConfigurationItem"/> interface
	/// </summary>
	public class ResetOriginConfigurationItem : Core.Online.IResetOriginConfigurationItem
	{
		/// <summary>
		/// Gets or sets a value indicating whether the configuration item is active (i.e. checked) by default
		/// </summary>
		/// <value>
		///   <c>true</c> if the configuration itme is active by default;
		/// otherwise, <c>false</c>.
		/// </value>
		public bool Active { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the respective objects will be deleted
		/// </summary>
		/// <value>
		///   <c>true</c> if the objects will be deleted during reset origin; otherwise, <c>false</c>.
		/// </value>
		public bool Delete { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this item can be deleted at all or if only the activated state
		/// can be changed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can be deleted; otherwise, <c>false</c>.
		/// </value>
		public bool CanDelete { get; set; }

		/// <summary>
		/// Gets or sets the description of the configuration item
		/// </summary>
		/// <value>
		/// The description of the item.
		/// </value>
		public string Description { get; set; }
	}
}
