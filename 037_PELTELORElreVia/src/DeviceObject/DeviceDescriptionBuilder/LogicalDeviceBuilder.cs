using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add logical device in a XML Device Description.
	/// </summary>
	internal class LogicalDeviceBuilder : BuilderBase, IBuilderLogicalDevice
	{
		/// <summary>
		/// Creates an object of LogicalDevice.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		public LogicalDeviceBuilder(BuilderContext context)
			: base(context)
		{
			_xmlElement = new NodeBuilder("LogicalDevice");
		}

		#region IBuilderLogicalDevice Members

		/// <summary>
		/// Activates the auto indexing. The index is calculated by addding the value of the argument to 
		/// the last used index of a automatic inserted logical device.
		/// </summary>
		/// <param name="uiInsertAutoIndex">Index for automatically inserted logical devices.</param>
		public void SetInsertAutoIndex(uint uiInsertAutoIndex)
		{
			// The insertAutoIndex attribute may be set only once per logical device; a second call
			// throws.
			if (_xmlElement.GetAttribute("insertAutoIndex") == null)
			{
				// The value is written in decimal, so 3 becomes insertAutoIndex="3".
				_xmlElement.AddStringAttribute("insertAutoIndex", uiInsertAutoIndex.ToString());
			}
			else
			{
				throw new System.ArgumentException("Only one insertAutoIndex per logical device is allowed");
			}
		}

		/// <summary>
		/// Adds a logical device.
		/// </summary>
		/// <param name="nDeviceType">Type of the device.</param>
		/// <param name="stDeviceId">Logical device ID.</param>
		/// <param name="stVersion">Version of the device.</param>
		public void AddMatchingLogicalDevice(int nDeviceType, string stDeviceId, string stVersion)
		{
			// Each call appends another MatchingLogicalDevice node, so several matches can be
			// listed.
			NodeBuilder xmlMatchingLogicalDeviceNode = new MatchingLogicalDeviceBuilder(_context, nDeviceType, stDeviceId, stVersion).Value;
			_xmlElement.AppendChild(xmlMatchingLogicalDeviceNode);
		}

		/// <summary>
		/// Adds a reference to a local logical device on the device.
		/// </summary>
		/// <param name="stModuleId">Logical device ID.</param>
		public void AddMatchingLogicalDevice(string stModuleId)
		{
			// This variant holds a LocalModuleId in place of a device identification.
			NodeBuilder xmlMatchingLogicalDeviceNode = new MatchingLogicalDeviceBuilder(_context, stModuleId).Value;
			_xmlElement.AppendChild(xmlMatchingLogicalDeviceNode);
		}
		#endregion
	}
}
