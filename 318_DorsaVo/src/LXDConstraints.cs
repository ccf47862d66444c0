/*
 * Holds the constraint children of an element: code value patterns, object value patterns and
 * name/value properties. CreateChild maps the three names to typed elements, GetProperty and
 * GetPropertyValue search the properties by name, and the collection properties filter the child
 * list by type in document order.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDConstraints : LXDElement
	{
		public const string LXD_CONSTRAINTS = "Constraints";

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDCodeValuePattern) ||
				typeOfChild == typeof(LXDObjectValuePattern) ||
				typeOfChild == typeof(LXDProperty))
				return true;
			return false;
		}

		public LXDConstraints(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_CONSTRAINTS;
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement result;
			switch (childElementName)
			{
				case "CodeValuePattern":
					result = new LXDCodeValuePattern(this);
					break;
				case "ObjectValuePattern":
					result = new LXDObjectValuePattern(this);
					break;
				case "Property":
					result = new LXDProperty(this);
					break;
				default:
					result = base.CreateChild(childElementName);
					break;
			}
			return result;
		}

		/// <summary>
		/// Linear search that returns the first property whose Name matches ordinally; later
		/// duplicates are never returned.
		/// </summary>
		public LXDProperty GetProperty(string propertyName)
		{
			foreach (LXDElement c in _childList)
			{
				LXDProperty sap = c as LXDProperty;
				if (sap != null && sap.Name == propertyName)
					return sap;
			}
			return null;
		}

		/// <summary>
		/// Same search as GetProperty, returning only the value, or null when no property has that
		/// name.
		/// </summary>
		public string GetPropertyValue(string propertyName)
		{
			foreach (LXDElement c in _childList)
			{
				LXDProperty sap = c as LXDProperty;
				if (sap != null && sap.Name == propertyName)
					return sap.Value;
			}
			return null;
		}


		/// <summary>
		/// Creates a property with this element as parent and sets its name and value; an existing
		/// property with the same name is not replaced, so GetProperty may still return the older
		/// one.
		/// </summary>
		public void AddProperty(string propertyName, string propertyValue)
		{
			LXDProperty sap = new LXDProperty(this);
			sap.Name = propertyName;
			sap.Value = propertyValue;
		}



		/// <summary>
		/// Each collection is a new list rebuilt on every access, so changing it does not alter the
		/// children.
		/// </summary>
		public ICollection<LXDCodeValuePattern> CodeValuePatterns
		{
			get
			{
				List<LXDCodeValuePattern> cvPatterns = new List<LXDCodeValuePattern>(_childList.Count);
				foreach (LXDElement c in _childList)
				{
					LXDCodeValuePattern eap = c as LXDCodeValuePattern;
					if (eap != null)
						cvPatterns.Add(eap);
				}
				return cvPatterns;
			}
		}

		public ICollection<LXDObjectValuePattern> ObjectValuePatterns
		{
			get
			{
				List<LXDObjectValuePattern> cvPatterns = new List<LXDObjectValuePattern>(_childList.Count);
				foreach (LXDElement c in _childList)
				{
					LXDObjectValuePattern eap = c as LXDObjectValuePattern;
					if (eap != null)
						cvPatterns.Add(eap);
				}
				return cvPatterns;
			}
		}

		public ICollection<LXDProperty> Properties
		{
			get
			{
				List<LXDProperty> properties = new List<LXDProperty>(_childList.Count);
				foreach (LXDElement c in _childList)
				{
					LXDProperty eap = c as LXDProperty;
					if (eap != null)
						properties.Add(eap);
				}
				return properties;
			}
		}
	}
}
