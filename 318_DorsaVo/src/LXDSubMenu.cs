/*
 * Models a submenu element that can nest further submenus and hold properties, a localized name,
 * code and object references and ranges, device services and keypad codes. CreateChild maps each
 * child element name read to its class, for instance Code to LXDCodeRef and Object to
 * LXDObjectRef; other names fall back to the base class. Each collection property copies the
 * children of one type, in child order, into a new list on every read. Properties are looked up by
 * name with the first match winning, and Index and SystemName are stored as attributes.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDSubMenu.
	/// </summary>
	public class LXDSubMenu : LXDElement
	{
		public const string LXD_SUBMENU = "SubMenu";
		public const string LXD_CODE = "Code";
		public const string LXD_INDEX = "Index";
		public const string LXD_MAXCODENUMBER = "MaxCodeNumber";
		public const string LXD_MINCODENUMBER = "MinCodeNumber";
		public const string LXD_NUMBER = "Number";
		public const string LXD_NAME = "Name";
		public const string LXD_CODERANGE = "CodeRange";
		public const string LXD_SUBCODE = "SubCode";
		public const string LXD_SYSTEMNAME = "SystemName";
		public const string LXD_DEVICESERVICE = "DeviceService";
		public const string LXD_KEYPADCODE = "KeypadCode";
		public const string LXD_SELECTLIST = "SelectList";
		public const string LXD_VALUE = "Value";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDProperty)
				|| typeOfChild == typeof(LXDLocalizedElement)
				|| typeOfChild == typeof(LXDSubMenu)
				|| typeOfChild == typeof(LXDCodeRef)
				|| typeOfChild == typeof(LXDCodeRange)
				|| typeOfChild == typeof(LXDDeviceService)
				|| typeOfChild == typeof(LXDKeypadCode)
				|| typeOfChild == typeof(LXDObjectRef)
				|| typeOfChild == typeof(LXDObjectRange)
				) 
			{ 
				return true;
			}
			return false;
		}

		#endregion

		#region constructor

		public LXDSubMenu(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_SUBMENU;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case "Property":
					childElement = new LXDProperty(this);
					break;
				// Name children get LXD_NAME as their element name, the same key NameElement
				// passes to GetFirstChildWith.
				case LXDSubMenu.LXD_NAME:
					childElement = new LXDLocalizedElement(this, LXDSubMenu.LXD_NAME);
					break;
				case LXDSubMenu.LXD_SUBMENU:
					// A nested SubMenu child becomes another LXDSubMenu, so menus can nest to any
					// depth.
					childElement = new LXDSubMenu(this);
					break;
				case LXDSubMenu.LXD_CODERANGE:
					childElement = new LXDCodeRange(this);
					break;
				case LXDSubMenu.LXD_CODE:
					childElement = new LXDCodeRef(this);
					break;
				case LXDSubMenu.LXD_DEVICESERVICE:
					childElement = new LXDDeviceService(this);
					break;
				case LXDSubMenu.LXD_KEYPADCODE:
					childElement = new LXDKeypadCode(this);
					break;
				case "Object":
					childElement = new LXDObjectRef(this);
					break;
				case "ObjectRange":
					childElement = new LXDObjectRange(this);
					break;
				
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public methods

		public LXDProperty GetProperty(string propertyName)
		{
			foreach(LXDElement element in _childList)
			{
				LXDProperty property = element as LXDProperty;
				if(property != null)
				{
					// String == compares ordinally and case-sensitively. With duplicate names the
					// first property in child order is returned, and null is returned when none
					// matches.
					if(property.Name == propertyName)
					{
						return property;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Runs the same search as GetProperty and returns the value directly; a null result does
		/// not tell a missing property apart from one whose value is null.
		/// </summary>
		public string GetPropertyValue(string propertyName)
		{
			foreach(LXDElement element in _childList)
			{
				LXDProperty property = element as LXDProperty;
				if(property != null)
				{
					if(property.Name == propertyName)
					{
						return property.Value;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// There is no duplicate check: after adding a name that already exists, GetProperty still
		/// finds the older property first.
		/// </summary>
		public void AddProperty(string propertyName, string propertyValue)
		{
			LXDProperty property = new LXDProperty(this);
			property.Name = propertyName;
			property.Value = propertyValue;
		}


		#endregion

		#region public properties

		public int Index
		{ get
			{
				if(_attributes[LXD_INDEX] == null)
				{
					// -1 marks an absent Index, which keeps it distinct from a stored 0.
					return -1;
				}
				// Parsed with LXD.NUMERICFORMATPROVIDER, as the setter writes it; for example "3"
				// gives 3, while non-numeric text throws FormatException.
				return Int32.Parse(_attributes[LXD_INDEX], LXD.NUMERICFORMATPROVIDER);
			}
			set
			{
				if(_attributes[LXD_INDEX] == null)
				{
					_attributes.Add(LXD_INDEX, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_INDEX] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}
		
		public string SystemName
		{ get
			{
				return _attributes[LXD_SYSTEMNAME];
			}
			set
			{
				if(_attributes[LXD_SYSTEMNAME] == null)
				{
					_attributes.Add(LXD_SYSTEMNAME, value);
				}
				else
				{
					_attributes[LXD_SYSTEMNAME] = value;
				}
			}
		}

		public string Name
		{ get
			{
				// Returns the text of the first Name child, or null when there is none.
				LXDLocalizedElement name = NameElement;
				if(name == null)
				{
					return null;
				}
				return name.CDATA;
			}
		}

		public ICollection<LXDProperty> Properties
		{ get
			{
				// Unlike the other collections, no initial capacity is given; the result is still
				// a fresh copy holding only LXDProperty children.
				List<LXDProperty> propertyList = new List<LXDProperty>();
				foreach(LXDElement element in _childList)
				{
					LXDProperty property = element as LXDProperty;
					if(property != null)
					{
						propertyList.Add(property);
					}
				}
				return propertyList;
			}
		}

		public LXDLocalizedElement NameElement
		{ get
			{
				return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement;
			}
		}
		
		public ICollection<LXDCodeRange> CodeRanges
		{ get
			{
				List<LXDCodeRange> codeRangeList = new List<LXDCodeRange>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDCodeRange codeRange = element as LXDCodeRange;
					if(codeRange != null)
					{
						codeRangeList.Add(codeRange);
					}
				}
				return codeRangeList;
			}
		}

		public ICollection<LXDSubMenu> SubMenus
		{ get
			{
				List<LXDSubMenu> subMenuList = new List<LXDSubMenu>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDSubMenu subMenu = element as LXDSubMenu;
					if(subMenu != null)
					{
						subMenuList.Add(subMenu);
					}
				}
				return subMenuList;
			}
		}

		public ICollection<LXDCodeRef> Codes
		{ get
			{
				List<LXDCodeRef> codeList = new List<LXDCodeRef>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDCodeRef code = element as LXDCodeRef;
					if(code != null)
					{
						codeList.Add(code);
					}
				}
				return codeList;
			}
		}

		public ICollection<LXDObjectRef> Objects
		{ get
			{
				List<LXDObjectRef> objectList = new List<LXDObjectRef>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDObjectRef objectRef = element as LXDObjectRef;
					if(objectRef != null)
					{
						objectList.Add(objectRef);
					}
				}
				return objectList;
			}
		}

		public ICollection<LXDObjectRange> ObjectRanges
		{ get
			{
				List<LXDObjectRange> objectRangeList = new List<LXDObjectRange>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDObjectRange objectRange = element as LXDObjectRange;
					if(objectRange != null)
					{
						objectRangeList.Add(objectRange);
					}
				}
				return objectRangeList;
			}
		}

		#endregion
	}
}
