/*
 * Models an element named Object that extends the shared object element group with a localized
 * Name, a hexadecimal Index, MergeType and TID attributes, and optional SubObjectArray or
 * SubObjectRecord children. CreateChild turns incoming child element names into matching typed
 * elements. It handles Name and the two sub-object kinds itself and passes other names to the
 * group's factory. Whether the object counts as simple, array or record depends on which
 * sub-object child is present. Lookups of sub-objects by sub-index are handed to that child.
 */
using System.Globalization;
using System.Resources;



namespace DorsaVo
{
	public class LXDObject : LXDObjectElementsGroup
	{
		public const string LXD_INDEX = "Index";
		public const string LXD_NAME = "Name";
		public const string LXD_OBJECT = "Object";
		public const string LXD_MERGETYPE = "MergeType";
    public const string LXD_FIXEDMAININDEX = "FixedMainIndex";
    public const string LXD_FLEXIBLEMAININDEX = "FlexibleMainIndex";
		public const string LXD_INDEXDEPENDSONSLOT = "IndexDependsOnSlot";
		public const string LXD_TID = "TID";

		/// <summary>
		/// Acceptance is by exact type, so a subclass of a listed type is not accepted unless it is
		/// listed itself. The trailing false only lets every listed line end with the same
		/// operator.
		/// </summary>
		protected override bool IsAllowedChildType(System.Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDLocalizedElement)						||  // Name
				  typeOfChild == typeof(LXDRefTemplate)								||	// ReferenceTemplate
				  typeOfChild == typeof(LXDParameterType)							||  // ParameterType
					typeOfChild == typeof(LXDDataType)									||	// DataType
          typeOfChild == typeof(LXDDisplayFactor)             ||
					typeOfChild == typeof(LXDLimits)									  ||	// Limits
  				typeOfChild == typeof(LXDSelectList)								||	// SelectList
          typeOfChild == typeof(LXDElement)                   ||
          typeOfChild == typeof(LXDBitTextList)								||
          typeOfChild == typeof(LXDObjectAttributes)					||	// Attributes
					typeOfChild == typeof(LXDProperty)									||	// Property
          typeOfChild == typeof(LXDSubObjectArray)            ||  // SubObjectArray
          typeOfChild == typeof(LXDSubObjectRecord)           ||  // SubObjectRecord
          typeOfChild == typeof(LXDIpc)                       ||  // Ipc
          false)
			{
				return true;
			}
			return false;
		}

    public LXDObject(LXDElement parentLXDElement) : base(parentLXDElement)
		{
				_elementName = LXD_OBJECT;
		}

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement childElement;

      switch (childElementName)
      {
				// Name is handled here because the group's factory maps only Unit to a localized
				// element.
				case LXDObject.LXD_NAME:
					childElement = new LXDLocalizedElement(this);
          break;

        case "SubObjectArray":
          childElement = new LXDSubObjectArray(this);
          break;

        case "SubObjectRecord":
          childElement = new LXDSubObjectRecord(this);
          break;

        default:
          childElement = base.CreateChild(childElementName);
          break;
      }
      return childElement;
    }

    public LXDSingleArraySubObject GetArraySubObject(int subIndex)
    {
      // With no SubObjectArray child, null is returned without looking at the sub-index.
      if (SubObjectArray == null)
        return null;
      return SubObjectArray.GetArraySubObject(subIndex);
    }

    public LXDSingleRecordSubObject GetRecordSubObject(int subIndex)
    {
      if (SubObjectRecord == null)
        return null;
      return SubObjectRecord.GetRecordSubObject(subIndex);
    }

    #region Public properties

    public int Index
		{
			get
			{
				// Stored as hex, so an Index of 4096 is written as "1000" and parsed back with
				// HexNumber.
				return int.Parse(_attributes[LXD_INDEX], NumberStyles.HexNumber);
			}
			set
			{
				if (_attributes[LXD_INDEX] == null)
				{
					_attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
				}
				else
				{
					_attributes[LXD_INDEX] = string.Format("{0:X}", value);
				}
			}
		}

    public string Name
		{
			get
			{
				LXDLocalizedElement nameElement = NameElement;
				// Returns null when there is no Name child; otherwise returns the text content of
				// the first one.
				if (nameElement == null)
				{	
					return null;
				}

				return nameElement.CDATA;
			}
		}

    public LXDLocalizedElement NameElement
		{
			get
			{
				return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement;
			}
		}

    public bool IsArrayObject
    {
      get
      {
        return HasChild("SubObjectArray");
      }
    }

    public bool IsRecordObject
    {
      get
      {
        return HasChild("SubObjectRecord");
      }
    }

    public bool IsSimpleObject
    {
      get
      {
        // An object with neither sub-object child is simple. The array and record checks are
        // independent, so both can report true if both children are present.
        return !HasChild("SubObjectArray") && !HasChild("SubObjectRecord");
      }
    }

    public LXDSubObjectArray SubObjectArray
    {
      get
      {
        return GetFirstChildWith("SubObjectArray") as LXDSubObjectArray;
      }
    }

    public LXDSubObjectRecord SubObjectRecord
    {
      get
      {
        return GetFirstChildWith("SubObjectRecord") as LXDSubObjectRecord;
      }
    }

		public string MergeType
		{
			get
			{
				return _attributes[LXD_MERGETYPE];
			}
			set
			{
				if (_attributes[LXD_MERGETYPE] == null)
				{
					_attributes.Add(LXD_MERGETYPE, value);
				}
				else
				{
					_attributes[LXD_MERGETYPE] = value;
				}
			}
		}

		public string TID
		{
			get
			{
				return _attributes[LXD_TID];
			}
			set
			{
				if (_attributes[LXD_TID] == null)
				{
					_attributes.Add(LXD_TID, value);
				}
				else
				{
					_attributes[LXD_TID] = value;
				}
			}
		}

    #endregion
  }
}
