/*
 * Models a slot that has a localized name, a list of allowed module types, and attributes for
 * offset, multiplicity and maximum count. While reading, CreateChild turns Name children into
 * localized elements and AllowedModule children into LXDAllowedModule objects. The allowed-module
 * queries scan the child list by type or by element name. The numeric and boolean properties
 * supply defaults when their attribute is absent: Offset 0, Multiple false, MaxCount 1.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDSlot.
	/// </summary>
	public class LXDSlot : LXDElement
	{
		public const string LXD_SLOT = "Slot";
		public const string LXD_SLOTNAME = "SlotName";
		public const string LXD_NAME = "Name";
		public const string LXD_SLOTTYPE = "SlotType";
		public const string LXD_OFFSET = "Offset";
		public const string LXD_MULTIPLE = "Multiple";
		public const string LXD_MAXCOUNT = "MaxCount";
		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDLocalizedElement)
				|| typeOfChild == typeof(LXDAllowedModule)
				) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDSlot(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_SLOT;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXDSlot.LXD_NAME:
					childElement = new LXDLocalizedElement(this);
					break;
				case LXDAllowedModule.LXD_ALLOWEDMODULE:
					childElement = new LXDAllowedModule(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public methods

		public string GetAllowedModuleType(int index)
		{
			// Finds the child through GetChildByNameAndIndex using the AllowedModule element name,
			// then reads its Type attribute directly; returns null when no element is found.
			LXDElement element = GetChildByNameAndIndex(LXDAllowedModule.LXD_ALLOWEDMODULE, index);
			if(element != null)
			{
				return element.GetAttributeValue(LXDAllowedModule.LXD_TYPE);
			}
			return null;
		}
		#endregion

		#region public properties

		public int AllowedModuleCount
		{ get
			{
				int count = 0;
				// Only LXDAllowedModule children are counted, so the Name child adds nothing: a
				// slot with a name and two modules gives 2.
				for(int iChild = 0; iChild < _childList.Count; iChild++)
				{
					if((_childList[iChild] as LXDAllowedModule) != null)
					{
						count++;
					}
				}
				return count;
			}
		}
		/// <summary>
		/// offset from start of slotsdata
		/// </summary>
		public int Offset
		{ get
			{
				if(_attributes[LXD_OFFSET] == null)
				{
					return 0;
				}
				// Int32.Parse throws FormatException on non-numeric text; for example "16" gives
				// 16, while "0x10" fails.
				return Int32.Parse(_attributes[LXD_OFFSET], LXD.NUMERICFORMATPROVIDER);
			}
			set
			{
				if(_attributes[LXD_OFFSET] == null)
				{
					_attributes.Add(LXD_OFFSET, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_OFFSET] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}		

		}
	
		/// <summary>
		///  string identifier for this slot's data area
		/// </summary>
		public string SlotName
		{ get
			{
				return _attributes[LXD_SLOTNAME];
			}
			set
			{
				if(_attributes[LXD_SLOTNAME] == null)
				{
					_attributes.Add(LXD_SLOTNAME, value);
				}
				else
				{
					_attributes[LXD_SLOTNAME] = value;
				}
			}		
		}
		

		///<summary>
		/// identifier for type of base device allowed in this slot
		/// empty means any base device
		/// </summary>
		public string SlotType
		{ get
			{
				return _attributes[LXD_SLOTTYPE];
			}
			set
			{
				if(_attributes[LXD_SLOTTYPE] == null)
				{
					_attributes.Add(LXD_SLOTTYPE, value);
				}
				else
				{
					_attributes[LXD_SLOTTYPE] = value;
				}	
			}		
		}


		///<summary>
		/// name of station the add-on option device
		/// can be used in drive location
		/// each castomer gets *his* own set of of names
		/// </summary>
		public string Name
		{ get
			{
				// Returns the text of the first Name child, or null when the slot has none.
				LXDLocalizedElement name = NameElement;
				if(name == null)
				{
					return null;
				}
				return name.CDATA;
			}
		}

		public LXDLocalizedElement NameElement
		{ get
			{
				return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement;
			}
		}
		
		public ICollection<LXDAllowedModule> AllowedModules
		{ get
			{
				// The capacity is the full child count, an upper bound. Only LXDAllowedModule
				// children are copied, in child order, into a new list, so changing that list
				// leaves the slot's children as they were.
				List<LXDAllowedModule> childElementList = new List<LXDAllowedModule>(ChildCount);
				foreach(LXDElement childElement in _childList)
				{
					if((childElement as LXDAllowedModule) != null)
					{
						childElementList.Add((LXDAllowedModule)childElement);
					}
				}
				return childElementList;
			}
		}


		/// <summary>
		/// does this slot allow multiple modules
		/// </summary>
		public bool Multiple
		{ get
			{
				if(_attributes[LXD_MULTIPLE] == null)
				{
					return false;
				}
				// Boolean.Parse accepts only true or false, in any letter case and with
				// surrounding white space; any other text throws FormatException.
				return Boolean.Parse(_attributes[LXD_MULTIPLE]);
			}
			set
			{
				if(_attributes[LXD_MULTIPLE] == null)
				{
					// bool.ToString yields True or False; lowering the case stores true or false,
					// which the getter's Boolean.Parse reads back.
					_attributes.Add(LXD_MULTIPLE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				}
				else
				{
					_attributes[LXD_MULTIPLE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}	
			}		
		}
				
		///<summary> 
		/// maximum number of modules per slot
		/// no Multiple("0" or "1") -> MaxCount="1"
		/// Multiple="1" 
		/// MaxCount="0" -> unlimited count of  modules
		/// MaxCount="1" 
		/// </summary>
		public int MaxCount
		{ get
			{
				if(_attributes[LXD_MAXCOUNT] == null)
				{
					// When the attribute is absent the default is 1, so a slot without it admits
					// one module.
					return 1;
				}
				return Int32.Parse(_attributes[LXD_MAXCOUNT]);
			}
			set
			{
				if(_attributes[LXD_MAXCOUNT] == null)
				{
					_attributes.Add(LXD_MAXCOUNT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				}
				else
				{
					_attributes[LXD_MAXCOUNT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}	
			}		
		}
		#endregion
	}
}
