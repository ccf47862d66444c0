using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a Namespace in the Input Assistant.
	/// </summary>
	internal class NamespaceInputAssistantItem : InputAssistantItemBase
	{
		/// <summary>
		/// Creates a new NamespaceInputAssistantItem.
		/// </summary>
		/// <param name="iapcc">Pre compile context</param>
		/// <param name="stNamespace">label name</param>
		public NamespaceInputAssistantItem(IAPreCompileContext iapcc, string stNamespace) : base(iapcc, stNamespace, stNamespace, false)
		{
			if (iapcc == null)
				throw new ArgumentNullException("pcc");

			_stPath = iapcc.LibraryPath;
			_stNamespace = stNamespace;
			// An empty namespace falls back to the context's namespace, while the displayed name
			// stays as the base constructor set it.
			if (string.IsNullOrEmpty(_stNamespace))
				_stNamespace = iapcc.Namespace;
			else
			{
				_stName = _stNamespace;
				_stQualifiedName = _stNamespace;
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
				if (!string.IsNullOrEmpty(_stPath))
					return s_stLibraryType;
				return "";
			}
		}

		/// <summary>
		/// Namespace of this item.
		/// </summary>
		public override string Namespace
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Origin of the type.
		/// </summary>
		public override string Origin
		{
			get
			{
				return _stPath;
			}
		}

		static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(NamespaceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.NamespaceSmall.ico");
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
			// An item with no library path skips both self-registration and token matching, so its
			// children receive the path unchanged.
			if (_stPath != string.Empty)
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					if (!items.ContainsKey(Name))
						items[Name] = this;
					// _iapcc cannot be null here because the constructor throws on null.
					if (_iapcc == null)
						return;
				}
				else
				{
					string[] astTokens = stAccessPath.Split('.');
					if (astTokens[0].ToUpper() == _stName.ToUpper())
					{
						if (astTokens.Length > 1)
							stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length + 1);
						else
							stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length);
					}
				}
			}


			foreach (IInputAssistantItem2 namespaceItem in GetItems())
			{
				if (namespaceItem != null)
					namespaceItem.AddIntelliSenseItems(stNewAccessPath, items);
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
			// This is a bit test, so any combination of flags that includes IsNamespace returns
			// true.
			if ((itemFlag & ItemFlags.IsNamespace) != ItemFlags.None)
				return true;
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

		static string s_stLibraryType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Library");

		string _stPath = string.Empty;
		string _stNamespace = null;

		#endregion
	}
}
