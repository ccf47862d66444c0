using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents an Reserved Symbol in the Input Assistant.
	/// </summary>
	internal class ReservedSymbolInputAssistantItem : IInputAssistantItem5
	{
		/// <summary>
		/// Creates a reserved symbol item.
		/// </summary>
		/// <param name="stSymbol">Symbol.</param>
		public ReservedSymbolInputAssistantItem(string stSymbol, string stType, ItemFlags itemFlag)
		{
			if (stSymbol == null)
				throw new ArgumentNullException("stSymbol");

			_stSymbol = stSymbol;
			_stType = stType;
			_ifItemType = itemFlag;
		}

		/// <summary>
		/// Returns if the item is selectable.
		/// </summary>
		[SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "We do not know the usage")]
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
			// A new empty array is returned on each call, so callers cannot add children to it.
			return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the symbol name of item.
		/// </summary>
		public string Name
		{
			get
			{
				return _stSymbol;
			}
		}

		/// <summary>
		/// Returns the symbol name of item including namespace.
		/// </summary>
		public string QualifiedName
		{
			get
			{
				return _stSymbol;
			}
		}

		/// <summary>
		/// Returns type of item.
		/// </summary>
		public string Type
		{
			get
			{
				if (_stType != null)
					return _stType;
				return string.Empty;
			}
		}

		static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ReservedSymbolInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.KeywordSmall.ico");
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

			// Reserved symbols have no children, so they match only when the path is fully
			// consumed; a dotted path never matches.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(Name))
					items[Name] = this;
			}
		}

		/// <summary>
		/// Namespace of this item.
		/// </summary>
		public string Namespace
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Origin of this item.
		/// </summary>
		public string Origin
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Access the item's specified flags values.
		/// </summary>
		/// <param name="itemFlag">Specify which flags value to access.</param>
		/// <returns>True if flag is set</returns>
		public bool GetFlag(ItemFlags itemFlag)
		{
			// Returns true when any bit of the requested flags is among those given at
			// construction, not only when all of them are.
			if ((_ifItemType & itemFlag) != ItemFlags.None)
				return true;
			return false;
		}



		public string GVLPrefix
		{
			get { return null; }
		}

		/// <summary>
		/// Return the type in an string format with the name.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}



		public IDirectVariable Address
		{
			get { return null; }
		}

		public IPreCompileContext PreCompileContext
		{
			get
			{ 
				return null;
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

		string _stType = null;
		string _stSymbol = null;
		ItemFlags _ifItemType = ItemFlags.None;

		#endregion
	}
}
