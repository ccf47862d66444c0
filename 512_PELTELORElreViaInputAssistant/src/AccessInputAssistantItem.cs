using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents an access var in the Input Assistant.
	/// </summary>
	internal class AccessInputAssistantItem : InputAssistantItemBase
	{
		private ISignature _signTopLevel = null;
		private bool       _bSelectable = false;
		private IType      _baseType = null;
		private Icon       _icon = null;
		private ISelector  _selector = null;

		/// <summary>
		/// Creates a new access item.
		/// </summary>
		/// <param name="iapcc">Pre compile context</param>
		/// <param name="baseType">Type object</param>
		/// <param name="stName">Type name.</param>
		/// <param name="stQualifiedName">Fully qualified type name.</param>
		/// <param name="bSelectable">Returns if the item is selectable.</param>
		/// <param name="bDynamic">Type is dynamic.</param>
		/// <param name="signTopLevel">Top level signature</param>
		/// <param name="icon">Icon to be used</param>
		/// <param name="selector">Instance of ISelector</param>
		/// <param name="assistantScope">AssistantScope instance</param>
		public AccessInputAssistantItem(
			IAPreCompileContext iapcc, 
			IType baseType, 
			string stName, 
			string stQualifiedName, 
			bool bSelectable,
			bool bDynamic,
			ISignature signTopLevel,
			Icon icon,
			ISelector selector,
			InputAssistantScope assistantScope) : base(iapcc, stName, stQualifiedName, bDynamic)
		{
			_baseType = baseType;
			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_selector = selector;
			// An explicit icon is used only for arrays and structs; for every other type class the
			// icon argument is ignored.
			if (_baseType.Class == TypeClass.ARRAY || 
				_baseType.Class == TypeClass.STRUCT)
			{
				if (icon != null)
					_icon = icon;
				else 
					_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
			}
			else if (_baseType.Class == TypeClass.INSTANCE)
			{
				IPreCompileContext pcc;
				// Instances take the icon of their resolved signature; if the signature is not
				// found the default variable icon is used.
				ISignature sign = assistantScope.FindSignature(iapcc.PCC, _baseType, out pcc);
				if (sign != null)
				{
					_icon = assistantScope.GetIcon(sign);
				}
			}
			// The icon is never null after construction because it falls back to the shared
			// variable icon.
			if (_icon == null)
				_icon = VariableInputAssistantItem.s_iconVar;
		}

		private ISelector Selector
		{
			get
			{
				return _selector;
			}
		}

		/// <summary>
		/// Type object.
		/// </summary>
		public IType BaseType
		{
			get
			{
				return _baseType;
			}
		}

		/// <summary>
		/// Type of item.
		/// </summary>
		public override string Type
		{
			get
			{
				return _baseType.ToString();
			}
		}

		/// <summary>
		/// Returns if item is selectable.
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		/// <summary>
		/// Returns any available comment about the item.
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
				return string.Empty;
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

			string[] astTokens	= stAccessPath.Split('.');
			string firstToken	= astTokens[0].TrimEnd('[', ']', '^');
			// Brackets and caret are trimmed on both sides, so "arr[]" and "arr" count as the same
			// identifier for this first check.
			string Ident		= this.Name.TrimEnd('[', ']', '^');

			if (firstToken.ToUpper() != Ident.ToUpper())
				return;

			string stNewAccessPath = stAccessPath; 
			bool bMatch = false;
			// Only an exact match on the untrimmed first token continues; a trimmed-only match
			// returns without adding anything.
			if (astTokens[0].ToUpper() == Name.ToUpper())
			{
				if (astTokens.Length > 1)
					stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length + 1);
				else
				{
					stNewAccessPath = @".";
					// A path consisting of just this name lists its direct children by name
					// instead of recursing into them.
					bMatch = true;
				}
			}
			else
				return;

			// The loop casts each child to IInputAssistantItem2, so a child that implements only
			// IInputAssistantItem causes an InvalidCastException.
			foreach (IInputAssistantItem2 item in GetItems())
			{
				if (item != null)
				{
					if (bMatch)
					{
						if (!items.ContainsKey(item.Name))
							items[item.Name] = item;
					}
					else
						item.AddIntelliSenseItems(stNewAccessPath, items);
				}
					
			}
		}
		
		/// <summary>
		/// Fill all children of item.
		/// </summary>
		public override void FillChildren()
		{
			if (_baseType == null)
				return;

			Selector.Walker.FillVariableComponents(this, _baseType, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// Access the item's specified flags values.
		/// </summary>
		/// <param name="itemFlag">Specify which flags value to access.</param>
		/// <returns></returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			if (itemFlag == ItemFlags.QualifiedName && _signTopLevel.POUType == Operator.Flag)
				return true;
			if (itemFlag == ItemFlags.OnlyQualifiedName &&
				_signTopLevel.POUType == Operator.Flag &&
				_signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
				return true;
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				if (GetFlag(ItemFlags.QualifiedName))
					return _signTopLevel.OrgName;
				return null;
			}
		}
	}
}
