using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.InputAssistant
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[CLSCompliant(false)]
	internal class PropertyInputAssistantItem : InputAssistantItemBase, IInputAssistantItemSupportsDocumentation
	{
		#region Fields

		/// <summary>
		/// TopLevel-Signature of property
		/// </summary>
		private ISignature _signTopLevel;

		/// <summary>
		/// Type text of the property or transition
		/// </summary>
		private string _stType;

		/// <summary>
		/// Icon of property
		/// </summary>
		private Icon _icon;

		/// <summary>
		/// Is the item selectable?
		/// </summary>
		private bool _bSelectable;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// signTopLevel must not be null, because GetFlag reads its POUType without a null check.
		/// </summary>
		public PropertyInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signTopLevel, ISVNode svNode, string stName, string stQualifiedName, bool bSelectable, bool bTransition)
			: base(iapcc, stName, stQualifiedName, false)
		{
			_signTopLevel = signTopLevel;

			// Non-selectable items get no type text at all; selectable ones show either the
			// transition text or the property operator text.
			_stType = bSelectable
				? (bTransition ? APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Transition") : Common.GetOperatorText(Operator.PROPERTY_REFERENCE))
				: null;

			_icon = assistantScope.GetIcon(svNode);
			_bSelectable = bSelectable;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets and sets the item selectable or not
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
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
		/// Gettin the comment for an item; there are no comments in properties
		/// </summary>
		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets and sets the documentation of the item as an HTML formatted string; properties have no doc
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gettin the type of the item
		/// </summary>
		public override string Type
		{
			get
			{
				return _stType;
			}
		}

		/// <summary>
		/// Gettin the icon of item
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		#endregion Properties

		#region Public methods

		/// <summary>
		/// Adds the items corresponding to stAccessPath recursively to the dictionary; properties have no children
		/// </summary>
		/// <param name="stAccessPath">accesspath for identifier</param>
		/// <param name="items">Collection of intellisense items</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			// Non-empty paths add nothing, because a property has no children to search.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				// A duplicate name is added once more under "Namespace.Name", but only if that key
				// is free and differs from the existing item's qualified key.
				if (!items.ContainsKey(this.Name))
				{
					items[this.Name] = this;
				}
				else
				{
					// check for namespaces
					if (!string.IsNullOrEmpty(this.Namespace))
					{
						string sName = this.Namespace + "." + this.Name;
						string checkName = string.Empty;
						IInputAssistantItem4 other = items[this.Name] as IInputAssistantItem4;
						if (other != null)
						{
							checkName = other.Namespace + "." + other.Name;
						}
						if (!items.ContainsKey(sName) && sName != checkName)
						{
							items[sName] = this;
						}
					}
				}
			}
		}

		#endregion Public methods

		#region Protected methods

		/// <summary>
		/// Fills and describes all childern of the current item as
		/// property doesn't support this - no childern
		/// </summary>
		public override void FillChildren()
		{
		}

		/// <summary>
		/// Gets a flag of the item
		/// </summary>
		/// <param name="itemFlag">flag</param>
		/// <returns>value of flag</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			// IsGVLItem is true only when the top-level signature is a GVL; other flags fall
			// through to the checks below.
			if (itemFlag == ItemFlags.IsGVLItem && _signTopLevel.POUType == Operator.TYPE_GVL)
			{
				return true;
			}

			if (itemFlag == ItemFlags.QualifiedOnly)
			{
				if (_signTopLevel.POUType == Operator.TYPE_GVL)
				{
					if (_signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
					{
						return true;
					}
				}
			}
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				if (GetFlag(ItemFlags.IsGVLItem))
				{
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}
		#endregion Protected methods


		#region Documentation

		public string Documentation
		{
			get
			{
				// The documentation is just the qualified name, since a property has no comment of
				// its own.
				return QualifiedName;
			}
		}

		public System.Collections.Generic.IEnumerable<IDocumentationItem> InputsOutputs
		{
			get
			{
				return null;
			}
		}

		#endregion Documentation

	}
}
