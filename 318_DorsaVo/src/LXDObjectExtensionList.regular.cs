/*
 * Holds a list of object extensions and object templates, creating each one from its element name
 * and answering lookups over the children. Extensions are found by numeric Index and templates by
 * Name. Each lookup is a linear scan of the child list that returns the first match or null. The
 * collection properties filter the children by type and build a new list in child order on every
 * call.
 */
using System.Collections.Generic;
using System.Resources;


namespace DorsaVo
{
	public class LXDObjectExtensionList : LXDElement
  {
    public const string LXD_OBJECTEXTENSIONLIST = "ObjectExtensionList";

    /// <summary>
    /// Only the four listed exact types are accepted as children. The closing false lets each line
    /// end with the same operator.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDObjectTemplate)			||  // Object
          typeOfChild == typeof(LXDArrayObjectExtension)	||	// Array
          typeOfChild == typeof(LXDRecordObjectExtension)	||	// Record
          typeOfChild == typeof(LXDArrayBitExtension)			||	// Bits
        false)
      {
        return true;
      }
      return false;
    }

    public LXDObjectExtensionList(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTEXTENSIONLIST;
    }

    /// <summary>
    /// Each of the four element names maps to one extension or template type; any other name goes
    /// to the base factory.
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement childElement;

      switch (childElementName)
      {
        case "ObjectTemplate":
          childElement = new LXDObjectTemplate(this);
          break;

        case "ArrayObjectExtension":
          childElement = new LXDArrayObjectExtension(this);
          break;
        
        case "RecordObjectExtension":
          childElement = new LXDRecordObjectExtension(this);
          break;

				case "ArrayBitExtension":
          childElement = new LXDArrayBitExtension(this);
          break;
        
        default:
          childElement = base.CreateChild(childElementName);
          break;
      }
      return childElement;
    }

    /// <summary>
    /// Compares the argument against each array extension's Index, which is parsed from hex text,
    /// so index 0x1A00 matches an attribute "1A00". Children of other types are skipped, and if two
    /// extensions share an index, the earlier child wins.
    /// </summary>
    public LXDArrayObjectExtension GetArrayObjectExtension(int index)
    {
      foreach (LXDElement child in _childList)
      {
        LXDArrayObjectExtension objectExtension = child as LXDArrayObjectExtension;
        if (objectExtension != null)
        {
          if (objectExtension.Index == index)
          {
            return objectExtension;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Scans the same way but only over record extensions. The type filter runs first, so an array
    /// extension with the same index is never returned here.
    /// </summary>
    public LXDRecordObjectExtension GetRecordObjectExtension(int index)
    {
      foreach (LXDElement child in _childList)
      {
        LXDRecordObjectExtension objectExtension = child as LXDRecordObjectExtension;
        if (objectExtension != null)
        {
          if (objectExtension.Index == index)
          {
            return objectExtension;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Bit extensions are scanned the same way; an empty child list returns null at once.
    /// </summary>
    public LXDArrayBitExtension GetArrayBitExtension(int index)
    {
      foreach (LXDElement child in _childList)
      {
        LXDArrayBitExtension objectExtension = child as LXDArrayBitExtension;
        if (objectExtension != null)
        {
          if (objectExtension.Index == index)
          {
            return objectExtension;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the first template whose Name equals the argument, or null when none does.
    /// </summary>
    public LXDObjectTemplate GetObjectTemplate(string name)
    {
      foreach (LXDElement child in _childList)
      {
        LXDObjectTemplate objectTemplate = child as LXDObjectTemplate;
        if (objectTemplate != null)
        {
          if (objectTemplate.Name.Equals(name))
          {
            return objectTemplate;
          }
        }
      }
      return null;
    }

		#region Properties
    /// <summary>
    /// The capacity is set to the full child count, an upper bound, since only some children are
    /// templates.
    /// </summary>
    public ICollection<LXDObjectTemplate> ObjectTemplates
    {
      get
      {
        List<LXDObjectTemplate> objectTemplates = new List<LXDObjectTemplate>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDObjectTemplate objectTemplate = lxdElement as LXDObjectTemplate;
          if (objectTemplate != null)
          {
            objectTemplates.Add(objectTemplate);
          }
        }

        return objectTemplates;
      }
    }

    public ICollection<LXDArrayObjectExtension> ArrayObjectExtensions
    {
      get
      {
        List<LXDArrayObjectExtension> arrayObjectsExtensions = new List<LXDArrayObjectExtension>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDArrayObjectExtension arrayObjectExtension = lxdElement as LXDArrayObjectExtension;
          if (arrayObjectExtension != null)
          {
            arrayObjectsExtensions.Add(arrayObjectExtension);
          }
        }

        return arrayObjectsExtensions;
      }
    }

    public ICollection<LXDRecordObjectExtension> RecordObjectExtensions
    {
      get
      {
        List<LXDRecordObjectExtension> recordObjectsExtensions = new List<LXDRecordObjectExtension>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDRecordObjectExtension recordObjectExtension = lxdElement as LXDRecordObjectExtension;
          if (recordObjectExtension != null)
          {
            recordObjectsExtensions.Add(recordObjectExtension);
          }
        }

        return recordObjectsExtensions;
      }
    }

	  /// <summary>
	  /// Each call returns a separate list, so callers can sort or change it without affecting the
	  /// children.
	  /// </summary>
	  public ICollection<LXDArrayBitExtension> ArrayBitExtensions
	  {
		  get
		  {
			  List<LXDArrayBitExtension> arrayBitsExtensions = new List<LXDArrayBitExtension>(_childList.Count);
			  foreach (LXDElement lxdElement in _childList)
			  {
				  LXDArrayBitExtension arrayBitExtension = lxdElement as LXDArrayBitExtension;
				  if (arrayBitExtension != null)
				  {
					  arrayBitsExtensions.Add(arrayBitExtension);
				  }
			  }

			  return arrayBitsExtensions;
		  }
	  }

    #endregion
  }
}
