using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add SlotAdapter in a XML Device Description.
	/// </summary>
	internal class SlotAdapterBuilder : AdapterBuilder, IBuilderSlotAdapter3
	{
		/// <summary>
		/// Holds the module list taken over in SetModuleList; it stays null until then, and a
		/// second call is rejected while it is non-null.
		/// </summary>
		private NodeBuilder _xmlModuleList;

		/// <summary>
		/// Creates an object of SlotAdapter.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="nCount">Number of slots.</param>
		/// <param name="bAllowEmpty">Empty slots are allowed; <b>true</b> or <b>false</b>.</param>
		/// <param name="stStartSlotNumber">Identification of the first slot.</param>
		public SlotAdapterBuilder(BuilderContext context, int nCount, bool bAllowEmpty, string stStartSlotNumber)
			: base(context, "Slot")
		{
			// The count is written as a plain decimal string, so 8 becomes count="8".
			_xmlElement.AddStringAttribute("count", nCount.ToString());
			_xmlElement.AddBoolAttribute("allowEmpty", bAllowEmpty);

			// The startSlotNumber attribute is left out for null or empty input, so no empty
			// attribute is written.
			if (!String.IsNullOrEmpty(stStartSlotNumber))
			{
				_xmlElement.AddStringAttribute("startSlotNumber", stStartSlotNumber);
			}
		}

		/// <summary>
		/// Inserts the transferred module list in a SlotAdapter.
		/// </summary>
		/// <param name="moduleList">List of modules.</param>
		public void SetModuleList(IBuilderModuleList moduleList)
		{
			if (moduleList == null)
			{
				throw new ArgumentNullException("moduleList");
			}
			// _bLock is handled by the base class; once it is set, the module list of this adapter
			// can no longer be replaced.
			if (_bLock)
			{
				throw new ArgumentException("This SlotAdapter is not allowed to change");
			}
			if (_xmlModuleList == null)
			{
				// The cast requires the concrete ModuleListBuilder; any other IBuilderModuleList
				// implementation throws InvalidCastException.
				ModuleListBuilder builder = (ModuleListBuilder)moduleList;
				_xmlModuleList = builder.Value;
				// The list is locked because its node tree is now shared with this adapter, so
				// later AddModule calls on it throw.
				builder.SetLock();

				//DefaultModule Einträge nach modullist kopieren
				foreach (NodeBuilder xmlModuleNode in _xmlModuleList)
				{
					// Each module is copied under the name DefaultModule, so every permitted
					// module also appears as a default entry of the slot element. The copies are
					// independent, so later changes to the list do not reach them.
					NodeBuilder xmlDefaultModuleNode = xmlModuleNode.CloneNode("DefaultModule");
					_xmlElement.AppendChild(xmlDefaultModuleNode);
				}
			}
			else
			{
				throw new ArgumentException("moduleList is already set");
			}
		}

		/// <summary>
		/// Adds an insertable product, group, or layer of the defined SlotAdapter to the list of permitted modules.
		/// </summary>
		/// <param name="stSlotName">Slot information.</param>
		public void AddSlotName(string stSlotName)
		{
			_xmlElement.AppendChild("SlotName", stSlotName);
		}

		/// <summary>
		/// Sets the default settings for displaying the SlotAdapter in the device tree. You can specify whether the slots are displayed or hidden.
		/// </summary>
		/// <param name="bIsHidden">
		/// Whether the slots are displayed <b>true</b> or hidden <b>false</b>.
		/// </param>
		public void SetHidden(bool bIsHidden)
		{
			// The hiddenSlot attribute may be set only once; a second call throws instead of
			// overwriting the first value.
			if (_xmlElement.GetAttribute("hiddenSlot") == null)
			{
				_xmlElement.AddBoolAttribute("hiddenSlot", bIsHidden);
			}
			else
			{
				throw new System.ArgumentException("Only one hiddenSlot Attribute per slot is allowed");
			}
		}
	}
}
