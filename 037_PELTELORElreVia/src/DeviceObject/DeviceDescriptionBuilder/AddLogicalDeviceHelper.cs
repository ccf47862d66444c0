namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add logical devices in a XML Device Description.
	/// </summary>
	internal class AddLogicalDeviceHelper : HelperBase, IBuilderAddLogicalDevice
	{
		/// <summary>
		/// Creates an object of LogicalDevice.
		/// </summary>
		/// <param name="builder">Instance of a device Builder.</param>
		public AddLogicalDeviceHelper(BuilderBase builder)
			: base(builder)
		{
		}


		#region IBuilderAddLogicalDevice Members

		/// <summary>
		/// Adds a logical device to the device description.
		/// </summary>
		/// <returns>Object of interface IBuilderLogicalDevice.</returns>
		public IBuilderLogicalDevice AddLogicalDevice()
		{
			// The logical device is built with the shared context, and its node is placed in the
			// owning builder through InsertChild.
			LogicalDeviceBuilder logicalDeviceBuilder = new LogicalDeviceBuilder(_context);
			NodeBuilder customNode = logicalDeviceBuilder.Value;
			_builder.InsertChild(customNode);

			// The builder is returned so the caller can keep filling the node that is already
			// attached.
			return logicalDeviceBuilder;
		}

		#endregion
	}
}
