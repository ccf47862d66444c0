using System.Collections.Generic;
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a Label in the Input Assistant.
	/// </summary>
	internal class LabelInputAssistantItem : IInputAssistantItem2
	{
		/// <summary>
		/// Creates a new LabelInputAssistantItem.
		/// </summary>
		/// <param name="stLabel">Label</param>
		public LabelInputAssistantItem(string stLabel)
		{
			// A null label is rejected because Name is used as the dictionary key and a null key
			// would throw.
			if (stLabel == null)
				throw new ArgumentNullException("stSymbol");

			_stLabel = stLabel;
		}

		/// <summary>
		/// Returns if the item is selectable.
		/// </summary>
		public bool Selectable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		/// <summary>
		/// Return the HTML representation of the documentation for this item.
		/// </summary>
		public string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Return an array of children items.
		/// </summary>
		/// <returns></returns>
		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the symbol name of item.
		/// </summary>
		public string Name
		{
			get
			{
				return _stLabel;
			}
		}

		/// <summary>
		/// Returns the symbol name of item including namespace.
		/// </summary>
		public string QualifiedName
		{
			get
			{
				return _stLabel;
			}
		}

		static string s_stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Label");
		/// <summary>
		/// Returns type of item.
		/// </summary>
		public string Type
		{
			get
			{
				return s_stType;
			}
		}

		static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LabelInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.JumpSmall.ico");
		/// <summary>
		/// Return the representation icon for this item.
		/// </summary>
		public Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		/// <summary>
		/// Find the items which match with the given access path and call its AddIntelliSenseItems() method again.
		/// If the access path is empty and the item name match with the search string add it.
		/// Every item calls its child's AddIntelliSenseItems() method again.
		/// </summary>
		/// <param name="stAccessPath">The tail of the search string.</param>
		/// <param name="items">Collection of items.</param>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null) 
				return;

			// Labels cannot be dotted into, so any non-empty path other than "." adds nothing.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(Name))
					items[Name] = this;
			}
		}

		/// <summary>
		/// Returns any available comment about the item.
		/// </summary>
		public string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		#region Fields

		string _stLabel = string.Empty;

		#endregion
	}
}
