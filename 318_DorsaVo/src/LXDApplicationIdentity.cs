/*
 * Models the ApplicationIdentity element. Version and Id are stored as string attributes and
 * converted on access, while Name, Type and Comment are separate localized child elements that
 * CreateChild creates under the same tag constants. The text accessors return the CDATA of the
 * first matching child. AdditionalUsageCondition children can be searched by selector.
 * LXDApplication treats the presence of this element as the end of its preview read.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// This class represents the tag "ApplicationIdentity" in an xml file.
	/// </summary>
	public class LXDApplicationIdentity : LXDElement
	{
		public const string LXD_APPLICATIONIDENTITY	= "ApplicationIdentity";
		public const string LXD_VERSION				= "Version";
		public const string LXD_ID					= "Id";
		public const string LXD_NAME				= "Name";
		public const string LXD_TYPE				= "Type";
		public const string LXD_COMMENT				= "Comment";

		/// <summary>
		/// Name, Type and Comment are all read as LXDLocalizedElement, so that single type entry
		/// covers three different tags.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if( // xsd:sequence:0
				typeOfChild == typeof(LXDLocalizedElement)			||
				typeOfChild == typeof(LXDDeviceConstraints)			||
				typeOfChild == typeof(LXDAdditionalUsageCondition))
			{
				return true;
			}
			return false;
		}

		public LXDApplicationIdentity(LXDElement parentLXDElement) : base(parentLXDElement)
  		{
			_elementName = LXD_APPLICATIONIDENTITY;
		}

		/// <summary>
		/// Name, Type and Comment each become an LXDLocalizedElement that is given the tag name, so
		/// one class serves all three. Every other unknown name goes to the base implementation.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement child;

			switch(childElementName)
			{
				case(LXD_NAME):
					child = new LXDLocalizedElement(this, LXD_NAME);
					break;
				case(LXD_TYPE):
					child = new LXDLocalizedElement(this, LXD_TYPE);
					break;
				case(LXD_COMMENT):
					child = new LXDLocalizedElement(this, LXD_COMMENT);
					break;
				case(LXDDeviceConstraints.LXD_DEVICECONSTRAINTS):
					child = new LXDDeviceConstraints(this);
					break;
				case(LXDAdditionalUsageCondition.LXD_ADDITIONALUSAGECONDITION):
					child = new LXDAdditionalUsageCondition(this);
					break;
				default:
					child = base.CreateChild(childElementName);
					break;
			}
			return child;
		}

		/// <summary>
		/// Walks the children in order and returns the Constraint of the first condition whose
		/// Selector equals the argument, using value comparison of strings. Returns null if no
		/// condition matches.
		/// </summary>
		public string GetAdditionalUsageConditionConstraint(string selector)
		{
			foreach(LXDElement child in _childList)
			{
				LXDAdditionalUsageCondition condition = child as LXDAdditionalUsageCondition;
				if(condition !=null && condition.Selector == selector)
				{
					return condition.Constraint;
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the same construction pattern as LXDApplication.AddProperty: the property is
		/// created with this element as parent, and then its Name and Value are set.
		/// </summary>
		public void AddProperty(string propertyName, string propertyValue)
		{
			LXDProperty property = new LXDProperty(this);
			property.Name = propertyName;
			property.Value = propertyValue;
		}

		/// <summary>
		/// The getter parses the stored text with System.Version, which throws on text such as "1"
		/// because it needs at least major and minor parts. A null attribute is returned as a null
		/// Version. The setter stores value.ToString(), so passing null throws.
		/// </summary>
		public Version Version
		{
			get
			{
				if(_attributes[LXD_VERSION] == null)
				{
					return null;
				}
				else
				{
					return new Version(_attributes[LXD_VERSION]);
				}
			}
			set
			{
				if(_attributes[LXD_VERSION] == null)
				{
					_attributes.Add(LXD_VERSION, value.ToString());
				}
				else
				{
					_attributes[LXD_VERSION] = value.ToString();
				}
			}
		}

		/// <summary>
		/// Reads and writes the same attribute as Version, but as raw text with no parsing. It
		/// therefore also handles values that System.Version would reject.
		/// </summary>
		public string VersionText
		{
			get
			{
                return _attributes[LXD_VERSION];
			}
			set
			{
				if(_attributes[LXD_VERSION] == null)
				{
					_attributes.Add(LXD_VERSION, value);
				}
				else
				{
					_attributes[LXD_VERSION] = value;
				}
			}
		}

		/// <summary>
		/// A missing attribute reads as 0, so absent and an explicit 0 look the same. The text is
		/// parsed with LXD.NUMERICFORMATPROVIDER, and non-numeric or out-of-range text throws.
		/// </summary>
		public uint Id
		{
			get
			{
				if(_attributes[LXD_ID] == null)
				{
					return 0;
				}
				else
				{
					return UInt32.Parse(_attributes[LXD_ID], LXD.NUMERICFORMATPROVIDER);
				}
			}
			set
			{
				if(_attributes[LXD_ID] == null)
				{
					_attributes.Add(LXD_ID, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_ID] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Returns the CDATA of the first Name child, or null when there is none. Type and Comment
		/// below work the same way.
		/// </summary>
		public string Name
		{
			get
			{
				LXDLocalizedElement name = NameElement;
				if(name == null)
				{
					return null;
				}
				else
				{
					return name.CDATA;
				}
			}
		}

		public LXDLocalizedElement NameElement
		{
			get
			{
				return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement;
			}
		}

		public string Type
		{
			get
			{
				LXDLocalizedElement type = TypeElement;
				if (type == null)
				{
					return null;
				}
				else
				{
					return type.CDATA;
				}
			}
		}

		public LXDLocalizedElement TypeElement
		{
			get
			{
				return GetFirstChildWith(LXD_TYPE) as LXDLocalizedElement;
			}
		}

		public string Comment
		{
			get
			{
				LXDLocalizedElement comment = CommentElement;
				if (comment == null)
				{
					return null;
				}
				else
				{
					return comment.CDATA;
				}
			}
		}

		public LXDLocalizedElement CommentElement
		{
			get
			{
				return GetFirstChildWith(LXD_COMMENT) as LXDLocalizedElement;
			}
		}

		public LXDDeviceConstraints DeviceConstraints
		{
			get
			{
				return GetFirstChildWith(LXDDeviceConstraints.LXD_DEVICECONSTRAINTS) as LXDDeviceConstraints;
			}
		}
		/// <summary>
		/// Builds a new list of the condition children on every call, in document order.
		/// </summary>
		public ICollection<LXDAdditionalUsageCondition> AdditionalUsageConditions
		{
			get
			{
				List<LXDAdditionalUsageCondition> AdditionalUsageConditions = new List<LXDAdditionalUsageCondition>();
				foreach (LXDElement child in _childList)
				{
					LXDAdditionalUsageCondition variable = child as LXDAdditionalUsageCondition;
					if (variable != null)
					{
						AdditionalUsageConditions.Add(variable);
					}
				}
				return AdditionalUsageConditions;
			}
		}
	}
}
