/*
 * Provides the shared base for object-like elements. It has a factory that maps child element
 * names to typed elements, typed accessors for the first child of each kind, and resolvers that
 * fall back to code templates. Before XML is written, the children are sorted into a fixed order
 * by a comparer, so output order does not depend on the order children were added. Each Get method
 * first uses the element's own child; only when that is missing does it look up every RefTemplate
 * child by name among the parent code list's templates.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Xml;

namespace DorsaVo
{
	public abstract class LXDObjectElementsGroup : LXDElement
	{
		public const string LXD_REFTEMPLATE = "RefTemplate";
		public const string LXD_UNIT = "Unit";
		public const string LXD_DEFAULT = "Default";
		public const string LXD_VALUE = "Value";
		public const string LXD_ACTUAL = "Actual";

    protected LXDObjectElementsGroup(LXDElement parentLXDElement) : base(parentLXDElement)
		{
    }

    /// <summary>
    /// Unit becomes a localized element. Names not listed here, including Default and Actual, go to
    /// the base factory.
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement childElement = null;

      switch (childElementName)
      {
        case LXD_REFTEMPLATE:
          childElement = new LXDRefTemplate(this);
          break;

        case "ParameterType":
          childElement = new LXDParameterType(this);
          break;

        case "DataType":
          childElement = new LXDDataType(this);
          break;

        case "DisplayFactor":
          childElement = new LXDDisplayFactor(this);
          break;

				case "Limits":
          childElement = new LXDLimits(this);
          break;

				case "PostChangeFunction":
          childElement = new LXDPostChangeFunction(this);
          break;
        
        case "SelectList":
          childElement = new LXDSelectList(this);
          break;

        case LXD_UNIT:
          childElement = new LXDLocalizedElement(this);
          break;

  			case "BitTextList":
					childElement = new LXDBitTextList(this);
          break;

        case "Attributes":
					childElement = new LXDObjectAttributes(this);
          break;

        // The factory key is "IPC", and GetOrder also matches this element by that name rather
        // than by type.
        case "IPC":
          childElement = new LXDIpc(this);
          break;

				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}


    #region Public functions

    /// <summary>
    /// Sorts the live child list in place, so it changes the order of any later iteration over the
    /// children, not only the written output.
    /// </summary>
    public void SortChildElements()
    {
      LXDObjectElementsGroupChildComparer comparer = new LXDObjectElementsGroupChildComparer();
      _childList.Sort(comparer);
    }

    internal class LXDObjectElementsGroupChildComparer : IComparer<LXDElement>
    {
      #region IComparer<LXDElement> Members

      /// <summary>
      /// CompareTo is used rather than subtraction, so the int.MaxValue rank given to unknown
      /// elements cannot overflow the comparison.
      /// </summary>
      public int Compare(LXDElement x, LXDElement y)
      {
        int lxdElementXOrder = GetOrder(x);
        int lxdElementYOrder = GetOrder(y);

        return lxdElementXOrder.CompareTo(lxdElementYOrder);
      }

      #endregion

      /// <summary>
      /// Ranks each child for output: Name is 0, RefTemplate is 1, and so on up to SubObjectRecord
      /// at 16; anything else gets int.MaxValue and sorts last. For example, a Unit (9) is written
      /// after Default (7) and Actual (8) even if it was added first. List.Sort is not stable, so
      /// children of equal rank, such as several RefTemplate or Property elements, may change their
      /// relative order.
      /// </summary>
      static int GetOrder(LXDElement lxdElement)
      {
        // A localized element is ranked by its name, since Name and Unit share the same type. A
        // localized element with any other name falls through to the later checks.
        if ((lxdElement is LXDLocalizedElement) && lxdElement.ElementName.Equals(LXDObject.LXD_NAME))    
        {
          return 0;
        }
        if (lxdElement is LXDRefTemplate)
        {
          return 1;
        }
				if (lxdElement is LXDParameterType)
        {
          return 2;
        }
        if (lxdElement is LXDDataType)
        {
          return 3;
        }
				if (lxdElement is LXDDisplayFactor)
        {
          return 4;
        }
				if (lxdElement is LXDLimits)
        {
          return 5;
        }
				if (lxdElement is LXDSelectList)
        {
          return 6;
        }
        // Default and Actual are matched by element name alone, whatever their type.
        if (lxdElement.ElementName.Equals(LXD_DEFAULT))
        {
          return 7;
        }
        if (lxdElement.ElementName.Equals(LXD_ACTUAL))
        {
          return 8;
        }
        if ((lxdElement is LXDLocalizedElement) && lxdElement.ElementName.Equals(LXD_UNIT))
        {
          return 9;
        }
				if (lxdElement is LXDBitTextList)
        {
          return 10;
        }
        if (lxdElement is LXDPostChangeFunction)
        {
          return 11;
        }
        if (lxdElement is LXDObjectAttributes)
        {
          return 12;
        }
				if (lxdElement is LXDProperty)
        {
          return 13;
        }
        if (lxdElement.ElementName.Equals("IPC"))
        {
          return 14;
        }
        if (lxdElement is LXDSubObjectArray)
        {
          return 15;
        }
        if (lxdElement is LXDSubObjectRecord)
        {
          return 16;
        }

        // other
        return int.MaxValue;
      }
    }

    internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
    {
			// Sorting happens on every write, before the base writer emits the children.
			SortChildElements();
      base.Write(xmlWriter, culture);
    }

    /// <summary>
    /// Uses the element's own DataType child first. Otherwise every RefTemplate is looked up in the
    /// parent LXDCodeList, and the loop does not stop at a match, so the last template with a
    /// DataType wins. If templates A and B both define one, B's is returned. When the parent is not
    /// an LXDCodeList, the result stays null.
    /// </summary>
    public LXDDataType GetDataType()
    {
      LXDDataType dataType = DataType;
      if (dataType == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.DataType != null))
            {
              dataType = codeTemplate.DataType;
            }
          }
        }
      }
      return dataType;
    }

    /// <summary>
    /// Resolves the Default value text the same way GetDataType resolves the data type.
    /// </summary>
    public string GetDefault()
    {
      string defaultValue = Default;
      if (defaultValue == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.Default != null))
            {
              defaultValue = codeTemplate.Default;
            }
          }
        }
      }
      return defaultValue;
    }

    /// <summary>
    /// GetDisplayFactor, GetLimits and GetSelectList follow the same pattern: the element's own
    /// child first, then the last matching template in reference order.
    /// </summary>
    public LXDDisplayFactor GetDisplayFactor()
    {
      LXDDisplayFactor displayFactor = DisplayFactor;
      if (displayFactor == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.DisplayFactor != null))
            {
              displayFactor = codeTemplate.DisplayFactor;
            }
          }
        }
      }
      return displayFactor;
    }

    public LXDLimits GetLimits()
    {
      LXDLimits limits = Limits;
      if (limits == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.Limits != null))
            {
              limits = codeTemplate.Limits;
            }
          }
        }
      }
      return limits;
    }

    public LXDSelectList GetSelectList()
    {
      LXDSelectList selectList = SelectList;
      if (selectList == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.SelectList != null))
            {
              selectList = codeTemplate.SelectList;
            }
          }
        }
      }
      return selectList;
    }

    /// <summary>
    /// A template counts as a match when its Unit text is not null, but the value taken from it is
    /// its UnitElement.
    /// </summary>
    public LXDLocalizedElement GetUnit()
    {
      LXDLocalizedElement unit = UnitElement;
      if (unit == null && RefTemplates != null)
      {
        LXDCodeList codeList = Parent as LXDCodeList;
        if (codeList != null)
        {
          foreach (LXDRefTemplate refTemplate in RefTemplates)
          {
            LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
            if ((codeTemplate != null) && (codeTemplate.Unit != null))
            {
              unit = codeTemplate.UnitElement;
            }
          }
        }
      }
      return unit;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Builds a new list in child order on each call, so adding to or removing from it does not
    /// change the children.
    /// </summary>
    public ICollection<LXDRefTemplate> RefTemplates
		{
			get
			{
        List<LXDRefTemplate> refTemplates = new List<LXDRefTemplate>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
				{
					LXDRefTemplate refTemplate = lxdElement as LXDRefTemplate;
					if (refTemplate != null)
					{
            refTemplates.Add(refTemplate);
					}
				}

				return refTemplates;
			}
		}

    public LXDParameterType ParameterType
		{
			get
			{
				return GetFirstChildWith("ParameterType") as LXDParameterType;
			}
		}

    public LXDDataType DataType
		{
			get
			{
				return GetFirstChildWith("DataType") as LXDDataType;
			}
		}

    public LXDDisplayFactor DisplayFactor
		{
			get
			{
				return GetFirstChildWith("DisplayFactor") as LXDDisplayFactor;
			}
		}

    public LXDLimits Limits
		{
			get
			{
				return GetFirstChildWith("Limits") as LXDLimits;
			}
		}

    public LXDSelectList SelectList
		{
			get
			{
				return GetFirstChildWith("SelectList") as LXDSelectList;
			}
		}

    /// <summary>
    /// Returns null when there is no Default child; otherwise returns the Value attribute of the
    /// first Default child.
    /// </summary>
    public string Default
		{
			get
			{
				if (!HasChild(LXD_DEFAULT))
				{
					return null;
				}

				return GetFirstChildWith(LXD_DEFAULT).GetAttributeValue(LXD_VALUE);
			}
		}

    public string Actual
		{
			get
			{
				if (!HasChild(LXD_ACTUAL))
				{
					return null;
				}

				return GetFirstChildWith(LXD_ACTUAL).GetAttributeValue(LXD_VALUE);
			}
		}

    /// <summary>
    /// The unit text is the CDATA of the first Unit child, or null if there is none. GetUnit adds
    /// the template fallback.
    /// </summary>
    public string Unit
		{
			get
			{
				LXDLocalizedElement unitElement = UnitElement;
				if (unitElement == null)
				{	
					return null;
				}

				return unitElement.CDATA;
			}
		}

    /// <summary>
    /// Only a localized element named Unit is returned; the as cast yields null for a Unit child of
    /// any other type.
    /// </summary>
    public LXDLocalizedElement UnitElement
		{
			get
			{
				return GetFirstChildWith(LXD_UNIT) as LXDLocalizedElement;
			}
		}

    public LXDBitTextList BitTextList
		{
			get
			{
				return GetFirstChildWith("BitTextList") as LXDBitTextList;
			}
		}
    
    public LXDPostChangeFunction PostChangeFunction
    {
      get
      {
				return GetFirstChildWith("PostChangeFunction") as LXDPostChangeFunction;
      }
    }

		public LXDObjectAttributes Attributes
		{
			get
			{
				return GetFirstChildWith("Attributes") as LXDObjectAttributes;
			}
		}
    /// <summary>
    /// Like RefTemplates, this builds a new list in child order on each call.
    /// </summary>
    public ICollection<LXDProperty> Properties
		{
			get
			{
        List<LXDProperty> properties = new List<LXDProperty>();
				foreach (LXDElement lxdElement in _childList)
				{
          LXDProperty property = lxdElement as LXDProperty;
          if (property != null)
          {
						properties.Add(property);
          }
				}
				return properties;
			}
		}
    #endregion
  }
}
