using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a policy device or library manager in the Input Assistant.
	/// </summary>
	internal class DeviceInputAssistantItem : InputAssistantItemBase
	{
		/// <summary>
		/// Creates a new device item.
		/// </summary>
		/// <param name="stName">Type name.</param>
		/// <param name="stQualifiedName">Fully qualified type name.</param>
		public DeviceInputAssistantItem(string stName, string stQualifiedName) : base(null, stName, stQualifiedName, false) 
		{
		}

		/// <summary>
		/// Returns the comment for this item.
		/// </summary>
		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Return the HTML representation of the documentation for this item.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// All device items share one icon that is loaded once when the type initialises.
		/// </summary>
		static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico");
		/// <summary>
		/// Return the representation icon for this item.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		/// <summary>
		/// Returns if the item is selectable.
		/// </summary>
		[SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "We do not know the usage")]
		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Type of type.
		/// </summary>
		public override string Type
		{
			get 
			{ 
				// A null type means no type text is shown for devices.
				return null; 
			}
		}

		/// <summary>
		/// Find the items which match with the given access path and call its AddIntelliSenseItems() method again.
		/// If the access path is empty and the item name match with the search string add it.
		/// Every item calls its child's AddIntelliSenseItems() method again.
		/// </summary>
		/// <param name="stAccessPath">The tail of the search string.</param>
		/// <param name="items">Collection of items.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null) 
				return;

			// The device adds nothing itself and consumes no path token, so its children are
			// matched as if they were at the parent level.
			foreach (IInputAssistantItem2 device in GetItems())
			{
                if (device != null)
    				device.AddIntelliSenseItems(stAccessPath, items);
			}
		}

		/// <summary>
		/// Fill all children of type.
		/// </summary>
		public override void FillChildren()
		{
		}

		/// <summary>
		/// Access the item's specified flags values.
		/// </summary>
		/// <param name="itemFlag">Specify which flags value to access.</param>
		/// <returns></returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			// No flags are ever set, so device items never need qualification.
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}
	}
}
