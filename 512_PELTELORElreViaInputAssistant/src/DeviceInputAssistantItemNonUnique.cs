using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a policy Graphical device in the Input Assistant, which already exists,
	/// and have to be fully qualified.
	/// </summary>
	public class DeviceInputAssistantItemNonUnique : IInputAssistantItem3
	{
		/// <summary>
		/// Creates a new device item.
		/// </summary>
		/// <param name="stName">Type name.</param>
		/// <param name="stQualifiedName">Fully qualified type name.</param>
		public DeviceInputAssistantItemNonUnique(string stName, string stQualifiedName)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (stQualifiedName == null)
				throw new ArgumentNullException("stQualifiedName");
			_stName = stName;
			_stQualifiedName = stQualifiedName;
		}

		public void AddItem (IInputAssistantItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// The list is created on the first AddItem call, so an empty device holds no list and
			// ItemCount returns 0.
			if (_items == null)
				_items = new LList<IInputAssistantItem>();
			_items.Add(item);
		}

		public int ItemCount
		{
			get
			{
				if (_items != null)
					return _items.Count;
				return 0;
			}
		}

		/// <summary>
		/// Return an array of children items.
		/// </summary>
		/// <returns></returns>
		public IInputAssistantItem[] GetItems()
		{
			if (_items!=null)
			{
				// A copy is returned, so callers cannot change the internal list through the
				// array.
				IInputAssistantItem[] ais = new IInputAssistantItem[_items.Count]; 
				_items.CopyTo(ais, 0);
				return ais;
			}
			else
				return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the name of item.
		/// </summary>
		public string Name { get { return _stName; } }

		/// <summary>
		/// Returns the name of item including namespace.
		/// </summary>
		public string QualifiedName { get { return _stQualifiedName; } }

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

		/// <summary>
		/// Return the HTML representation of the documentation for this item.
		/// </summary>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInputAssistantItemNonUnique), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico");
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
		/// Returns if the item is selectable.
		/// </summary>
		[SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "We do not know the usage")]
		public bool Selectable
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
		public string Type
		{
			get 
			{ 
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
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null) 
				return;

			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				// When the name is already taken, nothing is added and the method falls through
				// without recursing.
				if (!items.ContainsKey(Name))
				{
					items[Name] = this;
					return;
				}
			}
			else
			{
				string[] astTokens = stAccessPath.Split('.');
				// The comparison ignores case, so upper-casing Name has no effect on the result.
				if (string.Equals(astTokens[0], Name.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
				{
					string stNewAccessPath;
					if (astTokens.Length > 1)
						stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length + 1);
					else
						stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length);
					// Children are reached only when the first token names this device, which is
					// why these devices must be fully qualified.
					foreach (IInputAssistantItem2 item in GetItems())
					{
						if (item != null)
							item.AddIntelliSenseItems(stNewAccessPath, items);
					}
				}
			}
		}

		/// <summary>
		/// Origin of the type.
		/// </summary>
		public string Origin
		{
			get
			{
				return null;
			}
		}

		#region Fields

		string _stName;
		string _stQualifiedName;
		LList<IInputAssistantItem> _items;

		#endregion
	}
}
