using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a Structering Item in the Input Assistant.
	/// </summary>
	internal class StructuringInputAssistantItem : InputAssistantItemBase
	{
		/// <summary>
		/// Creates a new structuring item.
		/// </summary>
		/// <param name="iapcc">Pre compile context</param>
		/// <param name="assistantScope">Input assistant scope instance</param>
		/// <param name="svNode">Structering view node</param>
		/// <param name="bLibrary">True if node is a library.</param>
		public StructuringInputAssistantItem(
			IAPreCompileContext iapcc,
			InputAssistantScope assistantScope,
			ISVNode svNode,
			bool bLibrary) : base(iapcc, svNode.Name, string.Empty, false)
		{
			// The base constructor runs first and reads svNode.Name, so a null node raises
			// NullReferenceException there before this check runs.
			if (svNode == null)
				throw new ArgumentNullException("svNode");

			_bLibrary	= bLibrary;
			_icon		= assistantScope.GetIcon(svNode);
			_svNode     = svNode;
		}

		/// <summary>
		/// Creates a new item for an object which is unavailable. (unknown object type on for other reason)
		/// </summary>
		/// <param name="stFullName">Full name of the object (name+namespace)</param>
		/// <param name="icon">Icon for this item</param>
		/// <param name="bLibrary">True if this should be shown in a library</param>
		public StructuringInputAssistantItem(string stFullName, Icon icon, bool bLibrary) : base(null, stFullName, string.Empty, false)
		{
			_bLibrary = bLibrary;
			_icon = icon;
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
		/// Returns type of item.
		/// </summary>
		public override string Type
		{
			get
			{
				if (_svNode != null)
				{
					IMetaObjectStub objstub = _svNode.GetMetaObjectStub();
					// Only nodes whose object type implements the application interface report a
					// type; all others return null.
					if (objstub != null && typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(objstub.ObjectType))
						return s_stApplicationType;
				}
				return null;
			}
		}
		
		/// <summary>
		/// Return the representation icon for this item.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		/// <summary>
		/// Returns if this item is a library item.
		/// </summary>
		public bool Library
		{
			get
			{
				return _bLibrary;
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

			string stNewAccessPath = stAccessPath; 
			// Folders are transparent: they never add themselves and pass the path on unchanged,
			// so their children appear as if at the parent level.
			if (_svNode == null || !_svNode.IsFolder)
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					if (!items.ContainsKey(Name))
						items[Name] = this;
					// An item built by the unavailable-object constructor has no context, so it
					// adds only itself and does not recurse.
					if (_iapcc == null)
						return;
				}
				else
				{
					string[] astTokens = stAccessPath.Split('.');
					// If the first token does not match, the path is still passed unchanged to
					// every child.
					if (astTokens[0].ToUpper() == _stName.ToUpper())
					{
						if (astTokens.Length > 1)
							stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length + 1);
						else
							stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length);
					}
				}
			}


			foreach (IInputAssistantItem2 item in GetItems())
			{
				if (item != null)
					item.AddIntelliSenseItems(stNewAccessPath, items);
			}
		}
		
		/// <summary>
		/// Fill all children of item.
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
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		#region Fields

		static string s_stApplicationType = PELTELOR.ElreVia.InputAssistant.APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Application");

		Icon _icon = null;
		bool _bLibrary = false;
		ISVNode _svNode = null;

		#endregion
	}
}
